/*
 * Backs the advanced settings page. SRTP cipher choices are read from and written to the Spark
 * configuration's MediaEncryptionParams as a comma-separated list of cipher ids.
 * UpdateSRTPSettings loads the two cipher slots and the flags from that string. SaveSRTPSettings
 * builds a new string from the current properties only, so Update must run first for Save to keep
 * stored values. BuildQoSConfiguration fills the QoS fields from the Spark configuration, using
 * stored user values as a fallback. Its setters keep each Enable flag equal to IsQoSEnabled and
 * its Check flag.
 */
namespace dorlanix.ViewModel
{
    using dorlanix.Config;
    using dorlanix.Info;
    using System.Collections.Generic;
    using Galdevia.UCA.SparkManager;

    internal class UserControlSettingsAdvancedViewModel : ViewModelBase
    {
        /// <summary>
        /// Reference to the Spark Config supplied by the SparkManager dll.
        /// </summary>
        Configuration config;

        /// <summary>
        /// Maps each cipher name to the id stored in MediaEncryptionParams. The SRTP_None id, 9, is
        /// treated as no encryption and is the starting value of both slots.
        /// </summary>
        private static readonly Dictionary<string, int> ciphers =
            new Dictionary<string, int> {
                { "SRTP_AESCM128_HMAC80", 1 },
                { "SRTP_AESCM128_HMAC32", 2 },
                { "SRTP_AESCM128_HMAC80_Unauth", 3 },
                { "SRTP_AESCM128_HMAC32_Unauth", 4 },
                { "SRTP_AESCM128_HMAC80_Unenc", 5 },
                { "SRTP_AESCM128_HMAC32_Unenc", 6 },
                { "SRTP_AESCM128_HMAC80_Unenc_Unauth", 7 },
                { "SRTP_AESCM128_HMAC32_Unenc_Unauth", 8 },
                {"SRTP_None", 9}
            };

        public UserControlSettingsAdvancedViewModel()
        {
            // Update and Save read and write this one configuration instance, captured at
            // construction.
            this.config = WindowLaunchPad.SparkConfig;
        }

        #region SRTP

        private bool isSRTPEnabled = true;
        public bool IsSRTPEnabled
        {
            get
            {
                return this.isSRTPEnabled;
            }
            set
            { this.isSRTPEnabled = value;
                // Turning SRTP off clears the encryption flag. Turning it on sets the flag only if
                // slot one holds a real cipher, so a slot one of 9 leaves it false. The cipher
                // slots themselves are not changed.
                if (!value)
                {
                    IsEncryptionSelected = false;
                }
                else
                {
                    IsEncryptionSelected = this.ActiveCipherOne == ciphers["SRTP_None"] ? false : true;
                }
                this.OnPropertyChanged("IsSRTPEnabled");
            }
        }

        private bool isEncryptionSelected = true;
        public bool IsEncryptionSelected
        {
            get
            {
                return this.isEncryptionSelected;
            }
            set
            {
                this.isEncryptionSelected = value;
                this.OnPropertyChanged("IsEncryptionSelected");
            }
        }

        public Dictionary<string, int> Ciphers
        {
            get { return ciphers; }
        }

        /// <summary>
        /// The static dictionary is initialized before any instance exists, so both slots start at
        /// 9.
        /// </summary>
        private int activeCipherOne = ciphers["SRTP_None"];
        public int ActiveCipherOne
        {
            get { return this.activeCipherOne; }
            set
            {
                this.activeCipherOne = value;
                // Only slot one drives IsEncryptionSelected; setting slot two never changes it.
                this.IsEncryptionSelected = value == ciphers["SRTP_None"] ? false : true;
                this.OnPropertyChanged("ActiveCipherOne");
            }
        }

        private int activeCipherTwo = ciphers["SRTP_None"];
        public int ActiveCipherTwo
        {
            get { return this.activeCipherTwo; }
            set
            {
                this.activeCipherTwo = value;
                this.OnPropertyChanged("ActiveCipherTwo");
            }
        }

