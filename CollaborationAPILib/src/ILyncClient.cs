namespace CollaborationAPILib
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// COM interop declaration of a dual interface; the runtime binds it by this Guid, so the Guid
    /// and every DispId must stay as they are or calls reach the wrong member or fail. It extends
    /// IClient, whose members come first in the vtable. The member order here is the vtable order
    /// and must not be rearranged or filled in with new members. Each lifecycle call returns an
    /// AsynchronousOperation straight away instead of blocking. Callers also pass an optional
    /// callback and an optional state object; state is marshalled as a VARIANT and callback as
    /// IUnknown. Optional BStr arguments default to the text "0", not to null or empty, so an
    /// omitted argument sends that literal. Initialize defaults to ucAllFeatures unless narrowed.
    /// The DispIds skip values, which only matters for late-bound callers, who dispatch by those
    /// numbers.
    /// </summary>
    [Guid("C413A27F-601E-4261-B9E3-0EB966F4E7D1")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface ILyncClient : IClient
    {
        #region From ILyncClient
        /// <summary>ILyncClient.SignIn</summary>
        /// <param name="_userUri">string _userUri (In, Opt)</param>
        /// <param name="_domainAndUsername">string _domainAndUsername (In, Opt)</param>
        /// <param name="_password">string _password (In, Opt)</param>
        /// <param name="_CommunicatorClientCallback">object _CommunicatorClientCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809344)]
        AsynchronousOperation SignIn([MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _userUri, [MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _domainAndUsername, [MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _password, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _CommunicatorClientCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>ILyncClient.SignOut</summary>
        /// <param name="_CommunicatorClientCallback">object _CommunicatorClientCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809345)]
        AsynchronousOperation SignOut([MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _CommunicatorClientCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>ILyncClient.CreateApplicationRegistration</summary>
        /// <param name="_appGuid">string _appGuid (In)</param>
        /// <param name="_appName">string _appName (In)</param>
        /// <returns>ApplicationRegistration retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809351)]
        ApplicationRegistration CreateApplicationRegistration([MarshalAs(UnmanagedType.BStr), In] string _appGuid, [MarshalAs(UnmanagedType.BStr), In] string _appName);
        /// <summary>ILyncClient.Initialize</summary>
        /// <param name="_clientName">string _clientName (In)</param>
        /// <param name="_version">string _version (In, Opt)</param>
        /// <param name="_clientShortName">string _clientShortName (In, Opt)</param>
        /// <param name="_clientNameAbbreviation">string _clientNameAbbreviation (In, Opt)</param>
        /// <param name="_clientLongName">string _clientLongName (In, Opt)</param>
        /// <param name="_supportedFeatures">CollaborationAPILib.SupportedFeatures _supportedFeatures (In, Opt, ByVal)</param>
        /// <param name="_CommunicatorClientCallback">object _CommunicatorClientCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809353)]
        AsynchronousOperation Initialize([MarshalAs(UnmanagedType.BStr), In] string _clientName, [MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _version, [MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _clientShortName, [MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _clientNameAbbreviation, [MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("0"), In] string _clientLongName, [Optional, DefaultParameterValue(SupportedFeatures.ucAllFeatures), In, ComAliasName("CollaborationAPILib.SupportedFeatures")] SupportedFeatures _supportedFeatures, [MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _CommunicatorClientCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        /// <summary>ILyncClient.Shutdown</summary>
        /// <param name="_CommunicatorClientCallback">object _CommunicatorClientCallback (In, Opt)</param>
        /// <param name="_state">object _state (In, Opt)</param>
        /// <returns>AsynchronousOperation retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809354)]
        AsynchronousOperation Shutdown([MarshalAs(UnmanagedType.IUnknown), Optional, In, IUnknownConstant] object _CommunicatorClientCallback, [MarshalAs(UnmanagedType.Struct), Optional, In] object _state);
        #endregion
    }
}
