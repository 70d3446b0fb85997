using System;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Text and action are fixed at construction and are not checked for null.
    /// </summary>
    public class ContextMenuItem
    {
        public String Text
        {
            get; private set;
        }

        public EventAction Action
        {
            get; private set;
        }

        public ContextMenuItem(String text, EventAction action)
        {
            Text = text;
            Action = action;
        }
    }
}
