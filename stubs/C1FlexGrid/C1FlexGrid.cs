// Stand-in for the C1.Win.C1FlexGrid grid control (third-party, not available here): only the
// members ctrlCompareManager uses, as a small working grid drawn in OnPaint. Written from the
// caller alone: named columns from ColumnInfo, styles from StyleInfo, a fixed header row 0,
// data rows with tree level, indentation, cell text and cell images, and vertical scrolling.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Util.BaseControls;

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    /// <summary>
    /// Only None and FixedSingle are defined here; C1FlexGrid's BorderStyleEnum also has further
    /// styles such as Fixed3D.
    /// </summary>
    public enum BorderStyleEnum
    {
        None,
        FixedSingle
    }
}

namespace C1.Win.C1FlexGrid
{
    /// <summary>The grid has no cursor cell, so it never draws a focus rectangle.</summary>
    public enum FocusRectEnum
    {
        /// <summary>
        /// Only None is defined here; C1FlexGrid also offers visible focus rectangle styles such as
        /// Light.
        /// </summary>
        None
    }

    [Flags]
    public enum TreeStyleFlags
    {
        None = 0,
        /// <summary>Dotted connector from the parent to each child node.</summary>
        Lines = 1,
        /// <summary>Expand/collapse symbol (or the node images) in front of nodes with children.</summary>
        Symbols = 2,
        /// <summary>Leaf nodes keep the symbol space, so their text lines up with their siblings.</summary>
        Leaf = 4
    }

    public class C1FlexGrid : Control, ISupportInitialize
    {
        private const int SymbolSize = 9;
        private readonly VScrollBar m_ScrollBar = new VScrollBar();
        private BorderStyleEnum m_BorderStyle;
        private string m_ColumnInfo = "";
        private string m_StyleInfo = "";
        private int m_Initializing;

        public C1FlexGrid()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // The grid starts with just the header row and no columns until ColumnInfo is set,
            // unlike C1FlexGrid, which starts with 50 rows and 10 columns, including a fixed row
            // and a fixed column. This stub has no fixed column at all.
            Rows = new RowCollection(this);
            Cols = new ColumnCollection();
            Styles = new CellStyleCollection();
            Tree = new GridTree();
            m_ScrollBar.Visible = false;
            m_ScrollBar.ValueChanged += delegate { Invalidate(); };
            Controls.Add(m_ScrollBar);
        }

        public RowCollection Rows { get; }

        public ColumnCollection Cols { get; }

        public CellStyleCollection Styles { get; }

        public GridTree Tree { get; }

        /// <summary>The grid never edits cells; only false is supported.</summary>
        [DefaultValue(false)]
        public bool AllowEditing
        {
            // In this stub the getter always returns false and setting true throws, whereas
            // C1FlexGrid allows editing by default.
            get { return false; }
            set
            {
                if (value)
                {
                    throw new NotSupportedException("This grid stand-in does not edit cells.");
                }
            }
        }

