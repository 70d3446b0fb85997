/*
 * Builds a Simple MAPI message from plain strings, copies the attachment and recipient descriptors
 * into unmanaged memory, and calls MAPISendMail with the logon and dialog flags. The finally block
 * releases whatever was allocated, whether the call succeeds, is cancelled or throws.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.InteropServices;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// Opens a new message in the user's default mail program through Simple MAPI, with the file
    /// attached, for the user to review and send.
    /// </summary>
    [Export(typeof(IEmailMessage))]
    public class EmailMessage : IEmailMessage
    {
        /// <summary>
        /// These flags are combined in the call: MapiLogonUI lets MAPI prompt for a profile logon,
        /// and MapiDialog shows the compose window instead of sending at once.
        /// </summary>
        private const int MapiLogonUI = 0x1;
        private const int MapiDialog = 0x8;
        private const int MapiTo = 1;

        public void Send(string recipient, string subject, string body, string attachmentPath)
        {
            var message = new MapiMessage { Subject = subject, NoteText = body };
            // A Position of -1 tells MAPI not to place the attachment inside the note text.
            var file = new MapiFileDesc { Position = -1, PathName = attachmentPath, FileName = Path.GetFileName(attachmentPath) };
            var to = new MapiRecipDesc { RecipClass = MapiTo, Name = recipient, Address = "SMTP:" + recipient };
            IntPtr files = IntPtr.Zero, recipients = IntPtr.Zero;
            try
            {
                // With no attachment, FileCount stays 0 and Files stays zero, so the message has
                // no attachment.
                if (!string.IsNullOrEmpty(attachmentPath))
                {
                    files = Marshal.AllocHGlobal(Marshal.SizeOf(file));
                    // fDeleteOld is false because the newly allocated block holds no earlier
                    // structure to release.
                    Marshal.StructureToPtr(file, files, false);
                    message.FileCount = 1;
                    message.Files = files;
                }

                // An empty recipient leaves RecipCount at 0, so the user fills in the To line in
                // the dialog.
                if (!string.IsNullOrEmpty(recipient))
                {
                    recipients = Marshal.AllocHGlobal(Marshal.SizeOf(to));
                    Marshal.StructureToPtr(to, recipients, false);
                    message.RecipCount = 1;
                    message.Recips = recipients;
                }

                // The runtime marshals the message for this call only; its Files and Recips
                // pointers refer to the blocks above, which are not freed until the finally block
                // runs.
                int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUI | MapiDialog, 0);
                // 0 is success and 1 is the user cancelling the message window.
                if (result > 1)
                {
                    throw new InvalidOperationException(string.Format("MAPISendMail failed with error {0}.", result));
                }
            }
            finally
            {
                if (files != IntPtr.Zero)
                {
                    // DestroyStructure frees the ANSI strings that StructureToPtr allocated for
                    // PathName and FileName; freeing only the block would leak them.
                    Marshal.DestroyStructure(files, typeof(MapiFileDesc));
                    Marshal.FreeHGlobal(files);
                }

                if (recipients != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(recipients, typeof(MapiRecipDesc));
                    Marshal.FreeHGlobal(recipients);
                }
            }
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// Field order and types match the native Simple MAPI structure, and MAPISendMail reads
        /// this exact layout, so reordering or retyping fields breaks the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recips;
            public int FileCount;
            public IntPtr Files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string PathName;
            public string FileName;
            public IntPtr FileType;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int Reserved;
            public int RecipClass;
            public string Name;
            public string Address;
            public int EIDSize;
            public IntPtr EntryID;
        }
    }
}
