namespace VALTETIA.OfficeSmartTag
{
    using System;
    using System.Reflection;

    using Common;

    using log4net;

    using Languages;
    using Logging;

    /// <summary>
    /// The smart tag activation.
    /// </summary>
    public class SmartTagActivation 
    {
         #region Static Fields

        /// <summary>
        /// logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartTagActivation"/> class.
        /// </summary>
        public SmartTagActivation()
        {
            // Any failure here leaves Active false, and every recognizer and action method that
            // checks Active then does nothing instead of throwing into the host program.
            try
            {
                LangUtils.SetupLanguagePack();

                // Configure Logging
                Logger.ConfigureLogging(ApplicationData.InstallDirectory, ApplicationData.Application.Office.ToString());

                // Set only after the language pack and logging setup both succeed, so Active means
                // the whole setup completed.
                this.Active = true;
            }
            catch (Exception e)
            {
                // The exception is swallowed so that constructing the COM object never fails
                // inside the office program.
                logger.Error("SmartTagActivation exception:", e);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the Smart Tag is active (has been installed successfully).
        /// </summary>
        public bool Active
        {
            get; private set;
        }

        #endregion
    }
}
