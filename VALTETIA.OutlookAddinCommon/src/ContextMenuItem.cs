namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Class to hold Context menu item text and EventAction
    /// </summary>
    public class ContextMenuItem
    {
        /// <summary>
        /// Initializes a new instance of the ContextMenuItem class with the given text and action.
        /// </summary>
        /// <param name="text">Context menu text</param>
        /// <param name="action">Context menu action</param>
        public ContextMenuItem(string text, EventAction action)
        {
            // Text and Action are set only here and cannot be changed later, so a menu item keeps
            // the same label and click behaviour for its whole lifetime.
            this.Text = text;
            this.Action = action;
        }

        /// <summary>
        /// Gets the text that needs to be displayed in the context menu.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the event action that should be performed when the context menu item is clicked.
        /// </summary>
        public EventAction Action { get; private set; }
    }
}
