/*
 * A COM interop declaration that lets managed code call an existing COM messenger object through
 * the dual interface identified by the GUID below; the runtime supplies no implementation, so
 * every call is forwarded to the COM object. The methods cover contact actions, sign-in and
 * sign-out, dialogs that take a parent window handle, and keyed properties. Most contact arguments
 * are passed as VARIANTs and most session-like results come back as IDispatch objects.
 */
namespace MessengerAPILib
{

    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with a fixed Guid ties this type to the COM interface; because the runtime builds
    /// the vtable from the members declared here, their order fixes which slot each call uses, and
    /// reordering them would call the wrong methods.
    /// </summary>
    [ComImport()]
    [Guid("D50C3386-0F89-48F8-B204-3604629DEE10")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IMessenger3 : IMessenger2
    {
        /// <summary>
        /// Marshalled as a VARIANT, so the contact can be any value the COM object accepts as a
        /// contact identifier, such as a contact object or a string.
        /// </summary>
        [DispId(1285)]
        void ViewProfile(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact);
        
        /// <summary>
        /// The result arrives as a raw IDispatch object; callers must cast it to the managed
        /// interface they expect, and the cast fails if the object does not implement it.
        /// </summary>
        [DispId(1281)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object StartVoice(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact);
        
        /// <summary>
        /// The application identifier goes across as a BSTR, and the contact goes across as a
        /// VARIANT.
        /// </summary>
        [DispId(1295)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object InviteApp(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrAppID);
        
        [DispId(1298)]
        void SendMail(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact);
        
        [DispId(1293)]
        void OpenInbox();
        
        [DispId(1292)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SendFile(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrFileName);
        
        [DispId(1291)]
        void Signout();
        
        /// <summary>
        /// The parent window handle is passed as a plain int, and both strings are converted to
        /// BSTRs for the call.
        /// </summary>
        [DispId(1297)]
        void Signin(
            [In()]
            int hwndParent,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrSigninName,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrPassword);
        
        [DispId(1286)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetContact(
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrSigninName,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrServiceId);
        
        /// <summary>
        /// The ComAliasName keeps the type library's enum name on this parameter, while the value
        /// is still marshalled as its underlying integer.
        /// </summary>
        [DispId(1287)]
        void OptionsPages(
            [In()]
            int hwndParent,
            [In()]
            [ComAliasName("MessengerAPILib.MOPTIONPAGE")]
            MOPTIONPAGE MOPTIONPAGE);
        
        [DispId(1288)]
        void AddContact(
            [In()]
            int hwndParent,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrEMail);
        
        /// <summary>
        /// The last three parameters are optional VARIANTs; when a C# caller omits them, the
        /// compiler supplies Type.Missing, which marshals as a parameter-not-found VARIANT.
        /// </summary>
        [DispId(1289)]
        void FindContact(
            [In()]
            int hwndParent,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrFirstName,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrLastName,
            [Optional()]
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vbstrCity,
            [Optional()]
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vbstrState,
            [Optional()]
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vbstrCountry);
        
        [DispId(1290)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object InstantMessage(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact);
        
        /// <summary>
        /// The enum selects which kind of phone number is meant, and bstrNumber carries the number
        /// itself.
        /// </summary>
        [DispId(1300)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Phone(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact,
            [In()]
            [ComAliasName("MessengerAPILib.MPHONE_TYPE")]
            MPHONE_TYPE ePhoneNumber,
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrNumber);
        
        [DispId(1301)]
        void MediaWizard(
            [In()]
            int hwndParent);
        
        [DispId(1302)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Page(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact);
        
        [DispId(1299)]
        void AutoSignin();
        
        /// <summary>
        /// This is the get accessor of an indexed COM property, exposed as a method because C#
        /// cannot declare properties that take arguments.
        /// </summary>
        [DispId(1296)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_MyPhoneNumber(
            [In()]
            [ComAliasName("MessengerAPILib.MPHONE_TYPE")]
            MPHONE_TYPE PhoneType);
        
        /// <summary>
        /// This method shares DispId 1306 with set_MyProperty below, so the two are the get and put
        /// halves of one dispatch property keyed by ePropType.
        /// </summary>
        [DispId(1306)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_MyProperty(
            [In()]
            [ComAliasName("MessengerAPILib.MCONTACTPROPERTY")]
            MCONTACTPROPERTY ePropType);
        
        [DispId(1306)]
        void set_MyProperty(
            [In()]
            [ComAliasName("MessengerAPILib.MCONTACTPROPERTY")]
            MCONTACTPROPERTY ePropType,
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object pvPropVal);
        
        [DispId(1310)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object StartVideo(
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vContact);
        
        [DispId(1312)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateGroup(
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string bstrName,
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object vService);
        
        /// <summary>
        /// This get accessor shares DispId 1314 with set_Property, and both are keyed by the
        /// messenger-wide property enum rather than the contact property enum.
        /// </summary>
        [DispId(1314)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Property(
            [In()]
            [ComAliasName("MessengerAPILib.MMESSENGERPROPERTY")]
            MMESSENGERPROPERTY ePropType);
        
        /// <summary>
        /// pvPropVal is marshalled as a VARIANT, so the value's runtime type must be one the COM
        /// object accepts for the chosen property.
        /// </summary>
        [DispId(1314)]
        void set_Property(
            [In()]
            [ComAliasName("MessengerAPILib.MMESSENGERPROPERTY")]
            MMESSENGERPROPERTY ePropType,
            [In()]
            [MarshalAs(UnmanagedType.Struct)]
            object pvPropVal);
    }
}
