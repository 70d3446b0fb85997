/*
 * Wraps a COM contact-manager object so .NET code can find contacts, run lookups and searches,
 * manage groups and create subscriptions. Each method is an extern stub: the runtime marshals the
 * arguments (strings as BSTR, contacts and groups as interface pointers, state as VARIANT) and
 * forwards the call to the COM object, which does all the work. The operations that change or
 * query the directory return an AsynchronousOperation handle instead of a result. Contacts from
 * GetContactByUri, GetContactByTel or GetSelfContact can be passed to RemoveContactFromAllGroups
 * or to a subscription from CreateSubscription.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the COM class ID that `new ContactManagerClass()` activates. ClassInterface None
    /// means only the listed interfaces are exposed. ComSourceInterfaces names
    /// _IContactManagerEvents as the outgoing event interface, and _IContactManagerEvents_Event
    /// lets .NET handlers attach to those events.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("43EAF09A-5DD2-4CE7-9B03-FCEED187BF48"), ComSourceInterfaces("CollaborationAPILib._IContactManagerEvents\0\0")]
    public class ContactManagerClass : IContactManager, ContactManager, _IContactManagerEvents_Event
    {
        /// <summary>
        /// The URI goes to the COM object as a BSTR, and the Contact comes back as a COM interface
        /// pointer wrapped by the runtime.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)]
        public virtual extern Contact GetContactByUri([In, MarshalAs(UnmanagedType.BStr)] string _contactUri);
        /// <summary>
        /// The callback object is marshaled as IUnknown and _state as a VARIANT. Both are optional,
        /// so a caller can start the lookup and keep only the returned AsynchronousOperation.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        public virtual extern AsynchronousOperation Lookup([In, MarshalAs(UnmanagedType.BStr)] string _lookupString, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object _contactsAndGroupsCallback, [In, Optional, MarshalAs(UnmanagedType.Struct)] object _state);
        /// <summary>
        /// The returned ContactSubscription is the object whose AddContact, AddContacts and
        /// Subscribe members decide which contacts are watched and how often.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        public virtual extern ContactSubscription CreateSubscription();
        /// <summary>
        /// When the optional parameters are left out, the defaults apply. `Search("smith")` behaves
        /// like Search("smith", ucSearchProviderDefault, ucSearchAllFields, ucSearchDefault, 30u),
        /// so at most 30 results are requested. The enum values are passed through unchanged under
        /// their type-library aliases.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        public virtual extern AsynchronousOperation Search([In, MarshalAs(UnmanagedType.BStr)] string _searchString, [In, Optional, DefaultParameterValue(SearchProviders.ucSearchProviderDefault), ComAliasName("CollaborationAPILib.SearchProviders")] SearchProviders _providers, [In, Optional, DefaultParameterValue(SearchFields.ucSearchAllFields), ComAliasName("CollaborationAPILib.SearchFields")] SearchFields _searchFields, [In, Optional, DefaultParameterValue(SearchOptions.ucSearchDefault), ComAliasName("CollaborationAPILib.SearchOptions")] SearchOptions _searchOptions, [In, Optional, DefaultParameterValue(30u)] uint _maxResults, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object _contactsAndGroupsCallback, [In, Optional, MarshalAs(UnmanagedType.Struct)] object _state);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)]
        public virtual extern AsynchronousOperation RemoveContactFromAllGroups([In, MarshalAs(UnmanagedType.Interface)] Contact _contact, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object _contactsAndGroupsCallback, [In, Optional, MarshalAs(UnmanagedType.Struct)] object _state);
        /// <summary>
        /// Takes one SearchProviders value and returns the provider's identifier as a BSTR
        /// converted to a .NET string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        public virtual extern string GetSearchProviderID([In, ComAliasName("CollaborationAPILib.SearchProviders")] SearchProviders _provider);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        public virtual extern AsynchronousOperation AddCustomGroup([In, MarshalAs(UnmanagedType.BStr)] string _customGroupName, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object _contactsAndGroupsCallback, [In, Optional, MarshalAs(UnmanagedType.Struct)] object _state);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        public virtual extern AsynchronousOperation AddDistributionGroup([In, MarshalAs(UnmanagedType.Interface)] DistributionGroup _distributionGroup, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object _contactsAndGroupsCallback, [In, Optional, MarshalAs(UnmanagedType.Struct)] object _state);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)]
        public virtual extern AsynchronousOperation RemoveGroup([In, MarshalAs(UnmanagedType.Interface)] Group _group, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object _contactsAndGroupsCallback, [In, Optional, MarshalAs(UnmanagedType.Struct)] object _state);
        /// <summary>
        /// Takes no arguments and returns nothing. Any effect on existing subscriptions happens
        /// inside the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)]
        public virtual extern void SuspendSubscriptions();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000b)]
        public virtual extern void ResumeSubscriptions();
        [return: ComAliasName("CollaborationAPILib.SearchFields")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000c)]
        public virtual extern SearchFields GetSearchFields();
        /// <summary>
        /// Takes the same SearchProviders value as GetSearchProviderID and reports that provider's
        /// state as a SearchProviderStatusType.
        /// </summary>
        [return: ComAliasName("CollaborationAPILib.SearchProviderStatusType")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000d)]
        public virtual extern SearchProviderStatusType GetSearchProviderStatus([In, ComAliasName("CollaborationAPILib.SearchProviders")] SearchProviders _provider);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000e)]
        public virtual extern string GetExpertSearchQueryString([In, MarshalAs(UnmanagedType.BStr)] string _searchString);
        /// <summary>
        /// Needs no argument. The COM object resolves which contact is the signed-in user.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)]
        public virtual extern Contact GetSelfContact();
        /// <summary>
        /// Looks up a contact by telephone URI rather than by the contact URI taken by
        /// GetContactByUri.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020010)]
        public virtual extern Contact GetContactByTel([In, MarshalAs(UnmanagedType.BStr)] string _telUri);
    }
}
