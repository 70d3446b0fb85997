namespace Galdevia.Collaboration.SettingsView.Models
{
    #region using Directives
    using System;
    using System.Globalization;

    using VALTETIA.Languages;
    using VALTETIA.Logging;
    #endregion
    /// <summary>
    /// One entry in the language list: shown by Label, ordered by the native name.
    /// </summary>
    public class LanguageItem : IComparable
    {
        #region Private Data
        private const string MultiNameFormat = "{0} ({1})";

        private string sortingKey;
        #endregion

        #region Properties

        /// <summary>
        /// Gets culture
        /// </summary>
        public CultureInfo Culture { get; private set; }
        /// <summary>
        /// Gets label to be shown in GUI
        /// </summary>
        public string Label { get; private set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageItem" /> class
        /// </summary>
        /// <param name="localisedName">Native language name</param>
        /// <param name="name">English language name</param>
        /// <param name="culture">Language code</param>
        public LanguageItem(string localisedName, string name, CultureInfo culture)
        {
            // Empty strings also throw ArgumentNullException, so both names are always non-empty
            // after construction.
            if (string.IsNullOrEmpty(localisedName))
            {
                throw new ArgumentNullException("localisedName");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            this.Culture = culture;
            // Sorting uses the native name, not the label, so the order follows how each language
            // writes itself.
            this.sortingKey = localisedName;
            this.Label = CreateLabel(localisedName, name);
        }
        #endregion

        /// <summary>
        /// Create label based on localised name and name
        /// </summary>
        /// <param name="localisedName">Name of the language as written in this language</param>
        /// <param name="name">English name of the language</param>
        /// <returns>Created label</returns>
        private static string CreateLabel(string localisedName, string name)
        {
            string label = localisedName;
            if (!string.IsNullOrEmpty(name))
            {
                // Compared lower-cased in the current culture. Names differing only in case give
                // the native name alone, e.g. "English" and "english" give "English"; otherwise
                // the result is like "German (Deutsch)".
                if (localisedName.ToLower() != name.ToLower())
                {
                    label = string.Format(MultiNameFormat, name, localisedName);
                }
            }

            return label;
        }

        /// <summary>
        /// Overrides ToString
        /// </summary>
        public override string ToString()
        {
            return this.Label;
        }

        /// <summary>
        /// Compares this language item to another language
        /// </summary>
        /// <param name="obj">Argument</param>
        /// <returns>Comparison result</returns>
        public int CompareTo(object obj)
        {
            // Case-insensitive in the current UI culture. A null argument sorts before this item;
            // any other type fails the cast with InvalidCastException.
            return string.Compare(this.sortingKey, obj != null ? ((LanguageItem)obj).sortingKey : null, true, LangUtils.CurrentUICulture);
        }
    }
}
