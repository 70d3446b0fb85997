/*
 * Wraps a COM subscription that watches a set of contacts. Contacts are added one at a time, by
 * URI, or as an array. Subscribe then starts updates at the chosen ContactSubscriptionRefreshRate
 * for the listed ContactInformationType values.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("FEAEFFD6-C800-46A0-B634-FDC415FEC211")]
    public class ContactSubscriptionClass : IContactSubscription, ContactSubscription
    {
        /// <summary>
        /// The information types are sent as a SAFEARRAY of VT_I4, so each enum value crosses as a
        /// 32-bit integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)]
        public virtual extern void Subscribe([In, ComAliasName("CollaborationAPILib.ContactSubscriptionRefreshRate")] ContactSubscriptionRefreshRate _subscriptionFreshness, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ContactInformationType[] _contactInformationTypes);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)]
        public virtual extern void Unsubscribe();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        public virtual extern void AddContact([In, MarshalAs(UnmanagedType.Interface)] Contact _contact);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        public virtual extern void RemoveContact([In, MarshalAs(UnmanagedType.Interface)] Contact _contact);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        public virtual extern void AddContactByUri([In, MarshalAs(UnmanagedType.BStr)] string _contactUri);
        /// <summary>
        /// The contacts are sent as a SAFEARRAY of VT_DISPATCH, so each element must be a
        /// COM-backed Contact that can be exposed through IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        public virtual extern void AddContacts([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_DISPATCH)] Contact[] _contacts);
    }
}
