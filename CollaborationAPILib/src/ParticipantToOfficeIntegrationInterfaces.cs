/*
 * Declares COM-imported dual interfaces through which managed code reaches native objects for
 * conference participants, participant properties, previous-conversation stores, recent contacts,
 * the signed-in user's phones and published details, sign-in settings, and an entry point that
 * hands out further interfaces by version string. None of them holds managed state: every member
 * is InternalCall, so the runtime forwards each call across COM, and each Guid attribute selects
 * which native interface is queried. Long-running actions return an AsynchronousOperation and take
 * an optional callback object plus an optional state value. Cheap checks such as CanAdmit or
 * CanSetProperty return a bool synchronously and can be queried before the matching action is
 * attempted. Collections expose enumeration through the new-enum dispatch identifier, and
 * dictionaries expose lookup both by key and by index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CollaborationAPILib {
    
    /// <summary>
    /// Because the interface is ComImport and dual, the order of its method declarations fixes the
    /// vtable slots that early-bound calls use. Inserting or reordering a member shifts every later
    /// call onto a different native method. The DispId values govern only late-bound IDispatch
    /// calls. Each action passes its callback as an IUnknown and its state as a VARIANT. Both are
    /// optional in C#, so Admit() or Deny() can be called with no arguments at all.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("4875C050-BA9C-4A05-891E-E7B0A9463664")]
    [ComImport()]
    public interface IParticipant {
        
        // Sets or removes the display name, phone number, or email address corresponding to a
        // participant.
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation SetProperty([In] [ComAliasName("CollaborationAPILib.ParticipantProperty")] ParticipantProperty _propertyType, [In] [MarshalAs(UnmanagedType.Struct)] object _propertyValue, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _participantCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        // Sets the mute status of a conference participant.
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation SetMute([In] bool _mute, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _participantCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        // Indicates whether the specified property type may be set.
        [DispId(1610743816)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanSetProperty([In] [ComAliasName("CollaborationAPILib.ParticipantProperty")] ParticipantProperty _participantProperty);

        // Allows a participant in the inbound connected state to be admitted to the
        // conference.
        [DispId(1610743817)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation Admit([In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _participantCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        // Allows a participant in the inbound connected state to be denied admission to the
        // conference. 
        [DispId(1610743818)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation Deny([In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _participantCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        // Indicates whether the current participant can be admitted to a conference in a
        // connected state.
        [DispId(1610743819)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanAdmit();

        // Indicates whether the current participant can be denied to a conference in a
        // connected state.
        [DispId(1610743820)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanDeny();

        // Indicates whether the participant can muted.
        [DispId(1610743821)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanBeMuted();

        // Indicates whether the specified participant action can be invoked.
        [DispId(1610743822)]
        [TypeLibFunc(TypeLibFuncFlags.FSource)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanInvoke([In] [ComAliasName("CollaborationAPILib.ParticipantAction")] ParticipantAction _action);
    }

    /// <summary>
    /// Participant list, enumerable from managed code because the inherited IEnumerable contract is
    /// backed by the redeclared GetEnumerator below.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("FD02E775-CB9D-4CE3-9243-115C81E5F11C")]
    [ComImport()]
    public interface IParticipantCollection : System.Collections.IEnumerable {

        /// <summary>
        /// DispId -4 is the standard COM identifier for a new-enumerator member. The custom
        /// marshaler wraps the native IEnumVARIANT as a managed IEnumerator, so foreach works over
        /// the collection. FRestricted marks the member as not meant to be called directly from
        /// macro languages. The new modifier is needed because IEnumerable already declares
        /// GetEnumerator.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The participant is passed as a COM interface pointer, so the native collection locates
        /// it and returns its position as an int.
        /// </summary>
        [DispId(1610743811)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int IndexOf([In] [MarshalAs(UnmanagedType.Interface)] Participant _participant);
    }

    /// <summary>
    /// Read-only view of participant properties keyed by ParticipantProperty;
    /// IParticipant.SetProperty is the path in this file that changes them.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("8665FD95-7720-4F9E-B605-6ABCBD7EDFF4")]
    [ComImport()]
    public interface IParticipantPropertyDictionary {
        /// <summary>
        /// Looks up a key without throwing for an absent key. The bool reports presence, and the
        /// out parameter receives the value as a VARIANT, so its managed runtime type depends on
        /// which property was stored.
        /// </summary>
        [DispId(1610743812)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool TryGetValue([In] [ComAliasName("CollaborationAPILib.ParticipantProperty")] ParticipantProperty _propertyType, [MarshalAs(UnmanagedType.Struct)] out object _itemValue);
        
        /// <summary>
        /// Index-based access: to read one entry, pass the same index to GetKeyAt and then to
        /// GetValueAt.
        /// </summary>
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("CollaborationAPILib.ParticipantProperty")]
        ParticipantProperty GetKeyAt([In] int _index);
        
        /// <summary>
        /// The value comes back as a VARIANT unwrapped to object, matching what TryGetValue hands
        /// out for the same key.
        /// </summary>
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValueAt([In] int _index);
        
        /// <summary>
        /// Answers presence only. When the value is also needed, a single TryGetValue call saves a
        /// second round trip across COM.
        /// </summary>
        [DispId(1610743815)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ContainsKey([In] [ComAliasName("CollaborationAPILib.ParticipantProperty")] ParticipantProperty _propertyType);
    }

    /// <summary>
    /// Enumerable set of previous conversations. Only enumeration is declared, using the same
    /// new-enum marshaling as the participant collection.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("81C9D13F-A4F9-4E13-92D3-BB271E8DF3D2")]
    [ComImport()]
    public interface IPreviousConversationCollection : System.Collections.IEnumerable {

        /// <summary>
        /// Same new-enum contract as the participant collection: the IEnumVARIANT is wrapped for
        /// foreach, and new hides the inherited declaration.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Manager for one store of previous conversations. Connect and Reset are synchronous void
    /// calls, while item retrieval is asynchronous and reports through the optional callback and
    /// state.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("ACABFA1C-0738-4C4D-AF7E-326873CF4ACE")]
    [ComImport()]
    public interface IPreviousConversationsManager {
        /// <summary>
        /// There is no PreserveSig, so a failing HRESULT from the native side surfaces in managed
        /// code as an exception rather than as a return value.
        /// </summary>
        [DispId(1610743810)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Connect();
        
        /// <summary>
        /// Takes no arguments and returns nothing, so any failure reaches the caller only as an
        /// exception translated from the HRESULT.
        /// </summary>
        [DispId(1610743811)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
        
        // GetUnreadItems
        [DispId(1610743816)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation GetUnreadItems([In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _previousConversationsManagerCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        // GetAllItems
        [DispId(1610743817)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation GetAllItems([In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _previousConversationsManagerCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
    }

    /// <summary>
    /// Maps each PreviousConversationsType to its PreviousConversationsManager. A caller picks a
    /// manager here first and then calls Connect or one of the Get methods on it.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("15D4461D-C7EB-45CB-B214-F1C45FED1DB2")]
    [ComImport()]
    public interface IPreviousConversationsManagerDictionary {
        /// <summary>
        /// Returns the key at an index; paired with GetValueAt at the same index, it yields one
        /// type-and-manager entry.
        /// </summary>
        [DispId(1610743812)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("CollaborationAPILib.PreviousConversationsType")]
        PreviousConversationsType GetKeyAt([In] int _index);
        
        /// <summary>
        /// The manager comes back as a COM interface pointer wrapped in a runtime-callable wrapper.
        /// </summary>
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PreviousConversationsManager GetValueAt([In] int _index);
        
        /// <summary>
        /// Looks up a manager without an exception for a missing type. The bool reports whether one
        /// was found, and the out parameter carries it.
        /// </summary>
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool TryGetValue([In] [ComAliasName("CollaborationAPILib.PreviousConversationsType")] PreviousConversationsType _type, [MarshalAs(UnmanagedType.Interface)] out PreviousConversationsManager _pastConversations);
        
        /// <summary>
        /// Presence check only. TryGetValue does the check and the fetch in one call.
        /// </summary>
        [DispId(1610743815)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ContainsKey([In] [ComAliasName("CollaborationAPILib.PreviousConversationsType")] PreviousConversationsType _type);
    }

    /// <summary>
    /// Derives from IGroup and redeclares several members with new, so those calls bind through
    /// this interface's own vtable and dispatch ids rather than through the base declarations.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("DCDEA425-B5F2-4719-A3B4-69FFB9770BE6")]
    [ComImport()]
    public interface IRecentContacts : IGroup {

        /// <summary>
        /// New-enum member as in the other collections; here the marshaled enumerator walks the
        /// contacts held in recent contacts.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Lookup by URI, which is sent as a BSTR. The bool reports whether a contact matched, and
        /// the out parameter hands back the Contact.
        /// </summary>
        [DispId(1610743810)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool TryGetContact([In] [MarshalAs(UnmanagedType.BStr)] string _uri, [MarshalAs(UnmanagedType.Interface)] out Contact _value);
        
        // AddContact
        [DispId(1610809347)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation AddContact([In] [MarshalAs(UnmanagedType.Interface)] Contact _contact, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _groupCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        // RemoveContact
        [DispId(1610809348)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation RemoveContact([In] [MarshalAs(UnmanagedType.Interface)] Contact pContact, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _groupCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        // CanInvoke
        [DispId(1610809350)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanInvoke([In] [ComAliasName("CollaborationAPILib.GroupAction")] GroupAction _action, [In] [Optional] [MarshalAs(UnmanagedType.Interface)] Contact _contact);
        
        /// <summary>
        /// Returns the contact at the given index as a Contact interface; new hides the IGroup
        /// member of the same name.
        /// </summary>
        [DispId(1610874880)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Contact GetValueAt([In] int _index);
    }

    /// <summary>
    /// CreatePhone returns a Phone object synchronously, and an array of such objects can be sent
    /// with SetPhones. SetPhone, RemovePhone and GetPhone each address a single phone by its
    /// ContactEndpointType. PublishContactInformation sends its types and values as two separate
    /// SAFEARRAYs: one of 4-byte integers and one of VARIANTs.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("4DA899D3-FAC7-4F43-8E4A-1987988FBC9B")]
    [ComImport()]
    public interface ISelf {
        // PublishContactInformation with Callback
        [DispId(1610743808)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AsynchronousOperation PublishContactInformation([In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] PublishableContactInformationType[] _publishablePresenceItemTypes, [In] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] object[] _publishablePresenceItemValues, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _selfCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        /// <summary>
        /// A synchronous factory with no callback. When _toBePublished is omitted, C# supplies the
        /// signature default, true.
        /// </summary>
        [DispId(1610743810)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Phone CreatePhone([In] [ComAliasName("CollaborationAPILib.ContactEndpointType")] ContactEndpointType _phoneType, [In] [MarshalAs(UnmanagedType.BStr)] string _phoneUri, [In] bool _toBePublished = true);
        
        // CanSetPhone
        [DispId(1610743811)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanSetPhone([In] [ComAliasName("CollaborationAPILib.ContactEndpointType")] ContactEndpointType _phoneType);
        
        // SetPhones
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation SetPhones([In][MarshalAs(UnmanagedType.SafeArray,SafeArraySubType=VarEnum.VT_DISPATCH)] 
			 Phone[] _phones, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _selfCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        /// <summary>
        /// The SAFEARRAY of dispatch pointers is converted into a managed CustomAvailabilityState
        /// array. Calling with no argument sends a locale id of 0.
        /// </summary>
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_DISPATCH)]
        CustomAvailabilityState[] GetPublishableCustomAvailabilityStates([In] int _localeId = 0);

        /// <summary>
        /// Optional plus DefaultParameterValue(true) gives the same omitted-argument result as
        /// CreatePhone's default: SetPhone(type, uri) sends true for _toBePublished.
        /// </summary>
        [DispId(1610743818)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation SetPhone([In] [ComAliasName("CollaborationAPILib.ContactEndpointType")] ContactEndpointType _phoneType, [In] [MarshalAs(UnmanagedType.BStr)] string _phoneUri, [In] [Optional] [DefaultParameterValue(true)] bool _toBePublished, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _selfCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        /// <summary>
        /// Removal is keyed by endpoint type alone; no URI is passed.
        /// </summary>
        [DispId(1610743819)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AsynchronousOperation RemovePhone([In] [ComAliasName("CollaborationAPILib.ContactEndpointType")] ContactEndpointType _phoneType, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _selfCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);

        /// <summary>
        /// A synchronous lookup keyed by endpoint type, the same key that SetPhone and RemovePhone
        /// use.
        /// </summary>
        [DispId(1610743820)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Phone GetPhone([In] [ComAliasName("CollaborationAPILib.ContactEndpointType")] ContactEndpointType _phoneType);

        /// <summary>
        /// Returns a setting as a VARIANT, so the managed type of the result depends on which
        /// SettingItemTypeInternal was requested.
        /// </summary>
        [DispId(1610743822)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSettingInternal([In] [ComAliasName("CollaborationAPILib.SettingItemTypeInternal")] SettingItemTypeInternal _settingItem);
    }

    /// <summary>
    /// Holds a single synchronous check of whether a given SignInConfigurationType may be set.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("F8DF0B4B-A4CE-476B-81D3-9FBA98461B62")]
    [ComImport()]
    public interface ISignInConfiguration {

        // CanSet
        [DispId(1610743808)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CanSet([In] [ComAliasName("CollaborationAPILib.SignInConfigurationType")] SignInConfigurationType _configurationType);
    }

    /// <summary>
    /// Each member takes a version string, marshaled as a BSTR, together with its request.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("6A222195-F65E-467F-8F77-EB180BD85288")]
    [ComImport()]
    public interface IUCOfficeIntegration {
        
        /// <summary>
        /// Returns the OIFeature value the native side reports for the given version string.
        /// </summary>
        [DispId(1610743808)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("CollaborationAPILib.OIFeature")]
        OIFeature GetSupportedFeatures([In] [MarshalAs(UnmanagedType.BStr)] string _version);
        
        /// <summary>
        /// The BSTR result is converted into a managed string.
        /// </summary>
        [DispId(1610743809)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetAuthenticationInfo([In] [MarshalAs(UnmanagedType.BStr)] string _version);
        
        /// <summary>
        /// The result is an IDispatch pointer typed as object. The caller casts it to the managed
        /// interface that matches the requested OIInterface. A cast to an interface the object does
        /// not support fails when the runtime's QueryInterface is refused.
        /// </summary>
        [DispId(1610743810)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetInterface([In] [MarshalAs(UnmanagedType.BStr)] string _version, [In] [ComAliasName("CollaborationAPILib.OIInterface")] OIInterface _interface);
    }
}
