namespace Galdevia.Collaboration.ClientProxy.CollaborationProxy {

    /// <summary>
    /// Result of an asynchronous Configuration call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ConfigurationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ConfigurationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous UrlData call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class UrlDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public UrlDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Galdevia.Collaboration.ApplicationInterface.UrlDataResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Galdevia.Collaboration.ApplicationInterface.UrlDataResponse)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous ServerInfo call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ServerInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ServerInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Galdevia.Collaboration.ApplicationInterface.ServerResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Galdevia.Collaboration.ApplicationInterface.ServerResponse)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous GetResource call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetResourceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetResourceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.IO.Stream Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.IO.Stream)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous GetChromeUpdateManifest call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetChromeUpdateManifestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetChromeUpdateManifestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.IO.Stream Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.IO.Stream)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous ResourceRoots call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ResourceRootsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ResourceRootsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous ShowBrowserSettingsPanel call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ShowBrowserSettingsPanelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ShowBrowserSettingsPanelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous GetBrowserSettingsPanelStatus call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetBrowserSettingsPanelStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetBrowserSettingsPanelStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Result of an asynchronous GetContactData call; reading Result rethrows the call's error.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetContactDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetContactDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Galdevia.Collaboration.ApplicationInterface.ContactResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Galdevia.Collaboration.ApplicationInterface.ContactResponse)(this.results[0]));
            }
        }
    }

}
