/*
 * Backs one search-field row: the typed text, a combo-box list of localized field labels, the
 * chosen field and its index, a flag and a button caption. Each property setter stores the value
 * and then raises a change notification under the property's own name. The constructor fills the
 * label list from application resources in a fixed order and builds the button command from
 * returnTrue and addFields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    public class UserControlSearchFieldViewModel : ViewModelBase
    {
        #region Properties
        

        /// <summary>
        /// Starts as an empty string, not null, so bound text boxes begin blank.
        /// </summary>
        private String fieldValue = String.Empty;
        public String FieldValue
        {
            get { return fieldValue; }
            set
            {
                fieldValue = value;
                OnPropertyChanged("FieldValue");
            }
        }

        private List<String> fieldNames = new List<string>();
        /// <summary>
        /// Only assigning a new list raises a notification; adding to or removing from the existing
        /// list changes nothing a binding can see.
        /// </summary>
        public List<String> FieldNames
        {
            get { return fieldNames; }
            set
            {
                fieldNames = value;
                OnPropertyChanged("FieldNames");
            }
        }

        private String selectedField;
        /// <summary>
        /// Kept apart from SelectedFieldIndex: setting one does not update the other.
        /// </summary>
        public String SelectedField
        {
            get { return selectedField; }
            set
            {
                selectedField = value;
                OnPropertyChanged("SelectedField");
            }
        }

        /// <summary>
        /// The default of 0 selects the first label added in the constructor, the
        /// "String_LabelLast" entry.
        /// </summary>
        private int selectedFieldIndex = 0;
        public int SelectedFieldIndex
        {
            get { return selectedFieldIndex; }
            set
            {
                selectedFieldIndex = value;
                OnPropertyChanged("SelectedFieldIndex");
            }
        }

        private bool isLastElement = false;
        public bool IsLastElement
        {
            get { return isLastElement; }
            set
            {
                isLastElement = value;
                OnPropertyChanged("IsLastElement");
            }
        }

        private String buttonContent;
        public String ButtonContent
        {
            get { return buttonContent; }
            set
            {
                buttonContent = value;
                OnPropertyChanged("ButtonContent");
            }
        }

        public ICommand ButtonClickCommand { get; set; }
        #endregion

        #region Constructors
        public UserControlSearchFieldViewModel()
        {
            //initialize values of ComboBox
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelLast").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelFirst").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelWorkNumber").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelIMAddress").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelCity").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelEmailAddress").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelDepartment").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelMobileNumber").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelHomeNumber").ToString());
            fieldNames.Add(WindowLaunchPad.GetInstance().FindResource("String_LabelDisplayName").ToString());

            // The button's command is built from the two methods below.
            ButtonClickCommand = new RelayCommand(returnTrue, addFields);
        }
        #endregion

        /// <summary>
        /// Returns true for any argument, null included.
        /// </summary>
        public bool returnTrue(object param)
        {
            return true;
        }

        public void addFields(object param)
        {

        }
    }
}
