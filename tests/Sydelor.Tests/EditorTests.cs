/*
 * Tests the policy editor view models end to end against real XML files on disk. ChosenFile
 * replaces the open and save dialogs, so every load and save goes to one file that the test first
 * writes through Policy with a namespaced root element. Each test opens that file through an
 * editor, changes properties or calls the editor's list operations, and saves. It then reads the
 * file back with the same serialisation to check exactly what was written. Each test instance gets
 * its own temporary folder, created in the constructor and deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using dorlanix.Config;
using sydelor.Config;
using sydelor.Converters;
using sydelor.ViewModel;
using Xunit;

namespace Sydelor.Tests
{
    /// <summary>
    /// Stands in for the file dialogs: every open and save goes to one chosen file, read and
    /// written by ConfigDoc's own serialisation.
    /// </summary>
    public class ChosenFile : IConfigDoc
    {
        /// <summary>
        /// Only ConfigDoc's serialisation is used here; its dialog methods are never called from
        /// this class.
        /// </summary>
        private readonly ConfigDoc doc = new ConfigDoc();
        public readonly string Path;

        public ChosenFile(string path, string content)
        {
            Path = path;
            // The file exists as soon as this object does, so an editor can open it without saving
            // first.
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// OpenFile ignores the name and owner and returns Path, so Load reads the chosen file
        /// whatever name the editor asks for; Save does the same through SaveFile.
        /// </summary>
        public object Load(Type type, string fileName, Window owner) { return doc.Deserialize(OpenFile(fileName, owner), type); }
        public void Save(object data, Type type, string fileName, Window owner) { doc.Serialize(SaveFile(fileName, owner), data, type); }
        public string OpenFile(string fileName, Window owner) { return Path; }
        public string SaveFile(string fileName, Window owner) { return Path; }
        public object Deserialize(string file, Type type) { return doc.Deserialize(file, type); }
        public void Serialize(string file, object data, Type type) { doc.Serialize(file, data, type); }

        /// <summary>
        /// Reads back what an editor saved, cast to the root type the test expects.
        /// </summary>
        public T Read<T>() { return (T)doc.Deserialize(Path, typeof(T)); }
    }

    public class EditorTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form gives each test instance its own folder, so tests never share
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sydelor-" + Guid.NewGuid().ToString("N"));

        public EditorTests() { Directory.CreateDirectory(folder); }

        public void Dispose() { Directory.Delete(folder, true); }

        private ChosenFile Policy(string root, string body)
        {
            // The root name serves as both the file name and the XML root. For example,
            // Policy("Login", body) writes Login.xml with body inside a namespaced Login element.
            return new ChosenFile(Path.Combine(folder, root + ".xml"),
                "<" + root + " xmlns=\"http://xml.galdevia.com/endpointAPI\">" + body + "</" + root + ">");
        }

        [Fact]
        public void FeaturesEditorSavesTheChangedInstallConfig()
        {
            var file = Policy("InstallConfig",
                "<EnableVideo>true</EnableVideo><EnableRevocationChecking>Best-Effort</EnableRevocationChecking>");
            var editor = new UserControlFeaturesViewModel(file);

            editor.OpenCommand.Execute(null);
            // The file's text "Best-Effort" must load as CheckingType.BestEffort.
            Assert.Equal(CheckingType.BestEffort, editor.EnableRevocationChecking);
            editor.EnableRevocationChecking = CheckingType.Mandatory;
            editor.SaveCommand.Execute(null);

            var saved = file.Read<InstallConfig>();
            // The editor never touches EnableVideo, so this checks that a value loaded from the
            // file survives a save, together with its Specified flag.
            Assert.True(saved.EnableVideoSpecified && saved.EnableVideo);
            Assert.Equal(CheckingType.Mandatory, saved.EnableRevocationChecking);
        }

        /// <summary>
        /// Sets a value as the view's combo box does, through its converter from the chosen index.
        /// </summary>
        private static T Chosen<T>(IValueConverter converter, int index)
        {
            // Passes the index through ConvertBack as a WPF binding would, so the view model
            // receives the value type the view gives it, such as a bool? rather than an int.
            return (T)converter.ConvertBack(index, typeof(T), null, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void FeaturesEditorSavesANewInstallConfigOnceTheEnvironmentIsChosen()
        {
            var file = Policy("InstallConfig", "");
            var editor = new UserControlFeaturesViewModel(file);
            // A new file has nothing chosen yet, so Save starts disabled.
            Assert.False(editor.SaveCommand.CanExecute(null));

            // "Federated", the third entry of the environment combo box.
            editor.AuraOnlyEnvironment = Chosen<bool?>(new NullableBoolToComboBoxIndex(), 2);
            // Choosing the environment is enough on its own to enable Save.
            Assert.True(editor.SaveCommand.CanExecute(null));
            editor.SaveCommand.Execute(null);

            var saved = file.Read<InstallConfig>();
            Assert.True(saved.AuraOnlyEnvironmentSpecified);
            // Index 2 converts to false, which is saved with its Specified flag set.
            Assert.False(saved.AuraOnlyEnvironment);
            // The test never sets the attribute name, so this value comes from the editor itself
            // on save.
            Assert.Equal("extensionAttribute14", saved.AttributeName);
            // Fields left untouched stay unspecified, so the saved file omits them rather than
            // writing defaults.
            Assert.False(saved.SignalProtocolSpecified || saved.EnableVideoSpecified || saved.OutlookMinDigitMatchSpecified);
        }

        [Fact]
        public void LoginEditorSavesTheChangeAndDropsWhatDependsOnRememberedCredentials()
        {
            var file = Policy("Login", "<NetworkRegion>3</NetworkRegion><RememberLoginCredentials>true</RememberLoginCredentials>"
                + "<RememberLoginPassword>true</RememberLoginPassword><AllowAutoLogin>true</AllowAutoLogin>");
            var editor = new UserControlLoginViewModel(file);

            editor.OpenCommand.Execute(null);
            editor.RememberLoginCredentials = false;
            editor.SaveCommand.Execute(null);

            var saved = file.Read<Login>();
            Assert.Equal(3, saved.NetworkRegion);
            Assert.True(saved.RememberLoginCredentialsSpecified);
            Assert.False(saved.RememberLoginCredentials);
            // Both settings were true in the file, yet neither is specified after the save.
            // Clearing RememberLoginCredentials also drops the settings that depend on it, while
            // NetworkRegion is kept.
            Assert.False(saved.RememberLoginPasswordSpecified);
            Assert.False(saved.AllowAutoLoginSpecified);
        }

        /// <summary>
        /// The three times put the hour at noon, just after midnight and in the evening. Each must
        /// be saved back as exactly the same string.
        /// </summary>
        [Theory]
        [InlineData("06/15/2010 12:30:00")]
        [InlineData("06/15/2010 00:15:00")]
        [InlineData("06/15/2010 18:05:00")]
        public void DiscoverEditorSavesTheChangeAndKeepsTheRunTime(string time)
        {
            var file = Policy("Discover",
                "<AutoRun>true</AutoRun><AutoRunDateTime>" + time + "</AutoRunDateTime><Server>intranet</Server>");
            var editor = new UserControlDiscoverViewModel(file);
            Assert.False(editor.SaveCommand.CanExecute(null));

            // Opens through OpenFile directly, not through OpenCommand.
            editor.OpenFile();
            // Before opening Save was disabled; changing Group after opening is what enables it.
            editor.Group = 2;
            Assert.True(editor.SaveCommand.CanExecute(null));
            editor.SaveCommand.Execute(null);

            var saved = file.Read<Discover>();
            // The run time is compared as text, so its exact format must survive the load and
            // save.
            Assert.Equal(time, saved.AutoRunDateTime);
            Assert.Equal(2, saved.Group);
            Assert.Equal("intranet", saved.Server);
        }

        [Fact]
        public void CustomizeEditorSavesTheChangedCustomField()
        {
            var file = Policy("Customize",
                "<UISettings><ShowVideoTab>false</ShowVideoTab></UISettings><Directory><CustomField>department</CustomField></Directory>");
            var editor = new UserControlCustomizeViewModel(file);

            editor.OpenCommand.Execute(null);
            // The nested Directory element loads into a flat property of the editor.
            Assert.Equal("department", editor.CustomField);
            editor.CustomField = "title";
            editor.SaveCommand.Execute(null);

            var saved = file.Read<Customize>();
            Assert.Equal("title", saved.Directory.CustomField);
            // UISettings, which the editor never changed, is written back with its Specified flag.
            Assert.True(saved.UISettings.ShowVideoTabSpecified);
            Assert.False(saved.UISettings.ShowVideoTab);
        }

        [Fact]
        public void CustomizeEditorSavesANewFileWithTheIdleTimerAsChosen()
        {
            var file = Policy("Customize", "");
            var editor = new UserControlCustomizeViewModel(file);
            Assert.False(editor.SaveCommand.CanExecute(null));

            // "Enabled" in the idle timer combo box, then the fourth timeout (30 minutes).
            editor.EnableUserIdleTimer = Chosen<int?>(new NullableIntToComboBoxIndex(), 1);
            // Index 1 of the idle timer combo box must turn on the timeout setting in the view
            // model.
            Assert.True(editor.EnableUserIdleTimeoutSetting);
            // The index picks from the editor's list of timeouts; the assertion below requires
            // index 3 to save as 30.
            editor.UserIdleTimeoutIndex = 3;
            editor.SaveCommand.Execute(null);

            var saved = file.Read<Customize>().IMPresence;
            Assert.True(saved.EnableUserIdleTimerSpecified && saved.EnableUserIdleTimer);
            Assert.Equal(30, saved.UserIdleTimeout);
            // An unrelated setting in the same IMPresence block stays unspecified.
            Assert.False(saved.AdhocPollingTimeoutSpecified);
        }

        private static string Rule(string pattern, int type)
        {
            // Every rule shares the same prefix and lengths, so only the pattern and type tell
            // rules apart. For example, Rule("2", 1) is a type-1 rule with pattern "2".
            return "<DialingRulesPattern><type>" + type + "</type><pattern>" + pattern + "</pattern><subString>+1</subString>"
                + "<minLength>4</minLength><maxLength>10</maxLength><deleteLength>0</deleteLength></DialingRulesPattern>";
        }

        [Fact]
        public void DialingRulesEditorAddsEditsRemovesAndReordersRules()
        {
            // The rules start as patterns 1, 2 and 3, with types 0, 1 and 0.
            var file = Policy("DialingRulesPatternList", Rule("1", 0) + Rule("2", 1) + Rule("3", 0));
            var editor = new UserControlDialingRulesViewModel(file);
            editor.OpenCommand.Execute(null);

            // The Type combo box's index: 1 is a normalize rule.
            var added = new WindowDialingRulesPatternViewModel { Pattern = "4", Type = 1, Prefix = "00", MaxLength = 12 };
            editor.AddRule(added);
            // The assertions require Rules[1] to still be rule "2" after AddRule, and Prefix to be
            // saved as subString.
            editor.Rules[1].Prefix = "+44";
            // Removing rule "1" leaves the patterns 2, 3 and 4.
            editor.RemoveRule(editor.Rules[0]);
            // Moving the added rule to the first rule's place gives the order 4, 2, 3, which is
            // the order saved.
            editor.MoveRule(added, editor.Rules[0]);
            editor.SaveCommand.Execute(null);

            var saved = file.Read<DialingRulesPatternList>().DialingRulesPattern;
            Assert.Equal(new[] { "4", "2", "3" }, saved.Select(rule => rule.pattern));
            Assert.Equal(12, saved[0].maxLength);
            Assert.Equal(1, saved[0].type);
            Assert.Equal("+44", saved[1].subString);
            // Rule "2" keeps its type 1 through the edit, the removal and the move.
            Assert.Equal(1, saved[1].type);
        }

        [Fact]
        public void FeatureLabelsEditorAddsEditsRemovesAndReordersLabelsOfEachLanguage()
        {
            // en-US starts with call-park and call-pickup; de-DE has only call-park.
            var file = Policy("FeatureButtonLabels", "<FeatureLabels>"
                + "<FeatureLabel><Language>en-US</Language><FeatureLabelsForLanguage>"
                + "<Button><Fnu>call-park</Fnu><Label>Park</Label></Button><Button><Fnu>call-pickup</Fnu><Label>Pickup</Label></Button>"
                + "</FeatureLabelsForLanguage></FeatureLabel>"
                + "<FeatureLabel><Language>de-DE</Language><FeatureLabelsForLanguage>"
                + "<Button><Fnu>call-park</Fnu><Label>Parken</Label></Button>"
                + "</FeatureLabelsForLanguage></FeatureLabel></FeatureLabels>");
            var editor = new UserControlFeatureLabelsViewModel(file);
            // The assertions require en-US to be the language being edited after opening.
            editor.OpenFile();

            var added = new WindowFeatureLabelViewModel { Fnu = "send-all-calls", Label = "DND" };
            var edited = new WindowFeatureLabelViewModel { Fnu = "call-park", Label = "Park here" };
            // call-park counts as existing even though its label differs, so EditButton changes
            // that button's label instead of adding a new one.
            Assert.False(editor.IsExisting(added));
            editor.AddButton(added);
            Assert.True(editor.IsExisting(edited));
            editor.EditButton(edited);
            // The assertions require this to remove call-pickup, leaving call-park and
            // send-all-calls; the move then puts send-all-calls first.
            editor.RemoveButtons(new List<WindowFeatureLabelViewModel> { editor.Buttons[1] });
            editor.MoveButton(added, editor.Buttons[0]);
            // SetLanguage takes a language name; the button added after it is saved under "fr-FR",
            // a language the file did not have.
            editor.SetLanguage("French");
            editor.AddButton(new WindowFeatureLabelViewModel { Fnu = "call-park", Label = "Parquer" });
            editor.SaveCommand.Execute(null);

            var saved = file.Read<FeatureButtonLabels>().FeatureLabels.ToDictionary(l => l.Language, l => l.FeatureLabelsForLanguage);
            Assert.Equal(new[] { "send-all-calls", "call-park" }, saved["en-US"].Select(button => button.Fnu));
            Assert.Equal("Park here", saved["en-US"][1].Label);
            // de-DE is never selected, so its label is saved unchanged.
            Assert.Equal("Parken", saved["de-DE"][0].Label);
            Assert.Equal("Parquer", saved["fr-FR"][0].Label);
        }

        [Fact]
        public void AFileThatDoesNotParseLeavesEachEditorUnchanged()
        {
            // The XML stops inside an open element, so deserialising it fails.
            var file = new ChosenFile(Path.Combine(folder, "broken.xml"), "<Login xmlns=\"http://xml.galdevia.com/endpointAPI\"><NetworkRegion>");
            // Each editor is given a value before opening, and after the failed open each must
            // still hold it.
            var features = new UserControlFeaturesViewModel(file) { EnableVideo = true };
            var login = new UserControlLoginViewModel(file) { NetworkRegion = 3 };
            var discover = new UserControlDiscoverViewModel(file) { Server = "intranet" };
            var customize = new UserControlCustomizeViewModel(file) { CustomField = "title" };
            var rules = new UserControlDialingRulesViewModel(file);
            rules.AddRule(new WindowDialingRulesPatternViewModel { Pattern = "9" });
            var labels = new UserControlFeatureLabelsViewModel(file);
            labels.AddButton(new WindowFeatureLabelViewModel { Fnu = "call-park", Label = "Park" });

            // All six editors derive from ConfigViewModelBase, so the same OpenCommand path runs
            // on each.
            foreach (var editor in new ConfigViewModelBase[] { features, login, discover, customize, rules, labels })
                editor.OpenCommand.Execute(null);

            Assert.True(features.EnableVideo);
            Assert.Equal(3, login.NetworkRegion);
            Assert.Equal("intranet", discover.Server);
            Assert.Equal("title", customize.CustomField);
            Assert.Equal("9", rules.Rules.Single().Pattern);
            Assert.Equal("Park", labels.Buttons.Single().Label);
        }
    }
}
