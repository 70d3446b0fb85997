using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MessengerAPILib
{
    /// <summary>
    /// The Service interface represents a collection of contacts (user's contacts or groups)
    /// within an environment (protocol).  There may be several instances of a service (i.e., a user may be signed
    /// in with more than one MSN Messenger account).  The current implementation supports two services -
    /// Microsoft Exchange and MSN Messenger.
    /// </summary>
    [ComImport, Guid("2E50547C-A8AA-4F60-B57E-1F414711007B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerService
    {
        /// <summary>
        /// A string containing the name of the service.  The
        /// service name for Exchange 2000 is "Exchange 2000" and the name for MSN Messenger is "Messenger".
        /// </summary>
        [DispId(0x882)]
        string ServiceName { [DispId(0x882)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// A separate member from ServiceName (0x882), with its own dispatch id.
        /// </summary>
        [DispId(0x887)]
        string ServiceId { [DispId(0x887)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Contains a string containing the current user's "nickname" as obtained from the back
        /// end service.  Some services may return a null string if the nickname is unknown.
        /// </summary>
        [DispId(0x883)]
        string MyFriendlyName { [DispId(0x883)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The current user's status is returned as the MISTATUS enum, with the alias kept for the
        /// type library.
        /// </summary>
        [DispId(0x885), ComAliasName("MessengerAPILib.MISTATUS")]
        MISTATUS MyStatus { [DispId(0x885)] [return: ComAliasName("MessengerAPILib.MISTATUS")] get; }

        /// <summary>
        /// Returns the signin name the current user is using.
        /// </summary>
        [DispId(0x888)]
        string MySigninName { [DispId(0x888)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Gets property specified of the Service object (such as FriendlyName).
        /// </summary>
        /// <param name="ePropType">
        /// <para>The A MESSENGER_SERVICE_PROPERTY constant for the property value to set.</para>
        /// <para>This method supports the following MESSENGER_SERVICE_PROPERTY constants:</para>
        /// <para>MSERVICEPROPERTY_FRIENDLYNAME</para>
        /// <para>MSERVICEPROPERTY_HOMESERVER</para>
        /// <para>MSERVICEPROPERTY_HTTPADDRESS</para>
        /// <para>MSERVICEPROPERTY_CATEGORYDWORD_NOW</para>
        /// <para>MSERVICEPROPERTY_AUTOMATICALLYSIGNEDIN</para>
        /// <para>MSERVICEPROPERTY_INCOMPLETEADDRESS</para>
        /// </param>
        /// <returns>
        /// <para>A variant which contains:</para>
        /// <para>the service's friendly name (this is the same as the MyFriendlyName Method.</para>
        /// <para>a string value containing a domain extension typically in the form of "@domain.com" or "@vendor.com".</para>
        /// <para>for IRC this is the same domain extension as for MSERVICEPROPERTY_HOMESERVER.</para>
        /// <para>a URL string value.</para>
        /// <para>for IRC returns NULL.</para>
        /// </returns>
        [DispId(0x886), IndexerName("Property")]
        object this[[In, ComAliasName("MessengerAPILib.MSERVICEPROPERTY")] MSERVICEPROPERTY ePropType]
        {
            // The property value comes back as a VARIANT whose type depends on the
            // MSERVICEPROPERTY asked for. For example, it may be a string for HOMESERVER or null
            // for some IRC properties.
            [DispId(0x886)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            // Setting marshals the value as a VARIANT through the propput of dispatch id 0x886.
            [DispId(0x886)]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
