/*
 * Holds one button's fnu and label for the add/edit dialog and raises a change notification
 * whenever either is set. Title reads "Edit Button" once fnu is non-empty, and IsPairValid accepts
 * a pair only when both strings are non-empty.
 */
using dorlanix;
using dorlanix.Config;

namespace sydelor.ViewModel {
    public class WindowFeatureLabelViewModel : ViewModelBase {
        private string fnu = "";
        private string label = "";
        public string Fnu {
            get { return fnu; }
            set {
                fnu = value;
                OnPropertyChanged("Fnu");
            }
        }

        public string Label {
            get { return label; }
            set {
                label = value;
                OnPropertyChanged("Label");
            }
        }

        public string Title {
            get {
                if (string.IsNullOrEmpty(fnu)) return "Add Button";
                else return "Edit Button";
            }
        }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowFeatureLabelViewModel"/> class.
        /// </summary>
        public WindowFeatureLabelViewModel() {
        }

        /// <summary>
        /// A null button leaves both fields empty, so Title reads "Add Button"; otherwise the
        /// setters copy the button's values and raise notifications.
        /// </summary>
        public WindowFeatureLabelViewModel(Button button) {
            if (button != null) {
                Fnu = button.Fnu;
                Label = button.Label;
            }
        }

        #endregion
        public static bool IsPairValid(string fnu, string label) {
            return !string.IsNullOrEmpty(fnu) && !string.IsNullOrEmpty(label);
        }
    }
}
