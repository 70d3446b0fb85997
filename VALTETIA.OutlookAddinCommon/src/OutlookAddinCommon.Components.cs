namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using VALTETIA.Languages;
    using VALTETIA.Languages.Properties;
    using VALTETIA.OfficeAddinCommon;
    using Exception = System.Exception;

    /// <summary>
    /// The work of the startup thread: the windows Outlook opens and closes, the legacy item
    /// context menu and the first-run conference wizard.
    /// </summary>
    public partial class OutlookAddinCommon
    {
        /// <summary>
        /// Runs on the startup thread. Any exception is logged and ends the thread; nothing is
        /// rethrown to Outlook.
        /// </summary>
        private void InitializeComponentsThreadProc()
        {
            try
            {
                // The language pack is set up first, because the registry properties written next
                // depend on the language.
                LangUtils.SetupLanguagePack();
                SetLanguageDependentAddInPropertiesInRegistry();

                // The collections are held in fields because COM events raised on them stop once
                // the last reference is collected.
                this.inspectors = this.Application.Inspectors;
                this.inspectors.NewInspector += this.OnNewInspector;
                this.explorers = this.Application.Explorers;
                this.explorers.NewExplorer += this.OnNewExplorer;
                // NewExplorer fires only for windows opened later, so windows already open get
                // their close handler here.
                foreach (Explorer explorer in this.explorers)
                {
                    this.OnNewExplorer(explorer);
                }

                // Outlook 2013 and later have no item context menu event; their menus are ribbons.
                if (this.MajorVersion <= 14)
                {
                    this.Application.ItemContextMenuDisplay += this.OnContextMenuDisplay;
                }

                this.CheckAndLaunchConferenceWizardIfNotRun();
                if (this.conferenceWizard != null)
                {
                    // The wizard was made on this thread, which runs its messages until it closes.
                    System.Windows.Forms.Application.Run(this.conferenceWizard);
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        private CustomUI Ribbon
        {
            get { return (CustomUI)this.RequestService(typeof(IRibbonExtensibility).GUID); }
        }

        private void OnNewInspector(Inspector inspector)
        {
            // The ribbon is taken when the window opens, so the close handler cleans up with that
            // same object.
            CustomUI ui = this.Ribbon;
            ui.CreateNewItem(inspector);
            ((InspectorEvents_10_Event)inspector).Close += () =>
                {
                    try
                    {
                        // Errors here are logged rather than raised inside Outlook's close event.
                        ui.Clean(inspector);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("Failed to clean up after an item window.", ex);
                    }
                };
        }

        private void OnNewExplorer(Explorer explorer)
        {
            ((ExplorerEvents_10_Event)explorer).Close += () =>
                {
                    try
                    {
                        // The ribbon is looked up when the window closes, not when it opens.
                        this.Ribbon.Clean(explorer);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("Failed to clean up after a main window.", ex);
                    }
                };
        }

        /// <summary>
        /// One entry per dial-in number of the conference, then its web link and both together.
        /// </summary>
        private void BuildCallContactMeneForConferenceItem(CommandBar commandBar, CollaborationItem collaborationItem)
        {
            // Only the first button added starts a group; AddContextMenuButton clears the flag
            // after each button.
            bool beginGroup = true;
            CalledParty party = collaborationItem.ConferenceParty;
            if (party != null)
            {
                foreach (ContactNumber contact in party.Contacts)
                {
                    // The tag is split on '|' when clicked: "call|uri", "web|url" or
                    // "both|uri|url".
                    AddContextMenuButton(commandBar, string.Format(Resources.callButton, contact), "call|" + contact.Uri, ref beginGroup);
                }
            }

            string url = collaborationItem.WebCollaborationUrl;
            if (!string.IsNullOrEmpty(url))
            {
                AddContextMenuButton(commandBar, Resources.conferenceWebCollaboration, "web|" + url, ref beginGroup);
                // The combined entry always uses the first number.
                if (party != null && party.Contacts.Count > 0)
                {
                    AddContextMenuButton(commandBar, string.Format(Resources.bothOptions, party.Contacts[0]), "both|" + party.Contacts[0].Uri + "|" + url, ref beginGroup);
                }
            }
        }

        /// <summary>
        /// One entry per telephone number of the contact.
        /// </summary>
        private void BuildCallContactMenuForContactItem(object selection, CommandBar commandBar)
        {
            bool beginGroup = true;
            CalledParty party = this.GetCalledPartyFromOutlookObject(selection);
            if (party != null)
            {
                foreach (ContactNumber contact in party.Contacts)
                {
                    AddContextMenuButton(commandBar, string.Format(Resources.callButton, contact), "call|" + contact.Uri, ref beginGroup);
                }
            }
        }

        private void AddContextMenuButton(CommandBar commandBar, string caption, string tag, ref bool beginGroup)
        {
            // The last argument adds the button as temporary, so it is not saved with the menu.
            CommandBarButton button = (CommandBarButton)commandBar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            button.Tag = tag;
            button.BeginGroup = beginGroup;
            button.Click += this.OnActionClick;
            beginGroup = false;
        }
    }
}
