/*
 * Declares a dual COM interface that extends IMessenger3 so managed code can drive the messenger
 * client: signing in and out, starting conversations, voice, video, file and mail actions, and
 * reading or changing the signed-in user's status, properties, contacts, groups and services. The
 * runtime's COM wrapper implements every member and forwards it to the native object, either
 * through the vtable or through IDispatch by DispId. Contacts and services travel as VARIANTs
 * typed object, strings as BSTRs, and returned objects mostly as IDispatch references the caller
 * casts. Declaration order fixes the vtable slots after the base interface's, so members must not
 * be reordered, inserted or removed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MessengerAPILib
{
    /// <summary>
    /// The GUID is the interface ID used by QueryInterface when a COM object is cast to this type;
    /// if it differs from the native interface, the cast throws InvalidCastException.
    /// </summary>
    [Guid("DA0635E8-09AF-480C-88B2-AA9FA1D9DB27")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMessengerAdvanced : IMessenger3
    {
        /// <summary>
        /// Comes back as a late-bound IDispatch object, so callers cast it or use dynamic to reach
        /// its members.
        /// </summary>
        [DispId(1283)]
        object Window { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(1283)] get; }

        /// <summary>
        /// vContact is marshaled as a VARIANT, so any managed value that converts to one compiles
        /// here; the native object decides whether it is accepted, and a failing HRESULT surfaces
        /// as COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1285)]
        void ViewProfile([In][MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// The native BSTR result is turned into a managed string by the marshaler; there is no
        /// setter, so the value can only be read here.
        /// </summary>
        [DispId(1280)]
        string ReceiveFileDirectory { [return: MarshalAs(UnmanagedType.BStr)][DispId(1280)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// The returned IDispatch object is handed back as object; cast it to the interface the
        /// caller expects before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1281)]
        object StartVoice([In][MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// bstrAppID is marshaled as a BSTR alongside the VARIANT contact, in that argument order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1295)]
        object InviteApp([In][MarshalAs(UnmanagedType.Struct)] object vContact, [In][MarshalAs(UnmanagedType.BStr)] string bstrAppID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1298)]
        void SendMail([In][MarshalAs(UnmanagedType.Struct)] object vContact);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1293)]
        void OpenInbox();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1292)]
        object SendFile([In][MarshalAs(UnmanagedType.Struct)] object vContact, [In][MarshalAs(UnmanagedType.BStr)] string bstrFileName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1291)]
        void Signout();

        /// <summary>
        /// hwndParent is passed as a plain int, and both names are marshaled as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1297)]
        void Signin([In] int hwndParent, [In][MarshalAs(UnmanagedType.BStr)] string bstrSigninName, [In][MarshalAs(UnmanagedType.BStr)] string bstrPassword);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1286)]
        object GetContact([In][MarshalAs(UnmanagedType.BStr)] string bstrSigninName, [In][MarshalAs(UnmanagedType.BStr)] string bstrServiceId);

        /// <summary>
        /// The parameter shares its name with its enum type; ComAliasName keeps the type library's
        /// alias for the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1287)]
        void OptionsPages([In] int hwndParent, [In][ComAliasName("MessengerAPILib.MOPTIONPAGE")] MOPTIONPAGE MOPTIONPAGE);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1288)]
        void AddContact([In] int hwndParent, [In][MarshalAs(UnmanagedType.BStr)] string bstrEMail);

        /// <summary>
        /// The three trailing VARIANTs are optional and may be left out by callers, while the first
        /// and last names are required BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1289)]
        void FindContact([In] int hwndParent, [In][MarshalAs(UnmanagedType.BStr)] string bstrFirstName, [In][MarshalAs(UnmanagedType.BStr)] string bstrLastName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object vbstrCity, [In][Optional][MarshalAs(UnmanagedType.Struct)] object vbstrState, [In][Optional][MarshalAs(UnmanagedType.Struct)] object vbstrCountry);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1290)]
        object InstantMessage([In][MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// ePhoneNumber picks the phone kind from MPHONE_TYPE and bstrNumber supplies the number
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1300)]
        object Phone([In][MarshalAs(UnmanagedType.Struct)] object vContact, [In][ComAliasName("MessengerAPILib.MPHONE_TYPE")] MPHONE_TYPE ePhoneNumber, [In][MarshalAs(UnmanagedType.BStr)] string bstrNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1301)]
        void MediaWizard([In] int hwndParent);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1302)]
        object Page([In][MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// Takes no arguments, unlike Signin, which needs a window handle and credentials.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1299)]
        void AutoSignin();

        [DispId(1303)]
        object MyContacts { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(1303)] get; }

        [DispId(1304)]
        string MySigninName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(1304)] get; }

        [DispId(1282)]
        string MyFriendlyName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(1282)] get; }

        /// <summary>
        /// Getter and setter share DispId 1305, so under late binding they are one property, read
        /// by property-get and written by property-put.
        /// </summary>
        [ComAliasName("MessengerAPILib.MISTATUS")]
        [DispId(1305)]
        MISTATUS MyStatus { [return: ComAliasName("MessengerAPILib.MISTATUS")] [DispId(1305)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1305)] [param: ComAliasName("MessengerAPILib.MISTATUS")] [param: In] set; }

        /// <summary>
        /// C# cannot declare named parameterized properties, so this parameterized getter becomes
        /// an indexer; IndexerName keeps UnreadEmailCount as its metadata name, and C# callers
        /// write messenger[folder].
        /// </summary>
        [IndexerName("UnreadEmailCount")]
        [DispId(1284)]
        int this[[In][ComAliasName("MessengerAPILib.MUAFOLDER")] MUAFOLDER mFolder] { [DispId(1284)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(1294)]
        string MyServiceName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(1294)] get; }

        /// <summary>
        /// A parameterized read-only property exposed as an explicit get_ accessor method;
        /// SpecialName marks it as an accessor, and C# code calls it like an ordinary method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1296)]
        string get_MyPhoneNumber([In][ComAliasName("MessengerAPILib.MPHONE_TYPE")] MPHONE_TYPE PhoneType);

        /// <summary>
        /// get_MyProperty and set_MyProperty share DispId 1306 and form one parameterized property;
        /// the value travels as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1306)]
        object get_MyProperty([In][ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType);

        /// <summary>
        /// The new value is the last argument, after the property selector, matching the
        /// property-put layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1306)]
        void set_MyProperty([In][ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [In][MarshalAs(UnmanagedType.Struct)] object pvPropVal);

        [DispId(1307)]
        string MyServiceId { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(1307)] get; }

        [DispId(1308)]
        object Services { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(1308)] get; }

        /// <summary>
        /// Getter and setter share DispId 1313, so reading and writing the sort order address the
        /// same dispatch property.
        /// </summary>
        [ComAliasName("MessengerAPILib.MUASORT")]
        [DispId(1313)]
        MUASORT ContactsSortOrder { [return: ComAliasName("MessengerAPILib.MUASORT")] [DispId(1313)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1313)] [param: ComAliasName("MessengerAPILib.MUASORT")] [param: In] set; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1310)]
        object StartVideo([In][MarshalAs(UnmanagedType.Struct)] object vContact);

        [DispId(1311)]
        object MyGroups { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(1311)] get; }

        /// <summary>
        /// vService is a VARIANT selecting the service the new group belongs to; the group comes
        /// back as IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1312)]
        object CreateGroup([In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.Struct)] object vService);

        /// <summary>
        /// Same get/set accessor pairing as MyProperty, on DispId 1314, but keyed by
        /// MMESSENGERPROPERTY instead of MCONTACTPROPERTY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1314)]
        object get_Property([In][ComAliasName("MessengerAPILib.MMESSENGERPROPERTY")] MMESSENGERPROPERTY ePropType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1314)]
        void set_Property([In][ComAliasName("MessengerAPILib.MMESSENGERPROPERTY")] MMESSENGERPROPERTY ePropType, [In][MarshalAs(UnmanagedType.Struct)] object pvPropVal);

        /// <summary>
        /// Unlike the other start methods, this returns a VARIANT rather than an IDispatch
        /// reference, and all five arguments after the conversation type are optional VARIANTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1610940416)]
        object StartConversation([In][ComAliasName("MessengerAPILib.ConversationType")] CONVERSATION_TYPE ConversationType, [In][Optional][MarshalAs(UnmanagedType.Struct)] object participants, [In][Optional][MarshalAs(UnmanagedType.Struct)] object contextualData, [In][Optional][MarshalAs(UnmanagedType.Struct)] object subject, [In][Optional][MarshalAs(UnmanagedType.Struct)] object conversationIndex, [In][Optional][MarshalAs(UnmanagedType.Struct)] object conversationData);

        /// <summary>
        /// Takes no arguments and returns its result as a BSTR converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1610940417)]
        string GetAuthenticationInfo();
    }
}