        public bool SaveSRTPSettings()
        {
            string tempValue = "";
            // With SRTP enabled, slots 1 and 2 give "1,2", and the check below appends ",9",
            // giving "1,2,9".
            if (this.isSRTPEnabled)
            {
                // Equal slots write a single id; 1 and 1 give "1", then ",9" makes "1,9".
                if (this.ActiveCipherOne == this.ActiveCipherTwo)
                {
                    tempValue += this.ActiveCipherOne;
                }
                else 
                {
                    tempValue += this.ActiveCipherOne;
                    // A None first slot drops the second one, so 9 and 2 save as just "9".
                    if (this.ActiveCipherOne != this.Ciphers["SRTP_None"])
                    {
                        tempValue += (",");
                        tempValue += this.ActiveCipherTwo;
                    }
                }
                // The None id is appended only when both slots hold real ciphers. Slots 1 and 9
                // already end in 9 and save as "1,9".
                if (this.ActiveCipherOne != this.Ciphers["SRTP_None"] &&
                    this.ActiveCipherTwo != this.Ciphers["SRTP_None"])
                {
                    tempValue += (",");
                    tempValue += this.Ciphers["SRTP_None"];
                }
            }
            else
            {
                // With SRTP disabled the saved value is "9", whatever the slots hold.
                tempValue += this.Ciphers["SRTP_None"];
            }
            // Only the in-memory configuration object is updated here, and the method always
            // returns true.
            config.MediaEncryptionParams = tempValue;
            return true;
        }

        public void UpdateSRTPSettings()
        {
            string mediaEncryptionParams = config.MediaEncryptionParams;
            // An empty string or exactly "9" means SRTP is off. The flags are set through their
            // fields, so IsSRTPEnabled raises no change event, while the cipher setters do notify.
            if (mediaEncryptionParams.Equals("") || mediaEncryptionParams.Equals(this.Ciphers["SRTP_None"].ToString()))
            {
                isSRTPEnabled = false;
                isEncryptionSelected = false;
                ActiveCipherOne = this.Ciphers["SRTP_None"];
                ActiveCipherTwo = this.Ciphers["SRTP_None"];
            }
            else
            {
                this.isSRTPEnabled = true;
                isEncryptionSelected = true;
                // The first two entries that parse as integers fill slot one, then slot two.
                // Non-numeric pieces are skipped, and the loop stops once both slots are filled.
                // For example, "1,2,9" gives 1 and 2. "3" fills only slot one, and slot two keeps
                // its previous value.
                string[] CRYPTO_Suite = mediaEncryptionParams.Split(',');
                bool isFirstCRYPTOSuiteValid = false, isSecondCRYPTOSuiteValid = false;
                int i, j;
                bool parsedFlag;
                for (i = 0; i < CRYPTO_Suite.GetLength(0) && !(isFirstCRYPTOSuiteValid && isSecondCRYPTOSuiteValid); i++)
                {
                    j = 0;
                    parsedFlag = int.TryParse(CRYPTO_Suite[i], out j);
                        if (parsedFlag)
                        {
                            if (!isFirstCRYPTOSuiteValid)
                            {
                                // Going through the property recomputes IsEncryptionSelected and
                                // overrides the true set above. So "9,1" leaves SRTP on but
                                // encryption unselected.
                                this.ActiveCipherOne = j;
                                isFirstCRYPTOSuiteValid = true;
                            }
                            else if (!isSecondCRYPTOSuiteValid)
                            {
                                this.ActiveCipherTwo = j;
                                isSecondCRYPTOSuiteValid = true;
                            }
                        }
                }
            }
        }

        #endregion

        /// <summary>
        /// For SC, QoS is always enabled;  It applies for CS1K as well, but now only SC is supported.
        /// </summary>
        public bool IsCS1000Environment
        {
            // Always returns false.
            get { return false; }
        }

