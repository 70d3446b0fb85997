namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using Galdevia.Collaboration.ClientProxy;
    using Microsoft.Win32;

    /// <summary>
    /// Provides all Constants values to use in Browser AddIn project.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Matched element TAG name constant value see ~\VALTETIA_Browser_AddIn\matched_element.txt ~\VALTETIA_Browser_AddIn\ie_vs_ff.txt ~\VALTETIA\Documentation\MatchedElement.txt
        /// </summary>
        public const string MatchedElementTag = "avayaelement";

        /// <summary>
        /// CallElementAttr Attribute constant Value: Call number is not attribute of an element
        /// </summary>
        public const string CallElementAttr = "GaldeviaCallElement";

        /// <summary>
        /// OriginalTextAttr Attribute constant Value: EndToEnd Encrypting
        /// </summary>
        public const string OriginalTextAttr = "OriginalText";

        /// <summary>
        /// Visual Studion style class name for Content element added by VALTETIA Browser Add In
        /// </summary>
        public const string ContentClass = "GaldeviaContentElement";

        /// <summary>
        /// Visual Studion style class name for Anchor element added by VALTETIA Browser Add In
        /// </summary>
        public const string AnchorClass = "GaldeviaAnchorElement";

        /// <summary>
        /// Visual Studion style class name for Whapper element added by VALTETIA Browser Add In
        /// </summary>
        public const string WrapperClass = "GaldeviaWrappertElement";

        /// <summary>
        /// VALTETIA Add In memory leak
        /// </summary>
        public const string DOMLock = "2F19252A-461E-49a1-A2AB-184E5DD900AB-DOM-LOCK";

        /// <summary>
        /// VALTETIA Add In memory leak
        /// </summary>
        public const string DOMLockID = "avayabrowseraddinlock";

        /// <summary>
        /// Send mouse position with CS212 click to call
        /// </summary>
        public const string PointXFormat = "{0}X";

        /// <summary>
        /// Send mouse position with CS212 click to call
        /// </summary>
        public const string PointYFormat = "{0}Y";

        /// <summary>
        /// Format for CSS element with correspond style for HTML coding
        /// </summary>
        /// <example>
        /// {class}.{name}  { {propname}: {value}; }
        /// </example>
        private const string CssElementFormat = @"{0}.{1}  {{ {2} }}";

        /// <summary>
        /// CSS element with correspond style for HTML coding
        /// </summary>
        /// <example>
        /// {class}.{name}  { {propname}: {value}; }
        /// </example>
        private const string WrapperStyle = @"display: inline-block;overflow: hidden;border-radius: 0;border: 1px solid #6D6E71;vertical-align: -5px;box-shadow: rgba(0,0,0,0.7) 2px 2px 8px;background-color:#fff;padding:0 4px;border-collapse: separate;";

        /// <summary>
        /// CSS element with correspond style for HTML coding
        /// </summary>
        /// <example>
        ///    See descriptions of P/IW combination
        /// </example>
        private const string ContentStyle = @"display: inline-block;position: relative;text-decoration: none;color: #081723;";

        /// <summary>
        /// Color in format rgb(100%, 100%, 100%)
        /// </summary>
        private const string ColorFormat = @"rgb({0}, {1}, {2})";

        /// <summary>
        /// Static constructor for Constans class
        /// </summary>
        /// <remarks>Don't forget to add new items into the lists</remarks>
        static Constants()
        {
            // Static field initializers run before this body, even though the lists are declared
            // further down, so the lists already exist here. Each href entry keeps its ':' scheme
            // delimiter.
            SupportedHrefs.Add(@"tel:");
            SupportedHrefs.Add(@"callto:");

            // Elements with this class are left unmarked.
            ExcludedClass.Add(@"sketchy-text-content-text");  // Browser add-in: Some numbers aren't working in Google Docs - added to exclude google docs sketchy numbers 

            // Tag entries are lower case, so the matched-element tag is lowered to fit. Listing it
            // keeps elements the add-in has inserted from being modified again.
            ExcludedTags.Add(MatchedElementTag.ToLower());
            // The remaining tags hold scripts, form controls, embedded objects or head content.
            // Their text is not modified.
            ExcludedTags.Add(@"script");
            ExcludedTags.Add(@"button");
            ExcludedTags.Add(@"textarea");
            ExcludedTags.Add(@"img");
            ExcludedTags.Add(@"applet");
            ExcludedTags.Add(@"embed");
            ExcludedTags.Add(@"object");
            ExcludedTags.Add(@"select");
            ExcludedTags.Add(@"head");
            ExcludedTags.Add(@"html");
            ExcludedTags.Add(@"meta");
            ExcludedTags.Add(@"link");
            ExcludedTags.Add(@"title");
        }

        /// <summary>
        /// Gets lists of already installed supported hrefs start
        /// </summary>
        /// <remarks>
        /// Scheme delimiter string is ':'
        /// </remarks>
        /// <example>
        /// <a href=tel:222>tel:222</a>
        /// tel: frefix must be added into this list
        /// </example>
        public static readonly List<string> SupportedHrefs = new List<string>();

        /// <summary>
        /// Gets lists of already installed excluded classes. 
        /// Elements with class from this list will not ne modified
        /// </summary>
        /// <example>
        /// <link class = "badClassToExclude1 badClassToExclude2" }
        /// </example>
        public static readonly List<string> ExcludedClass = new List<string>();

        /// <summary>
        /// Gets lists of already installed excluded tags.  
        /// Elements with mentioned tag will not ne modified
        /// </summary>
        public static readonly List<string> ExcludedTags = new List<string>();

        /// <summary>
        /// Gets lists of already installed excluded ids.  
        /// Elements with mentioned id will not ne modified
        /// </summary>
        public static readonly List<string> ExcludedIds = new List<string>();

        /// <summary>
        /// Gets style for the marked page elements
        /// </summary>
        public static readonly string PageStyle = string.Format("{0}.{1}  {{ {2} }}", MatchedElementTag, WrapperClass, WrapperStyle) + 
            Environment.NewLine + 
            string.Format("{0}.{1}  {{ {2} }}", MatchedElementTag, ContentClass, ContentStyle);

        /// <summary>
        /// P/IW style color
        /// </summary>
        private static readonly Color ForegroundColor = Color.Blue;

        /// <summary>
        /// Gets P/IW style <see cref="Color"/>
        /// </summary>
        public static readonly string ForegroundColorStyle = string.Format(ColorFormat, ForegroundColor.R, ForegroundColor.G, ForegroundColor.B);

        /// <summary>
        /// P/IW style color
        /// </summary>
        private static readonly Color WhiteForegroundColor = Color.FromArgb(8, 23, 35);

        /// <summary>
        /// Gets P/IW white style <see cref="Color"/>
        /// </summary>
        public static readonly string WhiteForegroundColorStyle = string.Format(ColorFormat, WhiteForegroundColor.R, WhiteForegroundColor.G, WhiteForegroundColor.B);
    }
}
