/*
 * Declares the managed side of a COM type library for collaboration objects: a sink that turns
 * incoming access-permission event calls into delegate calls, COM-imported classes whose extern
 * methods the runtime routes to the underlying COM object, and enums whose integer values cross
 * the COM boundary unchanged. The connect, hold, transfer and similar actions on AVModalityClass
 * return an AsynchronousOperation. That operation can later be cancelled through
 * AsynchronousOperationClass. Those actions also take an optional callback and state object, which
 * are handed to the COM object along with the call. The imported classes name their event
 * interfaces through ComSourceInterfaces, and the sink class holds the handlers those events
 * reach.
 */
namespace CollaborationAPILib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// Hidden from type-library browsers and exposing no class interface, so COM sees only the
    /// _IAccessPermissionEvents methods it implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IAccessPermissionEvents_SinkHelper : _IAccessPermissionEvents {
        /// <summary>
        /// Target for OnAccessEntryAdded. It stays null until a handler is assigned, and while
        /// null, incoming added events are silently dropped.
        /// </summary>
        public _IAccessPermissionEvents_OnAccessEntryAddedEventHandler m_OnAccessEntryAddedDelegate;
        
        /// <summary>
        /// Target for OnAccessEntryRemoved. It follows the same null rule as the added delegate.
        /// </summary>
        public _IAccessPermissionEvents_OnAccessEntryRemovedEventHandler m_OnAccessEntryRemovedDelegate;
        
        /// <summary>
        /// Starts at zero. Besides this value, the sink's only state is the two delegate fields.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Called from the COM side when an entry is added. The null check means an event arriving
        /// before a handler is set does nothing rather than throwing NullReferenceException.
        /// </summary>
        public void OnAccessEntryAdded(AccessPermission source, AccessEntryCollectionChangedEventData eventData) {
            if ((this.m_OnAccessEntryAddedDelegate != null)) {
                this.m_OnAccessEntryAddedDelegate(source, eventData);
            }
        }
        
        public void OnAccessEntryRemoved(AccessPermission source, AccessEntryCollectionChangedEventData eventData) {
            if ((this.m_OnAccessEntryRemovedDelegate != null)) {
                this.m_OnAccessEntryRemovedDelegate(source, eventData);
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly can create a sink. Every field starts empty, and
        /// events do nothing until a delegate is attached.
        /// </summary>
        internal _IAccessPermissionEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnAccessEntryAddedDelegate = null;
            this.m_OnAccessEntryRemovedDelegate = null;
        }
    }
    
    /// <summary>
    /// The double null ends the null-separated list that ComSourceInterfaces reads, which here
    /// names a single event interface, _IAVModalityEvents.
    /// </summary>
    [ComImport()]
    [Guid("BA2BD6F3-7676-42E3-89C6-10CEB3F7E106")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("CollaborationAPILib._IAVModalityEvents\0\0")]
    public class AVModalityClass : IAVModality, AVModality, CollaborationAPILib._IAVModalityEvents_Event {
        /// <summary>
        /// Has no managed body. InternalCall hands the call to the runtime, which invokes the COM
        /// method identified by the DispId. The value is marshaled as a VARIANT
        /// (UnmanagedType.Struct).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743815)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation SetProperty([In] [ComAliasName("CollaborationAPILib.ModalityProperty")] ModalityProperty _propertyType, [In] [MarshalAs(UnmanagedType.Struct)] object _propertyValue, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        /// <summary>
        /// Omitting _options sends ucConnectOptionsNone. An omitted callback is passed as a null
        /// IUnknown, as IUnknownConstant specifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743816)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation Connect([In] [Optional] [DefaultParameterValue(CollaborationAPILib.ModalityConnectOptions.ucConnectOptionsNone)] [ComAliasName("CollaborationAPILib.ModalityConnectOptions")] ModalityConnectOptions _options, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743817)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation Disconnect([In] [Optional] [DefaultParameterValue(CollaborationAPILib.ModalityDisconnectReason.ucDisconnectReasonNone)] [ComAliasName("CollaborationAPILib.ModalityDisconnectReason")] ModalityDisconnectReason _reason, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        /// <summary>
        /// Unlike most methods here, it returns nothing, so there is no AsynchronousOperation to
        /// track or cancel. The default reason is supplied by a plain C# default value instead of
        /// DefaultParameterValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743818)]
        public virtual extern void Reject([In] [ComAliasName("CollaborationAPILib.ModalityDisconnectReason")] ModalityDisconnectReason _reason = CollaborationAPILib.ModalityDisconnectReason.ucDisconnectReasonNone);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743819)]
        public virtual extern void Accept();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743820)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation Hold([In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743821)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation Retrieve([In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        /// <summary>
        /// The target is marshaled as IDispatch, so the method accepts any automation object. The
        /// parameter name allows either a contact or a collaboration endpoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743822)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation Forward([In] [MarshalAs(UnmanagedType.IDispatch)] object _contactOrCollaborationEndpoint, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743823)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation Transfer([In] [MarshalAs(UnmanagedType.IDispatch)] object _contactOrCollaborationEndpoint, [In] [Optional] [DefaultParameterValue(CollaborationAPILib.TransferOptions.ucTransferOptionsNone)] [ComAliasName("CollaborationAPILib.TransferOptions")] TransferOptions _options, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743824)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AsynchronousOperation ConsultativeTransfer([In] [MarshalAs(UnmanagedType.Interface)] Conversation _conversation, [In] [Optional] [DefaultParameterValue(CollaborationAPILib.TransferOptions.ucTransferOptionsNone)] [ComAliasName("CollaborationAPILib.TransferOptions")] TransferOptions _options, [In] [Optional] [MarshalAs(UnmanagedType.IUnknown)] [IUnknownConstant()] object _modalityCallback, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object _state);
        
        /// <summary>
        /// Returns only whether the COM object reports the action as possible. Calling it first
        /// lets a caller skip actions that the current state would not allow.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743825)]
        public virtual extern bool CanInvoke([In] [ComAliasName("CollaborationAPILib.ModalityAction")] ModalityAction _action);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743826)]
        public virtual extern bool CanSetProperty([In] [ComAliasName("CollaborationAPILib.ModalityProperty")] ModalityProperty _modalityProperty);
    }
    
    /// <summary>
    /// The numbers are what crosses the COM boundary, so renumbering a member changes which scope
    /// the COM object receives.
    /// </summary>
    public enum AccessEntryScope {
        
        ucAccessEntryScopeUser = 0,
        
        ucAccessEntryScopeDomain = 1,
        
        ucAccessEntryScopeEnterprise = 2,
        
        ucAccessEntryScopeFederated = 3,
        
        ucAccessEntryScopePublic = 4,
        
        ucAccessEntryScopeEveryone = 5,
    }
    
    /// <summary>
    /// Each method is dispatched by DispId to the COM object. The Can* pair gives callers a way to
    /// test whether a set or clear is allowed before attempting it.
    /// </summary>
    [ComImport()]
    [Guid("B37552F7-36B6-4EF3-80C2-47F17957E683")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AccessEntryClass : IAccessEntry, AccessEntry {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        public virtual extern void SetPermission([In] [MarshalAs(UnmanagedType.Interface)] AccessPermission _permission);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        public virtual extern void ClearPermission();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743813)]
        public virtual extern bool CanSetPermission([In] [MarshalAs(UnmanagedType.Interface)] AccessPermission _permission);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743814)]
        public virtual extern bool CanClearPermission();
    }
    
    /// <summary>
    /// Implements the same event interface that _IAccessPermissionEvents_SinkHelper receives, which
    /// connects this class's added and removed events to that sink.
    /// </summary>
    [ComImport()]
    [Guid("19CC2B4B-2489-450C-9708-A6C28282AA76")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("CollaborationAPILib._IAccessPermissionEvents\0\0")]
    public class AccessPermissionClass : IAccessPermission, AccessPermission, CollaborationAPILib._IAccessPermissionEvents_Event {
        /// <summary>
        /// The scope and id together select the entry, with the id marshaled as a BSTR. The bool
        /// result reports whether an entry was found, and _accessEntry carries the entry back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        public virtual extern bool TryGetValue([In] [ComAliasName("CollaborationAPILib.AccessEntryScope")] AccessEntryScope _scope, [In] [MarshalAs(UnmanagedType.BStr)] string _entryId, [MarshalAs(UnmanagedType.Interface)] out AccessEntry _accessEntry);
        
        /// <summary>
        /// Takes the same lookup keys as TryGetValue but returns nothing, so the entry comes back
        /// only through _accessEntry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        public virtual extern void GetAccessEntry([In] [ComAliasName("CollaborationAPILib.AccessEntryScope")] AccessEntryScope _scope, [In] [MarshalAs(UnmanagedType.BStr)] string _entryId, [MarshalAs(UnmanagedType.Interface)] out AccessEntry _accessEntry);
    }
    
    /// <summary>
    /// The values are sparse rather than consecutive, and each number is sent to COM as written, so
    /// a new member needs its own explicit value.
    /// </summary>
    public enum AccessLevel {
        
        ucAccessLevelDefault = 0,
        
        ucAccessLevelExternal = 100,
        
        ucAccessLevelColleague = 200,
        
        ucAccessLevelWorkgroup = 300,
        
        ucAccessLevelFriends = 400,
        
        ucAccessLevelBlocked = 32000,
    }
    
    /// <summary>
    /// Holds no managed state. Add, remove and the window-property setter are all single calls
    /// forwarded to the COM object.
    /// </summary>
    [ComImport()]
    [Guid("B7A53E76-8630-4A93-9771-940012A1371B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ApplicationRegistrationClass : IApplicationRegistration, ApplicationRegistration {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743808)]
        public virtual extern void AddRegistration();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743809)]
        public virtual extern void RemoveRegistration();
        
        /// <summary>
        /// Both URLs are marshaled as BSTRs, and the size is sent as the integer value of
        /// ConversationWindowExtensionSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        public virtual extern void SetExtensibilityWindowProperties([In] [MarshalAs(UnmanagedType.BStr)] string _intrnalUrl, [In] [MarshalAs(UnmanagedType.BStr)] string _externalUrl, [In] [ComAliasName("CollaborationAPILib.ConversationWindowExtensionSize")] ConversationWindowExtensionSize _windowSize);
    }
    
    /// <summary>
    /// This is the type that AVModalityClass's asynchronous actions return. The only operation it
    /// declares here is cancellation.
    /// </summary>
    [ComImport()]
    [Guid("E6A9D57E-838C-43D1-9F12-E47C844531E0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AsynchronousOperationClass : IAsynchronousOperation, AsynchronousOperation {
        /// <summary>
        /// Forwards to the COM object and returns nothing, so the caller gets no indication here of
        /// whether the operation had already finished.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743814)]
        public virtual extern void CancelOperation();
    }
}
