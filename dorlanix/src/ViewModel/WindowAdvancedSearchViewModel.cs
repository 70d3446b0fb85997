/*
 * Holds the list of search-field view models for the advanced search window.
 */
using System.Windows;
using System.Collections.Generic;
using System.Web;

using dorlanix.Log;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    public class WindowAdvancedSearchViewModel : ViewModelBase
    {
        private List<UserControlSearchFieldViewModel> fields = new List<UserControlSearchFieldViewModel>();

        // Constructor
        public WindowAdvancedSearchViewModel()
        {
        }

        public List<UserControlSearchFieldViewModel> Fields
        {
            get
            {
               return fields;
            }
            set
            {
                fields = value;
                // Only replacing the list raises a notification; adding to or removing from it in
                // place does not.
                OnPropertyChanged("Fields");
            }
        }

        public UserControlSearchFieldViewModel AddSearchField()
        {
            UserControlSearchFieldViewModel field = new UserControlSearchFieldViewModel();
            field.SelectedFieldIndex = 9;
            field.FieldValue = "";
            field.ButtonContent = "-";

            // The new field is not added to Fields; the caller must do that.
            return field;
        }

    }
}
