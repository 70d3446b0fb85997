namespace VALTETIA.OfficeSmartTag
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Common;
    using Extensions;
    using Languages;
    using log4net;
    using Microsoft.Office.Interop.SmartTag;

    /// <summary>
    /// The smart tag action.
    /// </summary>
    public class SmartTagActionImpl : SmartTagActivation, ISmartTagAction, ISmartTagAction2
    {
        #region Static Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Fields

        /// <summary>
        /// Object for placing the call.
        /// </summary>
        private SmartTagCalledParty calledParty;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartTagActionImpl"/> class.
        /// </summary>
        public SmartTagActionImpl()
            : base()
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Invoke Verb Implementation for Office 2000 (InvokeVerb(int VerbID, string ApplicationName, Object Target,
        ///  ISmartTagProperties Properties, string Text, string Xml)).
        /// </summary>
        /// <param name="verbID">
        /// VerbID.
        /// </param>
        /// <param name="applicationName">
        /// ApplicationName.
        /// </param>
        /// <param name="target">
        /// Target.
        /// </param>
        /// <param name="properties">
        /// Properties.
        /// </param>
        /// <param name="text">
        /// Text.
        /// </param>
        /// <param name="xml">
        /// Xml.
        /// </param>
        public void InvokeVerb(
           int verbID, string applicationName, object target, ISmartTagProperties properties, string text, string xml)
        {

        }
        #endregion
        #region ISmartTagAction Members


        /// <summary>
        /// Gets ProgId.
        /// </summary>
        public string ProgId
        {
            // Taken from the runtime type, so the x86 and x64 subclasses each report their own
            // ProgId.
            get
            {
                return Marshal.GenerateProgIdForType(this.GetType());
            }
        }

        /// <summary>
        /// Gets SmartTagCount.
        /// </summary>
        public int SmartTagCount
        {
            get
            {
                // Two tag types are handled: ID 1 is this add-in's own tag and ID 2 is the office
                // person name tag, as get_SmartTagName shows.
                return 2;
            }
        }

        /// <summary>
        ///     Gets the description of the Smart Tag action. /// </summary>
        /// <param name="localeID"></param>
        /// <returns></returns>
        public string get_Desc(int localeID)
        {
            return VALTETIA.Languages.Properties.Resources.smartTagDesc;
        }

        /// <summary>
        /// Gets the name of the Smart Tag recognizer.
        /// </summary>
        /// <param name="localeID">
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_Name(int localeID)
        {
            return "Galdevia Collaboration Services";
        }

        /// <summary>
        /// Returns the caption for the Smart Tag menu item. Word calls this method for each Smart Tag that it has recognized,
        ///  for each Smart Tag action in this Smart Tag recognizer that is associated with a recognized Smart Tag, and for
        ///  each verb exposed.
        /// </summary>
        /// <param name="smartTagID">
        /// The smart tag ID.
        /// </param>
        /// <param name="localeID">
        /// The locale ID.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_SmartTagCaption(int smartTagID, int localeID)
        {
            return VALTETIA.Languages.Properties.Resources.CollaborationApplicationNameShort;
        }

        /// <summary>
        /// <para>
        /// Returns the Smart Tag type or subtype.  
        /// </para>
        /// <para>
        /// Word calls this method for each Smart Tag that it has recognized, and for each Smart Tag action in this Smart Tag recognizer that is associated with a recognized Smart Tag.  
        /// </para>
        /// <para>
        /// For Smart Tag recognizers, the returned value should match the value returned by the get_SmartTagName method, 
        /// for example, http://www.microsoft.com/example#example_1. 
        /// For Smart Tag actions, 
        /// the returned value should match the value returned by the get_SmartTagName method if all Smart Tags that are recognized by this Smart Tag recognizer can be handled by the action, 
        /// for example, http://www.microsoft.com/example#example_1. 
        /// If Smart Tags from different Smart Tag recognizers can be handled by this action, 
        /// the values should be suffixed to the Smart Tag namespace of the Smart Tag that is recognized by this Smart Tag recognizer, 
        /// for example, http://www.microsoft.com/example#example_1&http://www.microsoft.com/example#example_2.
        /// </para>
        /// Also refer to the section <see href="http://msdn.microsoft.com/en-us/library/bb265679.aspx#Y3888">Determining When An Action Is Verb-Based</see>.
        /// </summary>
        /// <param name="smartTagID">The smart tag ID.</param>
        /// <returns>The smart tag type or subtype.</returns>
        public string get_SmartTagName(int smartTagID)
        {
            // For smart tag recognizer, ID should be 1
            if (1 == smartTagID)
            {
                // Must match the recognizer's tag name so numbers it finds get this action.
                return "urn:schemas-galdevia-com:ace:valtetia#smarttag";
            }

            // Every ID other than 1 maps to the built-in person name tag type, so contact names
            // recognized by the office program also get call entries.
            return "urn:schemas-microsoft-com:office:smarttags#PersonName";
        }

        /// <summary>
        /// Returns the menu item caption corresponding to the Verb ID.
        /// </summary>
        /// <param name="verbID">
        /// The verb ID.
        /// </param>
        /// <param name="applicationName">
        /// The application name.
        /// </param>
        /// <param name="localeID">
        /// The locale ID.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_VerbCaptionFromID(int verbID, string applicationName, int localeID)
        {
            // Captions come from get_VerbCaptionFromID2 instead.
            return null;
        }

        /// <summary>
        /// Returns the number of verbs supported for the given smart tag type.
        /// </summary>
        /// <param name="smartTagName">
        /// The smart tag name.
        /// </param>
        /// <returns>
        /// The number of verbs.
        /// </returns>
        public int get_VerbCount(string smartTagName)
        {
            // An unknown tag name gives zero verbs, so no menu entries are shown for it.
            var count = 0;

            if (smartTagName == "urn:schemas-galdevia-com:ace:valtetia#smarttag")
            {
                count = Constants.VerbIds;
            }
            else if (smartTagName == "urn:schemas-microsoft-com:office:smarttags#PersonName")
            {
                // 13 verbs for a name gives IDs 11 to 23 through get_VerbID, one per possible
                // contact number; this count and the 11..23 ranges below must change together.
                count = Constants.PersonaVerbIds;
            }

            return count;
        }

        /// <summary>
        /// Returns the VerbID based on the Verb index.
        /// <para>
        /// Word calls this method for the following: when a document is selected and all smart tags in the document are updated
        /// to display their Smart Tag indicators; when a data type is shared within the Word 2003 application with another
        /// Office application, for example, Microsoft PowerPoint 2003, and an Word 2003 action is associated with that data type. 
        /// For each smart type that Smart Tag recognizers can recognize that they support, Word calls this function to
        /// determine associated actions. Word then calls get_VerbCount to determine how many verbs are registered by an action.
        /// If more than one verb is registered, no linked action is associated with that data type.
        /// If only one verb is registered, the action is associated with the data type as a linked action.
        /// </para>
        /// Also refer to the section <see href="http://msdn.microsoft.com/en-us/library/bb290279.aspx#Y3874">Cross-Application Support For Smart Tags</see>.
        /// </summary>
        /// <param name="smartTagName">
        /// The smart tag name.
        /// </param>
        /// <param name="verbIndex">
        /// The verb index.
        /// </param>
        /// <returns>
        /// The verb ID.
        /// </returns>
        public int get_VerbID(string smartTagName, int verbIndex)
        {
            if (smartTagName == "urn:schemas-microsoft-com:office:smarttags#PersonName")
            {
                // Person name verbs are shifted by 10 so index 1 becomes ID 11 and index 13
                // becomes ID 23, kept apart from the recognizer verb ID 1. checked throws on
                // overflow instead of wrapping.
                return checked(Constants.PersonaVerbIdBase + verbIndex);
            }

            // For the own tag the only index is 1, which is used as the verb ID directly.
            return verbIndex;
        }

        /// <summary>
        /// Returns the verb name corresponding to the verb ID.
        /// </summary>
        /// <param name="verbID">
        /// The verb ID.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_VerbNameFromID(int verbID)
        {
            if (verbID == Constants.VerbId)
            {
                // Every verb ID other than 1 is a contact verb.
                return "valtetiaCall";
            }

            return "personaCall";
        }

        /// <summary>
        /// The get_ verb caption from ID 2.
        /// </summary>
        /// <param name="verbID">
        /// The verb ID.
        /// </param>
        /// <param name="applicationName">
        /// The application name.
        /// </param>
        /// <param name="localeID">
        /// The locale ID.
        /// </param>
        /// <param name="properties">
        /// The properties.
        /// </param>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <param name="xml">
        /// The XML.
        /// </param>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_VerbCaptionFromID2(
            int verbID, string applicationName, int localeID, ISmartTagProperties properties, string text, string xml, object target)
        {
            var caption = string.Empty;

            try
            {
                // When setup failed the caption stays empty, and an empty caption hides the entry.
                if (this.Active)
                {
                    logger.Debug("get_VerbCaptionFromID2: verbID='" + verbID + "' localeID='" + localeID + "' app='" + applicationName + "' text='" + text + "' XML='" + xml + "'");

                    // IDs 11 to 23 are the contact verbs from get_VerbID; they follow the 13 count
                    // in get_VerbCount.
                    if (verbID >= Constants.MinimumPersonaVerbId && verbID <= Constants.MaximumPersonaVerbId)
                    {
                        // Phone numbers from contacts
                        if (this.calledParty.Name != text)
                        {
                            // The called party is only renamed when the text changes, since the
                            // host asks for each of the 13 captions of the same name in turn.
                            this.calledParty.Name = text;
                        }

                        caption = this.GetMenuItemName(verbID);
                    }
                    else if (verbID == Constants.VerbId)
                    {
                        // number passed in from smart tag recogniser
                        var bag = string.Empty;

                        if (properties != null)
                        {
                            // Reads the call element stored by the recognizer under the same key
                            // in Recognize2.
                            bag = properties.get_Read("VALTETIA.OfficeSmartTag.CallElement");
                            logger.Debug("get_VerbCaptionFromID2: bag='" + bag + "'");
                        }

                        // Falls back to the visible tag text when no stored element is present or
                        // it is empty.
                        if (string.IsNullOrEmpty(bag))
                        {
                            this.calledParty.Number = text;
                        }
                        else
                        {
                            this.calledParty.Number = bag;
                        }

                        caption = this.GetMenuItemName(verbID);
                    }
                }

                // calledParty is created only in SmartTagInitialize; if the host calls here first,
                // the resulting exception is logged and an empty caption is returned.
                logger.Debug("get_VerbCaptionFromID2 : rc = " + caption);
            }
            catch (Exception e)
            {
                logger.Error("get_VerbCaptionFromID2 Exception.", e);
            }

            return caption;
        }

        /// <summary>
        /// Creates the called party for the given application.
        /// </summary>
        /// <param name="applicationName">
        /// </param>
        public void SmartTagInitialize(string applicationName)
        {
            // The host calls this before asking for captions or invoking verbs; calledParty is
            // null until then.
            this.calledParty = new SmartTagCalledParty(applicationName);
        }

        /// <summary>
        /// Returns a value that indicates if the caption is dynamic.
        /// </summary>
        /// <param name="verbID">
        /// </param>
        /// <param name="applicationName">
        /// </param>
        /// <param name="localeID">
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool get_IsCaptionDynamic(int verbID, string applicationName, int localeID)
        {
            // True makes the host ask get_VerbCaptionFromID2 for each tag, so captions can show
            // the actual number or contact.
            return true;
        }

        /// <summary>
        /// Returns a value that indicates if the Smart Tag indicator is shown.
        /// </summary>
        /// <param name="verbID">
        /// </param>
        /// <param name="applicationName">
        /// </param>
        /// <param name="localeID">
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool get_ShowSmartTagIndicator(int verbID, string applicationName, int localeID)
        {
            return true;
        }

        /// <summary>
        /// Invoke Verb Implementation for Office 2003/2007/2010
        /// (InvokeVerb2(int VerbID, string ApplicationName, Object Target, ISmartTagProperties Properties, 
        /// string Text, string Xml, long LocaleID)).
        /// </summary>
        /// <param name="verbID">
        /// VerbID.
        /// </param>
        /// <param name="applicationName">
        /// Application name.
        /// </param>
        /// <param name="target">
        /// Target.
        /// </param>
        /// <param name="properties">
        /// Properties.
        /// </param>
        /// <param name="text">
        /// Text.
        /// </param>
        /// <param name="xml">
        /// XML.
        /// </param>
        /// <param name="localeID">
        /// The locale ID.
        /// </param>
        public void InvokeVerb2(
            int verbID, string applicationName, object target, ISmartTagProperties properties, string text, string xml, int localeID)
        {
            try
            {
                // Unlike the caption method, this runs without checking Active.
                logger.Debug("InvokeVerb2: verbID='" + verbID + "' app='" + applicationName + "' text='" + text + "' XML='" + xml + "'");

                // The called party is updated again here, because the last caption request may
                // have been for a different tag than the one clicked.
                if (verbID >= Constants.MinimumPersonaVerbId && verbID <= Constants.MaximumPersonaVerbId)
                {
                    // Phone numbers from contacts
                    if (this.calledParty.Name != text)
                    {
                        this.calledParty.Name = text;
                    }
                }
                else if (verbID == Constants.VerbId)
                {
                    // number passed in from smart tag recogniser
                    var bag = string.Empty;

                    if (properties != null)
                    {
                        bag = properties.get_Read("VALTETIA.OfficeSmartTag.CallElement");
                        logger.Debug("InvokeVerb2: bag='" + bag + "'");
                    }
                    
                    if (string.IsNullOrEmpty(bag))
                    {
                        this.calledParty.Number = text;
                    }
                    else
                    {
                        this.calledParty.Number = bag;
                    }
                }

                // Runs for every verb ID; IDs outside 1 and 11..23 place no call but still release
                // the target.
                this.MenuItemHandler(verbID, target);
            }
            catch (Exception e)
            {
                // Exceptions are logged and dropped so a failed call never reaches the office
                // program.
                logger.Error("InvokeVerb2 Exception.", e);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Function to format the text for a particular menu item.
        /// </summary>
        /// <param name="verbID">Verb ID of the menu entry.</param>
        /// <returns>caption text.</returns>
        private string GetMenuItemName(int verbID)
        {
            var text = string.Empty;

            // Without contacts no caption is built, and the empty text hides the entry.
            if (this.calledParty.HasContacts)
            {
                if (verbID == Constants.VerbId)
                { 
                    // passed in from Smart Tag Recognizer
                    text = string.Format(
                        VALTETIA.Languages.Properties.Resources.callButton, this.calledParty.Number.DisplayTelephoneNumber(true));
                }
                else if (verbID >= Constants.MinimumPersonaVerbId && verbID <= Constants.MaximumPersonaVerbId)
                {
                    // Verb IDs 11..23 map to contact entries 0..12, for example ID 11 is entry 0;
                    // a null entry leaves the caption empty so unused slots stay hidden.
                    var cn = this.calledParty[verbID - Constants.MinimumPersonaVerbId];

                    if (cn != null)
                    {
                        text = string.Format(VALTETIA.Languages.Properties.Resources.callButton, cn);
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// Handler for menu item click.
        /// </summary>
        /// <param name="verbID">Verb number.</param>
        /// <param name="target">Contextual menu target.</param>
        private void MenuItemHandler(int verbID, object target)
        {
            try
            {
                if (verbID >= Constants.MinimumPersonaVerbId && verbID <= Constants.MaximumPersonaVerbId)
                {
                    // Uses the same 11-based offset as GetMenuItemName, so the clicked caption and
                    // the dialled entry agree.
                    this.calledParty.MakeCall(verbID - Constants.MinimumPersonaVerbId);
                }
                else if (verbID == Constants.VerbId)
                {
                    // The recognizer verb always dials entry 0 of the called party.
                    this.calledParty.MakeCall(0);
                }
            }
            finally
            {
                // Released in finally so the host object is given back even when the call fails.
                if (target != null)
                {
                    // To fix a problem with Excel 2000, we explicitly call ReleaseComObject here.
                    Marshal.ReleaseComObject(target);
                    // Forces a collection so any other runtime wrappers holding the target are
                    // cleared at once, not at some later collection.
                    GC.Collect();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// The x86 and x64 action classes differ only in GUID and ProgId; SmartTagRegistration chooses
    /// one by process bitness, so these values must stay in step with it.
    /// </summary>
    [Guid("6DBCD34B-55B5-46A8-B976-F317EFF8117D")]
    [ProgId("VALTETIA.OfficeSmartTagAction")]
    [ComVisible(true)]
    public class SmartTagAction : SmartTagActionImpl
    {
    }

    [Guid("1B550248-98D1-4886-9368-F66A7AC5157C")]
    [ProgId("VALTETIA.OfficeSmartTagActionX64")]
    [ComVisible(true)]
    public class SmartTagActionX64 : SmartTagActionImpl
    {
    }
}
