/*
 * Gives .NET code a typed view of a COM dictionary that maps ModalityTypes keys to Modality
 * objects. A caller can test a key with ContainsKey, fetch by key with TryGetValue, or read keys
 * and values by position with GetKeyAt and GetValueAt. Each call is forwarded by the runtime to
 * the underlying COM object. The enum key passes by value, and the Modality result comes back as a
 * COM interface pointer.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid makes the runtime ask the COM object for the interface under that
    /// IID. Because the interface is dual, the declared method order fixes the vtable slots, so
    /// methods must not be reordered, inserted or removed. Each DispId must also stay as declared
    /// for late-bound callers.
    /// </summary>
    [Guid("ED5040FA-8F8F-4876-BF6D-9C62F5EFFD5B")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IModalityDictionary
    {
        #region From ModalityDictionary
        /// <summary>ModalityDictionary.TryGetValue</summary>
        /// <param name="_modalityType">CollaborationAPILib.ModalityTypes _modalityType (ByVal)</param>
        /// <param name="_itemValue">CollaborationAPILib.Modality _itemValue (Out)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        bool TryGetValue([ComAliasName("CollaborationAPILib.ModalityTypes"), In] ModalityTypes _modalityType, [MarshalAs(UnmanagedType.Interface)] out Modality _itemValue);
        /// <summary>ModalityDictionary.GetKeyAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>CollaborationAPILib.ModalityTypes retval</returns>
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("CollaborationAPILib.ModalityTypes")]
        ModalityTypes GetKeyAt([In] int _index);
        /// <summary>ModalityDictionary.GetValueAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>CollaborationAPILib.Modality retval</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Modality GetValueAt([In] int _index);
        /// <summary>ModalityDictionary.ContainsKey</summary>
        /// <param name="_modalityType">CollaborationAPILib.ModalityTypes _modalityType (ByVal)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743815)]
        bool ContainsKey([ComAliasName("CollaborationAPILib.ModalityTypes"), In] ModalityTypes _modalityType);
        #endregion
    }
}
