/*
 * Holds one call's audio statistics for display, raising PropertyChanged whenever a bindable
 * property is set. UpdateData takes an AudioMediaMetrics snapshot and passes its receive,
 * real-time and transmit parts to private helpers. Those helpers build codec strings, the
 * destination address, packet-loss text and traffic labels. The traffic labels compare incoming
 * packet counts with the counts stored by the previous update, so activity shows only when a count
 * grew since the last call. Reset restores defaults, filling several string fields with the
 * constructor's initStr.
 */
using System;
using System.ComponentModel;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
	public class AudioStatistics : INotifyPropertyChanged 
	{
		public enum QA_Status
		{
			UNKNOWN = 0,
			CRITICAL = 1,
			POOR = 2,
			AVERAGE = 3,
			GOOD = 4
		}

			/// <summary>
			/// Reset copies this into DestAddrIPPort, both codec strings and RxTrafficStr, while
			/// TxTrafficStr and PacketLoss are always reset to empty.
			/// </summary>
			private string initStrValue = "";

		public AudioStatistics()
		{
			Reset();
		}

		public AudioStatistics(string initStr)
		{
			initStrValue = initStr;
			Reset();
		}

		/// <summary>
		/// Zeroing the stored packet counts means the next update with any positive count reports
		/// traffic.
		/// </summary>
		public void Reset()
		{
			DestAddrIPPort = initStrValue;
			codecStringTx = initStrValue;
			codecStringRx = initStrValue;
			RxTrafficStr = initStrValue;
			TxTrafficStr = "";
			IsAudioEncrypted = null;
			Encryption = 0;
			JitterBuffer = 0;
			PerceivedDelay = 0;
			packetLoss = "";
			Quality = QA_Status.UNKNOWN;
			PlayPower = 0;
			RecordPower = 0;
			rxPacketCount = 0;
			txPacketCount = 0;
		}

		/// <summary>
		/// Receive metrics must be handled before transmit metrics because
		/// UpdateAudioTxMediaMetrics reads RxTrafficStr to choose its label. A null snapshot
		/// changes nothing, and a missing real-time part zeroes both power meters.
		/// </summary>
		public void UpdateData(AudioMediaMetrics metrics)
		{
			if (metrics != null)
			{
				if (metrics.rxMetrics != null)
				{
					UpdateAudioRxMediaMetrics(metrics.rxMetrics);
				}

				if (metrics.realTimeMetrics != null)
				{
					UpdateRealTimeMediaMetrics(metrics.realTimeMetrics);
				}
				else
				{
					PlayPower = 0;
					RecordPower = 0;
				}

				if (metrics.txMetrics != null)
				{
					UpdateAudioTxMediaMetrics(metrics.txMetrics);
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		// OnPropertyChanged will raise the PropertyChanged event passing the
		// source property that is being updated.
		protected void OnPropertyChanged(string info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		private string destAddrIPPort = null;

		public string DestAddrIPPort
		{
			get { return destAddrIPPort; }
			set
			{
				destAddrIPPort = value;
				OnPropertyChanged("DestAddrIPPort");
			}
		}

		private string codecStringRx;
		public string CodecStringRx
		{
			get { return codecStringRx; }
			set
			{
				codecStringRx = value;
				OnPropertyChanged("CodecStringRx");
			}
		}

		private string codecStringTx;
		public string CodecStringTx
		{
			get { return codecStringTx; }
			set	
			{
				codecStringTx = value;
				OnPropertyChanged("CodecStringTx");
			}
		}


		private bool? isAudioEncrypted = null;
		public bool? IsAudioEncrypted
		{
			get { return isAudioEncrypted; }
			set	
			{
				isAudioEncrypted = value;
				OnPropertyChanged("IsAudioEncrypted");
			}
		}

		private EncryptionConfig.TYPE encryption;
		public EncryptionConfig.TYPE Encryption
		{
			get { return encryption; }
			set	
			{
				encryption = value;
				OnPropertyChanged("Encryption");
			}
		}

		private int jitterBuffer;
		public int JitterBuffer
		{
			get { return jitterBuffer; }
			set	
			{
				// Negative values are clamped to 0 before storing.
				if(value < 0)
				{
					jitterBuffer = 0;
				}
				else
				{
					jitterBuffer = value;
				}
				OnPropertyChanged("JitterBuffer");
			}
		}

		private int perceivedDelay;
		public int PerceivedDelay
		{
			get { return perceivedDelay; }
			set	
			{
				if(value < 0)
				{
					perceivedDelay = 0;
				}
				else
				{
					perceivedDelay = value;
				}
				OnPropertyChanged("PerceivedDelay");
			}
		}

		private string packetLoss;
		public string PacketLoss
		{
			get { return packetLoss; }
			set	
			{
				packetLoss = value;
				OnPropertyChanged("PacketLoss");
			}
		}


		private QA_Status quality;
		public QA_Status Quality
		{
			get { return quality; }
			set	
			{
				quality = value;
				OnPropertyChanged("Quality");
			}
		}

		private int playPower;
		public int PlayPower
		{
			get { return playPower; }
			set	
			{
				playPower = value;
				OnPropertyChanged("PlayPower");
			}
		}

		private int recordPower;
		public int RecordPower
		{
			get { return recordPower; }
			set	
			{
				recordPower = value;
				OnPropertyChanged("RecordPower");
			}
		}

		private string rxTrafficStr;
		public string RxTrafficStr
		{
			get { return rxTrafficStr; }
			set	
			{
				rxTrafficStr = value;
				OnPropertyChanged("RxTrafficStr");
			}
		}

		private string txTrafficStr;
		public string TxTrafficStr
		{
			get { return txTrafficStr; }
			set	
			{
				txTrafficStr = value;
				OnPropertyChanged("TxTrafficStr");
			}
		}

		/// <summary>
		/// Raises no PropertyChanged; it holds the previous receive count that the next update
		/// compares against.
		/// </summary>
		private int rxPacketCount;
		public int RxPacketCount
		{
			get { return rxPacketCount; }
			set
			{
				rxPacketCount = value;
			}
		}

		private int txPacketCount;
		public int TxPacketCount
		{
			get { return txPacketCount; }
			set
			{
				txPacketCount = value;
			}
		}

		private void UpdateRxCommonMediaMetrics( CommonRxTxMediaMetrics commonMetrics )
		{
			if (commonMetrics == null)
				return;

			if(commonMetrics.mediaFormat != null)
			{
				if (commonMetrics.mediaFormat.codecString.Length == 0)
				{
					CodecStringRx = "";
				}
				else
				{
					CodecStringRx = commonMetrics.mediaFormat.codecString;
				}

				if(commonMetrics.mediaFormat.audioFormat != null && commonMetrics.mediaFormat.audioFormat.packetSize > 0)
				{
					//1000 msec/second
					float singleSecSampleRate = 1000.0f / commonMetrics.mediaFormat.audioFormat.sampleRate;
					// Milliseconds per sample times samples per packet gives the packet duration,
					// e.g. sampleRate 8000 and packetSize 160 give 0.125 * 160 = 20, appending ",
					// 20 msec".
					float mSecCount = singleSecSampleRate * commonMetrics.mediaFormat.audioFormat.packetSize;
					CodecStringRx += ", " + mSecCount + " msec";
				}
			}
			else
			{
				CodecStringRx = "";
			}


			this.Encryption = commonMetrics.encryption;
			this.IsAudioEncrypted = Utility.GetEncryptionStatus(commonMetrics.encryption);

			System.Windows.Application app  = System.Windows.Application.Current;
			string strRxStatus = "Receiving";
            // The label text comes from the application's resource lookup, which replaces the
            // literal default.
            strRxStatus = app.FindResource("String_LabelReceiving").ToString();
			// Traffic is reported only if the count grew since the last update, e.g. stored 100
			// and new 150 gives 50 > 0 and sets the label, while an unchanged count clears it.
			if(commonMetrics.packetCount - RxPacketCount > 0)
			{
				RxTrafficStr = strRxStatus;
			}
			else
			{
				RxTrafficStr = "";
			}
			// Stored only after the comparison, so the next call measures growth from this
			// snapshot.
			RxPacketCount = commonMetrics.packetCount;


			// Produces text such as "12 packets lost - 3%".
			PacketLoss = commonMetrics.packetLossTotal + " packets lost - " + commonMetrics.packetLossFraction + "%";
			// Clamped here as well as in the JitterBuffer setter, so negative jitter shows as 0.
			JitterBuffer = Math.Max(commonMetrics.jitter, 0);
		}


		private void UpdateCommonRxMediaMetrics( CommonRxMediaMetrics commonMetrics )
		{
			if (commonMetrics == null)
				return;

			PerceivedDelay = Math.Max( commonMetrics.oneWayNetworkDelay, 0 );
		}

		private void UpdateAudioRxMediaMetrics( AudioRxMediaMetrics audioMetrics )
		{
			if (audioMetrics == null)
				return;

			// The quality value is cast through int and mapped numerically onto QA_Status. Both
			// branches assign Quality, so a value equal to UNKNOWN (0) simply yields UNKNOWN.
			if ((AudioStatistics.QA_Status)(int)audioMetrics.recvNetworkQuality != AudioStatistics.QA_Status.UNKNOWN)
			{
				Quality = (AudioStatistics.QA_Status)(int)audioMetrics.recvNetworkQuality;
			}
			else
			{
				Quality = AudioStatistics.QA_Status.UNKNOWN;
			}

			if(audioMetrics.commonRxTx != null)
			{
				UpdateRxCommonMediaMetrics(audioMetrics.commonRxTx);
			}

			if(audioMetrics.commonRx != null)
			{
				UpdateCommonRxMediaMetrics(audioMetrics.commonRx);
			}
		}


		private void UpdateRealTimeMediaMetrics( AudioRealTimeMediaMetrics realtimeMetrics )
		{
			if (realtimeMetrics == null)
				return;
			
			// Only specified power values are copied; an unspecified one keeps its previous value.
			if (realtimeMetrics.recordPowerSpecified)
			{
				RecordPower = realtimeMetrics.recordPower;
			}

			if (realtimeMetrics.playPowerSpecified)
			{
				PlayPower = realtimeMetrics.playPower;
			}

		}


		private void UpdateAudioTxMediaMetrics( AudioTxMediaMetrics audioMetrics )
		{
			if (audioMetrics == null)
				return;

			System.Windows.Application app  = System.Windows.Application.Current;
			string strTxStatus = "Transmitting";
            strTxStatus = app.FindResource("String_LabelTransmitting").ToString();
			// Transmit traffic is reported only when commonRxTx is present and its count exceeds
			// the stored TxPacketCount. Without commonRxTx the label is cleared and the stored
			// count is left unchanged.
			if(audioMetrics.commonRxTx != null && audioMetrics.commonRxTx.packetCount - TxPacketCount > 0)
			{
				// RxTrafficStr was already set in this update, so a non-empty receive label gets
				// the resource's "and" word prefixed to the transmit label.
				if(RxTrafficStr.Length > 0)
				{
                    string strmidWord = app.FindResource("String_LabelAnd").ToString();
					TxTrafficStr = strmidWord + " " + strTxStatus;
				}
				else
				{
					TxTrafficStr = strTxStatus;
				}
			}
			else
			{
				TxTrafficStr = "";
			}

			if(audioMetrics.commonRxTx != null)
			{
				// Updated after the traffic comparison above, mirroring the receive side.
				TxPacketCount = audioMetrics.commonRxTx.packetCount;
				UpdateTxCommonMediaMetrics(audioMetrics.commonRxTx);
			}
		}


		private void UpdateTxCommonMediaMetrics( CommonRxTxMediaMetrics commonMetrics )
		{
			if (commonMetrics == null)
				return;

			// An empty IP gives an empty address. A negative port shows the IP alone; otherwise
			// the result is formatted as "ip:port".
			if(commonMetrics.destAddrIP.Length == 0)
			{
				DestAddrIPPort = "";
			}
			else if(commonMetrics.destAddrPort < 0)
			{
				DestAddrIPPort = commonMetrics.destAddrIP;
			}
			else
			{
				DestAddrIPPort = commonMetrics.destAddrIP + ":" + commonMetrics.destAddrPort;
			}


			if(commonMetrics.mediaFormat != null)
			{
				if (commonMetrics.mediaFormat.codecString.Length == 0)
				{
					CodecStringTx = "";
				}
				else
				{
					CodecStringTx = commonMetrics.mediaFormat.codecString;
				}

				// Appends the packet duration exactly as the receive side does, e.g. sampleRate
				// 16000 and packetSize 320 give 0.0625 * 320 = 20 msec.
				if(commonMetrics.mediaFormat.audioFormat != null && commonMetrics.mediaFormat.audioFormat.packetSize > 0)
				{
					//1000 msec/second
					float singleSecSampleRate = 1000.0f / commonMetrics.mediaFormat.audioFormat.sampleRate;
					float mSecCount = singleSecSampleRate * commonMetrics.mediaFormat.audioFormat.packetSize;
					CodecStringTx += ", " + mSecCount + " msec";
				}
			}
			else
			{
				CodecStringTx = "";
			}
		}
	}
}
