using System;
using System.Collections.Generic;

namespace Galdevia.Collaboration.COM.Interfaces
{
    /// <summary>
    /// A list of all the GUIDs associated with this project
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.BadPractice", "AvoidVisibleConstantFieldRule ",
        Justification = "They are used as attribute arguments, and as such they must be constant expressions")]
    public static class Guids
    {
        /// <summary>
        /// Application Initializer
        /// </summary>
        /// <remarks>Only used internally by UC Office Integration</remarks>
        public const string ClsidUCOfficeIntegration = "C849D132-E849-43FE-AAC0-7FD56AE4735B";

        /// <summary>
        /// Application
        /// </summary>
        /// <remarks>Requires UC Office Integration</remarks>
        public const string ClsidLyncClient = "D407A7FC-283A-40E4-886C-9B6F3DA403FC";
        /// <summary>
        /// Personal information and settings
        /// </summary>
        public const string ClsidSelf = "E8896815-2DC2-490A-BD0A-111310E62AD2";
        /// <summary>
        /// Automation specific functionality and events
        /// </summary>
        public const string ClsidAutomation = "4E7B05D1-8385-4F44-82AC-E3AC3A3E01C1";

        /// <summary>
        /// Contact manager provides access to contacts and contact related objects.
        /// </summary>
        public const string ClsidContactManager = "60CA56FE-08B5-4823-8208-EA41FEF25E99";
        /// <summary>
        /// Provides an IContactInformationDictionary for a given contact.
        /// </summary>
        public const string ClsidContactInformationDictionary = "DE6FB202-36DF-4224-A2D6-8D503127F6F2";
        /// <summary>
        /// The contact.
        /// </summary>
        public const string ClsidContact = "668AC2F0-A654-4E8B-9756-86B14801C72D";
        /// <summary>
        /// This interface provides access to the subscribability and capabilities of a contact.
        /// </summary>
        public const string ClsidContactSubscription = "7135A693-6B58-40D4-93C7-34DFF2B6902C";
        /// <summary>
        /// ContactSettingDictionary provides an IStringDictionary for a given contact.
        /// </summary>
        public const string ClsidContactSettingDictionary = "15FA4AAB-E7E6-4D8A-9082-1B4CF47F223E";
        /// <summary>
        /// This interface provides access to information about changes in the contact information.
        /// </summary>
        public const string ClsidContactInformationChangedEventData = "FC25D9C8-8155-4886-BC0C-85FACA5AA3E5";

        /// <summary>
        /// Provides an IGroupCollection of the contacts for a given group.
        /// </summary>
        public const string ClsidGroupCollection = "3609354F-E91C-43AD-A6E1-067FCE9297DE";
        /// <summary>
        /// GroupCollectionChangedEventData allows for the changed groups to be seen.
        /// </summary>
        public const string ClsidGroupCollectionChangedEventData = "75DCAE63-2E53-4BD4-8A97-11476308FDBC";
        /// <summary>
        /// The group object
        /// </summary>
        public const string ClsidGroup = "38867764-2552-4E9B-B15B-BC2E5A83356A";

        /// <summary>
        /// Represents an operation that will complete asynchronously.
        /// </summary>
        public const string ClsidAsynchronousOperation = "253327E8-8E6B-490E-A88B-724867A3475A";
        /// <summary>
        /// This object minimally contains a value for a language code and the associated culture.
        /// </summary>
        public const string ClsidLocaleString = "1B84F64A-0CCF-4DC2-A608-EF8A8ADB537F";

        /// <summary>
        /// Provides messaging functionality
        /// </summary>
        public const string ClsidMessenger = "9442B66D-76F8-43E4-BFD4-A618AB83774E";


        #region AppIDs
        /// <summary>
        /// AppService GUID for the applications primary AppID
        /// </summary>
        public const string AppidService = "21FF0D42-9D0E-46C1-A604-98B86ADF694E";
        #endregion


        ///<summary>The GUIDs of all the classes listed above</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.BadPractice", "AvoidVisibleConstantFieldRule ",
            Justification = "They are used as attribute arguments, and as such they must be constant expressions")]
        public static readonly List<Guid> ClassGuids = new List<Guid>(new Guid[]
        {
            new Guid(ClsidUCOfficeIntegration), new Guid(ClsidLyncClient), new Guid(ClsidSelf), new Guid(ClsidAutomation),
            new Guid(ClsidContactManager), new Guid(ClsidContactInformationDictionary), new Guid(ClsidContact), new Guid(ClsidContactSubscription),
            new Guid(ClsidContactSettingDictionary), new Guid(ClsidContactInformationChangedEventData), new Guid(ClsidGroupCollection), new Guid(ClsidGroupCollectionChangedEventData),
            new Guid(ClsidGroup), new Guid(ClsidAsynchronousOperation), new Guid(ClsidMessenger), new Guid(ClsidLocaleString)
        });
    }
}
