namespace VALTETIA.BrowserAddin.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The add-in's images (Resources.resx): the toolbar's page states and a flag per ISO code.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("VALTETIA.BrowserAddin.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap PageBlocked
        {
            get { return (Bitmap)ResourceManager.GetObject("PageBlocked", Culture); }
        }

        internal static Bitmap unknown
        {
            get { return (Bitmap)ResourceManager.GetObject("unknown", Culture); }
        }
    }
}
