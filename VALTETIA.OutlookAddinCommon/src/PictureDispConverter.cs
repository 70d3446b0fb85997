using System.Drawing;
using System.Windows.Forms;
using stdole;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Turns an image into the OLE picture that ribbon getImage callbacks hand to Office, through
    /// the conversion WinForms keeps for ActiveX hosts.
    /// </summary>
    internal sealed class PictureDispConverter : AxHost
    {
        private PictureDispConverter()
            : base(string.Empty)
        {
        }

        public static IPictureDisp ToIPictureDisp(Image image)
        {
            return (IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}
