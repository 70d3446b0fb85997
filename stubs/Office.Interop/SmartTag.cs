// Stand-in for the Office Smart Tag interop types (Microsoft.Office.Interop.SmartTag) that the
// smart tag (011) implements and calls. Office is not on these machines. These are the contracts
// only: Office is the side that creates the recognizer and action, hands them a recognizer site
// and a property bag, and calls them.
namespace Microsoft.Office.Interop.SmartTag
{
    /// <summary>The kind of text handed to a recognizer.</summary>
    public enum IF_TYPE
    {
    }

    /// <summary>Values stored with a recognized tag, read back when its action runs.</summary>
    public interface ISmartTagProperties
    {
        string get_Read(string Key);

        void Write(string Key, string Value);
    }

    /// <summary>The tokens of the recognized text.</summary>
    public interface ISmartTagTokenList
    {
    }

    /// <summary>The site of the Office 2000 recognizer call.</summary>
    public interface ISmartTagRecognizerSite
    {
    }

    /// <summary>Where a recognizer reports the tags it finds.</summary>
    public interface ISmartTagRecognizerSite2
    {
        ISmartTagProperties GetNewPropertyBag();

        /// <summary>Tags the text from the 1-based start for the given length.</summary>
        void CommitSmartTag2(string bstrType, int Start, int Length, ISmartTagProperties Properties);
    }

    public interface ISmartTagRecognizer
    {
        string ProgId { get; }

        int SmartTagCount { get; }

        string get_Name(int LocaleID);

        string get_Desc(int LocaleID);

        string get_SmartTagName(int SmartTagID);

        string get_SmartTagDownloadURL(int SmartTagID);

        void Recognize(string Text, IF_TYPE DataType, int LocaleID, ISmartTagRecognizerSite RecognizerSite);
    }

    public interface ISmartTagRecognizer2
    {
        void SmartTagInitialize(string ApplicationName);

        void Recognize2(string Text, IF_TYPE DataType, int LocaleID, ISmartTagRecognizerSite2 RecognizerSite2, string ApplicationName, ISmartTagTokenList TokenList);

        bool get_PropertyPage(int SmartTagID, int LocaleID);

        void DisplayPropertyPage(int SmartTagID, int LocaleID);
    }

    public interface ISmartTagAction
    {
        string ProgId { get; }

        int SmartTagCount { get; }

        string get_Name(int LocaleID);

        string get_Desc(int LocaleID);

        string get_SmartTagName(int SmartTagID);

        string get_SmartTagCaption(int SmartTagID, int LocaleID);

        int get_VerbCount(string SmartTagName);

        int get_VerbID(string SmartTagName, int VerbIndex);

        string get_VerbCaptionFromID(int VerbID, string ApplicationName, int LocaleID);

        string get_VerbNameFromID(int VerbID);

        void InvokeVerb(int VerbID, string ApplicationName, object Target, ISmartTagProperties Properties, string Text, string Xml);
    }

    public interface ISmartTagAction2
    {
        void SmartTagInitialize(string ApplicationName);

        string get_VerbCaptionFromID2(int VerbID, string ApplicationName, int LocaleID, ISmartTagProperties Properties, string Text, string Xml, object Target);

        bool get_IsCaptionDynamic(int VerbID, string ApplicationName, int LocaleID);

        bool get_ShowSmartTagIndicator(int VerbID, string ApplicationName, int LocaleID);

        void InvokeVerb2(int VerbID, string ApplicationName, object Target, ISmartTagProperties Properties, string Text, string Xml, int LocaleID);
    }
}
