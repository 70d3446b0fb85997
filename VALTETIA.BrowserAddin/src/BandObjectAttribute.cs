namespace VALTETIA.BrowserAddin
{
    using System;

    /// <summary>
    /// Attribute to determine if the band object is horizontal or vertical and determine 
    /// whether the band is a toolbar, explorer bar or a helper object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BandObjectAttribute : System.Attribute
    {
        /// <summary>
        /// Gets or sets the Style of the Attribute.
        /// </summary>
        public BandObjectStyle Style;

        /// <summary>
        /// Initializes a new instance of the BandObjectAttribute class.
        /// </summary>
        public BandObjectAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the BandObjectAttribute class.
        /// </summary>
        /// <param name="style">Style of the Browser Explorer Bar</param>
        public BandObjectAttribute(BandObjectStyle style)
        {
            // Horizontal is 0, so it adds nothing in a combination: Horizontal | ExplorerToolbar
            // equals ExplorerToolbar, 4. A band is horizontal whenever the Vertical bit is clear.
            this.Style = style;
        }
    }

    /// <summary>
    /// Flags to set at runtime whether this is a vertical or horizontal explorer bar or a helper object or explorer toolbar.
    /// </summary>
    [System.Flags()]
    public enum BandObjectStyle
    {
        /// <summary>
        /// Horizontal Style of Explorer Bar/Toolbar.
        /// </summary>
        Horizontal = 0,

        /// <summary>
        /// Vertical Style of an Explorer Bar.
        /// </summary>
        Vertical = 0x1,

        /// <summary>
        /// As an Explorer Bar.
        /// </summary>
        ExplorerBar = 0x2,

        /// <summary>
        /// As a Explorer Toolbar.
        /// </summary>
        ExplorerToolbar = 0x4,

        /// <summary>
        /// As a Browser Helper Object.
        /// </summary>
        BHO = 0x8,

        /// <summary>
        /// As a band of the taskbar.
        /// </summary>
        TaskbarToolBar = 0x10,
    }
}
