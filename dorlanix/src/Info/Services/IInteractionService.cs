using System;

namespace dorlanix.Info.Services
{
    public enum MessageType
    {
        Alert,
        Confirmation,
        Notify,
        NotifyNoInput,
        Stop
    }

    /// <summary>
    /// Shows the program's message boxes to the code below the windows; titles and messages are
    /// resource keys.
    /// </summary>
    public interface IInteractionService
    {
        object DefaultOwner { get; set; }

        void ShowMessageBox(string titleKey, string messageKey, MessageType type, Action<bool> callback = null);

        void ShowMessageBox(object owner, string titleKey, string messageKey, MessageType type, Action<bool> callback = null);
    }
}
