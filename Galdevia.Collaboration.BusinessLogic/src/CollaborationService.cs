using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.Framework;
using log4net;
using VALTETIA.Common;

namespace Galdevia.Collaboration.BusinessLogic
{
    /// <summary>
    /// The local collaboration service that the add-ins reach through the client proxy: calls go to
    /// the call providers, contacts to the directory provider, settings come from the application
    /// configuration, and contact cards and the settings panel are shown by the service's windows.
    /// Resources are the files of the service's install folder. The asynchronous pairs of the
    /// contract complete at once with the synchronous answer.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CollaborationService : ClientProxy.CollaborationProxy.Collaboration
    {
        /// <summary>
        /// Milliseconds a browser add-in may take to mark the numbers of a page.
        /// </summary>
        public const int ParserTimeout = 5000;

        private const string TelScheme = "tel:";
        private const string EmailScheme = "email:";

        /// <summary>
        /// The Chrome extension's update manifest, as the Chrome add-in's setup (005) writes it.
        /// </summary>
        private const string ChromeUpdateManifest = "accs_crx_update_manifest.xml";

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// State of each settings panel shown, by polling id, until a finished state is read.
        /// </summary>
        private static readonly ConcurrentDictionary<string, BrowserSettingsPanelStatus> panels = new ConcurrentDictionary<string, BrowserSettingsPanelStatus>();

        /// <summary>
        /// Raised with a title and a message when a request cannot be carried out.
        /// </summary>
        public static event Action<string, string> ErrorReported;

        public ConfigurationResponse Configuration()
        {
            return new ConfigurationResponse { ApplicationConfiguration = ApplicationConfigurationManager.Instance.Configuration };
        }

        /// <summary>
        /// Every page is marked by the configured rules, for the desktop's country.
        /// </summary>
        public UrlDataResponse UrlData(string url)
        {
            Configuration configuration = ApplicationConfigurationManager.Instance.Configuration;
            SmartTagSettings smartTag = configuration.SmartTag ?? new SmartTagSettings();
            return new UrlDataResponse
            {
                CountryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName,
                Patterns = smartTag.Patterns ?? new List<Pattern>(),
                Ranges = smartTag.Ranges ?? new List<Range>(),
                PasscodeTokens = configuration.Conference == null ? string.Empty : configuration.Conference.PasscodeTokens,
                ParserTimeout = ParserTimeout,
                Blocked = false
            };
        }

        public void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber)
        {
            IContactResolutionData contact = null;
            try
            {
                IDirectoryServicesProvider directory = ServiceProviders.Instance.DirectoryServicesProvider;
                if (directory != null)
                {
                    contact = directory.GetContactResolutionData(new Uri(uri), originalNumber);
                }
            }
            catch (Exception e)
            {
                logger.Debug(string.Format("No directory entry for {0}.", uri), e);
            }

            ServiceWindows.ShowContactCard(ToDouble(locationX), ToDouble(locationY) + ToDouble(elementHeight), uri, client, originalNumber, contact);
        }

        public void HideContactCard(string uri)
        {
            ServiceWindows.HideContactCard(uri);
        }

        /// <summary>
        /// Closes the cards shown for the client ("IE" for the browser add-in).
        /// </summary>
        public void HideAllContactCards(string client)
        {
            ServiceWindows.HideAllContactCards(client);
        }

        public void MakeCall(string uri)
        {
            PlaceCall(uri);
        }

        public ServerResponse ServerInfo()
        {
            return new ServerResponse { Status = ResponseCode.Success };
        }

        /// <summary>
        /// A client's error, shown as the service shows its own.
        /// </summary>
        public void ReportError(string title, string error)
        {
            Report(title, error);
        }

        /// <summary>
        /// The file at the path under the resource root; nocache only keeps a browser from caching
        /// the address.
        /// </summary>
        public Stream GetResource(string path, string nocache)
        {
            return OpenResource(path);
        }

        /// <summary>
        /// The Chrome extension's update manifest in the folder at the path under the resource root
        /// (none: the root itself).
        /// </summary>
        public Stream GetChromeUpdateManifest(string path)
        {
            return OpenResource(Path.Combine(path ?? string.Empty, ChromeUpdateManifest));
        }

        /// <summary>
        /// The one root of the resources: the service's install folder.
        /// </summary>
        public ResourceRootsResponse ResourceRoots()
        {
            return new ResourceRootsResponse { Roots = new List<string> { ApplicationData.InstallDirectory } };
        }

