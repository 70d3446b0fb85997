/*
 * Builds the list of selectable languages from English plus every culture that has a same-named
 * folder beside the assembly, and preselects the current UI culture. The constructor builds the
 * list once, and Save applies the chosen culture through LangUtils.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using log4net;
using System.Reflection;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.SettingsView.Interfaces;
using VALTETIA.Languages;

namespace Galdevia.Collaboration.SettingsView.Models
{
    public class PreferencesItem : INotifyPropertyChanged, ISettingsData
    {
        private const string DefaultCode = "en";
        private const string DefaultName = "English";
        private const string LanguagePackNameFormat = "languagePackName_{0}";

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ObservableCollection<LanguageItem> languages;

        public ObservableCollection<LanguageItem> Languages
        {
            get
            {
                return languages;
            }
            set
            {
                this.PropertyChanged.ChangeAndNotify(ref languages, value, () => this.Languages);
            }
        }

        private LanguageItem selectedLanguage;

        public LanguageItem SelectedLanguage
        {
            get
            {
                return selectedLanguage;
            }
            set
            {
                this.PropertyChanged.ChangeAndNotify(ref selectedLanguage, value, () => this.SelectedLanguage);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PreferencesItem()
        {
            BuildLanguageCollection();
        }

        private void BuildLanguageCollection()
        {
            var savedCulture = LangUtils.CurrentUICulture;
            var allLanguages = new Hashtable();
            // Added first under code en so that an en folder cannot add a second English entry,
            // and its display name is localized while its tooltip is fixed.
            var defaultSelectedLanguage = new LanguageItem(LangUtils.GetString(string.Format(LanguagePackNameFormat, DefaultCode)), DefaultName, new CultureInfo(DefaultCode));

            allLanguages.Add(DefaultCode, defaultSelectedLanguage);
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                // The invariant culture has an empty name and would map to the assembly folder
                // itself.
                if (string.IsNullOrEmpty(culture.Name))
                {
                    continue;
                }

                var locationWithoutFileName = Assembly.GetExecutingAssembly().Location;

                // The directory part keeps its trailing backslash, so for C:\App\x.dll and culture
                // de-DE this checks C:\App\de-DE, and cultures already in the table are skipped.
                if (allLanguages.ContainsKey(culture.Name) ||
                    !Directory.Exists(locationWithoutFileName.Substring(0, locationWithoutFileName.LastIndexOf('\\') + 1) + culture.Name))
                {
                    continue;
                }
                // Resource keys use underscores, so pt-BR becomes languagePackName_pt_BR.
                var languageTag = culture.Name.Contains("-") ? culture.Name.Replace('-', '_') : culture.Name;
                var languagePackName = string.Format(LanguagePackNameFormat, languageTag);
                // The name is shown in the current UI language and the tooltip in the language
                // itself.
                var name = LangUtils.GetString(languagePackName, savedCulture);
                var tooltips = LangUtils.GetString(languagePackName, culture);

                allLanguages.Add(culture.Name, new LanguageItem(name, tooltips, culture));
            }
            var sortedLanguages = new List<LanguageItem>();
            // Falls back to English when no entry's culture name equals the current UI culture
            // exactly, for example a current en-US with no en-US folder.
            var selectedLanguage = defaultSelectedLanguage;
            foreach (LanguageItem language in allLanguages.Values)
            {
                sortedLanguages.Add(language);
                if (language.Culture.Name == savedCulture.Name)
                {
                    selectedLanguage = language;
                }
            }

            // Hashtable values come out in no defined order, so the list is sorted by
            // LanguageItem's own comparison.
            sortedLanguages.Sort();
            Languages = new ObservableCollection<LanguageItem>(sortedLanguages);
            SelectedLanguage = selectedLanguage;
        }

        public void Save()
        {
            logger.Debug("Inside Save");
            // With nothing selected, Save changes nothing.
            if (SelectedLanguage != null)
            {
                LangUtils.CurrentUICulture = (CultureInfo)SelectedLanguage.Culture;
                LangUtils.AddLanguageRegistryWatcher();
            }
        }
    }
}
