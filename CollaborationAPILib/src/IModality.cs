namespace CollaborationAPILib
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dual COM interface for one channel of a conversation, bound by Guid, with members in vtable
    /// order. Reordering or inserting members shifts every later slot for early-bound callers. Most
    /// actions return an AsynchronousOperation and take an optional IUnknown callback plus a
    /// VARIANT state object. Reject and Accept are the exceptions: they are synchronous and return
    /// nothing, so no completion callback exists for them. Forward and Transfer take their target
    /// as IDispatch, so it has to be a dispatchable COM object, not a plain managed value.
    /// ConsultativeTransfer instead takes a Conversation interface. Enum arguments default to their
    /// None members when omitted: Connect to ucConnectOptionsNone, Disconnect and Reject to
    /// ucDisconnectReasonNone, and both transfers to ucTransferOptionsNone. CanInvoke and
    /// CanSetProperty let a caller check an action or property before calling it. SetProperty
    /// passes its value as a VARIANT.
    /// </summary>
    [Guid("D4B240B9-059B-4D13-8997-31B282B3BD43")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IModality
    {
        #region From Modality
        /// <summary>Modality.SetProperty</summary>
        /// <param name="_propertyType">CollaborationAPILib.ModalityProperty _propertyType (ByVal)</param>
        /// <param name="_propertyValue">object _propertyValue (ByVal)</param>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743815)]
        AsynchronousOperation SetProperty([ComAliasName("CollaborationAPILib.ModalityProperty"), In] ModalityProperty _propertyType, [MarshalAs(UnmanagedType.Struct), In] object _propertyValue, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.Connect</summary>
        /// <param name="_options">CollaborationAPILib.ModalityConnectOptions _options (In, Opt, ByVal)</param>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743816)]
        AsynchronousOperation Connect([Optional, DefaultParameterValue(ModalityConnectOptions.ucConnectOptionsNone), ComAliasName("CollaborationAPILib.ModalityConnectOptions"), In] ModalityConnectOptions _options, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.Disconnect</summary>
        /// <param name="_reason">CollaborationAPILib.ModalityDisconnectReason _reason (In, Opt, ByVal)</param>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743817)]
        AsynchronousOperation Disconnect([Optional, DefaultParameterValue(ModalityDisconnectReason.ucDisconnectReasonNone), ComAliasName("CollaborationAPILib.ModalityDisconnectReason"), In] ModalityDisconnectReason _reason, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.Reject</summary>
        /// <param name="_reason">CollaborationAPILib.ModalityDisconnectReason _reason (In, Opt, ByVal)</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743818)]
        void Reject([ComAliasName("CollaborationAPILib.ModalityDisconnectReason"), In] ModalityDisconnectReason _reason = ModalityDisconnectReason.ucDisconnectReasonNone);
        /// <summary>Modality.Accept</summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743819)]
        void Accept();
        /// <summary>Modality.Hold</summary>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743820)]
        AsynchronousOperation Hold([MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.Retrieve</summary>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743821)]
        AsynchronousOperation Retrieve([MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.Forward</summary>
        /// <param name="_contactOrCollaborationEndpoint">object _contactOrCollaborationEndpoint (In)</param>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743822)]
        AsynchronousOperation Forward([MarshalAs(UnmanagedType.IDispatch), In] object _contactOrCollaborationEndpoint, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.Transfer</summary>
        /// <param name="_contactOrCollaborationEndpoint">object _contactOrCollaborationEndpoint (In)</param>
        /// <param name="_options">CollaborationAPILib.TransferOptions _options (In, Opt, ByVal)</param>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743823)]
        AsynchronousOperation Transfer([MarshalAs(UnmanagedType.IDispatch), In] object _contactOrCollaborationEndpoint, [Optional, DefaultParameterValue(TransferOptions.ucTransferOptionsNone), ComAliasName("CollaborationAPILib.TransferOptions"), In] TransferOptions _options, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.ConsultativeTransfer</summary>
        /// <param name="_conversation">CollaborationAPILib.Conversation _conversation (In)</param>
        /// <param name="_options">CollaborationAPILib.TransferOptions _options (In, Opt, ByVal)</param>
        /// <param name="_modalityCallback">object _modalityCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743824)]
        AsynchronousOperation ConsultativeTransfer([MarshalAs(UnmanagedType.Interface), In] Conversation _conversation, [Optional, DefaultParameterValue(TransferOptions.ucTransferOptionsNone), ComAliasName("CollaborationAPILib.TransferOptions"), In] TransferOptions _options, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _modalityCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>Modality.CanInvoke</summary>
        /// <param name="_action">CollaborationAPILib.ModalityAction _action (ByVal)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743825)]
        bool CanInvoke([ComAliasName("CollaborationAPILib.ModalityAction"), In] ModalityAction _action);
        /// <summary>Modality.CanSetProperty</summary>
        /// <param name="_modalityProperty">CollaborationAPILib.ModalityProperty _modalityProperty (ByVal)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743826)]
        bool CanSetProperty([ComAliasName("CollaborationAPILib.ModalityProperty"), In] ModalityProperty _modalityProperty);
        #endregion
    }
}
