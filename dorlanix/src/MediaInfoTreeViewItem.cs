/*
 * Builds a tree node that shows one media stream's details as child rows, with each label taken
 * from a resource through FindResource and each value from a MediaInformation. The constructor
 * adds the rows in a fixed order: local RTP address, a sub-node holding one
 * MediaFormatTreeViewItem per format, max bit rate, state, remote RTP address and remote RTCP
 * address. Two helpers turn the state and type enums into resource labels. Both fall back to an
 * empty string for any value they don't list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    /// <summary>
    /// A tree view item that displays media information
    /// </summary>
    public class MediaInfoTreeViewItem : TreeViewItem
    {
        public MediaInfoTreeViewItem(MediaInformation mediaInfo, string header)
        {
            this.Header = header;
            // The row reads as the label, then the local IP address and RTP port joined by a
            // colon; the RTCP row further down follows the same pattern.
            this.Items.Add(String.Format("{0} {1}:{2}", this.FindResource("String_LabelRTPAddress").ToString(), 
                mediaInfo.localIPAddress, mediaInfo.localRtpPort));

            TreeViewItem mediaFormatItem = new TreeViewItem();
            // The media type goes in parentheses after the label, so a type other than audio or
            // video shows as empty parentheses.
            mediaFormatItem.Header = String.Format("{0} ({1})", this.FindResource("String_LabelMediaFormat"), this.getMediaType(mediaInfo.mediaType));

            // An empty mediaFormats array still adds the format node, just with no children.
            foreach (MediaFormat format in mediaInfo.mediaFormats)
            {
                mediaFormatItem.Items.Add(new MediaFormatTreeViewItem(format));
            }
            this.Items.Add(mediaFormatItem);
            this.Items.Add(String.Format("{0} {1}", this.FindResource("String_LabelMaxBitRate").ToString(), mediaInfo.mediaMaxBitRate));
            this.Items.Add(String.Format("{0} {1}", this.FindResource("String_LabelMediaState").ToString(), this.getMediaState(mediaInfo.mediaState)));
            this.Items.Add(String.Format("{0} {1}:{2}", this.FindResource("String_LabelRemoteIPAddress").ToString(), 
                mediaInfo.remoteIPAddress, 
                mediaInfo.remoteRtpPort));
            this.Items.Add(String.Format("{0} {1}:{2}", this.FindResource("String_LabelRemoteRTCPAddress").ToString(), 
                mediaInfo.remoteRTCPAddress, 
                mediaInfo.remoteRTCPPort));
        }

        /// <summary>
        /// Each listed state maps to its own resource key. Any other value returns an empty string,
        /// so its row shows the label alone. FindResource throws if a key is missing from the
        /// resources in scope.
        /// </summary>
        private string getMediaState(MediaStates.TYPE state)
        {
            switch (state)
            {
                case MediaStates.TYPE.UNDEFINED:
                    return this.FindResource("String_LabelUndefined").ToString();
                case MediaStates.TYPE.IDLE:
                    return this.FindResource("String_LabelMediaStateIdle").ToString();
                case MediaStates.TYPE.ACTIVE:
                    return this.FindResource("String_LabelMediaStateActive").ToString();
                case MediaStates.TYPE.MUTED:
                    return this.FindResource("String_LabelMediaStateMuted").ToString();
                case MediaStates.TYPE.UNKNOWN:
                    return this.FindResource("String_LabelUnknown").ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only AUDIO and VIDEO have labels; every other type yields an empty string.
        /// </summary>
        private string getMediaType(MediaType.TYPE type)
        {
            switch (type)
            {
                case MediaType.TYPE.AUDIO:
                    return this.FindResource("String_LabelAudio").ToString();
                case MediaType.TYPE.VIDEO:
                    return this.FindResource("String_LabelVideo").ToString();
                default:
                    return string.Empty;
            }
        }
    }
}
