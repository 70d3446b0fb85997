using mshtml;

namespace VALTETIA.BrowserAddin
{
  /// <summary>
  /// Holds the style attributes of a text node to be restored when the text node is not longer containing a phone number.
  /// </summary>
  internal class SavedStyle
  {
    /// <summary>
    /// Stored as an object because style.color is a variant. It is an empty string when there is no
    /// style or no color.
    /// </summary>
    private object Color
    {
      get;
      set;
    }

    public SavedStyle(IHTMLStyle style)
    {
      Color = string.Empty;
      if (style != null && style.color != null)
      {
        Color = style.color;
      }
      else
      {
        Color = string.Empty;
      }
    }

    public void Restore(IHTMLElement elm)
    {
      // Writing the empty string back clears the inline color.
      elm.style.color = Color;
    }
  }
}
