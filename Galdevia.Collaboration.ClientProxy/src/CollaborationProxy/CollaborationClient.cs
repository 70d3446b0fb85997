namespace Galdevia.Collaboration.ClientProxy.CollaborationProxy {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CollaborationClient : System.ServiceModel.ClientBase<Collaboration>, Collaboration {
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginConfigurationDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndConfigurationDelegate;
        
        private System.Threading.SendOrPostCallback onConfigurationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginUrlDataDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndUrlDataDelegate;
        
        private System.Threading.SendOrPostCallback onUrlDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginShowContactCardDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndShowContactCardDelegate;
        
        private System.Threading.SendOrPostCallback onShowContactCardCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginHideContactCardDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndHideContactCardDelegate;
        
        private System.Threading.SendOrPostCallback onHideContactCardCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginHideAllContactCardsDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndHideAllContactCardsDelegate;
        
        private System.Threading.SendOrPostCallback onHideAllContactCardsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginMakeCallDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndMakeCallDelegate;
        
        private System.Threading.SendOrPostCallback onMakeCallCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginServerInfoDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndServerInfoDelegate;
        
        private System.Threading.SendOrPostCallback onServerInfoCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginReportErrorDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndReportErrorDelegate;
        
        private System.Threading.SendOrPostCallback onReportErrorCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginGetResourceDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndGetResourceDelegate;
        
        private System.Threading.SendOrPostCallback onGetResourceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginGetChromeUpdateManifestDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndGetChromeUpdateManifestDelegate;
        
        private System.Threading.SendOrPostCallback onGetChromeUpdateManifestCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginResourceRootsDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndResourceRootsDelegate;
        
        private System.Threading.SendOrPostCallback onResourceRootsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginShowBrowserSettingsPanelDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndShowBrowserSettingsPanelDelegate;
        
        private System.Threading.SendOrPostCallback onShowBrowserSettingsPanelCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginGetBrowserSettingsPanelStatusDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndGetBrowserSettingsPanelStatusDelegate;
        
        private System.Threading.SendOrPostCallback onGetBrowserSettingsPanelStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate onBeginGetContactDataDelegate;
        
        private System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate onEndGetContactDataDelegate;
        
        private System.Threading.SendOrPostCallback onGetContactDataCompletedDelegate;
        
        /// <remarks/>
        public event System.EventHandler<ConfigurationCompletedEventArgs> ConfigurationCompleted;
        
        /// <remarks/>
        public event System.EventHandler<UrlDataCompletedEventArgs> UrlDataCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ShowContactCardCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> HideContactCardCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> HideAllContactCardsCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> MakeCallCompleted;
        
        /// <remarks/>
        public event System.EventHandler<ServerInfoCompletedEventArgs> ServerInfoCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ReportErrorCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetResourceCompletedEventArgs> GetResourceCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetChromeUpdateManifestCompletedEventArgs> GetChromeUpdateManifestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<ResourceRootsCompletedEventArgs> ResourceRootsCompleted;
        
        /// <remarks/>
        public event System.EventHandler<ShowBrowserSettingsPanelCompletedEventArgs> ShowBrowserSettingsPanelCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetBrowserSettingsPanelStatusCompletedEventArgs> GetBrowserSettingsPanelStatusCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetContactDataCompletedEventArgs> GetContactDataCompleted;

        /// <remarks/>
        public CollaborationClient() {
        }
        
        /// <remarks/>
        public CollaborationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public CollaborationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public CollaborationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public CollaborationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <remarks/>
        public Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse Configuration() {
            return base.Channel.Configuration();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginConfiguration(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginConfiguration(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse EndConfiguration(System.IAsyncResult result) {
            return base.Channel.EndConfiguration(result);
        }
        
        private System.IAsyncResult OnBeginConfiguration(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginConfiguration(callback, asyncState);
        }
        
        private object[] OnEndConfiguration(System.IAsyncResult result) {
            Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse retVal = this.EndConfiguration(result);
            return new object[] {
                    retVal};
        }
        
        private void OnConfigurationCompleted(object state) {
            if ((this.ConfigurationCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.ConfigurationCompleted(this, new ConfigurationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ConfigurationAsync() {
            this.ConfigurationAsync(null);
        }
        
        /// <remarks/>
        public void ConfigurationAsync(object userState) {
            if ((this.onBeginConfigurationDelegate == null)) {
                this.onBeginConfigurationDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginConfiguration);
            }
            if ((this.onEndConfigurationDelegate == null)) {
                this.onEndConfigurationDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndConfiguration);
            }
            if ((this.onConfigurationCompletedDelegate == null)) {
                this.onConfigurationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnConfigurationCompleted);
            }
            base.InvokeAsync(this.onBeginConfigurationDelegate, null, this.onEndConfigurationDelegate, this.onConfigurationCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public Galdevia.Collaboration.ApplicationInterface.UrlDataResponse UrlData(string url) {
            return base.Channel.UrlData(url);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUrlData(string url, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUrlData(url, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Galdevia.Collaboration.ApplicationInterface.UrlDataResponse EndUrlData(System.IAsyncResult result) {
            return base.Channel.EndUrlData(result);
        }
        
        private System.IAsyncResult OnBeginUrlData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string url = ((string)(inValues[0]));
            return this.BeginUrlData(url, callback, asyncState);
        }
        
        private object[] OnEndUrlData(System.IAsyncResult result) {
            Galdevia.Collaboration.ApplicationInterface.UrlDataResponse retVal = this.EndUrlData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUrlDataCompleted(object state) {
            if ((this.UrlDataCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.UrlDataCompleted(this, new UrlDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void UrlDataAsync(string url) {
            this.UrlDataAsync(url, null);
        }
        
        /// <remarks/>
        public void UrlDataAsync(string url, object userState) {
            if ((this.onBeginUrlDataDelegate == null)) {
                this.onBeginUrlDataDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginUrlData);
            }
            if ((this.onEndUrlDataDelegate == null)) {
                this.onEndUrlDataDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndUrlData);
            }
            if ((this.onUrlDataCompletedDelegate == null)) {
                this.onUrlDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUrlDataCompleted);
            }
            base.InvokeAsync(this.onBeginUrlDataDelegate, new object[] {
                        url}, this.onEndUrlDataDelegate, this.onUrlDataCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber) {
            base.Channel.ShowContactCard(locationX, locationY, elementWidth, elementHeight, textDirection, uri, client, originalNumber);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginShowContactCard(locationX, locationY, elementWidth, elementHeight, textDirection, uri, client, originalNumber, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndShowContactCard(System.IAsyncResult result) {
            base.Channel.EndShowContactCard(result);
        }
        
        private System.IAsyncResult OnBeginShowContactCard(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string locationX = ((string)(inValues[0]));
            string locationY = ((string)(inValues[1]));
            string elementWidth = ((string)(inValues[2]));
            string elementHeight = ((string)(inValues[3]));
            string textDirection = ((string)(inValues[4]));
            string uri = ((string)(inValues[5]));
            string client = ((string)(inValues[6]));
            string originalNumber = ((inValues.Length > 7) ? ((string)(inValues[7])) : null);
            return this.BeginShowContactCard(locationX, locationY, elementWidth, elementHeight, textDirection, uri, client, originalNumber, callback, asyncState);
        }
        
        private object[] OnEndShowContactCard(System.IAsyncResult result) {
            this.EndShowContactCard(result);
            return null;
        }
        
        private void OnShowContactCardCompleted(object state) {
            if ((this.ShowContactCardCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.ShowContactCardCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ShowContactCardAsync(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client) {
            this.ShowContactCardAsync(locationX, locationY, elementWidth, elementHeight, textDirection, uri, client, null);
        }
        
        /// <remarks/>
        public void ShowContactCardAsync(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, object userState) {
            if ((this.onBeginShowContactCardDelegate == null)) {
                this.onBeginShowContactCardDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginShowContactCard);
            }
            if ((this.onEndShowContactCardDelegate == null)) {
                this.onEndShowContactCardDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndShowContactCard);
            }
            if ((this.onShowContactCardCompletedDelegate == null)) {
                this.onShowContactCardCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnShowContactCardCompleted);
            }
            base.InvokeAsync(this.onBeginShowContactCardDelegate, new object[] {
                        locationX,
                        locationY,
                        elementWidth,
                        elementHeight,
                        textDirection,
                        uri,
                        client}, this.onEndShowContactCardDelegate, this.onShowContactCardCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void HideContactCard(string uri) {
            base.Channel.HideContactCard(uri);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginHideContactCard(string uri, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginHideContactCard(uri, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndHideContactCard(System.IAsyncResult result) {
            base.Channel.EndHideContactCard(result);
        }
        
        private System.IAsyncResult OnBeginHideContactCard(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string uri = ((string)(inValues[0]));
            return this.BeginHideContactCard(uri, callback, asyncState);
        }
        
        private object[] OnEndHideContactCard(System.IAsyncResult result) {
            this.EndHideContactCard(result);
            return null;
        }
        
        private void OnHideContactCardCompleted(object state) {
            if ((this.HideContactCardCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.HideContactCardCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void HideContactCardAsync(string uri) {
            this.HideContactCardAsync(uri, null);
        }
        
        /// <remarks/>
        public void HideContactCardAsync(string uri, object userState) {
            if ((this.onBeginHideContactCardDelegate == null)) {
                this.onBeginHideContactCardDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginHideContactCard);
            }
            if ((this.onEndHideContactCardDelegate == null)) {
                this.onEndHideContactCardDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndHideContactCard);
            }
            if ((this.onHideContactCardCompletedDelegate == null)) {
                this.onHideContactCardCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnHideContactCardCompleted);
            }
            base.InvokeAsync(this.onBeginHideContactCardDelegate, new object[] {
                        uri}, this.onEndHideContactCardDelegate, this.onHideContactCardCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void HideAllContactCards(string client) {
            base.Channel.HideAllContactCards(client);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginHideAllContactCards(string client, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginHideAllContactCards(client, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndHideAllContactCards(System.IAsyncResult result) {
            base.Channel.EndHideAllContactCards(result);
        }
        
        private System.IAsyncResult OnBeginHideAllContactCards(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string client = ((string)(inValues[0]));
            return this.BeginHideAllContactCards(client, callback, asyncState);
        }
        
        private object[] OnEndHideAllContactCards(System.IAsyncResult result) {
            this.EndHideAllContactCards(result);
            return null;
        }
        
        private void OnHideAllContactCardsCompleted(object state) {
            if ((this.HideAllContactCardsCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.HideAllContactCardsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void HideAllContactCardsAsync(string client) {
            this.HideAllContactCardsAsync(client, null);
        }
        
        /// <remarks/>
        public void HideAllContactCardsAsync(string client, object userState) {
            if ((this.onBeginHideAllContactCardsDelegate == null)) {
                this.onBeginHideAllContactCardsDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginHideAllContactCards);
            }
            if ((this.onEndHideAllContactCardsDelegate == null)) {
                this.onEndHideAllContactCardsDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndHideAllContactCards);
            }
            if ((this.onHideAllContactCardsCompletedDelegate == null)) {
                this.onHideAllContactCardsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnHideAllContactCardsCompleted);
            }
            base.InvokeAsync(this.onBeginHideAllContactCardsDelegate, new object[] {
                        client}, this.onEndHideAllContactCardsDelegate, this.onHideAllContactCardsCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void MakeCall(string uri) {
            base.Channel.MakeCall(uri);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginMakeCall(string uri, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginMakeCall(uri, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndMakeCall(System.IAsyncResult result) {
            base.Channel.EndMakeCall(result);
        }
        
        private System.IAsyncResult OnBeginMakeCall(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string uri = ((string)(inValues[0]));
            return this.BeginMakeCall(uri, callback, asyncState);
        }
        
        private object[] OnEndMakeCall(System.IAsyncResult result) {
            this.EndMakeCall(result);
            return null;
        }
        
        private void OnMakeCallCompleted(object state) {
            if ((this.MakeCallCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.MakeCallCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void MakeCallAsync(string uri) {
            this.MakeCallAsync(uri, null);
        }
        
        /// <remarks/>
        public void MakeCallAsync(string uri, object userState) {
            if ((this.onBeginMakeCallDelegate == null)) {
                this.onBeginMakeCallDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginMakeCall);
            }
            if ((this.onEndMakeCallDelegate == null)) {
                this.onEndMakeCallDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndMakeCall);
            }
            if ((this.onMakeCallCompletedDelegate == null)) {
                this.onMakeCallCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMakeCallCompleted);
            }
            base.InvokeAsync(this.onBeginMakeCallDelegate, new object[] {
                        uri}, this.onEndMakeCallDelegate, this.onMakeCallCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public Galdevia.Collaboration.ApplicationInterface.ServerResponse ServerInfo() {
            return base.Channel.ServerInfo();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginServerInfo(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginServerInfo(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Galdevia.Collaboration.ApplicationInterface.ServerResponse EndServerInfo(System.IAsyncResult result) {
            return base.Channel.EndServerInfo(result);
        }
        
        private System.IAsyncResult OnBeginServerInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginServerInfo(callback, asyncState);
        }
        
        private object[] OnEndServerInfo(System.IAsyncResult result) {
            Galdevia.Collaboration.ApplicationInterface.ServerResponse retVal = this.EndServerInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnServerInfoCompleted(object state) {
            if ((this.ServerInfoCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.ServerInfoCompleted(this, new ServerInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ServerInfoAsync() {
            this.ServerInfoAsync(null);
        }
        
        /// <remarks/>
        public void ServerInfoAsync(object userState) {
            if ((this.onBeginServerInfoDelegate == null)) {
                this.onBeginServerInfoDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginServerInfo);
            }
            if ((this.onEndServerInfoDelegate == null)) {
                this.onEndServerInfoDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndServerInfo);
            }
            if ((this.onServerInfoCompletedDelegate == null)) {
                this.onServerInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnServerInfoCompleted);
            }
            base.InvokeAsync(this.onBeginServerInfoDelegate, null, this.onEndServerInfoDelegate, this.onServerInfoCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public void ReportError(string title, string error) {
            base.Channel.ReportError(title, error);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginReportError(string title, string error, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReportError(title, error, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndReportError(System.IAsyncResult result) {
            base.Channel.EndReportError(result);
        }
        
        private System.IAsyncResult OnBeginReportError(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string title = ((string)(inValues[0]));
            string error = ((string)(inValues[1]));
            return this.BeginReportError(title, error, callback, asyncState);
        }
        
        private object[] OnEndReportError(System.IAsyncResult result) {
            this.EndReportError(result);
            return null;
        }
        
        private void OnReportErrorCompleted(object state) {
            if ((this.ReportErrorCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.ReportErrorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ReportErrorAsync(string title, string error) {
            this.ReportErrorAsync(title, error, null);
        }
        
        /// <remarks/>
        public void ReportErrorAsync(string title, string error, object userState) {
            if ((this.onBeginReportErrorDelegate == null)) {
                this.onBeginReportErrorDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginReportError);
            }
            if ((this.onEndReportErrorDelegate == null)) {
                this.onEndReportErrorDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndReportError);
            }
            if ((this.onReportErrorCompletedDelegate == null)) {
                this.onReportErrorCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReportErrorCompleted);
            }
            base.InvokeAsync(this.onBeginReportErrorDelegate, new object[] {
                        title,
                        error}, this.onEndReportErrorDelegate, this.onReportErrorCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public System.IO.Stream GetResource(string path, string nocache) {
            return base.Channel.GetResource(path, nocache);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetResource(string path, string nocache, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetResource(path, nocache, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IO.Stream EndGetResource(System.IAsyncResult result) {
            return base.Channel.EndGetResource(result);
        }
        
        private System.IAsyncResult OnBeginGetResource(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string path = ((string)(inValues[0]));
            string nocache = ((string)(inValues[1]));
            return this.BeginGetResource(path, nocache, callback, asyncState);
        }
        
        private object[] OnEndGetResource(System.IAsyncResult result) {
            System.IO.Stream retVal = this.EndGetResource(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetResourceCompleted(object state) {
            if ((this.GetResourceCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.GetResourceCompleted(this, new GetResourceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetResourceAsync(string path, string nocache) {
            this.GetResourceAsync(path, nocache, null);
        }
        
        /// <remarks/>
        public void GetResourceAsync(string path, string nocache, object userState) {
            if ((this.onBeginGetResourceDelegate == null)) {
                this.onBeginGetResourceDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginGetResource);
            }
            if ((this.onEndGetResourceDelegate == null)) {
                this.onEndGetResourceDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndGetResource);
            }
            if ((this.onGetResourceCompletedDelegate == null)) {
                this.onGetResourceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetResourceCompleted);
            }
            base.InvokeAsync(this.onBeginGetResourceDelegate, new object[] {
                        path,
                        nocache}, this.onEndGetResourceDelegate, this.onGetResourceCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public System.IO.Stream GetChromeUpdateManifest(string path) {
            return base.Channel.GetChromeUpdateManifest(path);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetChromeUpdateManifest(string path, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetChromeUpdateManifest(path, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IO.Stream EndGetChromeUpdateManifest(System.IAsyncResult result) {
            return base.Channel.EndGetChromeUpdateManifest(result);
        }
        
        private System.IAsyncResult OnBeginGetChromeUpdateManifest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string path = ((string)(inValues[0]));
            return this.BeginGetChromeUpdateManifest(path, callback, asyncState);
        }
        
        private object[] OnEndGetChromeUpdateManifest(System.IAsyncResult result) {
            System.IO.Stream retVal = this.EndGetChromeUpdateManifest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetChromeUpdateManifestCompleted(object state) {
            if ((this.GetChromeUpdateManifestCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.GetChromeUpdateManifestCompleted(this, new GetChromeUpdateManifestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetChromeUpdateManifestAsync(string path) {
            this.GetChromeUpdateManifestAsync(path, null);
        }
        
        /// <remarks/>
        public void GetChromeUpdateManifestAsync(string path, object userState) {
            if ((this.onBeginGetChromeUpdateManifestDelegate == null)) {
                this.onBeginGetChromeUpdateManifestDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginGetChromeUpdateManifest);
            }
            if ((this.onEndGetChromeUpdateManifestDelegate == null)) {
                this.onEndGetChromeUpdateManifestDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndGetChromeUpdateManifest);
            }
            if ((this.onGetChromeUpdateManifestCompletedDelegate == null)) {
                this.onGetChromeUpdateManifestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetChromeUpdateManifestCompleted);
            }
            base.InvokeAsync(this.onBeginGetChromeUpdateManifestDelegate, new object[] {
                        path}, this.onEndGetChromeUpdateManifestDelegate, this.onGetChromeUpdateManifestCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse ResourceRoots() {
            return base.Channel.ResourceRoots();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginResourceRoots(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginResourceRoots(callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse EndResourceRoots(System.IAsyncResult result) {
            return base.Channel.EndResourceRoots(result);
        }
        
        private System.IAsyncResult OnBeginResourceRoots(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginResourceRoots(callback, asyncState);
        }
        
        private object[] OnEndResourceRoots(System.IAsyncResult result) {
            Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse retVal = this.EndResourceRoots(result);
            return new object[] {
                    retVal};
        }
        
        private void OnResourceRootsCompleted(object state) {
            if ((this.ResourceRootsCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.ResourceRootsCompleted(this, new ResourceRootsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ResourceRootsAsync() {
            this.ResourceRootsAsync(null);
        }
        
        /// <remarks/>
        public void ResourceRootsAsync(object userState) {
            if ((this.onBeginResourceRootsDelegate == null)) {
                this.onBeginResourceRootsDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginResourceRoots);
            }
            if ((this.onEndResourceRootsDelegate == null)) {
                this.onEndResourceRootsDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndResourceRoots);
            }
            if ((this.onResourceRootsCompletedDelegate == null)) {
                this.onResourceRootsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnResourceRootsCompleted);
            }
            base.InvokeAsync(this.onBeginResourceRootsDelegate, null, this.onEndResourceRootsDelegate, this.onResourceRootsCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client) {
            return base.Channel.ShowBrowserSettingsPanel(url, locationX, locationY, client);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginShowBrowserSettingsPanel(string url, int locationX, int locationY, string client, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginShowBrowserSettingsPanel(url, locationX, locationY, client, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndShowBrowserSettingsPanel(System.IAsyncResult result) {
            return base.Channel.EndShowBrowserSettingsPanel(result);
        }
        
        private System.IAsyncResult OnBeginShowBrowserSettingsPanel(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string url = ((string)(inValues[0]));
            int locationX = ((int)(inValues[1]));
            int locationY = ((int)(inValues[2]));
            string client = ((string)(inValues[3]));
            return this.BeginShowBrowserSettingsPanel(url, locationX, locationY, client, callback, asyncState);
        }
        
        private object[] OnEndShowBrowserSettingsPanel(System.IAsyncResult result) {
            string retVal = this.EndShowBrowserSettingsPanel(result);
            return new object[] {
                    retVal};
        }
        
        private void OnShowBrowserSettingsPanelCompleted(object state) {
            if ((this.ShowBrowserSettingsPanelCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.ShowBrowserSettingsPanelCompleted(this, new ShowBrowserSettingsPanelCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void ShowBrowserSettingsPanelAsync(string url, int locationX, int locationY, string client) {
            this.ShowBrowserSettingsPanelAsync(url, locationX, locationY, client, null);
        }
        
        /// <remarks/>
        public void ShowBrowserSettingsPanelAsync(string url, int locationX, int locationY, string client, object userState) {
            if ((this.onBeginShowBrowserSettingsPanelDelegate == null)) {
                this.onBeginShowBrowserSettingsPanelDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginShowBrowserSettingsPanel);
            }
            if ((this.onEndShowBrowserSettingsPanelDelegate == null)) {
                this.onEndShowBrowserSettingsPanelDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndShowBrowserSettingsPanel);
            }
            if ((this.onShowBrowserSettingsPanelCompletedDelegate == null)) {
                this.onShowBrowserSettingsPanelCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnShowBrowserSettingsPanelCompleted);
            }
            base.InvokeAsync(this.onBeginShowBrowserSettingsPanelDelegate, new object[] {
                        url,
                        locationX,
                        locationY,
                        client}, this.onEndShowBrowserSettingsPanelDelegate, this.onShowBrowserSettingsPanelCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID) {
            return base.Channel.GetBrowserSettingsPanelStatus(pollingID);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetBrowserSettingsPanelStatus(string pollingID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBrowserSettingsPanelStatus(pollingID, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse EndGetBrowserSettingsPanelStatus(System.IAsyncResult result) {
            return base.Channel.EndGetBrowserSettingsPanelStatus(result);
        }
        
        private System.IAsyncResult OnBeginGetBrowserSettingsPanelStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string pollingID = ((string)(inValues[0]));
            return this.BeginGetBrowserSettingsPanelStatus(pollingID, callback, asyncState);
        }
        
        private object[] OnEndGetBrowserSettingsPanelStatus(System.IAsyncResult result) {
            Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse retVal = this.EndGetBrowserSettingsPanelStatus(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetBrowserSettingsPanelStatusCompleted(object state) {
            if ((this.GetBrowserSettingsPanelStatusCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.GetBrowserSettingsPanelStatusCompleted(this, new GetBrowserSettingsPanelStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetBrowserSettingsPanelStatusAsync(string pollingID) {
            this.GetBrowserSettingsPanelStatusAsync(pollingID, null);
        }
        
        /// <remarks/>
        public void GetBrowserSettingsPanelStatusAsync(string pollingID, object userState) {
            if ((this.onBeginGetBrowserSettingsPanelStatusDelegate == null)) {
                this.onBeginGetBrowserSettingsPanelStatusDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginGetBrowserSettingsPanelStatus);
            }
            if ((this.onEndGetBrowserSettingsPanelStatusDelegate == null)) {
                this.onEndGetBrowserSettingsPanelStatusDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndGetBrowserSettingsPanelStatus);
            }
            if ((this.onGetBrowserSettingsPanelStatusCompletedDelegate == null)) {
                this.onGetBrowserSettingsPanelStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBrowserSettingsPanelStatusCompleted);
            }
            base.InvokeAsync(this.onBeginGetBrowserSettingsPanelStatusDelegate, new object[] {
                        pollingID}, this.onEndGetBrowserSettingsPanelStatusDelegate, this.onGetBrowserSettingsPanelStatusCompletedDelegate, userState);
        }
        
        /// <remarks/>
        public Galdevia.Collaboration.ApplicationInterface.ContactResponse GetContactData(string email) {
            return base.Channel.GetContactData(email);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetContactData(string email, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetContactData(email, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Galdevia.Collaboration.ApplicationInterface.ContactResponse EndGetContactData(System.IAsyncResult result) {
            return base.Channel.EndGetContactData(result);
        }
        
        private System.IAsyncResult OnBeginGetContactData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string email = ((string)(inValues[0]));
            return this.BeginGetContactData(email, callback, asyncState);
        }
        
        private object[] OnEndGetContactData(System.IAsyncResult result) {
            Galdevia.Collaboration.ApplicationInterface.ContactResponse retVal = this.EndGetContactData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetContactDataCompleted(object state) {
            if ((this.GetContactDataCompleted != null)) {
                System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Collaboration>.InvokeAsyncCompletedEventArgs)(state));
                this.GetContactDataCompleted(this, new GetContactDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetContactDataAsync(string email) {
            this.GetContactDataAsync(email, null);
        }
        
        /// <remarks/>
        public void GetContactDataAsync(string email, object userState) {
            if ((this.onBeginGetContactDataDelegate == null)) {
                this.onBeginGetContactDataDelegate = new System.ServiceModel.ClientBase<Collaboration>.BeginOperationDelegate(this.OnBeginGetContactData);
            }
            if ((this.onEndGetContactDataDelegate == null)) {
                this.onEndGetContactDataDelegate = new System.ServiceModel.ClientBase<Collaboration>.EndOperationDelegate(this.OnEndGetContactData);
            }
            if ((this.onGetContactDataCompletedDelegate == null)) {
                this.onGetContactDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetContactDataCompleted);
            }
            base.InvokeAsync(this.onBeginGetContactDataDelegate, new object[] {
                        email}, this.onEndGetContactDataDelegate, this.onGetContactDataCompletedDelegate, userState);
        }
    }
}