        public BorderStyleEnum BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; OnGridChanged(); }
        }

        /// <summary>
        /// The value is stored but never read, so no focus rectangle is ever drawn.
        /// </summary>
        public FocusRectEnum FocusRect { get; set; }

        /// <summary>"3,...,Columns:0{Width:161;Name:"MENU";TextAlign:CenterCenter;}\t1{...}\t": the count, then per column.</summary>
        public string ColumnInfo
        {
            get { return m_ColumnInfo; }
            set
            {
                m_ColumnInfo = value ?? "";
                int start = m_ColumnInfo.IndexOf("Columns:", StringComparison.Ordinal);
                string head = start < 0 ? m_ColumnInfo : m_ColumnInfo.Substring(0, start);
                int count = int.Parse(head.Split(',')[0], CultureInfo.InvariantCulture);
                Cols.Items.Clear();
                for (int i = 0; i < count; i++)
                {
                    Cols.Items.Add(new Column(i));
                }
                // Only Name, Width and TextAlign are applied, and from TextAlign only the
                // horizontal part; C1FlexGrid applies the other column properties too. Unlike
                // C1FlexGrid, a malformed count or width throws FormatException here.
                foreach (KeyValuePair<string, Dictionary<string, string>> entry in ParseEntries(start < 0 ? "" : m_ColumnInfo.Substring(start + 8)))
                {
                    int index;
                    string text;
                    if (!int.TryParse(entry.Key, out index) || index < 0 || index >= count)
                    {
                        continue;
                    }
                    Column column = Cols.Items[index];
                    if (entry.Value.TryGetValue("Name", out text))
                    {
                        column.Name = text;
                    }
                    if (entry.Value.TryGetValue("Width", out text))
                    {
                        column.Width = int.Parse(text, CultureInfo.InvariantCulture);
                    }
                    if (entry.Value.TryGetValue("TextAlign", out text))
                    {
                        column.Align = text.StartsWith("Center", StringComparison.Ordinal) ? TextFormatFlags.HorizontalCenter
                            : text.StartsWith("Right", StringComparison.Ordinal) ? TextFormatFlags.Right : TextFormatFlags.Left;
                    }
                }
                OnGridChanged();
            }
        }

        /// <summary>"Name{Font:family, 8.25pt, style=Bold;BackColor:Control;ForeColor:ControlText;}\t...".</summary>
        public string StyleInfo
        {
            get { return m_StyleInfo; }
            set
            {
                // the old fonts are not disposed: rows may still hold the old styles
                m_StyleInfo = value ?? "";
                Styles.Items.Clear();
                // Only Font, BackColor and ForeColor are read; C1FlexGrid's styles take further
                // properties, such as alignment and borders, which this stub ignores.
                foreach (KeyValuePair<string, Dictionary<string, string>> entry in ParseEntries(m_StyleInfo))
                {
                    CellStyle style = new CellStyle();
                    string text;
                    if (entry.Value.TryGetValue("Font", out text))
                    {
                        style.Font = ParseFont(text);
                    }
                    if (entry.Value.TryGetValue("BackColor", out text))
                    {
                        style.BackColor = Color.FromName(text);
                    }
                    if (entry.Value.TryGetValue("ForeColor", out text))
                    {
                        style.ForeColor = Color.FromName(text);
                    }
                    Styles.Items[entry.Key] = style;
                }
                Invalidate();
            }
        }

        public object this[int row, string colName]
        {
            get { return Rows[row][colName]; }
            set { Rows[row][colName] = value; }
        }

        public void SetCellImage(int row, int col, Image image)
        {
            Rows[row].Images[col] = image;
            Invalidate();
        }

        public Image GetCellImage(int row, int col)
        {
            Image image;
            return Rows[row].Images.TryGetValue(col, out image) ? image : null;
        }

        public void BeginInit()
        {
            m_Initializing++;
        }

        public void EndInit()
        {
            m_Initializing--;
            OnGridChanged();
        }

        // Tree state. Expanded is applied when it is set, to the rows that are there at that
        // moment: a node collapsed before its children are added does not hide them. The caller
        // collapses each row as it adds it and all rows from 2 on afterwards, which leaves the top
        // node open with its children shown. A click on a node row opens or closes it.

        private static int TreeLevel(Row row)
        {
            // a row that is not a node belongs to the node above it
            return row.IsNode ? row.Node.Level : int.MaxValue;
        }

        private bool HasChildNodes(int index)
        {
            return index + 1 < Rows.Count && TreeLevel(Rows[index + 1]) > TreeLevel(Rows[index]);
        }

        private bool IsOpen(int index)
        {
            return HasChildNodes(index) && Rows[index + 1].Visible;
        }

        internal void ApplyExpanded(Row parent)
        {
            int level = TreeLevel(parent);
            bool show = parent.Visible && parent.Node.Expanded;
            int closedLevel = int.MaxValue;
            for (int i = Rows.Items.IndexOf(parent) + 1; i < Rows.Count && TreeLevel(Rows[i]) > level; i++)
            {
                Row row = Rows[i];
                if (closedLevel != int.MaxValue && TreeLevel(row) <= closedLevel)
                {
                    closedLevel = int.MaxValue;
                }
                row.Visible = show && closedLevel == int.MaxValue;
                if (row.Visible && !row.Node.Expanded && HasChildNodes(i))
                {
                    closedLevel = TreeLevel(row);
                }
            }
            OnGridChanged();
        }

        // Layout and drawing

        private int RowHeight
        {
            get { return Math.Max(1, Rows.DefaultSize); }
        }

        private Rectangle CellArea
        {
            get
            {
                Rectangle area = ClientRectangle;
                if (m_BorderStyle == BorderStyleEnum.FixedSingle)
                {
                    area.Inflate(-1, -1);
                }
                if (m_ScrollBar.Visible)
                {
                    area.Width -= m_ScrollBar.Width;
                }
                return area;
            }
        }

        private List<int> ShownRows()
        {
            List<int> shown = new List<int>();
            for (int i = 1; i < Rows.Count; i++)
            {
                if (Rows[i].Visible)
                {
                    shown.Add(i);
                }
            }
            return shown;
        }

        /// <summary>Rows, their height or their visibility changed: set up the scroll bar and repaint.</summary>
        internal void OnGridChanged()
        {
            if (m_Initializing == 0)
            {
                Rectangle inner = ClientRectangle;
                if (m_BorderStyle == BorderStyleEnum.FixedSingle)
                {
                    inner.Inflate(-1, -1);
                }
                int shown = ShownRows().Count;
                int page = Math.Max(1, (inner.Height - RowHeight) / RowHeight);
                int width = SystemInformation.VerticalScrollBarWidth;
                m_ScrollBar.Bounds = new Rectangle(inner.Right - width, inner.Top, width, inner.Height);
                m_ScrollBar.Value = Math.Min(m_ScrollBar.Value, Math.Max(0, shown - page));
                m_ScrollBar.Maximum = Math.Max(0, shown - 1);
                m_ScrollBar.LargeChange = page;
                m_ScrollBar.Visible = shown > page;
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnGridChanged();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_ScrollBar.Visible)
            {
                int last = m_ScrollBar.Maximum - m_ScrollBar.LargeChange + 1;
                m_ScrollBar.Value = Math.Max(0, Math.Min(last, m_ScrollBar.Value - e.Delta / 40));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Rectangle area = CellArea;
            // A left click only opens or closes a node here. This stub has no selection, cursor
            // cell or keyboard navigation, all of which C1FlexGrid provides.
            if (e.Button == MouseButtons.Left && area.Contains(e.Location) && e.Y >= area.Top + RowHeight)
            {
                List<int> shown = ShownRows();
                int pos = (e.Y - area.Top - RowHeight) / RowHeight + (m_ScrollBar.Visible ? m_ScrollBar.Value : 0);
                if (pos < shown.Count && HasChildNodes(shown[pos]))
                {
                    Rows[shown[pos]].Node.Expanded = !IsOpen(shown[pos]);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle area = CellArea;
            // The Normal and Fixed styles exist here only if StyleInfo names them, so system
            // colours stand in when they are absent; C1FlexGrid always has these built-in styles.
            CellStyle normal = Styles["Normal"] ?? new CellStyle();
            g.Clear(Pick(normal.BackColor, SystemColors.Window));
            int[] widths = new int[Cols.Count];
            int used = 0;
            for (int c = 0; c < widths.Length; c++)
            {
                widths[c] = Cols[c].Width;
                used += widths[c];
            }
            if (widths.Length > 0 && used < area.Width)
            {
                // the last column takes the rest of the width
                widths[widths.Length - 1] += area.Width - used;
            }
            g.SetClip(area);
            int y = area.Top;
            if (Rows.Count > 0)
            {
                DrawRow(g, 0, area.Left, y, widths, normal);
                y += RowHeight;
            }
            List<int> shown = ShownRows();
            for (int i = m_ScrollBar.Visible ? m_ScrollBar.Value : 0; i < shown.Count && y < area.Bottom; i++)
            {
                DrawRow(g, shown[i], area.Left, y, widths, normal);
                y += RowHeight;
            }
            g.ResetClip();
            if (m_BorderStyle == BorderStyleEnum.FixedSingle)
            {
                g.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }

        private static Color Pick(Color first, Color fallback)
        {
            return first.IsEmpty ? fallback : first;
        }

        private void DrawRow(Graphics g, int index, int x, int y, int[] widths, CellStyle normal)
        {
            Row row = Rows[index];
            // row 0 is the fixed header row, drawn in the Fixed style; other rows in their own over Normal
            CellStyle style = (index == 0 ? Styles["Fixed"] : row.Style) ?? new CellStyle();
            Font font = style.Font ?? normal.Font ?? Font;
            Color back = Pick(style.BackColor, index == 0 ? SystemColors.Control : Pick(normal.BackColor, SystemColors.Window));
            Color fore = Pick(style.ForeColor, index == 0 ? SystemColors.ControlText : Pick(normal.ForeColor, SystemColors.WindowText));
            if (!Enabled)
            {
                fore = SystemColors.GrayText;
            }
            for (int c = 0; c < widths.Length; c++)
            {
                Rectangle cell = new Rectangle(x, y, widths[c], RowHeight);
                using (SolidBrush brush = new SolidBrush(back))
                {
                    g.FillRectangle(brush, cell);
                }
                Rectangle content = Rectangle.FromLTRB(cell.Left + 2, cell.Top, cell.Right - 2, cell.Bottom - 1);
                if (index > 0 && c == Tree.Column && row.IsNode)
                {
                    content = DrawTreePart(g, index, content);
                }
                Image image;
                if (row.Images.TryGetValue(c, out image) && image != null)
                {
                    content = DrawImage(g, image, content);
                }
                TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | Cols[c].Align;
                TextRenderer.DrawText(g, Convert.ToString(row.Data(c), CultureInfo.CurrentCulture), font, content, fore, flags);
                g.DrawLine(SystemPens.ControlDark, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                g.DrawLine(SystemPens.ControlDark, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
                x += widths[c];
            }
        }

        /// <summary>Draws an image at the left of the content, scaled down to the row height, and returns the rest.</summary>
        private static Rectangle DrawImage(Graphics g, Image image, Rectangle content)
        {
            int height = Math.Min(image.Height, content.Height);
            int width = image.Width * height / Math.Max(1, image.Height);
            g.DrawImage(image, content.Left, content.Top + (content.Height - height) / 2, width, height);
            return Rectangle.FromLTRB(content.Left + width + 2, content.Top, content.Right, content.Bottom);
        }

        /// <summary>Indents by level, draws the connector and the node symbol, and returns the rest of the content.</summary>
        private Rectangle DrawTreePart(Graphics g, int index, Rectangle content)
        {
            int level = Rows[index].Node.Level;
            int left = Math.Min(content.Left + level * Tree.Indent, content.Right);
            int middle = content.Top + content.Height / 2;
            int symbolWidth = Tree.NodeImageCollapsed != null ? Tree.NodeImageCollapsed.Width : SymbolSize;
            Rectangle rest = Rectangle.FromLTRB(left + symbolWidth + 2, content.Top, content.Right, content.Bottom);
            if ((Tree.Style & TreeStyleFlags.Lines) != 0 && level > 0)
            {
                int parentX = left - Tree.Indent + symbolWidth / 2;
                using (Pen pen = new Pen(SystemColors.ControlDark))
                {
                    pen.DashStyle = DashStyle.Dot;
                    g.DrawLine(pen, parentX, content.Top, parentX, middle);
                    g.DrawLine(pen, parentX, middle, left, middle);
                }
            }
            if ((Tree.Style & TreeStyleFlags.Symbols) == 0)
            {
                return Rectangle.FromLTRB(left, content.Top, content.Right, content.Bottom);
            }
            if (!HasChildNodes(index))
            {
                return (Tree.Style & TreeStyleFlags.Leaf) != 0 ? rest : Rectangle.FromLTRB(left, content.Top, content.Right, content.Bottom);
            }
            bool open = IsOpen(index);
            Image image = open ? Tree.NodeImageExpanded : Tree.NodeImageCollapsed;
            if (image != null)
            {
                return DrawImage(g, image, Rectangle.FromLTRB(left, content.Top, content.Right, content.Bottom));
            }
            Rectangle box = new Rectangle(left, middle - SymbolSize / 2, SymbolSize - 1, SymbolSize - 1);
            g.FillRectangle(SystemBrushes.Window, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            g.DrawLine(SystemPens.ControlText, box.Left + 2, middle, box.Right - 2, middle);
            if (!open)
            {
                g.DrawLine(SystemPens.ControlText, box.Left + SymbolSize / 2, box.Top + 2, box.Left + SymbolSize / 2, box.Bottom - 2);
            }
            return rest;
        }

        // Parsing

        /// <summary>Splits "key{name:value;name:value;}\tkey{...}" into its keys and properties.</summary>
        private static List<KeyValuePair<string, Dictionary<string, string>>> ParseEntries(string text)
        {
            List<KeyValuePair<string, Dictionary<string, string>>> entries = new List<KeyValuePair<string, Dictionary<string, string>>>();
            foreach (string entry in text.Split('\t'))
            {
                int open = entry.IndexOf('{');
                int close = entry.LastIndexOf('}');
                if (open <= 0 || close < open)
                {
                    continue;
                }
                Dictionary<string, string> properties = new Dictionary<string, string>();
                foreach (string property in entry.Substring(open + 1, close - open - 1).Split(';'))
                {
                    int colon = property.IndexOf(':');
                    if (colon > 0)
                    {
                        properties[property.Substring(0, colon).Trim()] = property.Substring(colon + 1).Trim().Trim('"');
                    }
                }
                entries.Add(new KeyValuePair<string, Dictionary<string, string>>(entry.Substring(0, open).Trim(), properties));
            }
            return entries;
        }

        /// <summary>Parses "Microsoft Sans Serif, 8.25pt, style=Bold"; an unknown family falls back to the control's.</summary>
        private Font ParseFont(string text)
        {
            string[] parts = text.Split(new char[] { ',' }, 3);
            float size = Font.Size;
            FontStyle style = FontStyle.Regular;
            if (parts.Length > 1)
            {
                size = float.Parse(parts[1].Trim().Replace("pt", ""), CultureInfo.InvariantCulture);
            }
            if (parts.Length > 2 && parts[2].Trim().StartsWith("style=", StringComparison.Ordinal))
            {
                style = (FontStyle)Enum.Parse(typeof(FontStyle), parts[2].Trim().Substring(6));
            }
            try
            {
                return new Font(new FontFamily(parts[0].Trim()), size, style);
            }
            catch (ArgumentException)
            {
                return new Font(Font.FontFamily, size, style);
            }
        }
    }

    public class Column
    {
        internal Column(int index)
        {
            Index = index;
            Name = "";
            Width = 85;
            Align = TextFormatFlags.Left;
        }

        public int Index { get; }

        public string Name { get; internal set; }

        public int Width { get; internal set; }

        internal TextFormatFlags Align { get; set; }
    }

    public class ColumnCollection
    {
        internal readonly List<Column> Items = new List<Column>();

        public int Count
        {
            get { return Items.Count; }
        }

        public Column this[int index]
        {
            get { return Items[index]; }
        }

        public Column this[string name]
        {
            get
            {
                Column column = Items.Find(delegate(Column c) { return c.Name == name; });
                if (column == null)
                {
                    throw new ArgumentException("The grid has no column named '" + name + "'.", "name");
                }
                return column;
            }
        }
    }

    /// <summary>A style from StyleInfo; a null font or an empty colour means "as the Normal style".</summary>
    public class CellStyle
    {
        public Font Font { get; internal set; }

        public Color BackColor { get; internal set; }

        public Color ForeColor { get; internal set; }
    }

    public class CellStyleCollection
    {
        internal readonly Dictionary<string, CellStyle> Items = new Dictionary<string, CellStyle>();

        /// <summary>The style of that name from StyleInfo, or null.</summary>
        public CellStyle this[string name]
        {
            get
            {
                CellStyle style;
                return Items.TryGetValue(name, out style) ? style : null;
            }
        }
    }

    /// <summary>How the tree is drawn; it is read at each paint.</summary>
    public class GridTree
    {
        internal GridTree()
        {
            Column = -1;
            Indent = 16;
            Style = TreeStyleFlags.Symbols;
        }

        /// <summary>The column that shows the tree (indentation and symbols); -1 for none.</summary>
        public int Column { get; set; }

        public int Indent { get; set; }

        public Image NodeImageCollapsed { get; set; }

        public Image NodeImageExpanded { get; set; }

        public TreeStyleFlags Style { get; set; }
    }

    public class Node
    {
        private readonly Row m_Row;
        private bool m_Expanded = true;

        internal Node(Row row)
        {
            m_Row = row;
        }

        public int Level { get; set; }

        /// <summary>Setting it shows or hides the rows below that are there now (see C1FlexGrid).</summary>
        public bool Expanded
        {
            get { return m_Expanded; }
            set { m_Expanded = value; m_Row.Grid.ApplyExpanded(m_Row); }
        }
    }

    public class Row
    {
        private readonly Dictionary<int, object> m_Data = new Dictionary<int, object>();

        internal Row(C1FlexGrid grid)
        {
            Grid = grid;
            Node = new Node(this);
            Images = new Dictionary<int, Image>();
            Visible = true;
        }

        internal C1FlexGrid Grid { get; }

        internal Dictionary<int, Image> Images { get; }

        /// <summary>False while a collapsed node above hides the row.</summary>
        internal bool Visible { get; set; }

        public Node Node { get; }

        public bool IsNode { get; set; }

        /// <summary>The row's style (null: Normal); its font and colours override Normal.</summary>
        public CellStyle Style { get; set; }

        public object this[string colName]
        {
            get { return Data(Grid.Cols[colName].Index); }
            set
            {
                m_Data[Grid.Cols[colName].Index] = value;
                Grid.Invalidate();
            }
        }

        internal object Data(int col)
        {
            object value;
            return m_Data.TryGetValue(col, out value) ? value : null;
        }
    }

    public class RowCollection
    {
        internal readonly List<Row> Items = new List<Row>();
        private readonly C1FlexGrid m_Grid;
        private int m_DefaultSize = 17;

        internal RowCollection(C1FlexGrid grid)
        {
            m_Grid = grid;
            Items.Add(new Row(grid));
        }

        /// <summary>Number of rows including the fixed header row 0; setting it adds or removes rows at the end.</summary>
        public int Count
        {
            get { return Items.Count; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                while (Items.Count < value)
                {
                    Items.Add(new Row(m_Grid));
                }
                Items.RemoveRange(value, Items.Count - value);
                m_Grid.OnGridChanged();
            }
        }

        /// <summary>Height of every row in pixels.</summary>
        public int DefaultSize
        {
            get { return m_DefaultSize; }
            set { m_DefaultSize = value; m_Grid.OnGridChanged(); }
        }

        public Row this[int index]
        {
            get { return Items[index]; }
        }

        public Row Add()
        {
            Row row = new Row(m_Grid);
            Items.Add(row);
            m_Grid.OnGridChanged();
            return row;
        }

        public void RemoveRange(int index, int count)
        {
            Items.RemoveRange(index, count);
            m_Grid.OnGridChanged();
        }
    }
}
