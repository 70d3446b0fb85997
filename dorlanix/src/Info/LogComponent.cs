/*
 * Models per-component logger settings for editing in a bound UI. Each LogComponent is built from
 * a LoggerSettings, holds a log level index and a LogCategoryList of named categories, and
 * converts back to a LoggerSettings through an implicit cast. LogCategory and LogComponent raise
 * PropertyChanged on edits and set their own IsChanged flags. The two list classes combine those
 * flags with GetChangedCount and clear them at both levels with resetChanged, so the next count
 * starts from zero.
 */
using System;
using Galdevia.UCA.SparkManager;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace dorlanix.Info
{
    /// <summary>
    /// Dirty tracking is split: IsChanged covers only the log level, while category edits are
    /// tracked on each LogCategory and combined by LogComponentList.GetChangedCount.
    /// </summary>
    public class LogComponent : INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LogComponent(LoggerSettings loggerSettings)
        {
            // The name is written to the backing field, bypassing the ComponentName setter and its
            // PropertyChanged event.
            sComponentName = loggerSettings.componentName;
            // The enum is stored as its integer value, and the implicit cast below converts the
            // index back to LogLevel.TYPE the same way.
            CurrentLogLevelIndex = (int)loggerSettings.selectedLogLevel;
            // A null category array yields an empty list rather than a null one, so the code below
            // can enumerate it.
            AvailableCategories = new LogCategoryList(loggerSettings.availableLogCategories);
            // The guard is needed because setSelection reads Length without a null check; selected
            // names not present in the available list are simply ignored.
            if (loggerSettings.selectedLogCategories != null && loggerSettings.selectedLogCategories.Length > 0)
            {
                availableCategories.setSelection(loggerSettings.selectedLogCategories);
            }
        }


        /// <summary>
        /// IsChanged
        /// </summary>
        public bool IsChanged
        {
            // Plain flag with no change event; it is set by the CurrentLogLevelIndex setter and
            // cleared by LogComponentList.resetChanged.
            get { return bChanged; }
            set { bChanged = value; }
        }

        /// <summary>
        /// ComponentName
        /// </summary>
        public string ComponentName 
        {
            get { return sComponentName; }
            set
            {
                // Renaming raises PropertyChanged but does not mark the component changed, so
                // GetChangedCount ignores name edits.
                sComponentName = value;
                OnPropertyChanged("ComponentName");
            }
        }

        /// <summary>
        /// AvailableCategories
        /// </summary>
        public LogCategoryList AvailableCategories
        {
            get { return availableCategories; }
            set
            {
                // Replacing the list notifies bindings but sets no change flag; the new list's
                // categories carry their own IsChanged flags.
                availableCategories = value;
                OnPropertyChanged("AvailableCategories");
            }
        }


        /// <summary>
        /// Implements INotifyPropertyChanged to support MVVM
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// CurrentLogLevelIndex
        /// </summary>
        public int CurrentLogLevelIndex
        {
            get { return currentLogLevelIndex; }
            set
            {
                // Writing the same index returns early with no dirty flag or event; for example,
                // setting 2 when it is already 2 leaves IsChanged as it was.
                if (currentLogLevelIndex == value) return;

                currentLogLevelIndex = value;
                IsChanged = true;

                OnPropertyChanged("CurrentLogLevelIndex");
            }
        }
        private int currentLogLevelIndex;

        private string sComponentName;
        private LogCategoryList availableCategories;
        private bool bChanged;        // Is it dirty?

        /// <summary>
        /// raises an OnPropertyHcanged event
        /// </summary>
        /// <param name="info">name of property that has changed</param>
        protected void OnPropertyChanged(string info)
        {
            // Checks for subscribers first, since invoking an event with no handlers attached
            // would throw a NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        /// <summary>
        /// Builds a new LoggerSettings from the current state; c must not be null, since its
        /// properties are read directly.
        /// </summary>
        public static implicit operator LoggerSettings(LogComponent c)
        {
            LoggerSettings loggerSettings = new LoggerSettings();       // Instance
            loggerSettings.componentName = c.ComponentName;                 // Component name
            loggerSettings.selectedLogLevel = (LogLevel.TYPE)(c.CurrentLogLevelIndex);

            // Both arrays are sized before the loop; for example, categories A (selected), B and C
            // (selected) give selectedLogCategories [A, C] and availableLogCategories [A, B, C],
            // both in list order.
            loggerSettings.selectedLogCategories = new string[c.AvailableCategories.GetSelectedCount()];
            loggerSettings.availableLogCategories = new string[c.AvailableCategories.Count];
            // i indexes the selected array and a the full array; a advances for every category, i
            // only for selected ones.
            int i = 0; int a = 0;
            foreach (LogCategory cat in c.AvailableCategories)
            {
                if (cat.IsSelected) loggerSettings.selectedLogCategories[i++] = cat.CategoryName;
                loggerSettings.availableLogCategories[a++] = cat.CategoryName;
            }

            return loggerSettings;
        }
    }



    /// <summary>
    /// ComponentList is a list of LogComponent instances
    /// </summary>
    public class LogComponentList : ObservableCollection<LogComponent>
    {
        public LogComponentList():base()
        {
        }

        /// <summary>
        /// GetChangedCount of all components that have changed
        /// </summary>
        /// <returns></returns>
        public int GetChangedCount()
        {
            // Counts each component at most once: a component with IsChanged true and three
            // changed categories adds 1, and so does one with an unchanged level but any changed
            // category.
            int changed = 0;

            foreach (LogComponent log in this)
            {
                if (log.IsChanged)
                {
                    changed++;
                }
                else if (log.AvailableCategories.GetChangedCount() > 0)
                {
                    changed++;
                }
            }
            return changed;
        }

        /// <summary>
        /// Reset all components IsChanged to false
        /// </summary>
        public void resetChanged()
        {
            // Clears both the level flag and every category flag, so GetChangedCount returns 0
            // afterwards until new edits are made.
            foreach (LogComponent log in this)
            {
                log.IsChanged = false;
                log.AvailableCategories.resetChanged();
            }
        }
    }


    /// <summary>
    /// LogCategory
    /// </summary>
    public class LogCategory : INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sCategoryName">Category name</param>
        public LogCategory(string sCategoryName)
        {
            // The name is fixed at construction; CategoryName has no setter and is the value
            // setSelection matches and the LoggerSettings cast copies.
            this.sCategoryName = sCategoryName;
        }


        /// <summary>
        /// IsChanged
        /// </summary>
        public bool IsChanged
        {
            get { return bChanged; }
            // No event is raised; the flag is set by IsSelected and cleared by
            // LogCategoryList.resetChanged.
            set { bChanged = value; }
        }


        /// <summary>
        /// CategoryName
        /// </summary>
        public string CategoryName 
        {
            get {return sCategoryName;}
        }
        

        /// <summary>
        /// IsSelected
        /// </summary>
        public bool IsSelected 
        {
            get { return bSelected; }
            set
            {
                // Only a real toggle sets IsChanged, and a category toggled on and then off again
                // stays marked changed until resetChanged.
                if (bSelected == value) return;

                bSelected = value;
                IsChanged = true;
                OnPropertyChanged("IsSelected");
            }
        }
        private string sCategoryName;
        private bool bSelected;
        private bool bChanged;


        /// <summary>
        /// Implements INotifyPropertyChanged to support MVVM
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// raises an OnPropertyHcanged event
        /// </summary>
        /// <param name="info">name of property that has changed</param>
        protected void OnPropertyChanged(string info)
        {
            // Skips raising the event when nothing is subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }
    }


    /// <summary>
    /// LogCategoryList is a list of LogCategories
    /// </summary>
    public class LogCategoryList : ObservableCollection<LogCategory>
    {
        /// <summary>
        /// Adds one unselected, unchanged category per array entry in array order; duplicate names
        /// become separate entries.
        /// </summary>
        public LogCategoryList(string[] sCategories) : base()
        {
            // A null array leaves the list empty.
            if (sCategories == null) return;
            for (int i = 0; i < sCategories.Length; ++i)
            {
                LogCategory cat = new LogCategory(sCategories[i]);
                this.Add(cat);
            }
        }


        /// <summary>
        /// Set the selected categories in list
        /// </summary>
        /// <param name="selectedCategories"></param>
        public void setSelection(String[] selectedCategories)
        {
            // Matches by exact, case-sensitive string equality against every category, so
            // duplicate names are all selected; it only sets selections and never clears existing
            // ones.
            for (int i = 0; i < selectedCategories.Length; ++i)
            {
                foreach (LogCategory cat in this)
                {
                    if (cat.CategoryName == selectedCategories[i])
                    {
                        cat.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// GetChangedCount of categories that have changed
        /// </summary>
        /// <returns></returns>
        public int GetChangedCount()
        {
            int changed = 0;

            foreach (LogCategory cat in this)
            {
                if (cat.IsChanged)
                {
                    changed++;
                }
            }
            return changed;
        }

        /// <summary>
        /// Reset all components IsChanged to false
        /// </summary>
        public void resetChanged()
        {
            foreach (LogCategory cat in this)
            {
                cat.IsChanged = false;
            }
        }


        /// <summary>
        /// GetSelectedCount of categories that are selected
        /// </summary>
        /// <returns></returns>
        public int GetSelectedCount()
        {
            // Used by the LoggerSettings cast to size the array of selected names.
            int selected= 0;

            foreach (LogCategory cat in this)
            {
                if (cat.IsSelected)
                {
                    selected++;
                }
            }
            return selected;
        }
    }
}
