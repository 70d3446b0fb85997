using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MessengerAPILib
{
    /// <summary>
    /// The IMessengerGroup interface represents a collection of Contact objects which are
    /// attached to the same group.  This interface is used to manipulate groups and does not act as a collection of
    /// grouped Contact objects.  The IMessenger.MyGroups property
    /// returns a collection of groups as a IMessengerGroups collection.  Each group in this collection contains a collection of Contact
    /// objects that reside in that particular group. 
    /// </summary>
    [ComImport, Guid("E1AF1038-B884-44CB-A535-1C3C11A3D1DB"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable) ]
    public interface IMessengerGroup
    {
        /// <summary>
        /// Returns the collection of Contact objects contained within the Group.
        /// </summary>
        /// <returns>
        /// An IMessengerContacts collection containing all the Contact objects in the Group.  If
        /// there are no contacts in the group then Null is returned.
        /// </returns>
        [DispId(0x683)]
        object Contacts
        {
            // Returns IDispatch, and it may be null for an empty group. Check for null before
            // casting to IMessengerContacts.
            [DispId(0x683)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Get or set the group name for this Group.
        /// </summary>
        /// <returns>
        /// <para>Get - a string containing the group name for the Group.</para>
        /// <para>Set - A value to assign to the group</para>
        /// </returns>
        [DispId(0x684)]
        string Name
        {
            // The group name is returned as a BStr converted to a managed string.
            [DispId(0x684)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The new name is marshaled as a BStr. Assigning it renames the group on the client
            // side.
            [DispId(0x684)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Adds a contact to the group. To add contacts to the group locally, applications should first explicitly create
        /// Contacts using the IMessengerUser::CreateContactObject method.  The properties of this
        /// contact can be set to identify the contact as described in the Contact Interface section.
        /// </summary>
        /// <param name="vContact">A variant containing a IMessengerContact object or an interface that is a derived from the IMessengerContact object. It may
        /// also be a variant containing a contact's SigninName. </param>
        /// <returns>
        /// A void value
        /// </returns>
        [DispId(0x685)]
        void AddContact([In, MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// Removes a contact from the group.
        /// </summary>
        /// <param name="vContact">A variant containing a IMessengerContact object or an interface that is a derived from the IMessengerContact object. It may
        /// also be a variant containing a contact's SigninName. </param>
        /// <returns>A void value</returns>
        [DispId(0x686)]
        void RemoveContact([In, MarshalAs(UnmanagedType.Struct)] object vContact);

        /// <summary>
        /// Service property contains the a reference to the service that contains the group.  
        /// </summary>
        /// <returns>
        /// An IMessengerService object.
        /// </returns>
        [DispId(0x687)]
        object Service
        {
            // Returns IDispatch. Callers cast it to IMessengerService to read the service details.
            [DispId(0x687)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

    }

    /// <summary>
    /// Collection of groups, shaped like IMessengerContacts. Item is the default member (DispId 0),
    /// and enumeration goes through DispId -4. Unlike the contacts collection, Remove is declared
    /// first here, and that declaration order fixes the vtable slots.
    /// </summary>
    [ComImport, Guid("E1AF1028-B884-44CB-A535-1C3C11A3D1DB"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable) ]
    public interface IMessengerGroups :  IEnumerable
    {
        /// <summary>
        /// The group must be passed as the COM IDispatch group object taken from this collection.
        /// </summary>
        [DispId(0x681)]
        void Remove([In, MarshalAs(UnmanagedType.IDispatch)] object pGroup);

        /// <summary>
        /// Number of groups. Use it to bound calls to Item.
        /// </summary>
        [DispId(0x682)]
        int Count
        {
            // Same dispatch id as the property.
            [DispId(0x682)]
            get;
        }

        /// <summary>
        /// DispId 0 makes Item the default member for late-bound indexing. The result is a bare
        /// IDispatch group object.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In] int Index);

        /// <summary>
        /// The custom marshaler adapts the client's IEnumVARIANT to IEnumerator so foreach works.
        /// FRestricted hides the member from scripting browsers.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a") ]
        new IEnumerator GetEnumerator();
    }
}
