/*
 * Backs a window where the user chooses which search field names to show and in what order, using
 * two observable lists: available names and shown names. The constructor seeds a fixed set of
 * names and moves any saved names into the shown list. The add, remove, up and down commands then
 * shift names between or within the lists, using the selected index and value bound from the view.
 * Saving copies the shown order into the caller's list, raises FieldOrderUpdated, and writes the
 * order to the user config.
 */
using Galdevia.UCA.Logger;
using dorlanix.Info;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    public class WindowFieldOrganiserViewModel : ViewModelBase
    {
        #region Member

        /// <summary>
        /// Starts with the 18 fixed names added in the constructor; names move from here into
        /// FieldOrderShown and back again.
        /// </summary>
        ObservableCollection<String> availableFields = new ObservableCollection<string>();
        public ObservableCollection<String> AvailableFields
        {
            get { return availableFields; }
            set { availableFields = value; OnPropertyChanged("AvailableFields"); }
        }


        /// <summary>
        /// Shown fields in display order; this is the order that SaveFieldOrder copies and
        /// persists.
        /// </summary>
        ObservableCollection<String> fieldOrderShown = new ObservableCollection<string>();
        public ObservableCollection<String> FieldOrderShown
        {
            get { return fieldOrderShown; }
            set { fieldOrderShown = value; OnPropertyChanged("FieldOrderShown"); }
        }


        String availableFieldSelectedValue ;
        public String AvailableFieldSelectedValue
        {
            get { return availableFieldSelectedValue; }
            set { availableFieldSelectedValue = value; OnPropertyChanged("AvailableFieldSelectedValue"); }
        }


        String shownFieldSelectedValue  ;
        public String ShownFieldSelectedValue
        {
            get { return shownFieldSelectedValue; }
            set { shownFieldSelectedValue = value; OnPropertyChanged("ShownFieldSelectedValue"); }
        }


        /// <summary>
        /// After construction this refers to the same list object the caller passed in, not a copy,
        /// so the Clear and Add calls in SaveFieldOrder change the caller's list directly.
        /// </summary>
        List<String> inputList = new List<string>();


        /// <summary>
        /// Carries no arguments; subscribers read the new order from the list they passed to the
        /// constructor, which has already been refilled when the event fires.
        /// </summary>
        public delegate void FieldOrderUpdatedEvent();
        public event FieldOrderUpdatedEvent FieldOrderUpdated;


        /// <summary>
        /// Starts at 0, the int default, so IsAvailableFieldSelected is true until the view assigns
        /// a value; -1 counts as no selection.
        /// </summary>
        int availableFieldSelectedIndex  ;
        public int AvailableFieldSelectedIndex
        {
            get { return availableFieldSelectedIndex; }
            set {
                // Also raises IsAvailableFieldSelected, because that property is computed from
                // this index and has no setter to raise its own notification.
                availableFieldSelectedIndex = value;
                OnPropertyChanged("AvailableFieldSelectedIndex"); 
                OnPropertyChanged("IsAvailableFieldSelected"); 
            }
        }


        int shownFieldSelectedIndex;
        public int ShownFieldSelectedIndex
        {
            get { return shownFieldSelectedIndex; }
            set { 
                    // Also raises IsShownFieldSelected for the same reason, since the move and
                    // remove commands test it.
                    shownFieldSelectedIndex = value; 
                    OnPropertyChanged("ShownFieldSelectedIndex"); 
                    OnPropertyChanged("IsShownFieldSelected"); 
                }
        }
      
        /// <summary>
        /// Any index other than -1 counts as a selection.
        /// </summary>
        public bool IsAvailableFieldSelected { get { return AvailableFieldSelectedIndex == -1 ? false : true; } }
        public bool IsShownFieldSelected { get { return ShownFieldSelectedIndex == -1 ? false : true; } }

        #endregion


        #region RelayCommands
        private RelayCommand buttonSaveCommand;
        public ICommand ButtonSaveCommand
        {
            get
            {
                // Created on first access and cached, so the view always gets the same instance;
                // its can-execute test always returns true, so the command never disables its
                // button.
                if (buttonSaveCommand == null)
                {
                    buttonSaveCommand = new RelayCommand(
                       param =>
                       {
                           return true;
                       },
                       param =>
                       {
                           SaveFieldOrder();
                       }
                    );
                }
                return buttonSaveCommand;
            }
        }


        private RelayCommand buttonAddCommand;
        public ICommand ButtonAddCommand
        {
            get
            {
                if (buttonAddCommand == null)
                {
                    buttonAddCommand = new RelayCommand(
                       param =>
                       {
                           return true;
                       },
                       param =>
                       {
                           AddFields();
                       }
                    );
                }
                return buttonAddCommand;
            }
        }

        private RelayCommand buttonRemoveCommand;
        public ICommand ButtonRemoveCommand
        {
            get
            {
                if (buttonRemoveCommand == null)
                {
                    buttonRemoveCommand = new RelayCommand(
                       param =>
                       {
                           return true;
                       },
                       param =>
                       {
                           RemoveFields();
                       }
                    );
                }
                return buttonRemoveCommand;
            }
        }

        private RelayCommand buttonUpCommand;
        public ICommand ButtonUpCommand
        {
            get
            {
                if (buttonUpCommand == null)
                {
                    buttonUpCommand = new RelayCommand(
                       param =>
                       {
                           return true;
                       },
                       param =>
                       {
                           MoveFieldUp();
                       }
                    );
                }
                return buttonUpCommand;
            }
        }

        private RelayCommand buttonDownCommand;
        public ICommand ButtonDownCommand
        {
            get
            {
                if (buttonDownCommand == null)
                {
                    buttonDownCommand = new RelayCommand(
                       param =>
                       {
                           return true;
                       },
                       param =>
                       {
                           MoveFieldDown();
                       }
                    );
                }
                return buttonDownCommand;
            }
        }
        #endregion

       
        /// <summary>
        /// savedList may be null, in which case every fixed name stays available and nothing is
        /// shown.
        /// </summary>
        public WindowFieldOrganiserViewModel(List<string> savedList)
        {
            try
            {
                ///Init available fields
                availableFields.Add("first_name");
                availableFields.Add("last_name");
                availableFields.Add("work_phone");
                availableFields.Add("im_address");
                availableFields.Add("city");
                availableFields.Add("email_address");
                availableFields.Add("company");
                availableFields.Add("department");
                availableFields.Add("country");
                availableFields.Add("datasource");
                availableFields.Add("mobile_number");
                availableFields.Add("home_number");
                availableFields.Add("display_name");
                availableFields.Add("street");
                availableFields.Add("state");
                availableFields.Add("zipcode");
                availableFields.Add("nickname");
                availableFields.Add("middle_initials");

                ///Init the input list
                if (savedList != null)
                {
                    // Each saved name is appended to the shown list in saved order and removed
                    // from the available list; a name not among the fixed ones is still shown, and
                    // Remove simply finds nothing to take out.
                    foreach (String itemFieldName in savedList)
                    {
                        FieldOrderShown.Add(itemFieldName);
                        availableFields.Remove(itemFieldName);
                    }
                }

                inputList = savedList;
              

            }catch(Exception e)
            {
                
            }
            
        }

        void SaveFieldOrder()
        {
            try{

            //update the original input list
          
            inputList.Clear();
            // inputList is cleared and refilled before the event is raised, so handlers see the
            // new order; the config is written only after the handlers have run.
            foreach (String theField in FieldOrderShown)
            {
                inputList.Add(theField);
            }


            //invoke event
            if (FieldOrderUpdated != null)
                FieldOrderUpdated(); 

            //save the changes at one time
            SaveUserSelectedFields();

            }catch(Exception e){

            }

        }


        void AddFields()
        {
            try
            {
                if (IsAvailableFieldSelected)
                {
                    // The selected value is appended before RemoveAt, so it is read while the
                    // selection still points at it; with index 2 selected, that name goes to the
                    // end of FieldOrderShown and AvailableFields shrinks by one.
                    FieldOrderShown.Add(AvailableFieldSelectedValue);
                    AvailableFields.RemoveAt(availableFieldSelectedIndex);
                }
            }
            catch (Exception e)
            {

            }

        }

        private void RemoveFields()
        {

            try
            {
                if (IsShownFieldSelected)
                {
                    // The name is appended to the end of AvailableFields, not put back at its
                    // original position.
                    AvailableFields.Add(ShownFieldSelectedValue);
                    FieldOrderShown.RemoveAt(ShownFieldSelectedIndex);
                }

            }catch(Exception e)
            {

            }
        }

        void MoveFieldUp()
        {
            try
            {
                int shownFieldIndex = ShownFieldSelectedIndex;
                int count = FieldOrderShown.Count;
                string tmpField = string.Empty;

                if (IsShownFieldSelected)
                {
                    // The first item wraps to the bottom: for [a, b, c] with a selected, Insert at
                    // 3 gives [a, b, c, a], and RemoveAt(0) then gives [b, c, a].
                    if (shownFieldIndex == 0)
                    {
                        tmpField = ShownFieldSelectedValue;
                        FieldOrderShown.Insert(count, ShownFieldSelectedValue);
                        FieldOrderShown.RemoveAt(shownFieldIndex);
                        // The value saved before the collection changed is written back, raising
                        // the change notification for ShownFieldSelectedValue with the moved name.
                        ShownFieldSelectedValue = tmpField;
                    }
                    else
                    {
                        tmpField = ShownFieldSelectedValue;
                        // Inserting one place higher pushes the original down by one, so it is
                        // removed at index + 1: for [a, b, c] with c at 2, Insert at 1 gives [a,
                        // c, b, c], and RemoveAt(3) then gives [a, c, b].
                        FieldOrderShown.Insert((shownFieldIndex - 1), ShownFieldSelectedValue);
                        FieldOrderShown.RemoveAt(shownFieldIndex + 1);
                        ShownFieldSelectedValue = tmpField;
                    }
                }
            }
            catch (Exception e)
            {

            }
            
        }

        void MoveFieldDown()
        {
            try
            {
                int shownFieldIndex = ShownFieldSelectedIndex;
                int count = FieldOrderShown.Count;
                string tmpField = string.Empty;

                if (IsShownFieldSelected)
                {
                    // The last item wraps to the top: for [a, b, c] with c selected, removing c
                    // and inserting at 0 gives [c, a, b].
                    if (shownFieldIndex == (count - 1))
                    {
                        tmpField = ShownFieldSelectedValue;
                        FieldOrderShown.Remove(ShownFieldSelectedValue);
                        FieldOrderShown.Insert(0, tmpField);
                        ShownFieldSelectedValue = tmpField;
                    }
                    else
                    {
                        tmpField = ShownFieldSelectedValue;
                        // Remove takes out the first entry equal to the selected value, then the
                        // value goes back at index + 1 of the shortened list: for [a, b, c] with a
                        // at 0, removing gives [b, c] and inserting at 1 gives [b, a, c].
                        FieldOrderShown.Remove(ShownFieldSelectedValue);
                        FieldOrderShown.Insert(shownFieldIndex + 1, tmpField);
                        ShownFieldSelectedValue = tmpField;
                    }
                }

            }
            catch (Exception e)
            {

            }
        }


        /// <summary>
        /// save the combined string
        /// </summary>
        void SaveUserSelectedFields()
        {
            //save to the config file

            int i = 0;
            SearchField itemSelectedField =null;

            
            // Holds one SearchField per shown name, with only fieldName set, in the same order as
            // FieldOrderShown; an empty shown list gives an empty array.
            SearchField[] fieldOrganizeList = new SearchField[FieldOrderShown.Count];

            foreach (String item in FieldOrderShown)
            {
                itemSelectedField = new SearchField();
                itemSelectedField.fieldName = item;
                fieldOrganizeList[i++] = itemSelectedField;
            }

            // Replaces the whole stored list in AppData, then a single Save call writes the
            // config.
            UserConfigManager.AppData.fieldOrganizerList = fieldOrganizeList;
            UserConfigManager.Save();
        }
    }
}
