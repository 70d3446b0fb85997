using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MessengerAPILib
{
    /// <summary>
    /// IMessengerConversationWnd interface enables applications to open corresponding windows.
    /// </summary>
    [ComImport, Guid("D6B0E4C9-FAD6-4885-B271-0DC5A584ADF8"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable) ]
    public interface IMessengerConversationWnd : IMessengerWindow
    {
        /// <summary>
        /// The Close method is used to close a conversation window. If the application is the only one
        /// using the Messenger application, after closing the conversation window, the application
        /// should free the IMessengerConversationWnd object and explicitly call IMessenger::Shutdown
        /// method since MessengerAPILib.COM-Object will continue to remain valid as a background message service
        /// until it is explicitly shutdown.
        /// </summary>
        [DispId(0x805)]
        void Close();

        /// <summary>
        /// Returns the handle associated with the Conversation window. The HWND property is useful
        /// in non-VB applications which use FindWindow() to obtain a handle to a window with a
        /// specific class and caption. In general automation scripts should use the HWND property to
        /// obtain a handle for the window then use the non-automation interfaces present in the
        /// Microsoft® Win32® API to get information about or manipulating the window or its child windows
        /// and controls.
        /// </summary>
        /// <returns>
        /// A LONG that contains the window handle.
        /// </returns>
        [DispId(0x800)]
        int HWND { [DispId(0x800)] get; }

        /// <summary>
        /// Returns the position of the window with respect to the screen's left edge. The position of
        /// the window can be programmatically changed by assigning appropriate values to the Left,
        /// Top, Width and Height properties. Typically, the object browser allows any one of these
        /// properties to be changed by dragging the mouse over it.
        /// </summary>
        /// <returns>The LONG that contains the left coordinate.</returns>
        /// <remarks>
        /// Note that if you are automating applications that attempt to set the position properties of
        /// an IMessengerConversationWnd object, it may be useful to call GetWindowLongPtr() on the HWND
        /// of the window to compare any change between the back end position value and the value returned
        /// by the callback functions.
        /// </remarks>
        [DispId(0x801)]
        int Left { [DispId(0x801)] get; [DispId(0x801)] set; }

        /// <summary>
        /// Returns the position of the window with respect to the screen's top edge. The position of
        /// the window can be programmatically changed by assigning appropriate values to the Left,
        /// Top, Width and Height properties. Typically, the object browser allows any one of these
        /// properties to be changed by dragging the mouse over it.
        /// </summary>
        /// <returns>The LONG that contains the top coordinate.</returns>
        /// <remarks>
        /// Note that if you are automating applications that attempt to set the position properties of
        /// an IMessengerConversationWnd object, it may be useful to call GetWindowLongPtr() on the HWND
        /// of the window to compare any change between the back end position value and the value returned
        /// by the callback functions.
        /// </remarks>
        [DispId(0x802)]
        int Top { [DispId(0x802)] get; [DispId(0x802)] set; }

        /// <summary>
        /// Returns the width of the conversation window along the x-axis. The size of the conversation window
        /// can be programmatically changed by assigning appropriate values to the Left, Top, Width
        /// and Height properties. Typically, the object browser allows any one of these properties to
        /// be changed by dragging the mouse over it.
        /// </summary>
        /// <returns>
        /// A LONG that contains the width.
        /// </returns>
        [DispId(0x803)]
        int Width { [DispId(0x803)] get; [DispId(0x803)] set; }

        /// <summary>
        /// Returns the height of the conversation window along the y-axis. The size of the conversation
        /// window can be programmatically changed by assigning appropriate values to the Left, Top,
        ///  Width and Height properties. Typically, the object browser allows any one of these properties
        /// to be changed by dragging the mouse over it.
        /// </summary>
        /// <returns>
        /// A LONG that contains the height.
        /// </returns>
        [DispId(0x804)]
        int Height { [DispId(0x804)] get; [DispId(0x804)] set; }

        /// <summary>
        /// Returns whether the conversation window is open or closed, a Boolean value that indicates
        /// whether the window has been closed yet. A value of TRUE implies the window is closed.
        /// </summary>
        /// <returns>
        /// A BOOL that contains whether the window is open or closed, a value of TRUE implies that it is closed.
        /// </returns>
        [DispId(0x807)]
        bool IsClosed { [DispId(0x807)] get; }

        /// <summary>
        /// The Show method is used to show a conversation window. The function is useful in cases when
        /// the application is not a message window and the object does not expose the GetWindow()
        /// method that allows applications to obtain a handle to the conversation window instance.
        /// If a conversation window with the same recipient already exists, the message text, if any, is
        /// appended to it. Otherwise, a new conversation window is created.
        /// </summary>
        [DispId(0x806)]
        void Show();

        /// <summary>
        /// This is an indexed get/put property.
        /// <para>The Property property returns or sets the value of the window's specific property
        /// supported by the window.</para>
        /// </summary>
        /// <param name="ePropType">Property for which to get or set the value</param>
        /// <returns>
        /// Variant containing the value for specified property.
        /// Property can also be set using the HWND property of the window and using the non-automation
        /// interfaces defined in the Win32 API.
        /// </returns>
        [DispId(0x808), IndexerName("Property")]
        object this[[In, ComAliasName("MessengerAPILib.MWINDOWPROPERTY")] MWINDOWPROPERTY ePropType]
        {
            // The window property value is returned as a VARIANT, so its type depends on the
            // MWINDOWPROPERTY requested.
            [DispId(0x808)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            // The value is marshaled as a VARIANT and stored against the given MWINDOWPROPERTY
            // through the propput of dispatch id 0x808.
            [DispId(0x808)]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Returns a collection of contact objects in the conversation window
        /// </summary>
        /// <returns>The IMessengerContacts collection of IMessengerContact objects.</returns>
        /// <remarks>
        /// To add more contacts to the conversation window use the AddContact() method.
        /// </remarks>
        [DispId(0x809)]
        object Contacts
        {
            // Returns IDispatch rather than a typed collection. Callers cast it to
            // IMessengerContacts before using Count or Item.
            [DispId(0x809)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The conversation window maintains history of all the messages transferred in its entire lifetime
        /// in the User's folder in the My Documents folder. This method can be used to read in history
        /// for that window.
        /// </summary>
        /// <returns>Returns a string containing the conversation history for this window</returns>
        /// <remarks>
        /// The history of MSN chat messages may contain IRC escape characters to indicate
        /// various styles applied to the text including: Bold,Normal,Italic, UnderLine, Color and Reset. 
        /// The corresponding IRC escape chracters are defined before the Messenger object declaration.
        /// Note that the "Reset" escape character is automatically appended at the end of the text.
        /// The client application should add code to detect these escape characters and process them accordingly.
        /// If no history is available, null is returned.
        /// </remarks>
        [DispId(0x80a)]
        string History
        {
            // Same dispatch id as the property. The result may be null when no history exists, so
            // check before parsing the escape characters.
            [DispId(0x80a)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// AddContact method can be used to add contacts to the collection displayed in a
        /// conversation window.  When any new contact is added to the window, it is also added to the contacts pane underneath the group that contains the
        /// conversation window, if any is displayed.
        /// </summary>
        /// <param name="vContact"> A variant containing a IMessengerContact object or an interface that is a derived from the IMessengerContact object to be added to the window. It may
        /// also be a variant containing a contact's SigninName.</param>
        /// <returns>A void value.</returns>
        [DispId(0x80b)]
        void AddContact([In, MarshalAs(UnmanagedType.Struct)] object vContact);
    }

    /// <summary>
    /// IMessengerConversationWndAdvanced interface is an extension of the IMessengerConversationWnd interface.
    /// </summary>
    [ComImport, Guid("7C613A61-0633-4C69-AFF0-5BA9F1D28887"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable) ]
    public interface IMessengerConversationWndAdvanced : IMessengerConversationWnd
    {
        /// <summary>
        /// The base members are redeclared here with new because the vtable of a COM import
        /// interface holds only the members declared in it. They must appear in the same order and
        /// with the same DispIds as in IMessengerConversationWnd, followed by the added members.
        /// Reordering them shifts vtable slots and calls the wrong native method.
        /// </summary>
        [DispId(0x805)]
        new void Close();

        /// <summary>
        /// Redeclared base member; its slot order and DispId 0x800 must stay identical to the base.
        /// The handle is a 32-bit int.
        /// </summary>
        [DispId(0x800)]
        new int HWND { [DispId(0x800)] get; }

        /// <summary>
        /// Redeclared in base order; the DispId must stay 0x801.
        /// </summary>
        [DispId(0x801)]
        new int Left { [DispId(0x801)] get; [DispId(0x801)] set; }

        /// <summary>
        /// Redeclared in base order; the DispId must stay 0x802.
        /// </summary>
        [DispId(0x802)]
        new int Top { [DispId(0x802)] get; [DispId(0x802)] set; }

        /// <summary>
        /// Redeclared in base order; the DispId must stay 0x803.
        /// </summary>
        [DispId(0x803)]
        new int Width { [DispId(0x803)] get; [DispId(0x803)] set; }

        /// <summary>
        /// Redeclared in base order; the DispId must stay 0x804.
        /// </summary>
        [DispId(0x804)]
        new int Height { [DispId(0x804)] get; [DispId(0x804)] set; }

        /// <summary>
        /// Redeclared in base order. True means closed, as in the base interface.
        /// </summary>
        [DispId(0x807)]
        new bool IsClosed { [DispId(0x807)] get; }

        /// <summary>
        /// Redeclared in base order; the DispId must stay 0x806.
        /// </summary>
        [DispId(0x806)]
        new void Show();

        /// <summary>
        /// Redeclared indexed property. Its getter and setter must keep DispId 0x808 and the
        /// VARIANT marshaling of the base.
        /// </summary>
        [DispId(0x808), IndexerName("Property")]
        new object this[[In, ComAliasName("MessengerAPILib.MWINDOWPROPERTY")] MWINDOWPROPERTY ePropType]
        {
            // The getter returns the VARIANT as in the base declaration.
            [DispId(0x808)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            // The setter's parameter is marshaled as a VARIANT as in the base declaration.
            [DispId(0x808)]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Redeclared in base order. It still returns a bare IDispatch object.
        /// </summary>
        [DispId(0x809)]
        new object Contacts
        {
            // Same dispatch id and marshaling as the base getter.
            [DispId(0x809)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Redeclared in base order. It may return null when no history exists.
        /// </summary>
        [DispId(0x80a)]
        new string History
        {
            // Same dispatch id and BStr marshaling as the base getter.
            [DispId(0x80a)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The last redeclared base member; SendText must stay after it so the new member gets the
        /// next vtable slot.
        /// </summary>
        [DispId(0x80b)]
        new void AddContact([In, MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// Sends the specified message in this window
        /// </summary>
        /// <param name="bstrTextMessage">The text to send</param>
        [DispId(0x60040000)]
        void SendText([In, MarshalAs(UnmanagedType.BStr)] string bstrTextMessage);
    }
}
