/*
 * Declares managed COM interop bindings for a messenger automation library. It holds option
 * enumerations whose numeric values pass unchanged to the COM side, two dual interfaces for a
 * window and a service collection, and a creatable coclass whose extern methods the runtime
 * forwards to the registered COM object. Callers create MessengerClass, pass enum values and
 * VARIANT-typed objects into its methods, and get back IDispatch objects to cast or call
 * late-bound. No state is kept in managed code, so the GUIDs, DispIds and marshaling attributes
 * here must match what the COM server registers.
 */
namespace MessengerAPILib
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #region Enums

    /// <summary>
    /// Passed as the second argument of MessengerClass.OptionsPages; the values 0 to 7 are
    /// contiguous.
    /// </summary>
    public enum MOPTIONPAGE
    {
        MOPT_GENERAL_PAGE = 0,
        MOPT_PRIVACY_PAGE = 1,
        MOPT_EXCHANGE_PAGE = 2,
        MOPT_ACCOUNTS_PAGE = 3,
        MOPT_CONNECTION_PAGE = 4,
        MOPT_PREFERENCES_PAGE = 5,
        MOPT_SERVICES_PAGE = 6,
        MOPT_PHONE_PAGE = 7,
    }

    /// <summary>
    /// MPHONE_TYPE_ALL is -1, outside the contiguous 0 to 3 range of the specific kinds, so code
    /// that uses these values as array indexes must exclude it first.
    /// </summary>
    public enum MPHONE_TYPE
    {
        MPHONE_TYPE_ALL = -1,
        MPHONE_TYPE_HOME = 0,
        MPHONE_TYPE_WORK = 1,
        MPHONE_TYPE_MOBILE = 2,
        MPHONE_TYPE_CUSTOM = 3,
    }

    /// <summary>
    /// Values are not contiguous, so they cannot serve as a dense index range. ONLINE and every
    /// later value below 0x100 have bit 0x2 set, while UNKNOWN and OFFLINE do not; from 0x12 upward
    /// the values step by 0x10.
    /// </summary>
    public enum MISTATUS
    {
        MISTATUS_UNKNOWN = 0,
        MISTATUS_OFFLINE = 1,
        MISTATUS_ONLINE = 2,
        MISTATUS_INVISIBLE = 6,
        MISTATUS_BUSY = 0xa,
        MISTATUS_BE_RIGHT_BACK = 14,
        MISTATUS_IDLE = 0x12,
        MISTATUS_AWAY = 0x22,
        MISTATUS_ON_THE_PHONE = 50,
        MISTATUS_OUT_TO_LUNCH = 0x42,
        MISTATUS_IN_A_MEETING = 0x52,
        MISTATUS_OUT_OF_OFFICE = 0x62,
        MISTATUS_DO_NOT_DISTURB = 0x72,
        MISTATUS_IN_A_CONFERENCE = 130,
        MISTATUS_ALLOW_URGENT_INTERRUPTIONS = 0x92,
        MISTATUS_MAY_BE_AVAILABLE = 0xa2,
        MISTATUS_CUSTOM = 0xb2,
        /// <summary>
        /// The LOCAL_ values are multiples of 0x100 with a zero low byte, so they never share a
        /// value with the statuses above, which all stay below 0x100.
        /// </summary>
        MISTATUS_LOCAL_FINDING_SERVER = 0x100,
        MISTATUS_LOCAL_CONNECTING_TO_SERVER = 0x200,
        MISTATUS_LOCAL_SYNCHRONIZING_WITH_SERVER = 0x300,
        MISTATUS_LOCAL_DISCONNECTING_FROM_SERVER = 0x400,
    }

    public enum MUAFOLDER
    {
        MUAFOLDER_INBOX = 0,
        MUAFOLDER_ALL_OTHER_FOLDERS = 1,
    }

    public enum MCONTACTPROPERTY
    {
        MCONTACTPROP_INVALID_PROPERTY = -1,
        MCONTACTPROP_GROUPS_PROPERTY = 0,
        MCONTACTPROP_EMAIL = 1,
    }

    public enum ADDRESS_TYPE
    {
        ADDRESS_TYPE_SMTP = 1,
        ADDRESS_TYPE_DISPLAY_NAME = 2,
        ADDRESS_TYPE_EXTERNAL = 3,
    }

    public enum MUASORT
    {
        MUASORT_GROUPS = 0,
        MUASORT_ONOFFLINE = 1,
    }

    public enum MMESSENGERPROPERTY
    {
        MMESSENGERPROP_VERSION = 0,
        MMESSENGERPROP_PLCID = 1,
    }

    public enum MSERVICEPROPERTY
    {
        MSERVICEPROP_INVALID_PROPERTY = -1,
    }

    /// <summary>
    /// Each value is a distinct power of two, so bitwise OR of several gives a unique number, but
    /// the enum has no Flags attribute, so ToString on a combination such as 3 prints the number
    /// rather than names.
    /// </summary>
    public enum CONVERSATION_TYPE
    {
        ConversationTypeIM = 1,
        ConversationTypePhone = 2,
        ConversationTypeLiveMeeting = 4,
        ConversationTypeAudio = 8,
        ConversationTypeVideo = 0x10,
        ConversationTypePSTN = 0x20,
    }

    public enum CONTACT_SEARCH_ATTRIBUTE
    {
        CONTACT_RESOLUTION_CACHED_ONLY = 1,
        CONTACT_RESOLUTION_ANY = 2,
    }

    /// <summary>
    /// 1, 2 and 0x100 are distinct bits, so a combined value such as 0x101 can be split with
    /// bitwise AND.
    /// </summary>
    public enum EXTENDED_CONTACT_STATUS
    {
        EXTENDED_STATUS_WEB = 1,
        EXTENDED_STATUS_MOBILE = 2,
        EXTENDED_STATUS_BLOCKED = 0x100,
    }

    public enum CONTACT_PROPERTIES
    {
        CONTACT_PROP_TITLE = 0,
        CONTACT_PROP_OFFICE = 1,
    }

    public enum CALENDAR_STATE
    {
        CALENDAR_STATE_NOT_AVAILABLE = 0,
        CALENDAR_STATE_FREE = 1,
        CALENDAR_STATE_TENTATIVE = 2,
        CALENDAR_STATE_NOTWORKING = 3,
        CALENDAR_STATE_BUSY = 4,
        CALENDAR_STATE_OUT_OF_OFFICE = 5,
    }

    public enum PRESENCE_PROPERTY
    {
        PRESENCE_PROP_MSTATE = 0,
        PRESENCE_PROP_AVAILABILITY = 1,
        PRESENCE_PROP_IS_BLOCKED = 2,
        PRESENCE_PROP_PRESENCE_NOTE = 3,
        PRESENCE_PROP_IS_OOF = 4,
        PRESENCE_PROP_TOOL_TIP = 5,
        PRESENCE_PROP_CUSTOM_STATUS_STRING = 6,
        PRESENCE_PROP_DEVICE_TYPE = 7,
        PRESENCE_PROP_CURRENT_CALENDAR_STATE = 8,
        PRESENCE_PROP_NEXT_CALENDAR_STATE = 9,
        PRESENCE_PROP_NEXT_CALENDAR_STATE_TIME = 10,
        /// <summary>
        /// PRESENCE_PROP_MAX is 11, one past the last property at 10, so it equals the count of
        /// properties and fits a loop bound written as index &lt; PRESENCE_PROP_MAX.
        /// </summary>
        PRESENCE_PROP_MAX = 11,
    }

    public enum MWINDOWPROPERTY
    {
        /// <summary>
        /// The -1 entry lies below the valid indexes 0 and 1 of the Property indexer.
        /// </summary>
        MWINDOWPROP_INVALID_PROPERTY = -1,
        MWINDOWPROP_VIEW_SIDEBAR = 0,
        MWINDOWPROP_VIEW_TOOLBAR = 1,
    }
    #endregion

    /// <summary>
    /// Because the interface is ComImport and dual, the runtime assigns vtable slots in declaration
    /// order, so reordering members breaks early-bound calls even when every DispId stays the same.
    /// </summary>
    [ComImport, Guid("D6B0E4C8-FAD6-4885-B271-0DC5A584ADF8"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerWindow
    {
        /// <summary>
        /// The window handle is exposed get-only and typed as a 32-bit int, which is the type an
        /// hwndParent argument of MessengerClass takes.
        /// </summary>
        [DispId(0x800)]
        int HWND { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x800)] get; }
        [DispId(0x801)]
        int Left { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x801)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x801)] [param: In] set; }
        [DispId(0x802)]
        int Top { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x802)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x802)] [param: In] set; }
        [DispId(0x803)]
        int Width { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x803)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x803)] [param: In] set; }
        [DispId(0x804)]
        int Height { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x804)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x804)] [param: In] set; }
        /// <summary>
        /// Show carries DispId 0x806 yet is declared before Close at 0x805; keep this order, since
        /// vtable slots follow declaration and not DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x806)]
        void Show();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x805)]
        void Close();
        [DispId(0x807)]
        bool IsClosed { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x807)] get; }
        /// <summary>
        /// IndexerName makes the C# indexer appear under the name Property, and
        /// UnmanagedType.Struct marshals the value as a VARIANT in both directions, keyed by
        /// MWINDOWPROPERTY.
        /// </summary>
        [IndexerName("Property")]
        [DispId(0x808)]
        object this[[In, ComAliasName("MessengerAPILib.MWINDOWPROPERTY")] MWINDOWPROPERTY ePropType] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x808)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x808)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
    }

    /// <summary>
    /// DefaultMember names Item as the default member, and inheriting IEnumerable lets foreach walk
    /// the collection through the marshaled enumerator below.
    /// </summary>
    [ComImport, Guid("2E50547B-A8AA-4F60-B57E-1F414711007B"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerServices : IEnumerable
    {
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM; the custom marshaler wraps the returned IEnumVARIANT as a
        /// managed IEnumerator, and new hides IEnumerable.GetEnumerator so this COM-bound version
        /// is the one used.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// DispId 0 is DISPID_VALUE, the default member for late-bound callers; the result is an
        /// IDispatch object that the caller casts or calls late-bound.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In] int Index);
        [DispId(0x880)]
        object PrimaryService { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x880)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x881)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x881)] get; }
    }

    /// <summary>
    /// ComImport on a class lets new MessengerClass() create the COM object from this CLSID.
    /// ComSourceInterfaces lists event interfaces as a string where each name ends in a null and
    /// the list ends in a double null. ClassInterfaceType.None means no automatic class interface
    /// is generated.
    /// </summary>
    [ComImport, Guid("8885370D-B33E-44B7-875D-28E403CF9270"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("MessengerAPILib.DMessengerEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FPreDeclId | TypeLibTypeFlags.FAppObject)]
    public class MessengerClass : IMessenger3, Messenger, DMessengerEvents_Event
    {
        /// <summary>
        /// Every extern InternalCall member is implemented by the runtime as a call into the COM
        /// object; vContact is marshaled as a VARIANT, and the result returns as IDispatch typed
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50c)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SendFile([In, MarshalAs(UnmanagedType.Struct)] object vContact, [In, MarshalAs(UnmanagedType.BStr)] string bstrFileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x501)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object StartVoice([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(0x50a), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object InstantMessage([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x505)]
        public virtual extern void ViewProfile([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x506)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object GetContact([In, MarshalAs(UnmanagedType.BStr)] string bstrSigninName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServiceId);
        [DispId(0x507), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OptionsPages([In] int hwndParent, [In, ComAliasName("MessengerAPILib.MOPTIONPAGE")] MOPTIONPAGE MOPTIONPAGE);
        [DispId(0x508), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AddContact([In] int hwndParent, [In, MarshalAs(UnmanagedType.BStr)] string bstrEMail);
        /// <summary>
        /// The three Optional object parameters may be omitted in C#, which then passes
        /// Missing.Value, and COM interop sends that as an omitted-argument VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x509)]
        public virtual extern void FindContact([In] int hwndParent, [In, MarshalAs(UnmanagedType.BStr)] string bstrFirstName, [In, MarshalAs(UnmanagedType.BStr)] string bstrLastName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vbstrCity, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vbstrState, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vbstrCountry);
        [DispId(0x50f), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object InviteApp([In, MarshalAs(UnmanagedType.Struct)] object vContact, [In, MarshalAs(UnmanagedType.BStr)] string bstrAppID);
        [DispId(0x512), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SendMail([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(0x511), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Signin([In] int hwndParent, [In, MarshalAs(UnmanagedType.BStr)] string bstrSigninName, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x50b)]
        public virtual extern void Signout();
        [DispId(0x50d), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OpenInbox();
        [DispId(0x514), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Phone([In, MarshalAs(UnmanagedType.Struct)] object vContact, [In, ComAliasName("MessengerAPILib.MPHONE_TYPE")] MPHONE_TYPE ePhoneNumber, [In, MarshalAs(UnmanagedType.BStr)] string bstrNumber);
        [DispId(0x515), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void MediaWizard([In] int hwndParent);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x516)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object Page([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(0x513), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AutoSignin();
        /// <summary>
        /// SpecialName with the get_ prefix exposes a parameterized COM property as a plain method,
        /// because C# cannot declare named indexed properties; it has no setter here, so the phone
        /// number is read-only.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x510)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_MyPhoneNumber([In, ComAliasName("MessengerAPILib.MPHONE_TYPE")] MPHONE_TYPE PhoneType);
        /// <summary>
        /// get_MyProperty and set_MyProperty share DispId 0x51a, making them the get and put halves
        /// of one indexed property keyed by MCONTACTPROPERTY, with the value passed as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x51a)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_MyProperty([In, ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType);
        [DispId(0x51a), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void set_MyProperty([In, ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);
        [DispId(0x51e), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object StartVideo([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(0x520), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object CreateGroup([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.Struct)] object vService);
        /// <summary>
        /// get_Property and set_Property share DispId 0x522 in the same way, forming one
        /// VARIANT-valued property keyed by MMESSENGERPROPERTY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x522)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_Property([In, ComAliasName("MessengerAPILib.MMESSENGERPROPERTY")] MMESSENGERPROPERTY ePropType);
        [DispId(0x522), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void set_Property([In, ComAliasName("MessengerAPILib.MMESSENGERPROPERTY")] MMESSENGERPROPERTY ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);
    }
}
