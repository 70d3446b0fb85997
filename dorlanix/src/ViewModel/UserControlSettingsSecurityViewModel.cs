/*
 * Backs a security settings view in which the user picks a certificate from the current user's
 * personal store, has it checked through an engine request and saves its thumbprint to
 * configuration. Loading or picking a certificate fills a pending CertInfo and sends a
 * VerifyCertRequest. ProcessVerifyCertResponse accepts a reply only when its thumbprint matches
 * the pending record, and on success makes that record the selected one. ShowCertProperties is
 * recomputed whenever the TTP CA flag or the selected record changes. SaveSettings writes the
 * resulting thumbprint, or an empty string, and reports whether the stored value changed.
 */
namespace dorlanix.ViewModel
{
    using dorlanix.Info;
    using Galdevia.UCA.SparkManager;
    using System;
    using System.Linq;
    using System.Windows.Input;
    using System.ComponentModel;
    using CommonServiceLocator;
    using System.Configuration;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography;
    using System.Windows.Interop;

    internal class UserControlSettingsSecurityViewModel : ViewModelBase
    {
        /// <summary>
        /// Certificate shown in the view; a freshly picked certificate reaches it only after a
        /// successful verify response.
        /// </summary>
        public CertInfo SelectedCertInfo 
        {
            get
            {
                return this.selectedCertInfo;
            }
            set
            {
                this.selectedCertInfo = value;
                OnPropertyChanged("SelectedCertInfo");
                // Reads selectedCertInfo.IsValid, so assigning null here would throw.
                this.ShowCertProperties = this.isTtpCaCert && this.selectedCertInfo.IsValid;
            }
        }

        public bool IsTtpCaCert 
        {
            get
            {
                return this.isTtpCaCert;
            }
            set
            {
                this.isTtpCaCert = value;
                OnPropertyChanged("IsTtpCaCert");
                // Reads selectedCertInfo, which is why that field is initialised at declaration:
                // the constructor can set this property before any certificate is selected.
                this.ShowCertProperties = this.isTtpCaCert && this.selectedCertInfo.IsValid;
            }
        }

        public bool ShowCertProperties
        {
            get
            {
                return this.showCertProperties;
            }
            set
            {
                this.showCertProperties = value;
                OnPropertyChanged("ShowCertProperties");
            }
        }

        /// <summary>
        /// The command is created lazily on first read and reused afterwards; it can always
        /// execute.
        /// </summary>
        public ICommand SelectCertificate
        {
            get
            {
                if (selectCertificate == null)
                {
                    selectCertificate = new RelayCommand(p => true, a =>
                    {
                        X509Certificate2 selectedCert = GetSelectedCertificate();
                        // A null result means the user cancelled the dialog or picked nothing, so
                        // the current selection stays untouched.
                        if (selectedCert == null)
                            return;

                        // The pending record starts with IsValid false and is not yet shown; the
                        // verify response decides whether it becomes SelectedCertInfo.
                        tmpCertInfo = new CertInfo();
                        UpdateCertInfo(tmpCertInfo, selectedCert);

                        // The thumbprint sent here is what ProcessVerifyCertResponse later matches
                        // the reply against.
                        engine.SendMessage(new VerifyCertRequest{ thumbprint = this.tmpCertInfo.Thumbprint});
                    });
                }
                return selectCertificate;
            }
        }

        public ICommand ClearCertificate
        {
            get
            {
                if (clearCertificate == null)
                {
                    clearCertificate = new RelayCommand(p => true, a =>
                    {
                        // Runs before the selection changes, so ShowCertProperties is already
                        // false whatever the old record held.
                        this.IsTtpCaCert = false;
                        // Replacing the pending record with an empty one leaves its Thumbprint
                        // null, so a reply still in flight for an earlier certificate no longer
                        // matches and is ignored.
                        this.tmpCertInfo = new CertInfo();
                        this.SelectedCertInfo = tmpCertInfo;
                    });
                }
                return clearCertificate;
            }
        }
        
        #region Private property
        /// <summary>
        /// Store name for the current user's personal certificates; both store lookups below open
        /// it read-only.
        /// </summary>
        private const String PERSONAL_CERTIFICATE_STORE_NAME = "MY";
        private CertInfo selectedCertInfo = new CertInfo();
        /// <summary>
        /// Thumbprint as loaded from configuration; SaveSettings compares against it to detect a
        /// change.
        /// </summary>
        private string currentCertThumbprint;
        /// <summary>
        /// Certificate awaiting a verify response; stays null until a certificate is loaded, picked
        /// or cleared.
        /// </summary>
        private CertInfo tmpCertInfo;
        private bool isTtpCaCert;
        private bool showCertProperties;

        private RelayCommand selectCertificate;
        private RelayCommand clearCertificate;
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        #endregion

