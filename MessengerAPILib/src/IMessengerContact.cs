/*
 * Maps the native contact interface into managed code as a dual COM interface whose members the
 * runtime forwards to the COM object by vtable slot or DispId. A contact obtained from a messenger
 * call, such as GetContact, comes back as an IDispatch object and is cast to this type to read
 * names, status, phone numbers and properties; only Blocked and the Property pair can be written.
 * Declaration order defines the vtable, so members must stay in this order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MessengerAPILib
{
    /// <summary>
    /// Exposes the properties and methods that define a Windows Messenger contact.
    /// </summary>
    [Guid("E7479A0F-BB19-44A5-968F-6F41D93EE0BC")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IMessengerContact
    {
        /// <summary>
        /// The native BSTR is marshaled into a managed string; the property is read-only.
        /// </summary>
        [DispId(1536)]
		string FriendlyName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1536)]
            get;
        }

        [DispId(1537)]
        [ComAliasName("MessengerAPILib.MISTATUS")]
		MISTATUS Status
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1537)]
            [return: ComAliasName("MessengerAPILib.MISTATUS")]
            get;
        }

        [DispId(1538)]
        string SigninName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1538)]
            get;
        }

        [DispId(1539)]
        string ServiceName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1539)]
            get;
        }

        /// <summary>
        /// Setting it issues a property-put on DispId 1540; if the native object refuses the
        /// change, the failing HRESULT is raised as COMException.
        /// </summary>
        [DispId(1540)]
        bool Blocked
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1540)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1540)]
            [param: In]
            set;
        }

        /// <summary>
        /// DispIds here do not follow declaration order; early binding uses the vtable slot from
        /// position and late binding uses the DispId, so both must stay as they are.
        /// </summary>
        [DispId(1543)]
        bool CanPage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1543)]
            get;
        }

        /// <summary>
        /// A parameterized getter exposed as an indexer named PhoneNumber; C# callers write
        /// contact[phoneType].
        /// </summary>
        [DispId(1544)]
        [IndexerName("PhoneNumber")]
		string this[[In][ComAliasName("MessengerAPILib.MPHONE_TYPE")] MPHONE_TYPE PhoneType]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1544)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1541)]
        bool IsSelf
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1541)]
            get;
        }

        /// <summary>
        /// get_Property and set_Property share DispId 1542, forming one parameterized property
        /// whose value is a VARIANT.
        /// </summary>
        [DispId(1542)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
		object get_Property([In][ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType);

        /// <summary>
        /// The selector comes first and the new value last, as a property-put expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1542)]
        void set_Property([In][ComAliasName("MessengerAPILib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [In][MarshalAs(UnmanagedType.Struct)] object pvPropVal);

        [DispId(1545)]
        string ServiceId
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1545)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
