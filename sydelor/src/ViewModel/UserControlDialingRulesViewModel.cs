/*
 * Holds the ordered list of dialing rules behind the rules screen and moves it to and from a
 * configuration document. Rules are added, removed and reordered in place, and SelectedIndex
 * drives AllowRemove. OpenFile rebuilds the list from a loaded DialingRulesPatternList, and
 * SaveFile turns each rule back into a DialingRulesPatternType in the list's current order. Both
 * go through configDoc, which is a ConfigDoc unless another document is passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using dorlanix.Config;
using sydelor.Config;

namespace sydelor.ViewModel
{
    public class UserControlDialingRulesViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// The same base name is used by both OpenFile and SaveFile.
        /// </summary>
        const string fileName = "dialingRules";
        private ObservableCollection<WindowDialingRulesPatternViewModel> rules = new ObservableCollection<WindowDialingRulesPatternViewModel>();
        /// <summary>
        /// -1 means no row is selected, so AllowRemove starts out false.
        /// </summary>
        private int selectedIndex = -1;
        private IConfigDoc configDoc = new ConfigDoc();

        public UserControlDialingRulesViewModel()
        { }

        /// <summary>
        /// Reads and writes through the given document instead of the file dialogs.
        /// </summary>
        public UserControlDialingRulesViewModel(IConfigDoc configDoc)
        {
            this.configDoc = configDoc;
        }

        public ObservableCollection<WindowDialingRulesPatternViewModel> Rules
        {
            get { return rules; }
            // Replacing the whole collection raises Rules so the bound list rebinds to the new
            // instance.
            set
            {
                rules = value;
                OnPropertyChanged("Rules");
                OnPropertyChanged("AllowSave");
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
                OnPropertyChanged("AllowRemove");
            }
        }

        public bool AllowRemove
        {
            get
            {
                // Only the sign is checked; an index past the end of Rules still counts as
                // removable.
                if (selectedIndex < 0)
                    return false;
                return true;
            }
        }

        public override bool AllowSave
        {
            get
            {
                // Always true, so saving an empty list is allowed and writes a document with no
                // patterns.
                return true;
            }
        }

        public void AddRule(WindowDialingRulesPatternViewModel ruleViewModel)
        {
            if (ruleViewModel != null)
            {
                Rules.Add(ruleViewModel);
            }
            // Raised even when the argument is null and nothing was added.
            OnPropertyChanged("AllowSave");
        }

        public void RemoveRule(WindowDialingRulesPatternViewModel ruleViewModel)
        {
            if (ruleViewModel != null)
            {
                Rules.Remove(ruleViewModel);
            }
            OnPropertyChanged("AllowSave");
        }

        public void MoveRule(WindowDialingRulesPatternViewModel source, WindowDialingRulesPatternViewModel target)
        {
            // Example: with rules [A, B, C], MoveRule(C, A) gives indexes 2 and 0 and the list
            // becomes [C, A, B]. A rule not in the list gives -1, and Move then throws
            // ArgumentOutOfRangeException.
            int originIndex = Rules.IndexOf(source);
            int destinationIndex = Rules.IndexOf(target);
            Rules.Move(originIndex, destinationIndex);
        }

        public override void OpenFile()
        {
            // A null owner is passed; a loaded object of another type would make the cast throw
            // InvalidCastException.
            DialingRulesPatternList rule = (DialingRulesPatternList)configDoc.Load(typeof(DialingRulesPatternList), fileName, null);

            if (rule == null)
                return;

            // A document with a null or empty pattern array leaves the current rules as they are
            // instead of clearing them.
            if (rule.DialingRulesPattern != null && rule.DialingRulesPattern.Length > 0)
            {
                Rules.Clear();
                OnPropertyChanged("AllowSave");
                foreach (DialingRulesPatternType r in rule.DialingRulesPattern)
                {
                    // Patterns are appended in file order, so the list shows them as stored.
                    AddRule(new WindowDialingRulesPatternViewModel(r));
                }
            }
        }

        public override void SaveFile()
        {
            DialingRulesPatternList rulesList = new DialingRulesPatternList();
            // Array length equals Rules.Count and each slot is filled by index, so the saved order
            // is the displayed order, including any changes made by MoveRule.
            rulesList.DialingRulesPattern = new DialingRulesPatternType[Rules.Count];
            for (int i = 0; i < Rules.Count; i++)
            {
                rulesList.DialingRulesPattern[i] = Rules[i].GetDialingRulesPatternType();
            }

            configDoc.Save(rulesList, typeof(DialingRulesPatternList), fileName, null);
        }
    }
}
