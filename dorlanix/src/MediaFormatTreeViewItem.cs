/*
 * Builds a WPF tree node describing one media format: the codec string becomes the header and, for
 * video formats, each capability becomes a child text line. Labels come from resources found with
 * FindResource and precede each value. The H.261, H.263 and H.264 sections are each added only
 * when that part of the video format is present, so a format may show several or none. Formats
 * without video data end up with just the header.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public class MediaFormatTreeViewItem : TreeViewItem
    {
       /// <summary>
       /// FindResource throws if a label key is not found in the reachable resources, so every key
       /// used here must exist.
       /// </summary>
       public MediaFormatTreeViewItem(MediaFormat format)
        {
            this.Header = format.codecString;
            if (format.videoFormat != null)
            {
                VideoFormat videoFormat = format.videoFormat;

                // Max bit rate comes from the format itself and subtype from the video format;
                // both lines are always shown for video.
                this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelMaxBitRate").ToString(), format.maxBitRate));
                this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelSubType").ToString(), videoFormat.subType));

                #region H261
                if (videoFormat.h261 != null)
                {
                    // MPI values of zero or below are left out rather than shown.
                    if (videoFormat.h261.cifMPI > 0)
                    {
                        this.Items.Add("CIF: " + videoFormat.h261.cifMPI);
                    }
                    if (videoFormat.h261.qcifMPI > 0)
                    {
                        this.Items.Add("QCIF: " + videoFormat.h261.qcifMPI);
                    }

                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelStillImageTransmission").ToString(), videoFormat.h261.stillImageTransmission));
                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelTemporalSpatialTradeOff").ToString(), videoFormat.h261.temporalSpatialTradeOffCapability));
                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelVideoBadMBs").ToString(), videoFormat.h261.videoBadMBsCap));
                }
                #endregion

                #region H263
                // Each picture size with a positive MPI is listed, in the order CIF, CIF4, CIF16,
                // QCIF, SQCIF.
                if (videoFormat.h263 != null)
                {
                    if (videoFormat.h263.cifMPI > 0)
                    {
                        this.Items.Add("CIF: " + videoFormat.h263.cifMPI);
                    }
                    if (videoFormat.h263.cif4MPI > 0)
                    {
                        this.Items.Add("CIF4: " + videoFormat.h263.cif4MPI);
                    }
                    if (videoFormat.h263.cif16MPI > 0)
                    {
                        this.Items.Add("CIF16: " + videoFormat.h263.cif16MPI);
                    }
                    if (videoFormat.h263.qcifMPI > 0)
                    {
                        this.Items.Add("QCIF: " + videoFormat.h263.qcifMPI);
                    }
                    if (videoFormat.h263.sqcifMPI > 0)
                    {
                        this.Items.Add("SQCIF: " + videoFormat.h263.sqcifMPI);
                    }
                    // The custom entry adds two lines, its MPI and its size as width x height, so
                    // xMax 352 and yMax 288 give "352x288".
                    if (videoFormat.h263.customMPI != null)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelCustomMPI").ToString(), videoFormat.h263.customMPI.mpi));
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelResolution").ToString(), videoFormat.h263.customMPI.xMax + "x" + videoFormat.h263.customMPI.yMax));
                    }

                    // Builds text such as "F, T, " for annexes F and T, keeping the trailing
                    // separator; annex types other than F, I, J and T add nothing.
                    string annexesString = "";
                    if (videoFormat.h263.annexes != null)
                    {
                        foreach (H263Annexes.TYPE type in videoFormat.h263.annexes)
                        {
                            switch (type)
                            {
                                case H263Annexes.TYPE.F:
                                    annexesString += "F, ";
                                    break;
                                case H263Annexes.TYPE.I:
                                    annexesString += "I, ";
                                    break;
                                case H263Annexes.TYPE.J:
                                    annexesString += "J, ";
                                    break;
                                case H263Annexes.TYPE.T:
                                    annexesString += "T, ";
                                    break;
                            }
                        }
                    }
                    // The label and list are joined without a space, unlike the formatted lines;
                    // with no annexes only the label is shown.
                    this.Items.Add(FindResource("String_LabelAnnexes").ToString() + annexesString);

                    // This line appears only when the flag is true, so a false value shows as an
                    // absent line rather than as False.
                    if (videoFormat.h263.temporalSpatialTradeOffCapability)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelTemporalSpatialTradeOff").ToString(), videoFormat.h263.temporalSpatialTradeOffCapability));
                    }
                    if (videoFormat.h263.errorCompensation)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelStillImageTransmission").ToString(), videoFormat.h263.errorCompensation));
                    }

                    // Each RFC type adds its enum name plus ", ", so the text ends with a
                    // separator whenever any are present.
                    string rfcString = "";
                    if (videoFormat.h263.RFC != null)
                    {
                        foreach (H263RTPRFC.TYPE type in videoFormat.h263.RFC)
                        {
                            rfcString += type.ToString() + ", ";
                        }
                    }
                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelRFC").ToString(), rfcString));
                }
                #endregion

                #region H264
                if (videoFormat.h264 != null)
                {
                    // Profile, profile IOP and level are always listed; the custom limits below
                    // appear only when greater than zero.
                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelProfile").ToString(), videoFormat.h264.profile));
                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelFormatH264ProfileIOP").ToString(), videoFormat.h264.profile_iop));
                    this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelLevel").ToString(), videoFormat.h264.level));

                    if (videoFormat.h264.customMaxBR > 0)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelCustomMaxBR").ToString(), videoFormat.h264.customMaxBR));
                    }
                    if (videoFormat.h264.customMaxCPB > 0)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelCustomMaxCPB").ToString(), videoFormat.h264.customMaxCPB));
                    }
                    if (videoFormat.h264.customMaxDPB > 0)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelCustomMaxDPB").ToString(), videoFormat.h264.customMaxDPB));
                    }
                    if (videoFormat.h264.customMaxFS > 0)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelCustomMaxFS").ToString(), videoFormat.h264.customMaxFS));
                    }
                    if (videoFormat.h264.customMaxMBPS > 0)
                    {
                        this.Items.Add(string.Format("{0} {1}", FindResource("String_LabelCustomMaxMBPS").ToString(), videoFormat.h264.customMaxMBPS));
                    }  
                }
                #endregion
            }
        }
    }
}
