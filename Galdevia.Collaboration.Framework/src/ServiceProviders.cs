using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Galdevia.Collaboration.Framework.Enums;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// A provider the collaboration service loads through MEF; Initialize runs at start and
    /// Shutdown at exit.
    /// </summary>
    public interface ICollaborationServiceProvider
    {
        void Initialize();

        void Shutdown();
    }

    /// <summary>
    /// Places a call to a number or address.
    /// </summary>
    public interface ICallProvider
    {
        void MakeCall(string number);
    }

    /// <summary>
    /// Places a video call to an address.
    /// </summary>
    public interface IVideoCallProvider
    {
        void MakeVideoCall(string uri);
    }

    /// <summary>
    /// Opens an instant-message conversation with the participants.
    /// </summary>
    public interface IInstantMessageProvider
    {
        void SendInstantMessage(List<string> participants, string message);
    }

    /// <summary>
    /// Joins a conference bridge with its passcode.
    /// </summary>
    public interface IConferenceCallProvider
    {
        void MakeConferenceCall(string number, string passcode);
    }

    /// <summary>
    /// Resolves contacts from the directory.
    /// </summary>
    public interface IDirectoryServicesProvider
    {
        DirectoryServiceConnectionState DirectoryServiceConnectionState { get; }

        IContactResolutionData GetContactResolutionData(Uri uri, string originalNumber);

        IContactResolutionData GetContactResolutionOrgData(IContactResolutionData contactResolutionData);

        bool IsConnectionExists();
    }

    /// <summary>
    /// Names a provider; as MEF metadata the name is read under "ProviderName".
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ServiceProviderAttribute : Attribute
    {
        public string ProviderName { get; set; }
    }

    /// <summary>
    /// Marks a provider method whose answer may be kept for Lifetime milliseconds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class CacheableMethodAttribute : Attribute
    {
        public long Lifetime { get; set; }
    }

    /// <summary>
    /// Thrown by a provider that cannot serve requests, with the reason.
    /// </summary>
    [Serializable]
    public class ServiceProviderDownException : Exception
    {
        public ServiceProviderDownException(ServiceProviderDownReason reason)
            : base(string.Format("Service provider is down: {0}", reason))
        {
            Reason = reason;
        }

        public ServiceProviderDownReason Reason { get; private set; }
    }

    /// <summary>
    /// Thrown when a provider has no way to carry out the operation right now.
    /// </summary>
    [Serializable]
    public class OperationNotAvailableException : Exception
    {
        public OperationNotAvailableException()
            : base("The operation is not available.")
        {
        }
    }
}
