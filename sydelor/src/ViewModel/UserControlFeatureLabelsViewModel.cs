/*
 * Edits feature button labels for each language and stores all languages in one config document.
 * The current language's labels sit in the observable Buttons collection that the UI edits. Every
 * language's saved labels sit in a dictionary keyed by culture code. SaveConfiguredLabels copies
 * Buttons into that dictionary and RefreshLabelsList copies one language back, so SetLanguage and
 * SaveFile both save the current rows first. OpenFile rebuilds both stores from the document, and
 * every change to Buttons rebuilds the status line that names the languages that have labels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using dorlanix.Config;
using sydelor.Config;

namespace sydelor.ViewModel
{
    public class UserControlFeatureLabelsViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// Rows for the current language only; every other language is held in
        /// personalLabelsForLanguages.
        /// </summary>
        private ObservableCollection<WindowFeatureLabelViewModel> buttons = new ObservableCollection<WindowFeatureLabelViewModel>();
        /// <summary>
        /// Saved labels keyed by culture code such as "en-US". A language is removed, not stored
        /// empty, once SaveConfiguredLabels finds no rows for it.
        /// </summary>
        private Dictionary<string, Button[]> personalLabelsForLanguages = new Dictionary<string, Button[]>();
        /// <summary>
        /// -1 means no row is selected, and AllowRemove then reports false.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// A culture code, not a display name. SetLanguage converts the chosen display name into
        /// it.
        /// </summary>
        private string currentLanguage = "en-US";
        /// <summary>
        /// Maps display name to culture code, and invertedLanguageList maps back for the status
        /// line. Both the names and the codes are unique, so the inversion keeps every entry.
        /// </summary>
        private Dictionary<string, string> languageList = new Dictionary<string, string>();
        private Dictionary<string, string> invertedLanguageList;
        private const string fileName = "featureButtonLabels";
        private const string statusMessageEmpty = "You haven't yet configured any feature labels.";
        private const string statusMessageNotEmpty = "You have configured feature labels for the following languages:";
        private string statusMessage = statusMessageEmpty;
        private IConfigDoc configDoc;    

        public UserControlFeatureLabelsViewModel()
            : this(new ConfigDoc())
        { }

        /// <summary>
        /// The language maps are filled here because the status line and SetLanguage look names up
        /// in them.
        /// </summary>
        public UserControlFeatureLabelsViewModel(IConfigDoc iConfigDoc)
        {            
            configDoc = iConfigDoc;

            FillLanguagesList();
            buttons.CollectionChanged += new NotifyCollectionChangedEventHandler(OnButtonsChanged);
        }

        /// <summary>
        /// A second call throws, because Dictionary.Add rejects keys that already exist; the
        /// constructor makes one call.
        /// </summary>
        public void FillLanguagesList()
        {
            languageList.Add("English", "en-US");
            languageList.Add("Simplified Chinese", "zh-CN");
            languageList.Add("Dutch", "nl-NL");
            languageList.Add("French", "fr-FR");
            languageList.Add("German", "de-DE");
            languageList.Add("Italian", "it-IT");
            languageList.Add("Japanese", "ja-JP");
            languageList.Add("Korean", "ko-KR");
            languageList.Add("Brazilian Portuguese", "pt-BR");
            languageList.Add("Russian", "ru-RU");
            languageList.Add("Spanish", "es-MX");

            invertedLanguageList = languageList.ToDictionary(k => k.Value, v => v.Key);
        }

        public ObservableCollection<WindowFeatureLabelViewModel> Buttons
        {
            get
            {
                return buttons;
            }
            set
            {
                buttons = value;
                OnPropertyChanged("Buttons");
            }
        }

        public string CurrentLanguage
        {
            get
            {
                return currentLanguage;
            }
            set
            {
                currentLanguage = value;
                OnPropertyChanged("CurrentLanguage");
                OnPropertyChanged("AllowRemove");
            }
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
                OnPropertyChanged("AllowRemove");
            }
        }

        /// <summary>
        /// Depends only on the selected index: any index of 0 or more allows removal.
        /// </summary>
        public bool AllowRemove
        {
            get
            {
                if (selectedIndex < 0)
                    return false;
                return true;
            }
        }

        public string StatusMessage
        {
            get
            {
                return statusMessage;
            }
            set
            {
                statusMessage = value;
                OnPropertyChanged("StatusMessage");
            }
        }

        public Dictionary<string, string> LanguageList
        {
            get
            {
                return languageList;
            }
        }

        public void AddButton(WindowFeatureLabelViewModel buttonViewModel)
        {
            if (buttonViewModel != null)
                Buttons.Add(buttonViewModel);
        }

        /// <summary>
        /// Rows are matched by Fnu alone and the label is ignored.
        /// </summary>
        public bool IsExisting(WindowFeatureLabelViewModel buttonViewModel)
        {
            return Buttons.Any(button => button.Fnu == buttonViewModel.Fnu);
        }

        public void EditButton(WindowFeatureLabelViewModel newButton)
        {
            // First throws InvalidOperationException when no row has this Fnu, so the row must
            // already exist, which IsExisting can test. Only the label is copied.
            var button = Buttons.First(button => button.Fnu == newButton.Fnu);
            button.Label = newButton.Label;
        }

        /// <summary>
        /// A null list is ignored, and an item not in Buttons is skipped without error. Each
        /// removal raises CollectionChanged and so rebuilds the status line.
        /// </summary>
        public void RemoveButtons(List<WindowFeatureLabelViewModel> buttonViewModelList)
        {
            if (buttonViewModelList != null)
            {
                foreach (var buttonViewModel in buttonViewModelList)
                {
                    Buttons.Remove(buttonViewModel);
                }
            }
        }

        /// <summary>
        /// Moves the source to the target's index. In [A,B,C], moving A onto C gives [B,C,A], and
        /// moving C onto A gives [C,A,B]. If either item is missing, IndexOf returns -1 and Move
        /// throws.
        /// </summary>
        public void MoveButton(WindowFeatureLabelViewModel source, WindowFeatureLabelViewModel target)
        {
            int indexSource = Buttons.IndexOf(source);
            int indexTarget = Buttons.IndexOf(target);            
            Buttons.Move(indexSource, indexTarget);
        }

        /// <summary>
        /// A null load returns before anything is cleared, so the current state stays. Otherwise
        /// every language with at least one label is stored, and only the current language's labels
        /// become rows. A language listed twice in the file makes Dictionary.Add throw.
        /// </summary>
        public override void OpenFile()
        {
            var featureButtonLabels = (FeatureButtonLabels)configDoc.Load(typeof(FeatureButtonLabels), fileName, null);
            if (featureButtonLabels == null)
                return;

            personalLabelsForLanguages.Clear();
            buttons.Clear();
            if (featureButtonLabels.FeatureLabels != null && featureButtonLabels.FeatureLabels.Length > 0)
            {
                for (int i = 0; i < featureButtonLabels.FeatureLabels.Length; i++)
                {
                    if (featureButtonLabels.FeatureLabels[i].FeatureLabelsForLanguage != null && featureButtonLabels.FeatureLabels[i].FeatureLabelsForLanguage.Length > 0)
                    {
                        personalLabelsForLanguages.Add(featureButtonLabels.FeatureLabels[i].Language, featureButtonLabels.FeatureLabels[i].FeatureLabelsForLanguage);
                        if (currentLanguage == featureButtonLabels.FeatureLabels[i].Language)
                        {
                            foreach (var item in featureButtonLabels.FeatureLabels[i].FeatureLabelsForLanguage)
                            {
                                AddButton(new WindowFeatureLabelViewModel(item));
                            }
                        }  
                    }
                }                
            }
            // Covers the case where no row was added, since then CollectionChanged did not refresh
            // the status line after the loop.
            RefreshStatusLine();
        }

        /// <summary>
        /// The current rows are saved first so they join the other languages. The document then
        /// holds one entry per language with labels, in the dictionary's enumeration order.
        /// </summary>
        public override void SaveFile()
        {
            var featureButtonLabels = new FeatureButtonLabels();
            SaveConfiguredLabels();

            featureButtonLabels.FeatureLabels = new FeatureLabel[personalLabelsForLanguages.Count];
            int i = 0;
            foreach(var item in personalLabelsForLanguages){
                featureButtonLabels.FeatureLabels[i] = new FeatureLabel();
                featureButtonLabels.FeatureLabels[i].Language = item.Key;
                featureButtonLabels.FeatureLabels[i++].FeatureLabelsForLanguage = item.Value;
            }                                    

            configDoc.Save(featureButtonLabels, typeof(FeatureButtonLabels), fileName, null);
        }

        /// <summary>
        /// The current rows are filed under the old code before it changes. An unknown display name
        /// throws KeyNotFoundException after that save but before currentLanguage changes.
        /// </summary>
        public void SetLanguage(string selectedLanguage)
        {
            SaveConfiguredLabels();
            currentLanguage = languageList[selectedLanguage];            
            RefreshLabelsList(currentLanguage);            
        }

        private void OnButtonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {                        
            RefreshStatusLine();                          
        }

        /// <summary>
        /// The parameter shadows the field. Each Clear and Add raises CollectionChanged and so
        /// refreshes the status line.
        /// </summary>
        private void RefreshLabelsList(string currentLanguage)
        {           
            if (personalLabelsForLanguages.ContainsKey(currentLanguage) && personalLabelsForLanguages[currentLanguage] != null && personalLabelsForLanguages[currentLanguage].Length > 0)
            {                                
                buttons.Clear();
                foreach (var item in personalLabelsForLanguages[currentLanguage])
                {
                    AddButton(new WindowFeatureLabelViewModel(item));
                }
            }
            else
            {
                buttons.Clear();
            }
        }

        /// <summary>
        /// Copies the rows into new Button objects, so later edits to the rows do not reach the
        /// stored array until the next save.
        /// </summary>
        private void SaveConfiguredLabels()
        {
            if (buttons.Count > 0)
            {
                Button[] buttons1 = new Button[buttons.Count];
                int i = 0;
                foreach (WindowFeatureLabelViewModel button in buttons)
                {
                    buttons1[i] = new Button();
                    buttons1[i].Fnu = button.Fnu;
                    buttons1[i++].Label = button.Label;
                }
                personalLabelsForLanguages[currentLanguage] = buttons1;
            }
            else
            {
                personalLabelsForLanguages.Remove(currentLanguage);
            }
        }

        /// <summary>
        /// With "en-US" and "de-DE" stored, current language "fr-FR" and two rows, the message
        /// reads "You have configured feature labels for the following languages: English, German,
        /// French." The first entry visited is preceded by a space and each later one by a comma. A
        /// stored code outside the listed languages makes the name lookup throw.
        /// </summary>
        private void RefreshStatusLine()
        {            
            // The current language is judged by its rows, not its stored array, so deleting every
            // row shows the empty message when no other language has labels.
            if (buttons.Count == 0 && !IsArrayNotEmpty())
            {
                StatusMessage = statusMessageEmpty;
                return;
            }

            int countLanguages = personalLabelsForLanguages.Count;            
            if (countLanguages > 0)
            {
                StatusMessage = statusMessageNotEmpty;
                foreach (var item in personalLabelsForLanguages)
                {
                    if (item.Value.Length > 0)
                    {
                        if (countLanguages != personalLabelsForLanguages.Count)
                        {
                            StatusMessage += ", ";
                        }
                        else
                        {
                            StatusMessage += " ";
                        }
                        StatusMessage += invertedLanguageList[item.Key];
                    }
                    countLanguages--;
                }

                if (!personalLabelsForLanguages.ContainsKey(currentLanguage) && buttons.Count > 0)
                {
                    StatusMessage += ", " + invertedLanguageList[currentLanguage];
                }
            }
            else if (buttons.Count > 0)
            {
                // Reached when nothing is stored yet but the current language has rows, as with
                // "en-US" and rows, which gives "...languages: English.".
                StatusMessage = "You have configured feature labels for the following languages: " + invertedLanguageList[currentLanguage];
            }
                                        
            StatusMessage += ".";                                    
        }

        /// <summary>
        /// True when any language other than the current one has stored labels. The current
        /// language is left out because its stored array may be stale compared with its rows.
        /// </summary>
        private bool IsArrayNotEmpty()
        {
            if (personalLabelsForLanguages.Count > 0)            
                foreach (var personalLabelsForLanguage in personalLabelsForLanguages)
                {
                    if (personalLabelsForLanguage.Key != currentLanguage && personalLabelsForLanguage.Value.Length > 0)
                        return true;
                }       

            return false;
        }

        /// <summary>
        /// Saving is needed when the current language has rows or another language has stored
        /// labels.
        /// </summary>
        public bool IsSavingNeeded()
        {
            return buttons.Count > 0 || IsArrayNotEmpty();
        }
    }
}
