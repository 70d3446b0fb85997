/*
 * Writes and reads the DirectoryData fields as string values of one key under HKEY_CURRENT_USER.
 * SetDirectoryData creates the key if needed and turns every null field into an empty string.
 * GetDirectoryData reads each value back with an empty default. Only the password passes through
 * Protect and Unprotect, which use DPAPI in user scope and keep base64 text in the registry.
 * Reading must therefore use the same entropy and the same user account as writing.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Galdevia.UCA.PresenceNotificationService.Contract.Directory;
using Microsoft.Win32;

namespace Galdevia.UCA.PresenceNotificationService.Contract.RegistryUtilities
{
    /// <summary>
    /// Stores the directory settings under the current user's registry, so that every program of
    /// the user (the softphone client writes them, the collaboration service reads them) sees the
    /// same server. The password is kept encrypted for the current user with the caller's entropy.
    /// </summary>
    public static class RegistryUtility
    {
        public const string DirectoryKeyPath = @"SOFTWARE\Galdevia\PresenceNotificationService\Directory";

        public static void SetDirectoryData(DirectoryData directoryData, byte[] entropy)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DirectoryKeyPath))
            {
                key.SetValue("DirServerAddress", directoryData.DirServerAddress ?? string.Empty);
                key.SetValue("DirServerPort", directoryData.DirServerPort ?? string.Empty);
                key.SetValue("DirSearchRoot", directoryData.DirSearchRoot ?? string.Empty);
                key.SetValue("DirUsername", directoryData.DirUsername ?? string.Empty);
                // The password is not defaulted here like the other fields; Protect itself maps
                // null or empty to an empty string, so nothing is encrypted when there is no
                // password.
                key.SetValue("DirPassword", Protect(directoryData.DirPassword, entropy));
                key.SetValue("DirSearchTimeout", directoryData.DirSearchTimeout ?? string.Empty);
                key.SetValue("DirSearchMaxEntriesReturned", directoryData.DirSearchMaxEntriesReturned ?? string.Empty);
                key.SetValue("DirBindOption", directoryData.DirBindOption ?? string.Empty);
                key.SetValue("DirCustomFieldName", directoryData.DirCustomFieldName ?? string.Empty);
            }
        }

        /// <summary>
        /// Reads the stored settings. With nothing stored every value is empty, which the directory
        /// provider takes as "no server configured".
        /// </summary>
        public static DirectoryData GetDirectoryData(byte[] entropy)
        {
            DirectoryData directoryData = new DirectoryData();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DirectoryKeyPath))
            {
                // With no key yet, the new DirectoryData is returned as built, so every field is
                // null rather than empty.
                if (key == null)
                {
                    return directoryData;
                }

                // The cast assumes each value was stored as text, as SetDirectoryData writes it; a
                // value of another registry type would throw InvalidCastException.
                directoryData.DirServerAddress = (string)key.GetValue("DirServerAddress", string.Empty);
                directoryData.DirServerPort = (string)key.GetValue("DirServerPort", string.Empty);
                directoryData.DirSearchRoot = (string)key.GetValue("DirSearchRoot", string.Empty);
                directoryData.DirUsername = (string)key.GetValue("DirUsername", string.Empty);
                // An empty stored password skips decryption. Any other value must be base64
                // ciphertext made for this user with the same entropy, or FromBase64String or
                // Unprotect throws.
                directoryData.DirPassword = Unprotect((string)key.GetValue("DirPassword", string.Empty), entropy);
                directoryData.DirSearchTimeout = (string)key.GetValue("DirSearchTimeout", string.Empty);
                directoryData.DirSearchMaxEntriesReturned = (string)key.GetValue("DirSearchMaxEntriesReturned", string.Empty);
                directoryData.DirBindOption = (string)key.GetValue("DirBindOption", string.Empty);
                directoryData.DirCustomFieldName = (string)key.GetValue("DirCustomFieldName", string.Empty);
            }
            return directoryData;
        }

        private static string Protect(string password, byte[] entropy)
        {
            if (string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }
            // Encrypts the UTF-8 bytes for the current Windows user. The entropy is mixed into the
            // protection, so Unprotect needs an identical array.
            byte[] cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(cipher);
        }

        private static string Unprotect(string stored, byte[] entropy)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return string.Empty;
            }
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(stored), entropy, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