        /// <summary>
        /// Restores the saved certificate, if it still exists in the store, as a pending record and
        /// asks the engine to verify it; the view shows it only once the response succeeds.
        /// </summary>
        public UserControlSettingsSecurityViewModel()
        {
            this.currentCertThumbprint = Configuration.Instance.CertThumbprint;
            X509Certificate2 currentCert = null;
            if (!(String.IsNullOrEmpty(this.currentCertThumbprint)))
            {
                currentCert = this.GetCertificateByThumbprint(this.currentCertThumbprint);
                if (currentCert != null)
                {
                    // Set before the response arrives; ShowCertProperties stays false because the
                    // selected record is still the empty default with IsValid false.
                    this.IsTtpCaCert = true;
                    this.tmpCertInfo = new CertInfo();
                    this.UpdateCertInfo(tmpCertInfo, currentCert);
                    engine.SendMessage(new VerifyCertRequest { thumbprint = this.tmpCertInfo.Thumbprint });
                }
            }
        }
        
        /// <summary>
        /// Handles a verify reply. On failure the selection is left as it was, and a message box
        /// appears only when showError is true.
        /// </summary>
        public void ProcessVerifyCertResponse(VerifyCertResponse response, bool showError)
        {
            // Drops replies for a certificate that is no longer pending, e.g. one picked earlier
            // and since replaced or cleared.
            if (this.tmpCertInfo.Thumbprint != response.thumbprint)
            {
                // outdated message
                return;
            }

            if (response.statusCode == StatusCode.eStatusFailed)
            {
                if (showError)
                {
                    // Each CertError becomes one localized line joined by newlines; a null errors
                    // list yields the single unknown-error text.
                    var details = response.errors != null
                        ? String.Join("\n", response.errors.Select(err => this.GetCertErrorDesc(err)))
                        : ViewModelBase.FindStringResource("String_CertError_CRYPTO_CUSTOM_UNKNOWN");
                    WindowMessageBox.ShowMessage(WindowSettingsGeneral.GetInstance(),
                        ViewModelBase.FindStringResource("String_MessageCertError"),
                        details, WindowMessageBox.MessageType.STOP);
                }
            }
            else
            {
                // Marking the record valid before assigning it lets the SelectedCertInfo setter
                // compute ShowCertProperties as true.
                this.tmpCertInfo.IsValid = true;
                // Assigns the backing field, so no IsTtpCaCert change notification is raised here;
                // the next line still recomputes ShowCertProperties from it.
                this.isTtpCaCert = true;
                this.SelectedCertInfo = this.tmpCertInfo;
            }
        }
        
