/*
 * Tests the settings paths of the shared client session: user settings saved and reloaded, a
 * controller list held back until a settings transaction commits, the policy files ClientSession
 * writes read back by the admin configuration, a page reset, dialing rules applied to a number,
 * and the other-phone call mode sent to the engine. Configuration.Instance, UserConfigManager and
 * CallModeSettings are singletons shared by every test in the collection, so values set here are
 * seen by later tests.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Config;
using dorlanix.Info;
using dorlanix.ViewModel;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class SettingsTests
    {
        private readonly ClientSession client;

        public SettingsTests(ClientSession client)
        {
            this.client = client;
        }

        [Fact]
        public void UserSettingsSavedAreTheOnesLoadedAtTheNextStart()
        {
            UserConfigManager.Display.InboxDisplayMode = InboxDisplayMode.CallLog;
            UserConfigManager.Dialpad.FloatLocation_x = 412;
            UserConfigManager.Messaging.MessageAccessNumber = "5558000";
            // Each of three sections gets a value before the save, so the reload below checks all
            // three.
            UserConfigManager.Save();
            Assert.True(File.Exists(Path.Combine(client.DataFolder, "dorlanixconfig.xml")));

            // The in-memory values are changed after saving; only a reload that reads the file
            // brings back CallLog and 5558000.
            UserConfigManager.Display.InboxDisplayMode = InboxDisplayMode.Contacts;
            UserConfigManager.Messaging.MessageAccessNumber = "";
            UserConfigManager.Terminate();
            UserConfigManager.Initialize();

            Assert.Equal(InboxDisplayMode.CallLog, UserConfigManager.Display.InboxDisplayMode);
            Assert.Equal(412, UserConfigManager.Dialpad.FloatLocation_x);
            Assert.Equal("5558000", UserConfigManager.Messaging.MessageAccessNumber);
        }

        [Fact]
        public void AServerAddedOnThePhonePageReachesTheEngineOnlyWhenTheSettingsAreCommitted()
        {
            Configuration engineSettings = Configuration.Instance;
            engineSettings.SignalProtocol = (int)etSignalProtocol.SIP;
            // Set outside any transaction, so this is the value the page starts from.
            engineSettings.SipControllerList = "sm1.example.com:5061;transport=tls";
            string committed = null;
            // The handler captures the list as it stands at commit; committed stays null until
            // SettingsCommitted fires.
            Configuration.SettingsCommittedEvent onCommitted = e => committed = engineSettings.SipControllerList;
            engineSettings.SettingsCommitted += onCommitted;
            try
            {
                // The settings window opens a transaction, each page saves into it, and OK commits.
                engineSettings.BeginTransaction();
                UserControlSettingsPhoneViewModel page = new UserControlSettingsPhoneViewModel();
                page.ReadControllerList();
                Assert.Equal(new[] { "sm1.example.com:5061;transport=tls" }, page.Controllers.Select(c => c.Value));
                page.Controllers.Add(new WindowControllerViewModel("sm2.example.com:5060;transport=tcp"));
                // The write goes into the open transaction; committed still being null proves
                // nothing reached the engine yet.
                page.WriteControllerList();
                Assert.Null(committed);

                engineSettings.CommitTransactionAndWait();
                // The two entries are joined with a comma, in list order.
                Assert.Equal("sm1.example.com:5061;transport=tls,sm2.example.com:5060;transport=tcp", committed);
                Assert.Equal(committed, engineSettings.SipControllerList);
            }
            finally
            {
                engineSettings.SettingsCommitted -= onCommitted;
            }
        }

        [Fact]
        public void TheAdministratorsPoliciesAreReadFromTheirFiles()
        {
            Type adminConfig = typeof(UserConfigManager).Assembly.GetType("dorlanix.Config.AdminConfig");
            // Each policy section is a public static property of AdminConfig, fetched by name.
            Func<string, object> section = name => adminConfig.GetProperty(name, BindingFlags.Public | BindingFlags.Static).GetValue(null);

            // customize.xml from ClientSession.WritePolicies sets EnableDialingRules to 1.
            Assert.Equal(1, ((DialingData)section("Dialing")).EnableDialingRules);
            Assert.False(((UISettingsData)section("UISettings")).ShowVideoTab);
            // ShowAdvancedTab is absent from customize.xml and is still expected to read true.
            Assert.True(((UISettingsData)section("UISettings")).ShowAdvancedTab);
            // The file's EnableTelephonySettings value of 1 is expected to read back as
            // DisableProperty.
            Assert.Equal((int)EnableOrDisableProperty.DisableProperty, ((UISettingsData)section("UISettings")).EnableTelephonySettings);
            // The directory section is exposed under the property name ADirectory.
            Assert.Equal("department", ((DirectoryData)section("ADirectory")).CustomField);
            Assert.False(((InstallConfigData)section("InstallConfig")).CitrixMode.Value);
            Assert.Equal(3, ((InstallConfigData)section("InstallConfig")).MaxTrustCerts);

            // login.xml keeps the user name but not the password.
            object[] credentials = { "3001", "secret" };
            // Invoke writes by-ref arguments back into the array, so credentials shows what the
            // method left in the user name and password.
            bool kept = (bool)adminConfig.GetMethod("ValidateLoginCredentials").Invoke(null, credentials);
            Assert.False(kept);
            Assert.Equal("3001", credentials[0]);
            Assert.Equal("", credentials[1]);
        }

        [Fact]
        public void ResettingThePrivateCallPageShowsTheSavedCodeAgain()
        {
            Configuration.Instance.PrivateCallFeatureCode = "*71";
            Type pageType = typeof(UserConfigManager).Assembly.GetType("dorlanix.ViewModel.UserControlSettingsPrivateCallViewModel");
            // The page is created by reflection and starts from the saved code *71; the handler
            // records the shown code at each FeatureCode change.
            ViewModelBase page = (ViewModelBase)Activator.CreateInstance(pageType);
            PropertyInfo featureCode = pageType.GetProperty("FeatureCode");
            string shown = null;
            page.PropertyChanged += (sender, e) => shown = e.PropertyName == "FeatureCode" ? (string)featureCode.GetValue(page) : shown;

            featureCode.SetValue(page, "*99");
            // After *99 is typed, the reset must raise FeatureCode again with the saved *71.
            pageType.GetMethod("ResetSettings").Invoke(page, null);

            Assert.Equal("*71", shown);
        }

        [Fact]
        public void ThePhoneNumbersPageShowsANumberWithTheDialingRulesApplied()
        {
            // The dialing-rules request goes to the engine, which needs a login.
            client.LogIn();
            Configuration dialPlan = Configuration.Instance;
            dialPlan.EnableDialingRules = 1;
            dialPlan.DialPlanOutsideLineAccessCode = "9";
            dialPlan.DialPlanCountryCode = "1";
            dialPlan.DialPlanAreaCode = "303";
            dialPlan.DialPlanLongDistanceAccessCode = "1";
            dialPlan.DialPlanInternationalAccessCode = "011";
            dialPlan.DialPlanExtensionLengthList = "4";
            dialPlan.DialPlanNationalPhoneNumbLengthList = "10";
            // With these rules, +1 720 555 0147 is expected as 917205550147: outside-line code 9,
            // long-distance code 1, then the ten national digits.
            dialPlan.DialPlanPBXPrefix = "538";

            UserControlSettingsPhoneNumbersViewModel page = UserControlSettingsPhoneNumbersViewModel.Create();
            Assert.True(CallModeSettings.GetInstance().AddPhoneNumber(new PhoneNumber { Name = "Home", Number = "+1 720 555 0147" }));
            // The page exists before the number is added and must pick it up as its selection.
            ClientSession.Wait(() => page.SelectedPhoneNumber != null && page.SelectedPhoneNumber.Number == "+1 720 555 0147", "number listed");

            page.ApplyDialingRulesToNumber();
            // The engine's answer, handed to the page as the launch pad hands it on.
            ApplyDialingRulesResponse rules = client.Expect<ApplyDialingRulesResponse>();
            // The answer is accepted because its original number is the one the page is waiting
            // for. A second answer for the same number is then rejected, since the page is no
            // longer waiting.
            Assert.True(page.LoadNumberWithDialingRulesApplied(rules.originalNumber, rules.formattedNumber));
            Assert.Equal("917205550147", page.NumberWithDialingRulesApplied);

            // A late answer for a number no longer waited for is dropped.
            Assert.False(page.LoadNumberWithDialingRulesApplied(rules.originalNumber, "0"));
        }

        [Fact]
        public void TheOtherPhoneModeChosenWithoutANumberReachesTheEngineWithTheFirstNumber()
        {
            client.LogIn();
            CallModeSettings callMode = CallModeSettings.GetInstance();
            Assert.True(callMode.AddPhoneNumber(new PhoneNumber { Name = "Home", Number = "5550123" }));
            ObservableCollection<PhoneNumber> numbers = new ObservableCollection<PhoneNumber>();
            // The number counts as confirmed only once it has an Id; GetPhoneNumbers refills the
            // collection through ref on each poll.
            ClientSession.Wait(() => { callMode.GetPhoneNumbers(ref numbers); return numbers.Any(n => n.Number == "5550123" && !string.IsNullOrEmpty(n.Id)); }, "number confirmed");

            // With an empty number, the engine is expected to receive the other-phone selection id
            // as the station address.
            Assert.True(callMode.SaveCallMode(CallModeType.OtherPhone, string.Empty));
            UserMode sent = client.Expect<UserModeListEvent>().userModes[0];
            Assert.Equal(StationMode.TYPE.OtherPhone, sent.primaryStationMode);
            Assert.Equal(callMode.OtherPhoneSelectionId, sent.primaryStationAddress);

            // Switching back to MyComputer and removing the number leaves the call mode as later
            // tests expect it.
            callMode.SaveCallMode(CallModeType.MyComputer, string.Empty);
            client.Expect<UserModeListEvent>();
            callMode.RemovePhoneNumber(numbers.First(n => n.Number == "5550123").Id);
            ClientSession.Wait(() => { callMode.GetPhoneNumbers(ref numbers); return numbers.All(n => n.Number != "5550123"); }, "number removed");
        }
    }
}
