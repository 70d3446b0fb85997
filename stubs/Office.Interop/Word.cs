// Stand-in for the Word object model (Microsoft.Office.Interop.Word) through which the Outlook
// add-in writes and removes the conference invitation in an appointment's body. Word is not on
// these machines. A Document here is the body's plain text: ranges follow the edits made before
// them as Word's do, Find searches the text, tables are written as tab-separated rows and
// hyperlinks show their display text. Formatting (bold, shading, borders, fitting) is not drawn.
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1
    }

    public enum WdFindWrap
    {
        wdFindContinue = 1
    }

    public enum WdColor
    {
        wdColorAutomatic = -16777216
    }

    public enum WdLineStyle
    {
        wdLineStyleNone = 0
    }

    public enum WdAutoFitBehavior
    {
        wdAutoFitContent = 1
    }

    /// <summary>A document: its text, the ranges that point into it, links, tables and bookmarks.</summary>
    public class Document
    {
        private readonly StringBuilder text = new StringBuilder();
        private readonly List<WeakReference> ranges = new List<WeakReference>();

        public Document()
        {
            this.Hyperlinks = new Hyperlinks();
            this.Tables = new Tables(this);
            this.Bookmarks = new Bookmarks(this);
        }

        public Hyperlinks Hyperlinks { get; private set; }

        public Tables Tables { get; private set; }

        public Bookmarks Bookmarks { get; private set; }

        /// <summary>The whole text of the document.</summary>
        public Range Content
        {
            get { return new Range(this, 0, this.text.Length); }
        }

        public Range Range(ref object Start, ref object End)
        {
            int start = Start is Missing || Start == null ? 0 : Convert.ToInt32(Start);
            int end = End is Missing || End == null ? this.text.Length : Convert.ToInt32(End);
            return new Range(this, start, end);
        }

        internal int Length
        {
            get { return this.text.Length; }
        }

        internal void Track(Range range)
        {
            this.ranges.RemoveAll(r => !r.IsAlive);
            this.ranges.Add(new WeakReference(range));
        }

        internal string Read(int start, int end)
        {
            return this.text.ToString(start, end - start);
        }

        /// <summary>Replaces [start, end) by value; every other range moves with the text.</summary>
        internal void Replace(Range acting, int start, int end, string value)
        {
            this.text.Remove(start, end - start);
            this.text.Insert(start, value);
            int shift = value.Length - (end - start);
            foreach (WeakReference reference in this.ranges)
            {
                Range range = reference.Target as Range;
                if (range != null && range != acting)
                {
                    range.Move(start, end, value.Length, shift);
                }
            }
        }

        internal int IndexOf(string value, int from)
        {
            return from > this.text.Length ? -1 : this.text.ToString().IndexOf(value, from, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    public class Font
    {
        public int Bold { get; set; }
    }

    /// <summary>A span of a document's text.</summary>
    public class Range
    {
        private readonly Document document;

        internal Range(Document document, int start, int end)
        {
            this.document = document;
            this.Start = Math.Max(0, Math.Min(start, document.Length));
            this.End = Math.Max(this.Start, Math.Min(end, document.Length));
            this.Font = new Font();
            this.Find = new Find(this);
            document.Track(this);
        }

        public int Start { get; private set; }

        public int End { get; private set; }

        public Font Font { get; private set; }

        public Find Find { get; private set; }

        public Document Document
        {
            get { return this.document; }
        }

        public string Text
        {
            get { return this.document.Read(this.Start, this.End); }
            set { this.Put(this.Start, this.End, value ?? string.Empty); }
        }

        /// <summary>Adds text at the end; the range grows to take it in.</summary>
        public void InsertAfter(string Text)
        {
            this.Put(this.End, this.End, Text);
        }

        public void InsertParagraphAfter()
        {
            this.InsertAfter("\r");
        }

        /// <summary>
        /// When Direction is missing, or is not passed as the enum value, this stub collapses to
        /// the end, unlike Word, which collapses to the start by default.
        /// </summary>
        public void Collapse(object Direction)
        {
            if (Equals(Direction, WdCollapseDirection.wdCollapseStart))
            {
                this.End = this.Start;
            }
            else
            {
                this.Start = this.End;
            }
        }

        /// <summary>Deletes the text of the range, which then stands collapsed where it was.</summary>
        public int Delete(ref object Unit, ref object Count)
        {
            // This stub ignores Unit and Count and always deletes exactly the range's characters,
            // so a collapsed range deletes nothing; Word uses them and deletes units next to a
            // collapsed range.
            int length = this.End - this.Start;
            this.Put(this.Start, this.End, string.Empty);
            return length;
        }

        internal void Select(int start, int end)
        {
            this.Start = start;
            this.End = end;
        }

        private void Put(int start, int end, string value)
        {
            int oldStart = this.Start;
            this.document.Replace(this, start, end, value);
            this.Start = Math.Min(oldStart, start);
            this.End = start + value.Length;
        }

        /// <summary>
        /// Follows an edit that put `inserted` characters in place of [start, end): text put in
        /// where a range starts is not taken into it, text put in where it ends is not either,
        /// unless the range is collapsed there.
        /// </summary>
        internal void Move(int start, int end, int inserted, int shift)
        {
            bool collapsed = this.Start == this.End;
            this.Start = Moved(this.Start, start, end, shift, true);
            this.End = Moved(this.End, start, end, shift, collapsed);
        }

        private static int Moved(int position, int start, int end, int shift, bool movesAtInsertion)
        {
            if (start == end)
            {
                return position > start || (position == start && movesAtInsertion) ? position + shift : position;
            }

            if (position >= end)
            {
                return position + shift;
            }

            return position > start ? start : position;
        }
    }

    /// <summary>Search in the text; a hit moves the range that owns it onto the found text.</summary>
    public class Find
    {
        private readonly Range range;

        internal Find(Range range)
        {
            this.range = range;
        }

        public string Text { get; set; }

        /// <summary>
        /// Empty in this stub; Word clears the formatting criteria that a search looks for.
        /// </summary>
        public void ClearFormatting()
        {
        }

        public bool Execute(
            ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith,
            ref object Replace, ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            // This stub reads only FindText and Wrap. The search always ignores case under the
            // current culture and runs forward from the range's start to the end of the text.
            // Unlike in Word, MatchCase, MatchWholeWord, Forward, ReplaceWith, Replace and the
            // other arguments have no effect.
            string value = FindText is string ? (string)FindText : this.Text;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            Document document = this.range.Document;
            int index = document.IndexOf(value, this.range.Start);
            if (index < 0 && Equals(Wrap, WdFindWrap.wdFindContinue))
            {
                index = document.IndexOf(value, 0);
            }

            if (index < 0)
            {
                return false;
            }

            this.range.Select(index, index + value.Length);
            return true;
        }
    }

    public class Hyperlink
    {
        internal Hyperlink(string address)
        {
            this.Address = address;
        }

        public string Address { get; private set; }
    }

    public class Hyperlinks
    {
        internal Hyperlinks()
        {
        }

        /// <summary>Links the anchor to the address; a text to display replaces the anchor's text.</summary>
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            // The returned Hyperlink is not kept in this collection, unlike Word, where the new
            // link joins the document's Hyperlinks.
            Range anchor = (Range)Anchor;
            if (TextToDisplay is string)
            {
                anchor.Text = (string)TextToDisplay;
            }

            return new Hyperlink(Convert.ToString(Address));
        }
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor { get; set; }
    }

    public class Borders
    {
        public WdLineStyle InsideLineStyle { get; set; }

        public WdLineStyle OutsideLineStyle { get; set; }
    }

    public class Row
    {
        public Row()
        {
            this.Shading = new Shading();
        }

        public Shading Shading { get; private set; }
    }

    /// <summary>The rows of a table, counted from 1; Shading applies to every row.</summary>
    public class Rows
    {
        private readonly List<Row> rows = new List<Row>();

        internal Rows(int count)
        {
            this.Shading = new Shading { BackgroundPatternColor = WdColor.wdColorAutomatic };
            for (int i = 0; i < count; i++)
            {
                this.rows.Add(new Row());
            }
        }

        public Shading Shading { get; private set; }

        public Row this[int Index]
        {
            get { return this.rows[Index - 1]; }
        }
    }

    public class Cell
    {
        internal Cell(Range range)
        {
            this.Range = range;
        }

        public Range Range { get; private set; }
    }

    /// <summary>A table written into the text: cells end in a tab, rows in a paragraph mark.</summary>
    public class Table
    {
        private readonly Document document;
        private readonly Cell[,] cells;

        internal Table(Document document, Range at, int rows, int columns)
        {
            this.document = document;
            this.cells = new Cell[rows, columns];
            this.Rows = new Rows(rows);
            this.Borders = new Borders();
            object position = at.Start;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    Range mark = document.Range(ref position, ref position);
                    mark.InsertAfter(column == columns - 1 ? "\r" : "\t");
                    object cellPosition = mark.Start;
                    this.cells[row, column] = new Cell(document.Range(ref cellPosition, ref cellPosition));
                    position = mark.End;
                }
            }
        }

        public string ID { get; set; }

        public Rows Rows { get; private set; }

        public Borders Borders { get; private set; }

        public float TopPadding { get; set; }

        public float BottomPadding { get; set; }

        /// <summary>The text of the whole table, its last paragraph mark included.</summary>
        public Range Range
        {
            get
            {
                object start = this.cells[0, 0].Range.Start;
                object end = this.cells[this.cells.GetLength(0) - 1, this.cells.GetLength(1) - 1].Range.End + 1;
                return this.document.Range(ref start, ref end);
            }
        }

        /// <summary>
        /// Empty in this stub; Word resizes the table's columns according to the given behavior.
        /// </summary>
        public void AutoFitBehavior(WdAutoFitBehavior Behavior)
        {
        }

        public Cell Cell(int Row, int Column)
        {
            return this.cells[Row - 1, Column - 1];
        }

        public void Delete()
        {
            object unit = Missing.Value;
            object count = Missing.Value;
            this.Range.Delete(ref unit, ref count);
            this.document.Tables.Remove(this);
        }
    }

    public class Tables : IEnumerable
    {
        private readonly Document document;
        private readonly List<Table> tables = new List<Table>();

        internal Tables(Document document)
        {
            this.document = document;
        }

        public Table Add(Range Range, int NumRows, int NumColumns, object DefaultTableBehavior = null, object AutoFitBehavior = null)
        {
            // This stub ignores DefaultTableBehavior and AutoFitBehavior. It writes the table at
            // the range's start and keeps the range's text, whereas Word puts the table in place
            // of a range that is not collapsed.
            Table table = new Table(this.document, Range, NumRows, NumColumns);
            this.tables.Add(table);
            return table;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Table>(this.tables).GetEnumerator();
        }

        internal void Remove(Table table)
        {
            this.tables.Remove(table);
        }
    }

    public class Bookmark
    {
        private readonly Bookmarks parent;

        internal Bookmark(Bookmarks parent, string name, Range range)
        {
            this.parent = parent;
            this.Name = name;
            this.Range = range;
        }

        public string Name { get; private set; }

        public Range Range { get; private set; }

        public void Delete()
        {
            this.parent.Remove(this);
        }
    }

    /// <summary>Named ranges; "\startofdoc" and "\endofdoc" always stand at the ends of the text.</summary>
    public class Bookmarks
    {
        private readonly Document document;
        private readonly List<Bookmark> bookmarks = new List<Bookmark>();

        internal Bookmarks(Document document)
        {
            this.document = document;
        }

        public Bookmark Add(string Name, ref object Range)
        {
            Bookmark existing = this.Find(Name);
            if (existing != null)
            {
                this.bookmarks.Remove(existing);
            }

            Bookmark bookmark = new Bookmark(this, Name, (Range)Range);
            this.bookmarks.Add(bookmark);
            return bookmark;
        }

        public bool Exists(string Name)
        {
            return this.Find(Name) != null;
        }

        public Bookmark Item(ref object Index)
        {
            string name = Convert.ToString(Index);
            if (string.Equals(name, "\\startofdoc", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "\\endofdoc", StringComparison.OrdinalIgnoreCase))
            {
                object position = name.EndsWith("endofdoc", StringComparison.OrdinalIgnoreCase) ? this.document.Length : 0;
                return new Bookmark(this, name, this.document.Range(ref position, ref position));
            }

            Bookmark bookmark = this.Find(name);
            if (bookmark == null)
            {
                // Word reports a missing bookmark name as a COM error; this stub throws
                // ArgumentException instead.
                throw new ArgumentException("The requested member of the collection does not exist.", "Index");
            }

            return bookmark;
        }

        internal void Remove(Bookmark bookmark)
        {
            this.bookmarks.Remove(bookmark);
        }

        private Bookmark Find(string name)
        {
            return this.bookmarks.Find(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