        #region QoS

        public void BuildQoSConfiguration()
        {
            // The Spark value wins unless it is -1. In that case the stored user value is shown
            // with its check box cleared. Example: AudioPhb of -1 and a user value of 46 give
            // CheckDscpAudio false and DscpAudio "46".
            int audioPHB = WindowLaunchPad.SparkConfig.AudioPhb;
            int userDscp = UserConfigManager.QualityOfService.UserSpecifiedDSCPValueForAudio;

            // Set before the Check flags, so the Enable flags it computes use the old Check
            // values. The CheckDscpAudio and CheckPriority setters below recompute them, so the
            // final state is consistent.
            this.IsQoSEnabled = (EndpointManager.SignalProtocol == etSignalProtocol.CS1000) ? false : true;
            
            if (audioPHB == -1)
            {
                this.CheckDscpAudio = false;
                this.DscpAudio = userDscp.ToString();
            }
            else
            {
                this.CheckDscpAudio = true;
                this.DscpAudio = audioPHB.ToString();
            }

            int audio802Priority = WindowLaunchPad.SparkConfig.Audio802Priority;
            int userPriority = UserConfigManager.QualityOfService.UserSpecifiedLayer2PriorityValueForAudio;

            // Same rule for the layer-2 priority: -1 from Spark falls back to the stored user
            // value and clears CheckPriority.
            if (audio802Priority == -1)
            {
                this.CheckPriority = false;
                this.Priority = userPriority.ToString();
            }
            else
            {
                this.CheckPriority = true;
                this.Priority = audio802Priority.ToString();
            }
        }

        private bool isQoSEnabled = false;
        public bool IsQoSEnabled
        {
            get
            {
                return this.isQoSEnabled;
            }
            set
            {
                this.isQoSEnabled = value;
                // Keeps EnableDscpAudio equal to IsQoSEnabled and CheckDscpAudio, and the same for
                // priority. The Check setters keep the other side of this in step.
                this.EnableDscpAudio = this.CheckDscpAudio ? value : false;
                this.EnablePriority = this.CheckPriority ? value : false;
                this.OnPropertyChanged("IsQoSEnabled");
            }
        }

        private bool checkDscpAudio;
        public bool CheckDscpAudio
        {
            get
            {
                return this.checkDscpAudio;
            }
            set
            {
                this.checkDscpAudio = value;
                // Unchecking always disables the field; checking enables it only while QoS is
                // enabled.
                this.EnableDscpAudio = this.IsQoSEnabled ? value : false;
                this.OnPropertyChanged("CheckDscpAudio");
            }
        }

        private bool checkPriority;
        public bool CheckPriority
        {
            get
            {
                return this.checkPriority;
            }
            set
            {
                this.checkPriority = value;
                this.EnablePriority = this.IsQoSEnabled ? value : false;
                this.OnPropertyChanged("CheckPriority");
            }
        }

        private bool enableDscpAudio;
        public bool EnableDscpAudio
        {
            get
            {
                return this.enableDscpAudio;
            }
            set
            {
                this.enableDscpAudio = value;
                this.OnPropertyChanged("EnableDscpAudio");
            }
        }

        private bool enablePriority;
        public bool EnablePriority
        {
            get
            {
                return this.enablePriority;
            }
            set
            {
                this.enablePriority = value;
                this.OnPropertyChanged("EnablePriority");
            }
        }

        /// <summary>
        /// Stored as text for binding; BuildQoSConfiguration fills it from an integer with
        /// ToString.
        /// </summary>
        private string dscpAudio;
        public string DscpAudio
        {
            get
            {
                return this.dscpAudio;
            }
            set
            {
                this.dscpAudio = value;
                this.OnPropertyChanged("DscpAudio");
            }
        }

        private string priority;
        public string Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
                this.OnPropertyChanged("Priority");
            }
        }

        #endregion
    }
}
