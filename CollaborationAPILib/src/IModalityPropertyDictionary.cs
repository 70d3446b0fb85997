/*
 * Gives .NET code a typed view of a COM dictionary keyed by ModalityProperty whose values cross
 * the boundary as VARIANTs (UnmanagedType.Struct), so they surface as plain object. A caller
 * checks a key with ContainsKey, reads one value with TryGetValue, or walks keys and values by
 * position with GetKeyAt and GetValueAt. Because nothing here types the value, the caller must
 * cast or unbox it according to the property it asked for.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the IID requested from the COM object. As a dual ComImport interface, its member
    /// order fixes the vtable slots, and its DispIds serve IDispatch callers. Reordering members or
    /// changing either value makes calls reach the wrong method or fail to bind.
    /// </summary>
    [Guid("62074904-8D06-43FE-A531-E63DF7FDC2E7")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IModalityPropertyDictionary
    {
        #region From ModalityPropertyDictionary
        /// <summary>ModalityPropertyDictionary.TryGetValue</summary>
        /// <param name="_propertyType">CollaborationAPILib.ModalityProperty _propertyType (ByVal)</param>
        /// <param name="_itemValue">object _itemValue (Out)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        bool TryGetValue([ComAliasName("CollaborationAPILib.ModalityProperty"), In] ModalityProperty _propertyType, [Out, MarshalAs(UnmanagedType.Struct)] out object _itemValue);
        /// <summary>ModalityPropertyDictionary.GetKeyAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>CollaborationAPILib.ModalityProperty retval</returns>
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("CollaborationAPILib.ModalityProperty")]
        ModalityProperty GetKeyAt([In] int _index);
        /// <summary>ModalityPropertyDictionary.GetValueAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>object retval</returns>
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValueAt([In] int _index);
        /// <summary>ModalityPropertyDictionary.ContainsKey</summary>
        /// <param name="_propertyType">CollaborationAPILib.ModalityProperty _propertyType (ByVal)</param>
        /// <returns>bool retval</returns>
        [DispId(1610743815)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ContainsKey([ComAliasName("CollaborationAPILib.ModalityProperty"), In] ModalityProperty _propertyType);
        #endregion
    }
}
