/*
 * Gives .NET code a typed view of a COM dictionary whose keys are ModalityStateChangeProperty
 * values, even though the parameters are named _modalityType. Its values arrive as
 * VARIANT-marshalled objects. Lookup works by key through ContainsKey and TryGetValue, or by
 * position through GetKeyAt and GetValueAt, each forwarded to the COM object. Only read operations
 * are declared, so managed code cannot add or remove entries through this interface and must cast
 * each returned value itself.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This Guid is the IID the runtime uses when casting a COM object to this interface. Because
    /// the interface is dual, the declaration order of its members defines the vtable layout, so
    /// that order and each DispId must stay exactly as declared.
    /// </summary>
    [Guid("C79E4169-535F-4A41-8DE2-C65A90D9503D")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IModalityStateChangePropertyDictionary
    {
        #region From ModalityStateChangePropertyDictionary
        /// <summary>ModalityStateChangePropertyDictionary.TryGetValue</summary>
        /// <param name="_modalityType">CollaborationAPILib.ModalityStateChangeProperty _modalityType (ByVal)</param>
        /// <param name="_itemValue">object _itemValue (Out)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        bool TryGetValue([ComAliasName("CollaborationAPILib.ModalityStateChangeProperty"), In] ModalityStateChangeProperty _modalityType, [Out, MarshalAs(UnmanagedType.Struct)] out object _itemValue);
        /// <summary>ModalityStateChangePropertyDictionary.GetKeyAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>CollaborationAPILib.ModalityStateChangeProperty retval</returns>
        [DispId(1610743813)]
        [return: ComAliasName("CollaborationAPILib.ModalityStateChangeProperty")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        ModalityStateChangeProperty GetKeyAt([In] int _index);
        /// <summary>ModalityStateChangePropertyDictionary.GetValueAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>object retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743814)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValueAt([In] int _index);
        /// <summary>ModalityStateChangePropertyDictionary.ContainsKey</summary>
        /// <param name="_modalityType">CollaborationAPILib.ModalityStateChangeProperty _modalityType (ByVal)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743815)]
        bool ContainsKey([ComAliasName("CollaborationAPILib.ModalityStateChangeProperty"), In] ModalityStateChangeProperty _modalityType);
        #endregion
    }
}
