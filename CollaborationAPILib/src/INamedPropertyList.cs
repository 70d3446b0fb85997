/*
 * Gives .NET code a typed view of a COM list of named properties. Each entry pairs a
 * BSTR-marshalled string ID with a VARIANT-marshalled value. Unlike the dictionary interfaces, it
 * can be changed: Add appends an ID and value, RemoveAt drops an entry by index, and Clear empties
 * it. Entries can be read by position through GetIDAt and GetValueAt, or by ID through
 * TryGetValue, which reports through its bool result whether the ID was found.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The runtime requests this Guid as the IID from the COM object. As a dual interface, its
    /// method order sets the vtable slots, and its DispIds, which skip one value between RemoveAt
    /// and GetIDAt, bind late-bound calls. Keep both exactly as declared, because renumbering or
    /// reordering them would send calls to the wrong COM member.
    /// </summary>
    [Guid("1A8A9402-E89F-40AE-88A8-B328391684B6")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INamedPropertyList
    {
        #region From NamedPropertyList
        /// <summary>NamedPropertyList.Add</summary>
        /// <param name="_propertyID">string _propertyID (ByVal)</param>
        /// <param name="_propertyValue">object _propertyValue (ByVal)</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743808)]
        void Add([MarshalAs(UnmanagedType.BStr), In] string _propertyID, [MarshalAs(UnmanagedType.Struct), In] object _propertyValue);
        /// <summary>NamedPropertyList.Clear</summary>
        [DispId(1610743809)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        /// <summary>NamedPropertyList.RemoveAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        void RemoveAt([In] int _index);
        /// <summary>NamedPropertyList.GetIDAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>string retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1610743812)]
        string GetIDAt([In] int _index);
        /// <summary>NamedPropertyList.GetValueAt</summary>
        /// <param name="_index">int _index (ByVal)</param>
        /// <returns>object retval</returns>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetValueAt([In] int _index);
        /// <summary>NamedPropertyList.TryGetValue</summary>
        /// <param name="_propertyID">string _propertyID (ByVal)</param>
        /// <param name="_propertyValue">object _propertyValue (Out)</param>
        /// <returns>bool retval</returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743814)]
        bool TryGetValue([MarshalAs(UnmanagedType.BStr), In] string _propertyID, [Out, MarshalAs(UnmanagedType.Struct)] out object _propertyValue);
        #endregion
    }
}