        /// <summary>
        /// Opens the settings window at the point given; the id returned polls its outcome.
        /// </summary>
        public string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client)
        {
            string pollingID = Guid.NewGuid().ToString();
            panels[pollingID] = BrowserSettingsPanelStatus.Pending;
            if (!ServiceWindows.ShowSettings(locationX, locationY, saved => panels[pollingID] = saved ? BrowserSettingsPanelStatus.HasCompleted : BrowserSettingsPanelStatus.HasDismissed))
            {
                panels[pollingID] = BrowserSettingsPanelStatus.HasDismissed;
            }

            return pollingID;
        }

        /// <summary>
        /// An unknown id reads as dismissed, so its poller stops.
        /// </summary>
        public SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID)
        {
            BrowserSettingsPanelStatus status;
            if (!panels.TryGetValue(pollingID ?? string.Empty, out status))
            {
                status = BrowserSettingsPanelStatus.HasDismissed;
            }
            else if (status != BrowserSettingsPanelStatus.Pending)
            {
                panels.TryRemove(pollingID, out status);
            }

            return new SettingsPanelResponse { Result = status };
        }

        /// <summary>
        /// The directory's business and mobile numbers of the contact with this e-mail address.
        /// </summary>
        public ContactResponse GetContactData(string email)
        {
            var response = new ContactResponse { Status = ResponseCode.Failure, BusinessNumbers = new List<string>(), MobileNumbers = new List<string>() };
            IDirectoryServicesProvider directory = ServiceProviders.Instance.DirectoryServicesProvider;
            try
            {
                IContactResolutionData contact = directory == null || string.IsNullOrEmpty(email) ? null : directory.GetContactResolutionData(new Uri(EmailScheme + email), null);
                if (contact != null && contact.Exists)
                {
                    response.Status = ResponseCode.Success;
                    response.BusinessNumbers = contact.PhoneNumbers;
                    response.MobileNumbers = contact.MobileNumbers;
                }
            }
            catch (ServiceProviderDownException e)
            {
                logger.Warn(string.Format("No contact data for {0}.", email), e);
            }

            return response;
        }

        /// <summary>
        /// Calls a tel: or sip: URI or a number through the call provider; a number followed by a
        /// conference token and a passcode joins that conference.
        /// </summary>
        internal static void PlaceCall(string uri)
        {
            string number = uri != null && uri.StartsWith(TelScheme, StringComparison.OrdinalIgnoreCase) ? uri.Substring(TelScheme.Length) : uri;
            int token = number == null ? -1 : number.IndexOfAny(PhoneUtilities.ConfCallTokens);
            Carry(() =>
            {
                if (token > 0)
                {
                    ServiceProviders.Instance.ConferenceCallProvider.MakeConferenceCall(number.Substring(0, token), number.Substring(token + 1));
                }
                else
                {
                    ServiceProviders.Instance.CallProvider.MakeCall(number);
                }
            }, uri);
        }

        internal static void SendInstantMessage(string participant)
        {
            Carry(() => ServiceProviders.Instance.InstantMessageProvider.SendInstantMessage(new List<string> { participant }, string.Empty), participant);
        }

        /// <summary>
        /// Runs a provider request; when no provider can carry it out, the error is reported.
        /// </summary>
        private static void Carry(Action request, string target)
        {
            try
            {
                request();
            }
            catch (Exception e)
            {
                logger.Error(string.Format("The request for {0} failed.", target), e);
                Report(VALTETIA.Languages.Properties.Resources.msgTitleInternalError, VALTETIA.Languages.Properties.Resources.msgInternalError);
            }
        }

        private static void Report(string title, string message)
        {
            Action<string, string> reported = ErrorReported;
            if (reported != null)
            {
                reported(title, message);
            }
        }

        /// <summary>
        /// Opens a file of the install folder; a path that leads out of it names no resource.
        /// </summary>
        private static Stream OpenResource(string path)
        {
            string root = ApplicationData.InstallDirectory;
            string file = Path.GetFullPath(Path.Combine(root, path ?? string.Empty));
            if (!file.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new FileNotFoundException("No resource of the service.", path);
            }

            return File.OpenRead(file);
        }

        private static double ToDouble(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        private static IAsyncResult Completed<T>(Func<T> operation, AsyncCallback callback, object asyncState)
        {
            var completion = new TaskCompletionSource<T>(asyncState);
            completion.SetResult(operation());
            if (callback != null)
            {
                callback(completion.Task);
            }

            return completion.Task;
        }

        private static IAsyncResult Completed(Action operation, AsyncCallback callback, object asyncState)
        {
            return Completed(() => { operation(); return true; }, callback, asyncState);
        }

        private static T Result<T>(IAsyncResult result)
        {
            return ((Task<T>)result).Result;
        }

        public IAsyncResult BeginConfiguration(AsyncCallback callback, object asyncState) { return Completed(Configuration, callback, asyncState); }
        public ConfigurationResponse EndConfiguration(IAsyncResult result) { return Result<ConfigurationResponse>(result); }
        public IAsyncResult BeginUrlData(string url, AsyncCallback callback, object asyncState) { return Completed(() => UrlData(url), callback, asyncState); }
        public UrlDataResponse EndUrlData(IAsyncResult result) { return Result<UrlDataResponse>(result); }
        public IAsyncResult BeginShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber, AsyncCallback callback, object asyncState) { return Completed(() => ShowContactCard(locationX, locationY, elementWidth, elementHeight, textDirection, uri, client, originalNumber), callback, asyncState); }
        public void EndShowContactCard(IAsyncResult result) { }
        public IAsyncResult BeginHideContactCard(string uri, AsyncCallback callback, object asyncState) { return Completed(() => HideContactCard(uri), callback, asyncState); }
        public void EndHideContactCard(IAsyncResult result) { }
        public IAsyncResult BeginHideAllContactCards(string client, AsyncCallback callback, object asyncState) { return Completed(() => HideAllContactCards(client), callback, asyncState); }
        public void EndHideAllContactCards(IAsyncResult result) { }
        public IAsyncResult BeginMakeCall(string uri, AsyncCallback callback, object asyncState) { return Completed(() => MakeCall(uri), callback, asyncState); }
        public void EndMakeCall(IAsyncResult result) { }
        public IAsyncResult BeginServerInfo(AsyncCallback callback, object asyncState) { return Completed(ServerInfo, callback, asyncState); }
        public ServerResponse EndServerInfo(IAsyncResult result) { return Result<ServerResponse>(result); }
        public IAsyncResult BeginReportError(string title, string error, AsyncCallback callback, object asyncState) { return Completed(() => ReportError(title, error), callback, asyncState); }
        public void EndReportError(IAsyncResult result) { }
        public IAsyncResult BeginGetResource(string path, string nocache, AsyncCallback callback, object asyncState) { return Completed(() => GetResource(path, nocache), callback, asyncState); }
        public Stream EndGetResource(IAsyncResult result) { return Result<Stream>(result); }
        public IAsyncResult BeginGetChromeUpdateManifest(string path, AsyncCallback callback, object asyncState) { return Completed(() => GetChromeUpdateManifest(path), callback, asyncState); }
        public Stream EndGetChromeUpdateManifest(IAsyncResult result) { return Result<Stream>(result); }
        public IAsyncResult BeginResourceRoots(AsyncCallback callback, object asyncState) { return Completed(ResourceRoots, callback, asyncState); }
        public ResourceRootsResponse EndResourceRoots(IAsyncResult result) { return Result<ResourceRootsResponse>(result); }
        public IAsyncResult BeginShowBrowserSettingsPanel(string url, int locationX, int locationY, string client, AsyncCallback callback, object asyncState) { return Completed(() => ShowBrowserSettingsPanel(url, locationX, locationY, client), callback, asyncState); }
        public string EndShowBrowserSettingsPanel(IAsyncResult result) { return Result<string>(result); }
        public IAsyncResult BeginGetBrowserSettingsPanelStatus(string pollingID, AsyncCallback callback, object asyncState) { return Completed(() => GetBrowserSettingsPanelStatus(pollingID), callback, asyncState); }
        public SettingsPanelResponse EndGetBrowserSettingsPanelStatus(IAsyncResult result) { return Result<SettingsPanelResponse>(result); }
        public IAsyncResult BeginGetContactData(string email, AsyncCallback callback, object asyncState) { return Completed(() => GetContactData(email), callback, asyncState); }
        public ContactResponse EndGetContactData(IAsyncResult result) { return Result<ContactResponse>(result); }
    }
}
