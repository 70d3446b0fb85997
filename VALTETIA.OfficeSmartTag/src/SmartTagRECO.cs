namespace VALTETIA.OfficeSmartTag
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Galdevia.Collaboration.ApplicationConfiguration;
    using Galdevia.Collaboration.CustomMatching;
    using Languages;
    using log4net;
    using Microsoft.Office.Interop.SmartTag;

    /// <summary>
    /// The smart tag reco.
    /// </summary>
    public class SmartTagRecognizerImpl : SmartTagActivation, ISmartTagRecognizer, ISmartTagRecognizer2
    {
        #region Static Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartTagRecognizerImpl"/> class.
        /// </summary>
        public SmartTagRecognizerImpl()
            : base()
        {
        }

        #endregion

        #region Public Properties


        /// <summary>
        /// Gets ProgId.
        /// </summary>
        public string ProgId
        {
            get
            {
                // Derived from the runtime type, so each COM-visible subclass reports its own
                // ProgId attribute value, not the base class name.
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
                // The recognizer exposes a single tag type, and get_SmartTagName answers only for
                // ID 1.
                return 1;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The get_ desc.
        /// </summary>
        /// <param name="localeID">
        /// The locale id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_Desc(int localeID)
        {
            return VALTETIA.Languages.Properties.Resources.smartTagDesc;
        }

        /// <summary>
        /// The get_ name.
        /// </summary>
        /// <param name="localeID">
        /// The locale id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_Name(int localeID)
        {
            return "Galdevia Collaboration Services";
        }

        /// <summary>
        /// The get_ smart tag download url.
        /// </summary>
        /// <param name="smartTagID">
        /// The smart tag id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_SmartTagDownloadURL(int smartTagID)
        {
            return null;
        }

        /// <summary>
        /// The get_ smart tag name.
        /// </summary>
        /// <param name="smartTagID">
        /// The smart tag id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string get_SmartTagName(int smartTagID)
        {
            if (1 == smartTagID)
            {
                // This name must match the one committed in Recognize2 and the one the action
                // class checks in get_SmartTagName and get_VerbCount; changing one alone breaks
                // the link between recognizer and action.
                return "urn:schemas-galdevia-com:ace:valtetia#smarttag";
            } 

            // Any ID other than 1 has no tag type.
            return null;
        }

        /// <summary>
        /// The smart tag initialize.
        /// </summary>
        /// <param name="applicationName">
        /// The application name.
        /// </param>
        public void SmartTagInitialize(string applicationName)
        {

        }

        /// <summary>
        /// Recognize implentation for Office 2000 (Recognize(String Text,IF_TYPE T, Int32 Locale,ISmartTagRecognizerSite Site)).
        /// </summary>
        /// <param name="text">
        /// The text to be recognised.
        /// </param>
        /// <param name="dataType">
        /// The data type.
        /// </param>
        /// <param name="localeID">
        /// The locale ID.
        /// </param>
        /// <param name="recognizerSite">
        /// The recognition Site.
        /// </param>
        public void Recognize(string text, IF_TYPE dataType, int localeID, ISmartTagRecognizerSite recognizerSite)
        {
        }

        /// <summary>
        /// Recognize implementation for Office 2003/2007/2010
        /// (Recognize2(String Text, IF_TYPE T, Int32 localID, ISmartTagRecognizerSite Site, 
        /// String ApplicationName, ISmartTagTokenList TokenList)).
        /// </summary>
        /// <param name="text">
        /// The text to be recognised.
        /// </param>
        /// <param name="dataType">
        /// The data type.
        /// </param>
        /// <param name="localeID">
        /// The locale ID.
        /// </param>
        /// <param name="site">
        /// The recognition Site.
        /// </param>
        /// <param name="applicationName">
        /// The application name.
        /// </param>
        /// <param name="tokenList">
        /// The tokenList.
        /// </param>
        public void Recognize2(
            string text, IF_TYPE dataType, int localeID, ISmartTagRecognizerSite2 site, string applicationName, ISmartTagTokenList tokenList)
        {
            // These two operators won't work on Office 2000 but as Recognize is defined first it will use
            // that.
            try
            {
                // When setup failed in the base constructor nothing is recognized, so the text is
                // left untagged.
                if (this.Active)
                {
                    // The full document text is written to the debug log.
                    logger.Debug("Recognize2: app='" + applicationName + "' text='" + text + "' localeID='" + localeID + "'");
                    // The office locale ID decides the default country rule used when matching
                    // numbers without a country code.
                    var locale = new SmartTagLocale((uint)localeID);                    
                    var elements = MatchedElement.FindElements(text, new MatchingProperties(locale, false, false));

                    foreach (var element in elements)
                    {
                        ISmartTagProperties bag = site.GetNewPropertyBag();
                        // The matched call element travels with the tag under this key; the action
                        // reads it back under the same key to place the call, so both strings must
                        // stay equal.
                        bag.Write("VALTETIA.OfficeSmartTag.CallElement", element.CallElement);
                        // Index is shifted by one because the site expects 1-based positions while
                        // the matcher gives 0-based ones; for example a match at index 4 of length
                        // 10 is committed at 5, 10.
                        site.CommitSmartTag2("urn:schemas-galdevia-com:ace:valtetia#smarttag", element.Index + 1, element.Length, bag);

                        logger.Debug("Recognize2 commit: Element='" + element.CallElement + "' idx='" + (element.Index + 1) + "' len='" + element.Length + "'");
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and dropped so a recognition failure never reaches the
                // office program.
                logger.Error("Recognize2 exception.", e);
            }
        }

        /// <summary>
        /// The display property page.
        /// </summary>
        /// <param name="smartTagID">
        /// The smart tag id.
        /// </param>
        /// <param name="localeID">
        /// The locale id.
        /// </param>
        public void DisplayPropertyPage(int smartTagID, int localeID)
        {
        }

        /// <summary>
        /// The get_ property page.
        /// </summary>
        /// <param name="smartTagID">
        /// The smart tag id.
        /// </param>
        /// <param name="localeID">
        /// The locale id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool get_PropertyPage(int smartTagID, int localeID)
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// The x86 and x64 classes differ only in GUID and ProgId; registration picks one by process
    /// bitness, so these values must stay in step with SmartTagRegistration.
    /// </summary>
    [Guid("134A615C-4FF1-4510-A48F-DA72A57742A6")]
    [ProgId("VALTETIA.OfficeSmartTagRecogniser")]
    [ComVisible(true)]
    public class SmartTagRecognizer : SmartTagRecognizerImpl
    {
    }

    [Guid("9D6FB979-B74D-4625-A15E-DDAEC7F9B33F")]
    [ProgId("VALTETIA.OfficeSmartTagRecogniserX64")]
    [ComVisible(true)]
    public class SmartTagRecognizerX64 : SmartTagRecognizerImpl
    {
    }
}