        /// <summary>
        /// Returns true only when the value written differs from the one loaded in the constructor;
        /// currentCertThumbprint is not updated afterwards.
        /// </summary>
        public bool SaveSettings()
        {
            // A selection counts only when it was verified and the TTP CA flag is set; otherwise
            // an empty thumbprint is stored, which the constructor treats as no certificate.
            String thumbprint = this.selectedCertInfo.IsValid && this.isTtpCaCert ? this.selectedCertInfo.Thumbprint : String.Empty;
            if (this.currentCertThumbprint != thumbprint)
            {
                Configuration.Instance.CertThumbprint = thumbprint;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies display fields from the certificate into the record and always resets IsValid to
        /// false, so a reused record must be verified again.
        /// </summary>
        private void UpdateCertInfo(CertInfo certInfo, X509Certificate2 cert)
        {
            // GetSerialNumber returns bytes least significant first; reversing shows them in the
            // usual order, e.g. bytes 01 2a become "2a 01 ".
            certInfo.SerialNumber = String.Join("", cert.GetSerialNumber().Reverse().Select(b => String.Format("{0:x2} ", b)));
            certInfo.Subject = cert.GetNameInfo(X509NameType.SimpleName, false);
            certInfo.Issuer = cert.GetNameInfo(X509NameType.SimpleName, true);
            certInfo.ValidFrom = cert.NotBefore.ToLongDateString() + " " + cert.NotBefore.ToLongTimeString();
            certInfo.ValidTo = cert.NotAfter.ToLongDateString() + " " + cert.NotAfter.ToLongTimeString();
            // Each hash byte becomes two lowercase hex digits plus a space, e.g. AB 01 becomes "ab
            // 01 "; this spaced form is what gets compared with responses and saved to
            // configuration.
            certInfo.Thumbprint = String.Join("", cert.GetCertHash().Select(b => String.Format("{0:x2} ", b)));
            certInfo.IsValid = false;
        }

        /// <summary>
        /// Shows the system certificate picker over the settings window and returns the one chosen
        /// certificate, or null when nothing was picked.
        /// </summary>
        private X509Certificate2 GetSelectedCertificate()
        {
            X509Store store = null;
            try
            {
                store = new X509Store(PERSONAL_CERTIFICATE_STORE_NAME, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                WindowInteropHelper helper = new WindowInteropHelper(WindowSettingsGeneral.GetInstance());
                // The window handle makes the settings window the owner of the dialog;
                // SingleSelection limits the result to at most one certificate.
                X509Certificate2Collection certs = X509Certificate2UI.SelectFromCollection(store.Certificates, null, null, X509SelectionFlag.SingleSelection, helper.Handle);
                if (certs.Count > 0)
                {
                    return certs[0];
                }
            }
            finally
            {
                // Closing in finally releases the store even when opening it or showing the dialog
                // throws.
                if (store != null)
                {
                    store.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first certificate in the personal store with the given thumbprint, or null
        /// when none is found.
        /// </summary>
        private X509Certificate2 GetCertificateByThumbprint(String thumbprint)
        {
            X509Store store = null;
            try
            {
                store = new X509Store(PERSONAL_CERTIFICATE_STORE_NAME, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                // Passing true keeps only certificates that pass validation, so an untrusted or
                // expired certificate comes back as not found.
                X509Certificate2Collection certs = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, true);
                if (certs.Count > 0)
                {
                    return certs[0];
                }
            }
            finally
            {
                if (store != null)
                {
                    store.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Maps an error to a localized message by category first, then by code within that
        /// category.
        /// </summary>
        private String GetCertErrorDesc(CertError certError)
        {
            switch (certError.category)
            {
                case CertError.CERT_CATEGORY_CUSTOM:
                    switch (certError.errorCode)
                    {
                        case CertError.CUSTOM_PRIVATE_KEY_IS_NOT_APPLICABLE:
                            return ViewModelBase.FindStringResource("String_CertError_CUSTOM_PRIVATE_KEY_IS_NOT_APPLICABLE");
                        case CertError.CUSTOM_PRIVATE_KEY_IS_NOT_EXPORTABLE:
                            return ViewModelBase.FindStringResource("String_CertError_CUSTOM_PRIVATE_KEY_IS_NOT_EXPORTABLE");
                        case CertError.CUSTOM_PRIVATE_KEY_IS_NOT_AVAILABLE:
                            return ViewModelBase.FindStringResource("String_CertError_CUSTOM_PRIVATE_KEY_IS_NOT_AVAILABLE");
                    }
                    break;
                case CertError.CERT_CATEGORY_CRYPTOAPI:
                    switch (certError.errorCode)
                    {
                        case CertError.CRYPTO_CP_CRYPT_E_REVOKED:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CRYPT_E_REVOKED");
                        case CertError.CRYPTO_CP_TRUST_E_CERT_SIGNATURE:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_TRUST_E_CERT_SIGNATURE");
                        case CertError.CRYPTO_CP_CERT_E_CHAINING:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_CHAINING");
                        case CertError.CRYPTO_CP_CERT_E_UNTRUSTEDROOT:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_UNTRUSTEDROOT");
                        case CertError.CRYPTO_CP_CERT_E_UNTRUSTEDTESTROOT:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_UNTRUSTEDTESTROOT");
                        case CertError.CRYPTO_CP_CERT_E_ROLE:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_ROLE");
                        case CertError.CRYPTO_CP_CERT_E_PURPOSE:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_PURPOSE");
                        case CertError.CRYPTO_CP_CERT_E_CN_NO_MATCH:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_CN_NO_MATCH");
                        case CertError.CRYPTO_CP_CERT_E_WRONG_USAGE:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_WRONG_USAGE");
                        case CertError.CRYPTO_CP_CERT_E_EXPIRED:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_EXPIRED");
                        case CertError.CRYPTO_CP_CERT_E_VALIDITYPERIODNESTING:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_VALIDITYPERIODNESTING");
                        case CertError.CRYPTO_CP_CERT_E_INVALID_POLICY:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_INVALID_POLICY");
                        case CertError.CRYPTO_CP_CERT_E_INVALID_NAME:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_INVALID_NAME");
                        case CertError.CRYPTO_CP_CERT_E_CRITICAL:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CERT_E_CRITICAL");
                        case CertError.CRYPTO_CP_TRUST_E_BASIC_CONSTRAINTS:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_TRUST_E_BASIC_CONSTRAINTS");
                        case CertError.CRYPTO_CP_CRYPT_E_NO_REVOCATION_CHECK:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CRYPT_E_NO_REVOCATION_CHECK");
                        case CertError.CRYPTO_CP_CRYPT_E_REVOCATION_OFFLINE:
                            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CP_CRYPT_E_REVOCATION_OFFLINE");
                    }
                    break;
            }
            // Reached for an unknown category, or for an unknown code within a known one, because
            // the breaks above fall through to here.
            return ViewModelBase.FindStringResource("String_CertError_CRYPTO_CUSTOM_UNKNOWN");
        }

        /// <summary>
        /// Display strings for one certificate plus the verified flag; a new instance has null
        /// strings and IsValid false.
        /// </summary>
        public class CertInfo
        {
            public String SerialNumber
            {
                get;
                set;
            }

            public String Subject
            {
                get;
                set;
            }

            public String Issuer
            {
                get;
                set;
            }

            public String ValidFrom
            {
                get;
                set;
            }

            public String ValidTo
            {
                get;
                set;
            }

            public String Thumbprint
            {
                get;
                set;
            }

            public bool IsValid
            {
                get;
                set;
            }
        }
    }
}
