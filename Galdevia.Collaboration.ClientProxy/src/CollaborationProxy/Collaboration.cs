namespace Galdevia.Collaboration.ClientProxy.CollaborationProxy {
    
    
    /// <summary>
    /// CollaborationProxy.Collaboration의 서비스 계약에 대한 사용자 코드입니다.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://galdevia.collaboration.wcf", ConfigurationName="CollaborationProxy.Collaboration")]
    public interface Collaboration {
        
        /// <summary>
        /// CollaborationProxy.Collaboration Configuration에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/Configuration", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ConfigurationResponse")]
        Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse Configuration();
        
        /// <summary>
        /// CollaborationProxy.Collaboration Configuration에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/Configuration", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ConfigurationResponse")]
        System.IAsyncResult BeginConfiguration(System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Must receive the IAsyncResult returned by BeginConfiguration. It returns the response,
        /// or throws the error raised while the call ran.
        /// </summary>
        Galdevia.Collaboration.ApplicationInterface.ConfigurationResponse EndConfiguration(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration UrlData에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/UrlData", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/UrlDataResponse")]
        Galdevia.Collaboration.ApplicationInterface.UrlDataResponse UrlData(string url);
        
        /// <summary>
        /// CollaborationProxy.Collaboration UrlData에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/UrlData", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/UrlDataResponse")]
        System.IAsyncResult BeginUrlData(string url, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginUrlData. Any communication or fault error is thrown here, not from the
        /// Begin call.
        /// </summary>
        Galdevia.Collaboration.ApplicationInterface.UrlDataResponse EndUrlData(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ShowContactCard에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/ShowContactCard", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ShowContactCardResponse")]
        void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ShowContactCard에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/ShowContactCard", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ShowContactCardResponse")]
        System.IAsyncResult BeginShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginShowContactCard and has no result. It still has to be called so that a
        /// failed request throws and can be handled.
        /// </summary>
        void EndShowContactCard(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration HideContactCard에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/HideContactCard", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/HideContactCardResponse")]
        void HideContactCard(string uri);
        
        /// <summary>
        /// CollaborationProxy.Collaboration HideContactCard에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/HideContactCard", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/HideContactCardResponse")]
        System.IAsyncResult BeginHideContactCard(string uri, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginHideContactCard. Its only purpose is to observe the outcome; a failure is
        /// thrown from here.
        /// </summary>
        void EndHideContactCard(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration HideAllContactCards에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/HideAllContactCards", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/HideAllContactCardsResponse")]
        void HideAllContactCards(string client);
        
        /// <summary>
        /// CollaborationProxy.Collaboration HideAllContactCards에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/HideAllContactCards", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/HideAllContactCardsResponse")]
        System.IAsyncResult BeginHideAllContactCards(string client, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginHideAllContactCards. The Begin and End pair shares its Action and
        /// ReplyAction with the synchronous HideAllContactCards, so both map to the same operation.
        /// </summary>
        void EndHideAllContactCards(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration MakeCall에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/MakeCall", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/MakeCallResponse")]
        void MakeCall(string uri);
        
        /// <summary>
        /// CollaborationProxy.Collaboration MakeCall에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/MakeCall", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/MakeCallResponse")]
        System.IAsyncResult BeginMakeCall(string uri, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginMakeCall. Proxy.MakeCall calls this inside its callback and logs any
        /// exception it throws.
        /// </summary>
        void EndMakeCall(System.IAsyncResult result);

        /// <summary>
        /// CollaborationProxy.Collaboration ServerInfo에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action = "http://galdevia.collaboration.wcf/Collaboration/ServerInfo", ReplyAction = "http://galdevia.collaboration.wcf/Collaboration/ServerInfoResponse")]
        Galdevia.Collaboration.ApplicationInterface.ServerResponse ServerInfo();
        
        /// <summary>
        /// CollaborationProxy.Collaboration ServerInfo에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/ServerInfo", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ServerInfoResponse")]
        System.IAsyncResult BeginServerInfo(System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginServerInfo. Callers read Status from the returned ServerResponse to
        /// decide whether the service is reachable.
        /// </summary>
        Galdevia.Collaboration.ApplicationInterface.ServerResponse EndServerInfo(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ReportError에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/ReportError", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ReportErrorResponse")]
        void ReportError(string title, string error);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ReportError에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/ReportError", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ReportErrorResponse")]
        System.IAsyncResult BeginReportError(string title, string error, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginReportError and has no result. Errors while sending the report are thrown
        /// here.
        /// </summary>
        void EndReportError(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetResource에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/GetResource", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetResourceResponse")]
        System.IO.Stream GetResource(string path, string nocache);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetResource에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/GetResource", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetResourceResponse")]
        System.IAsyncResult BeginGetResource(string path, string nocache, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginGetResource and returns the response body as a stream. The reader quota
        /// on the binding limits string content, not this stream.
        /// </summary>
        System.IO.Stream EndGetResource(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetChromeUpdateManifest에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/GetChromeUpdateManifest", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetChromeUpdateManifestResponse")]
        System.IO.Stream GetChromeUpdateManifest(string path);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetChromeUpdateManifest에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/GetChromeUpdateManifest", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetChromeUpdateManifestResponse")]
        System.IAsyncResult BeginGetChromeUpdateManifest(string path, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginGetChromeUpdateManifest and returns the manifest as a stream.
        /// </summary>
        System.IO.Stream EndGetChromeUpdateManifest(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ResourceRoots에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/ResourceRoots", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ResourceRootsResponse")]
        Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse ResourceRoots();
        
        /// <summary>
        /// CollaborationProxy.Collaboration ResourceRoots에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/ResourceRoots", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ResourceRootsResponse")]
        System.IAsyncResult BeginResourceRoots(System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginResourceRoots and returns the ResourceRootsResponse, or throws the error
        /// from the call.
        /// </summary>
        Galdevia.Collaboration.ApplicationInterface.ResourceRootsResponse EndResourceRoots(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ShowBrowserSettingsPanel에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/ShowBrowserSettingsPanel", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ShowBrowserSettingsPanelResponse")]
        string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client);
        
        /// <summary>
        /// CollaborationProxy.Collaboration ShowBrowserSettingsPanel에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/ShowBrowserSettingsPanel", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/ShowBrowserSettingsPanelResponse")]
        System.IAsyncResult BeginShowBrowserSettingsPanel(string url, int locationX, int locationY, string client, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginShowBrowserSettingsPanel. The returned string is the ID passed to
        /// GetBrowserSettingsPanelStatus to poll the panel.
        /// </summary>
        string EndShowBrowserSettingsPanel(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetBrowserSettingsPanelStatus에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/GetBrowserSettingsPanelStatus", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetBrowserSettingsPanelStatusResponse")]
        Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetBrowserSettingsPanelStatus에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/GetBrowserSettingsPanelStatus", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetBrowserSettingsPanelStatusResponse")]
        System.IAsyncResult BeginGetBrowserSettingsPanelStatus(string pollingID, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginGetBrowserSettingsPanelStatus for the polling ID given to the Begin call.
        /// </summary>
        Galdevia.Collaboration.ApplicationInterface.SettingsPanelResponse EndGetBrowserSettingsPanelStatus(System.IAsyncResult result);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetContactData에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://galdevia.collaboration.wcf/Collaboration/GetContactData", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetContactDataResponse")]
        Galdevia.Collaboration.ApplicationInterface.ContactResponse GetContactData(string email);
        
        /// <summary>
        /// CollaborationProxy.Collaboration GetContactData에 대한 소스 계약은 메시지 계약이 아닌 매개 변수가 지원되지 않습니다.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://galdevia.collaboration.wcf/Collaboration/GetContactData", ReplyAction="http://galdevia.collaboration.wcf/Collaboration/GetContactDataResponse")]
        System.IAsyncResult BeginGetContactData(string email, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Completes BeginGetContactData. Every End method here must be given the IAsyncResult from
        /// its own Begin method; passing one from another operation is not valid.
        /// </summary>
        Galdevia.Collaboration.ApplicationInterface.ContactResponse EndGetContactData(System.IAsyncResult result);
    }
}
