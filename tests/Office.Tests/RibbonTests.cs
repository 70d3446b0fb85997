/*
 * Calls the add-in's ribbon and context-menu callbacks on the shared OutlookHost in the order
 * Office would, then checks what they did: calls placed through the collaboration service,
 * conference details written into and removed from an appointment's body and location, and ribbon
 * XML that names only CustomUI methods. Each test that places a call reads the service's MakeCall
 * count first, then reads the call made after that point, so only this test's call is compared.
 * Where the add-in works in the background, the test polls up to 50 times at 100 ms intervals,
 * which is about five seconds. ConferenceConfiguration.Configuration is static, so each test that
 * needs bridges sets it before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Word;
using Shared.Tests;
using VALTETIA.OutlookAddinCommon;
using Xunit;

namespace Office.Tests
{
    public class RibbonTests
    {
        /// <summary>
        /// Both constants are MAPI property paths written through PropertyAccessor; the tests use
        /// them to mark a meeting as sent or unsent and to store the entry id of the person it was
        /// sent on behalf of.
        /// </summary>
        private const string IsSent = "http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B";
        private const string SentRepresentingEntryId = "http://schemas.microsoft.com/mapi/proptag/0x00410102";

        /// <summary>
        /// Two access numbers, London flagged true and Chicago false; the details test expects
        /// London in the location and in the host's tel URI with 987654, and Chicago only in the
        /// body.
        /// </summary>
        private static ConferenceBridge Bridge()
        {
            var numbers = new List<AccessNumber> { new AccessNumber("+442079460000", "London", true), new AccessNumber("+13125550100", "Chicago", false) };
            return new ConferenceBridge("Team", "123456", numbers, "http://meet.example.com/team", "987654", null);
        }

        private static Document Body(AppointmentItem appointment)
        {
            // The inspector's WordEditor is the Word document holding the item's body, so tests
            // read and set the body text through Content.Text.
            return (Document)appointment.GetInspector.WordEditor;
        }

        [Fact]
        public void CallContactMenuOfAContactCallsItsNumberThroughTheClient()
        {
            CollaborationService service = CollaborationService.Running;
            OutlookHost host = OutlookHost.Running;
            var contact = new ContactItem { FullName = "Ann Smith", BusinessTelephoneNumber = "+44 20 7946 0000" };
            Inspector inspector = host.Outlook.Inspectors.Add(contact);

            // Office asks whether the group shows, which starts the contact's lookup in the
            // background, then, when the menu opens, for its buttons, and runs the chosen one.
            Assert.True(host.Ribbon.IsCommunicateGroupVisible(new RibbonControl(inspector)));
            // Rebuilds the menu every 100 ms until its one button has a tag, up to 50 tries;
            // Single throws if the menu ever holds other than one element, and the tag is what
            // OnButtonAction gets to pick the number.
            XElement button = null;
            for (int i = 0; i < 50 && (button == null || button.Attribute("tag") == null); i++)
            {
                Thread.Sleep(100);
                button = XElement.Parse(host.Ribbon.GetCallContactContent(new RibbonControl(inspector))).Elements().Single();
            }

            Assert.Equal("Ann Smith", (string)button.Attribute("screentip"));
            int before = service.CallCount("MakeCall");
            host.Ribbon.OnButtonAction(new RibbonControl(inspector, (string)button.Attribute("tag")));

            // The tel URI carries the business number exactly as stored, spaces included.
            Assert.Equal("MakeCall tel:+44 20 7946 0000", service.CallAfter("MakeCall", before));
            inspector.Close();
        }

        [Fact]
        public void AConferenceSelectedInTheCalendarIsJoinedFromItsContextMenu()
        {
            CollaborationService service = CollaborationService.Running;
            OutlookHost host = OutlookHost.Running;
            // An invitation the add-in wrote, received from a colleague.
            var organiser = new AddressEntry { ID = "0A0B", Name = "Olivia", Address = "olivia@example.com" };
            host.Outlook.Session.AddressEntries.Add(organiser);
            var appointment = new AppointmentItem { Subject = "Planning", Start = DateTime.Now.AddDays(2) };
            var numbers = new List<AccessNumber> { new AccessNumber("+442079460000", "London", true) };
            CollaborationItem.AddCollaborationDetails(appointment, new ConferenceBridge("Team", "123456", numbers, null), 14);
            appointment.PropertyAccessor.SetProperty(IsSent, true);
            // These bytes equal the organiser's ID "0A0B" added above, so the invitation is tied
            // to Olivia rather than to the current user.
            appointment.PropertyAccessor.SetProperty(SentRepresentingEntryId, new byte[] { 0x0A, 0x0B });
            host.Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar).Items.Add(appointment);

            // Outlook's main window shows the calendar; a right click on the selected meeting
            // hands the menu its selection.
            Explorer explorer = host.Outlook.ActiveExplorer();
            explorer.AddToSelection(appointment);
            var control = new RibbonControl(explorer.Selection);
            // The join item is shown and enabled for a selection that holds this invitation.
            Assert.True(host.Ribbon.IsExplorerJoinConferenceVisible(control));
            Assert.True(host.Ribbon.IsJoinConferenceEnabled(control));
            int before = service.CallCount("MakeCall");
            host.Ribbon.OnJoinConferenceButtonAction(control);

            // Joining dials the London access number, then a comma, then the conference code
            // 123456; this bridge was built without the host code argument.
            Assert.Equal("MakeCall tel:+442079460000,123456", service.CallAfter("MakeCall", before));
        }

        [Fact]
        public void EachRibbonTheAddInHandsOutlookNamesOnlyCallbacksItHas()
        {
            // One ribbon id per window the add-in customises, each passed to GetCustomUI as Office
            // would pass it.
            foreach (string ribbonId in new[] { "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Appointment", "Microsoft.Outlook.Contact", "Microsoft.Outlook.Explorer", "Microsoft.Mso.IMLayerUI" })
            {
                XElement ui = XElement.Parse(OutlookHost.Running.Ribbon.GetCustomUI(ribbonId));
                // Any attribute whose name starts with get or on counts as a callback; NotEmpty
                // keeps a ribbon with no callbacks from passing without checking anything.
                var callbacks = ui.DescendantsAndSelf().Attributes().Where(a => a.Name.LocalName.StartsWith("get") || a.Name.LocalName.StartsWith("on")).ToList();
                Assert.NotEmpty(callbacks);
                Assert.All(callbacks, a => Assert.NotNull(typeof(CustomUI).GetMethod(a.Value)));
            }
        }

        [Fact]
        public void TheItemContextMenuOfOutlook2010CallsAContactsNumber()
        {
            CollaborationService service = CollaborationService.Running;
            OutlookHost host = OutlookHost.Running;
            var contact = new ContactItem { FullName = "Carl Brown", MobileTelephoneNumber = "+1 312 555 0142" };

            // The add-in joins the menu once its startup work has run.
            CommandBar menu = null;
            // Waits for at least two buttons, Outlook's own and the one the add-in adds after its
            // startup work.
            for (int i = 0; i < 50 && (menu == null || menu.Controls.OfType<CommandBarButton>().Count() < 2); i++)
            {
                Thread.Sleep(100);
                menu = host.Outlook.ShowItemContextMenu(new Selection(contact));
            }

            CommandBarButton outlooksOwn = menu.Controls.OfType<CommandBarButton>().Single(b => b.Id == 568);
            // Outlook's button with id 568 must be neither visible nor enabled, so the other
            // button is the only call entry.
            Assert.False(outlooksOwn.Visible || outlooksOwn.Enabled);
            CommandBarButton call = menu.Controls.OfType<CommandBarButton>().Single(b => b.Id != 568);
            Assert.Contains("312", call.Caption);
            int before = service.CallCount("MakeCall");
            // Executing the add-in's button dials the contact's mobile number.
            call.Execute();

            Assert.Equal("MakeCall tel:+1 312 555 0142", service.CallAfter("MakeCall", before));
        }

        [Fact]
        public void ConferenceDetailsAreWrittenIntoAnAppointmentAndCleanedOut()
        {
            OutlookHost host = OutlookHost.Running;
            ConferenceBridge bridge = Bridge();
            // Replaces the static configuration with this single bridge, which is the bridge the
            // add-details action writes.
            ConferenceConfiguration.Configuration = new ConferenceConfiguration(new List<ConferenceBridge> { bridge });
            // A new meeting of the current user, not sent yet.
            var appointment = new AppointmentItem { Subject = "Weekly", Start = DateTime.Now.AddDays(1) };
            // Not sent yet marks this as the current user's own new meeting, for which adding
            // details is enabled.
            appointment.PropertyAccessor.SetProperty(IsSent, false);
            Body(appointment).Content.Text = "Agenda: budget\r";
            Inspector inspector = host.Outlook.Inspectors.Add(appointment);
            var control = new RibbonControl(inspector);

            Assert.True(host.Ribbon.IsAddConferenceDetailsEnabled(control));
            host.Ribbon.OnAddConferenceDetailsButtonAction(control);

            string text = Body(appointment).Content.Text;
            // The details go after the existing agenda, which stays at the start of the body.
            Assert.StartsWith("Agenda: budget\r", text);
            Assert.Contains("123456", text);
            Assert.Contains("+13125550100\tChicago", text);
            Assert.Contains("meet.example.com", text);
            Assert.Contains("+442079460000", appointment.Location);
            Assert.Contains("123456", appointment.Location);
            CollaborationItem item = CollaborationItem.FindCollaborationDetails(appointment, true);
            // FindCollaborationDetails returns an item that is both the host's copy and a tagged
            // invitation.
            Assert.True(item.IsHost && item.IsTaggedInvitation);
            Assert.Equal("tel:+442079460000,987654", item.ConferenceParty.Contacts[0].Uri);

            Assert.True(host.Ribbon.IsRemoveConferenceDetailsEnabled(control));
            host.Ribbon.OnRemoveConferenceDetailsButtonAction(control);

            // Removal restores the body to exactly its earlier text, the trailing carriage return
            // included.
            Assert.Equal("Agenda: budget\r", Body(appointment).Content.Text);
            Assert.Equal(string.Empty, appointment.Location);
            // The user properties that tag the invitation and its access numbers are deleted along
            // with the text.
            Assert.Null(appointment.UserProperties["GaldeviaCollaborationServicesInvitation"]);
            Assert.Null(appointment.UserProperties["GaldeviaCollaborationServicesAccessNumber1"]);
            Assert.Null(CollaborationItem.FindCollaborationDetails(appointment, true));
            inspector.Close();
        }

        [Fact]
        public void TheBridgeMenuListsABridgeWhoseNameHoldsAnAmpersand()
        {
            OutlookHost host = OutlookHost.Running;
            var numbers = new List<AccessNumber> { new AccessNumber("+442079460000", "London", true) };
            ConferenceConfiguration.Configuration = new ConferenceConfiguration(new List<ConferenceBridge> { Bridge(), new ConferenceBridge("Sales & Support", "654321", numbers, null) });

            // A null control is passed, so the bridge menu is built from the configuration alone.
            XElement menu = XElement.Parse(host.Ribbon.GetMultipleAddConferenceDetailsContent(null));

            // A bare ampersand would make XElement.Parse throw, so parsing succeeding and the
            // label coming back unchanged shows the menu XML escaped it; bridges keep their
            // configured order.
            Assert.Equal(new[] { "Team", "Sales & Support" }, menu.Elements().Where(e => e.Name.LocalName == "button").Select(b => (string)b.Attribute("label")));
        }

        [Fact]
        public void AReceivedInvitationIsFoundInTheBodyAndTakenOut()
        {
            var appointment = new AppointmentItem { Subject = "Weekly", Start = DateTime.Now.AddDays(1) };
            CollaborationItem.AddCollaborationDetails(appointment, Bridge(), 14);
            // A received copy carries the text and the tags, not the writer's bookmark.
            object name = CollaborationItem.Bookmark;
            Body(appointment).Bookmarks.Item(ref name).Delete();

            // With the bookmark gone, removal must find the details from the body text and the
            // tags alone.
            CollaborationItem.RemoveCollaborationInvitation(appointment, 14);

            string text = Body(appointment).Content.Text;
            Assert.DoesNotContain("123456", text);
            Assert.DoesNotContain("meet.example.com", text);
            Assert.DoesNotContain("Chicago", text);
            // The location the details had filled in is cleared too.
            Assert.Equal(string.Empty, appointment.Location);

            // An ordinary appointment keeps the location the user typed.
            var ordinary = new AppointmentItem { Subject = "Review", Location = "Room 4" };
            // An item that never had details is left as it was.
            CollaborationItem.RemoveCollaborationInvitation(ordinary, 14);
            Assert.Equal("Room 4", ordinary.Location);
        }
    }
}
