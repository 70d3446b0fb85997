/*
 * Wraps a COM dictionary that maps ContactSetting keys to values returned as VARIANTs. Values can
 * be read by key with TryGetValue and ContainsKey, or enumerated by position with GetKeyAt and
 * GetValueAt.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("60A8F660-C321-4761-8AFF-41072DCFDD03")]
    public class ContactSettingDictionaryClass : IContactSettingDictionary, ContactSettingDictionary
    {
        /// <summary>
        /// Returns false when the key is absent. On success, _value holds the VARIANT converted to
        /// a .NET object, whose type depends on the setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        public virtual extern bool TryGetValue([In, ComAliasName("CollaborationAPILib.ContactSetting")] ContactSetting _key, [Out, MarshalAs(UnmanagedType.Struct)] out object _value);
        /// <summary>
        /// Used together with GetValueAt at the same index to walk the entries as key/value pairs.
        /// </summary>
        [return: ComAliasName("CollaborationAPILib.ContactSetting")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        public virtual extern ContactSetting GetKeyAt([In] int _index);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)]
        public virtual extern object GetValueAt([In] int _index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        public virtual extern bool ContainsKey([In, ComAliasName("CollaborationAPILib.ContactSetting")] ContactSetting _key);
    }
}
