using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MessengerAPILib
{
    /// <summary>
    /// IMessengerContactAdvanced interface is an extension of the IMessengerContact interface defined in MSNMessengerAPI..
    /// </summary>
    /// <remarks>
    /// This interface supersedes IMessengerContact interface and therefore contacts exposing
    /// IMessengerContactAdvanced interface must also be implementing IMessengerContact
    /// interface. The IMessengerContactAdvanced interface can be thought of as a set of
    /// advanced properties that supersedes the set of basic properties defined in IMessengerContact.
    /// A method to get or set any property is defined. A general property enumeration type is
    /// defined. Specific properties existing in the MCONTACTPROPERTY enumeration also have
    /// a specific associated get or set method. These associated methods were provided for easy
    /// programmability. Contacts may have as many, as few or absolutely none of these properties.
    /// Client applications should query accordingly. The basic set of properties exposed must be supported by
    /// all contacts.
    /// </remarks>
    [ComImport, Guid("086F69C0-2FBD-46B3-BE50-EC401AB86099"),TypeLibType(TypeLibTypeFlags.FDual|TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerContactAdvanced : IMessengerContact
    {
        /// <summary>
        /// Returns the contact specified FriendlyName.
        /// </summary>
        /// <returns>
        /// <para>Returns a string containing the first name, the last name or the Nickname of the Contact.</para>
        /// <para>For MSN, it can be retrieved from an LCIDV4 structure which is a list of LCID/Name values assigned to the contact. The LCIDV4 structure is retrieved from notification messages.</para>
        /// <para>For Exchange, an asynchronous search from the Active Directory is needed.</para>
        /// <para>For IRC, the contact's FriendlyName is the same as its SigninName.</para>
        /// </returns>
        [DispId(0x600)]
        string FriendlyName
        {
            // The accessor repeats the property's DispId so that late-bound callers reach the same
            // member through IDispatch. BStr marshaling has the runtime free the returned string
            // after copying it into a .NET string.
            [DispId(0x600)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Returns the contact's status
        /// </summary>
        /// <returns>
        /// For MSN and Exchange, the status comes from the Notification Server. 
        /// For IRC, the status is managed locally.
        /// </returns>
        [DispId(0x601), ComAliasName("MessengerAPILib.MISTATUS")]
        MISTATUS Status
        {
            // The value crosses as the MISTATUS enum, and ComAliasName keeps the type library
            // alias for tools that regenerate the type library.
            [DispId(0x601)]
            [return: ComAliasName("MessengerAPILib.MISTATUS")]
            get;
        }

        /// <summary>
        /// Returns the contact specific SigninName.
        /// </summary>
        /// <returns>
        /// A string containing the signin name of the contact.
        /// For MSN, the contact SigninName. Example: "someone@MSN.com".
        /// For IRC the contact's SigninName.
        /// For Exchange, typically the email alias of the user. Example: "someone".
        /// The entire email address can be constructed by querying the
        /// MSERVICEPROPERTY_HOMESERVER service property which returns a string in format "@mydomain.com".
        /// In a typical connection, contacts may be added locally or downloaded from the Notification Server.
        /// Contacts can also be dynamically added as a result of an Invitation.
        /// </returns>
        [DispId(0x602)]
        string SigninName
        {
            // Same dispatch id as the property. The BStr is converted to a managed string on
            // return, and a null BSTR arrives as null.
            [DispId(0x602)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Returns the service name of the contact.
        /// </summary>
        /// <returns>
        /// A string containing the name of the service associated with this contact. For MSN, the service name is "Messenger".
        /// For IRC, the service name is "IRC."
        /// </returns>
        [DispId(0x603)]
        string ServiceName
        {
            // Same dispatch id as the property. The returned BStr becomes a managed string.
            [DispId(0x603)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Retrieves block setting for this contact
        /// </summary>
        /// <returns>
        /// A bool containing block state the current user applies to this contact. 
        /// </returns>
        [DispId(0x604)]
        bool Blocked
        {
            // The getter and setter share DispId 0x604, so through IDispatch they are the propget
            // and propput of one member.
            [DispId(0x604)]
            get;
            // Writing this sends the new block state to the client through the propput half of
            // dispatch id 0x604.
            [DispId(0x604)]
            set;
        }

        /// <summary>
        /// Queries whether or not the contact can deliver a page to any of its PhoneNumbers.
        /// </summary>
        /// <returns>
        /// A bool indicating whether the contact can receive alphanumeric pages or not
        /// </returns>
        [DispId(0x607)]
        bool CanPage { [DispId(0x607)] get; }

        /// <summary>
        /// This is an indexed get only property.
        /// Retrieves the specified phone number for this contact.
        /// </summary>
        /// <param name="PhoneType">Specifies the phone number type. Can be either
        ///                        HOME_PHONE, WORK_PHONE, MOBILE_PHONE, or
        ///					FULLY_QUALIFIED_PHONE. 
        ///                        </param>
        /// <returns>
        ///                        Returns a string containing the number with the specified type. If the type
        ///                        has not been set this method returns NULL.                        
        /// </returns>
        [DispId(0x608)]
        [IndexerName("PhoneNumber")]
        string this[[In, ComAliasName("MessengerAPILib.MPHONE_TYPE")] MPHONE_TYPE PhoneType]
        {
            // The argument is marshaled as the MPHONE_TYPE enum value. A phone type that has not
            // been set comes back as null, not an empty string.
            [DispId(0x608)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Queries whether this contact is the current user or not.
        /// </summary>
        /// <returns>
        /// A bool indicating whether or not the contact is a self contact
        /// </returns>
        [DispId(0x605)]
        bool IsSelf { [DispId(0x605)] get; }

        /// <summary>
        /// Returns the value for the specified MCONTACTPROPERTY
        /// </summary>
        /// <param name="ePropType">Property to be queried</param>
        /// <returns>
        /// Variant containing the property value. Variant will be set to VT_EMPTY if property
        /// is not supported.
        /// </returns>
        [DispId(0x606)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Property([In, ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] 
                          MCONTACTPROPERTY ePropType);

        /// <summary>
        /// Puts the value into the specified property for this contact
        /// </summary>
        /// <param name="ePropType">Property to be modified</param>
        /// <param name="pvPropVal">Variant containing new property value</param>
        /// <returns> None </returns>
        [DispId(0x606)]
        void set_Property([In, ComAliasName("MessengerAPILib.MCONTACTPROPERTY")]
                         MCONTACTPROPERTY ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);

        /// <summary>
        /// Returns the service ID of the contact.
        /// </summary>
        /// <returns>
        /// A string containing the serice ID associated with this contact. 
        /// For MSN, the service name is "Messenger".
        /// For IRC, the service name is "IRC."
        /// </returns>
        /// <remarks>
        /// The service ID may also contact any custom message encoded by the client in it.
        /// </remarks>
        [DispId(0x609)]
        string ServiceId
        {
            // Same dispatch id as the property. ServiceId is a separate member from ServiceName
            // (0x603) even though both are documented with the same example values.
            [DispId(0x609)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Retrieves the tagged setting for this contact
        /// </summary>
        /// <returns>
        /// A bool containing the current tagged setting for the contact
        /// </returns>
        [DispId(0x60030000)]
        bool IsTagged
        {
        // This id sits in a different numeric range from the other contact members (0x600 to
        // 0x609). It must match the type library exactly, or late-bound calls fail to resolve.
        [DispId(0x60030000)]
            get;
            // The setter shares DispId 0x60030000 with the getter, so both form one dispatch
            // property.
            [DispId(0x60030000)]
            set;
        }

        /// <summary>
        /// Retrieves or sets the contact's presence properties.
        /// </summary>
        /// <returns>
        /// Variant containing a rich structure composed of one or multiple presence objects.
        /// </returns>
        /// <remarks>
        /// Presence properties are new constructs that provide an open and scalable means to customize the presence of a user on the presence network.
        /// These properties are used to summarize a user's presence. They consolidate an increasing number of device states into a handful of summary properties.
        /// These states include the friendly name, user activity like phone line engaged, circuits in use or messages pending,
        /// network availability of devices, geo-location, range and signal of wireless devices, etc. 
        /// </remarks>
        [DispId(0x60030002)]
        object PresenceProperties
        {
            // UnmanagedType.Struct marshals the value as a VARIANT, so the caller receives
            // whatever object or array the client packed into it.
            [DispId(0x60030002)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            // The assigned object is converted to a VARIANT on the way in. Its runtime type
            // decides the VARIANT type the client sees.
            [DispId(0x60030002)]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    /// <summary>
    /// IMessengerContactResolution interface defines a method used to resolve Contact IDs. Some Messenger implementations
    /// may contain contacts that remain "unresolved" for reasons including missing information or inconsistencies with
    /// the local machine or protocol being used. Such contacts exist in the MessengerAPILib.COM-Object, but missing information, such as phone numbers
    /// or email addresses, may be needed before the contact is resolved. The ResolveContact method allows
    /// additional information to be provided to resolve contacts.
    /// </summary>
    [ComImport, Guid("53A5023D-6872-454A-9A4F-827F18CFBE02"),TypeLibType(TypeLibTypeFlags.FDual|TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerContactResolution
    {
        /// <summary>
        /// <para>Resolves a Contact ID and returns a Contact ID that will be resolved on the next connection.  Returns null string if unable to resolve.</para>
        /// </summary>
        /// <param name="AddressType">
        /// <para>The ADDRESS_TYPE member to use to resolve the contact.</para>
        /// <para>The following values are valid for MSN Messenger:</para>
        /// <para>MAB_EMAIL_ADDRESS</para>
        /// <para>WORK_PHONE</para>
        /// <para>HOME_PHONE</para>
        /// <para>MOBILE_PHONE</para>
        /// <para>IRC Messenger doesn't provide any ADDRESS_TYPEs other than Channel names.</para>
        /// </param>
        /// <param name="ResolutionType">
        /// <para>The CONTACT_RESOLUTION_TYPE to use to resolve the contact.</para>
        /// <para>The following values are valid for MSN Messenger:</para>
        /// <para>DONT_DOWNLOAD_LIST</para>
        /// <para>DOWNLOAD_LIST</para>
        /// <para>IRC Messenger doesn't provide any CONTACT_RESOLUTION_TYPEs other than a null string.</para>
        /// </param>
        /// <param name="bstrAddress">
        /// <para>The text to resolve</para>
        /// <para>For MSN Messenger, this should be one of the following:</para>
        /// <para>MAB_EMAIL_ADDRESS the contact's email address</para>
        /// <para>MOBILE_PHONE the contact's mobile phone number</para>
        /// <para>HOME_PHONE the contact's home phone number</para>
        /// <para>WORK_PHONE the contact's work phone number</para>
        /// <para>In the case of IRC Messenger this should be set to the channel name.</para>
        /// </param>
        /// <returns>Returns a string containing the Contact ID that should be used to resolve the contact</returns>
        [DispId(0x60020000)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveContact([In, ComAliasName("MessengerAPILib.ADDRESS_TYPE")] ADDRESS_TYPE AddressType, [In, ComAliasName("MessengerAPILib.CONTACT_RESOLUTION_TYPE")] CONTACT_SEARCH_ATTRIBUTE ResolutionType, [In, MarshalAs(UnmanagedType.BStr)] string bstrAddress);
    }

    /// <summary>
    ///     This interface represents a collection of contact objects.
    /// </summary>
    [ComImport, Guid("E7479A0D-BB19-44A5-968F-6F41D93EE0BC"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable) ]
    public interface IMessengerContacts : System.Collections.IEnumerable
    {
        /// <summary>
        /// Number of contacts in the collection. Use it to bound calls to Item.
        /// </summary>
        [DispId(1792)]
        int Count
        {
            // Same dispatch id as the property. It is read-only, so the count changes only through
            // the client or through Remove.
            [DispId(1792)]
            get;
        }

        /// <summary>
        /// DispId 0 is the default member, matching DefaultMember("Item"). Scripting callers can
        /// therefore index the collection directly. The contact comes back as a bare IDispatch
        /// object, which the caller must cast to a contact interface.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In] int Index);

        [DispId(1793)]
        void Remove([In, MarshalAs(UnmanagedType.IDispatch)] object pMContact);

        /// <summary>
        /// DispId -4 is the standard new-enum id. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, which is what makes foreach work over this collection.
        /// FRestricted hides the member from scripting object browsers.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a") ]
        new System.Collections.IEnumerator GetEnumerator();

    }
}
