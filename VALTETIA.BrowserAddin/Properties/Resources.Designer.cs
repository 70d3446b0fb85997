namespace VALTETIA.BrowserAddin.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Resources.Extensions;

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
                    resourceMan = new AddinResourceManager();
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

        /// <summary>
        /// The images are built as preserialized resources, whose header names the reader of
        /// System.Resources.Extensions 4.0.0.0. The host that loads the add-in (Internet Explorer)
        /// carries no binding redirect to the version beside the add-in, so the set is read with
        /// that reader directly. The images have no cultures: every culture gets the one set.
        /// </summary>
        private sealed class AddinResourceManager : ResourceManager
        {
            private ResourceSet images;

            public AddinResourceManager()
                : base("VALTETIA.BrowserAddin.Properties.Resources", typeof(Resources).Assembly)
            {
            }

            protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
            {
                lock (this)
                {
                    return images ?? (images = new ResourceSet(new DeserializingResourceReader(MainAssembly.GetManifestResourceStream(BaseNameField + ".resources"))));
                }
            }
        }
    }
}
