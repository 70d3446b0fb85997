/*
 * Holds a font style string and a weight string with value equality over both: instances are equal
 * when both strings match ordinally. Two nulls also count as equal. The hash XORs the two string
 * hashes, using zero for a null part.
 */
using System;

namespace dorlanix
{
  public class FontAttributes : IEquatable<FontAttributes>
  {
    public string Style { get; set; }
    public string Weight { get; set; }

    /// <summary>
    /// String concatenation turns a null part into an empty string, so a null style gives " Bold".
    /// </summary>
    public override string ToString()
    {
      return this.Style + " " + this.Weight;
    }

    public FontAttributes(string style, string weight)
    {
      this.Style = style;
      this.Weight = weight;
    }

    public bool Equals(FontAttributes other)
    {
      if (object.ReferenceEquals(other, null)) return false;
      if (object.ReferenceEquals(this, other)) return true;

      return string.Equals(this.Style, other.Style) && string.Equals(this.Weight, other.Weight);
    }

    public override int GetHashCode()
    {
      int hashStyle = Style == null ? 0 : Style.GetHashCode();
      int hashWeight = Weight == null ? 0 : Weight.GetHashCode();

      // XOR gives the same hash when style and weight are swapped, but Equals still tells such
      // instances apart.
      return hashStyle ^ hashWeight;
    }
  }
}
