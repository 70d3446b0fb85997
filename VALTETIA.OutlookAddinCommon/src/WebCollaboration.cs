using System;
using System.Diagnostics;
using log4net;
using System.ComponentModel;

namespace VALTETIA.OutlookAddinCommon 
{
    /// <summary>
    /// Opens join links off the calling thread; failures are logged, never returned to the caller.
    /// </summary>
    public static class WebCollaboration
    {
        private static ILog logger;

        /// <summary>
        /// Delegate to start the web collaboration 
        /// </summary>
        /// <param name="collaborationUrl"> web collaboration join URL </param>
        private delegate void StartWebCollaborationDelegate(string collaborationUrl);
        private static StartWebCollaborationDelegate invokeStartWebCollaboration;

        static WebCollaboration()
        {
            logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            invokeStartWebCollaboration = new StartWebCollaborationDelegate(StartWebCollaboration);
        }

        /// <summary>
        /// This is the public interface to Start Browser. 
        /// Start Web Collaboration Asynchronously with the help 
        /// of delegate
        /// </summary>
        /// <param name="collaborationUrl"> web collaboration URL </param>
        public static void StartWebCollaborationAsync(string collaborationUrl)
        {

            // Returns at once; the launch runs on a thread-pool thread, and its exceptions surface
            // only through EndInvoke in the callback.
            invokeStartWebCollaboration.BeginInvoke(collaborationUrl,
                new AsyncCallback(OnStartWebCollaborationCompleted),
                null);
        }

        /// <summary>
        /// The web collaboration is started to join the 
        /// call using the given URL
        /// </summary>
        /// <param name="collaborationUrl"> web collaboration join URL </param>
        private static void StartWebCollaboration(string collaborationUrl)
        {
            Uri collaborationUri;
            // Only absolute http or https addresses pass, so Process.Start is never handed a file
            // path or program name.
            if (!Uri.TryCreate(collaborationUrl, UriKind.Absolute, out collaborationUri) ||
                (collaborationUri.Scheme != Uri.UriSchemeHttp && collaborationUri.Scheme != Uri.UriSchemeHttps))
            {
                throw new ArgumentException("Web collaboration URL must be an absolute http or https URL.", "collaborationUrl");
            }

            string browserUrl = collaborationUri.AbsoluteUri;
            try
            {
                Process.Start(browserUrl);
            }
            catch(Exception e)
            {
                // Only a Win32Exception leads to the Internet Explorer attempt; other exceptions
                // are not rethrown.
                if(e as Win32Exception != null)
                {
                    Process.Start("IExplore.exe", browserUrl);
                }
            }
        }

        /// <summary>
        /// Delegate handler for the Web Collaboration complete
        /// </summary>
        /// <param name="ar"> Asynchronous data </param>
        private static void OnStartWebCollaborationCompleted(IAsyncResult ar)
        {
            try
            {
                // Rethrows whatever StartWebCollaboration threw, including the ArgumentException
                // and a failed fallback, so it can be logged here.
                invokeStartWebCollaboration.EndInvoke(ar);
            }
            catch (Exception e)
            {
                logger.Error("Time Web Collaboration failure: ", e);
            }
        }
    }
}
