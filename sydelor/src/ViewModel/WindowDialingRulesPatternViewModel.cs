/*
 * The editable form of one dialing rule, with bindable properties that raise change notifications.
 * The constructor copies a DialingRulesPatternType into private fields, mapping subString to
 * Prefix, and GetDialingRulesPatternType builds a new one back from them. The three lengths are
 * nullable so a rule can leave any of them unset. Title reads "Add Rule" or "Edit Rule" depending
 * on whether a pattern is present.
 */
using System;
using dorlanix.Config;

namespace sydelor.ViewModel
{
    public class WindowDialingRulesPatternViewModel : ViewModelBase
    {
        const int typeDialable = 0;
        const int typeNormalize = 1;
        /// <summary>
        /// The raw number copied to and from the rule's type field.
        /// </summary>
        private int type;

        public string Pattern
        {
            get { return pattern; }
            set
            {
                pattern = value;
                OnPropertyChanged("Pattern");
            }
        }
        
        public int Type
        {
            get { return type; }
            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }

        public string Prefix
        {
            get { return prefix; }
            set
            {
                prefix = value;
                OnPropertyChanged("Prefix");
            }
        }

        public int? DeleteLength
        {
            get { return deleteLength; }
            set
            {
                deleteLength = value;
                OnPropertyChanged("DeleteLength");
            }
        }

        public int? MinLength
        {
            get { return minLength; }
            set
            {
                minLength = value;
                OnPropertyChanged("MinLength");
            }
        }

        public int? MaxLength
        {
            get { return maxLength; }
            set
            {
                maxLength = value;
                OnPropertyChanged("MaxLength");
            }
        }

        public string Title
        {
            get
            {
                // Example: a new instance has an empty pattern and shows "Add Rule"; after loading
                // a rule with a pattern it shows "Edit Rule".
                if (string.IsNullOrEmpty(pattern))
                {
                    return "Add Rule";
                }
                return "Edit Rule";
            }
        }

        private string pattern = string.Empty;
        private string prefix = string.Empty;
        private int? deleteLength = null;
        private int? minLength = null;
        private int? maxLength = null;

        public WindowDialingRulesPatternViewModel() { }

        /// <summary>
        /// Fields are written directly, so no change notifications are raised during construction;
        /// a null rule keeps empty strings, type 0 and null lengths.
        /// </summary>
        public WindowDialingRulesPatternViewModel(DialingRulesPatternType rule)
        {
            if (rule != null)
            {
                pattern = rule.pattern;
                type = rule.type;
                prefix = rule.subString;
                deleteLength = rule.deleteLength;
                minLength = rule.minLength;
                maxLength =  rule.maxLength;
            }
        }

        public DialingRulesPatternType GetDialingRulesPatternType()
        {
            DialingRulesPatternType rule = new DialingRulesPatternType();
            rule.pattern = pattern;
            rule.type = type;
            rule.subString = prefix;

            // An unset length is skipped, so the new rule keeps whatever default its own type
            // gives that field.
            if (deleteLength.HasValue)
            {
                rule.deleteLength = deleteLength.Value;
            }
            if (minLength.HasValue)
            {
                rule.minLength = minLength.Value;
            }
            if (maxLength.HasValue)
            {
                rule.maxLength = maxLength.Value;
            }

            return rule;
        }


        public static bool IsPatternValid(string pattern)
        {
            // Only null and empty are refused; any other string, even whitespace, counts as valid.
            return !string.IsNullOrEmpty(pattern);
        }
    }
}
