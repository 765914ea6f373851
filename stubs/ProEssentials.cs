// Stand-in for the Gigasoft ProEssentials chart control, which no registry here serves. It is not
// the renderer: it holds the properties the charts set, scrolls data appended through Api.PEvset,
// and paints the main title and each subset's Y values as a line between ManualMinY and ManualMaxY.
namespace Gigasoft.ProEssentials
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials.Enums;

    /// <summary>
    /// Graph control: one line a subset over the points 1 to Points.
    /// </summary>
    public class Pego : Control
    {
        private const int PlotMarginLeft = 40;
        private const int PlotMarginTop = 30;
        private const int PlotMarginRight = 10;
        private const int PlotMarginBottom = 20;

        public Pego()
        {
            PeFunction = new PeFunction(this);
            PeSpecial = new PeSpecial(this);
            DoubleBuffered = true;
        }

        public PeData PeData { get; } = new PeData();
        public PeString PeString { get; } = new PeString();
        public PeGrid PeGrid { get; } = new PeGrid();
        public PeColor PeColor { get; } = new PeColor();
        public PeLegend PeLegend { get; } = new PeLegend();
        public PeFont PeFont { get; } = new PeFont();
        public PePlot PePlot { get; } = new PePlot();
        public PeUserInterface PeUserInterface { get; } = new PeUserInterface();
        public PeConfigure PeConfigure { get; } = new PeConfigure();
        public PeAnnotation PeAnnotation { get; } = new PeAnnotation();
        public PeFunction PeFunction { get; private set; }
        public PeSpecial PeSpecial { get; private set; }

        /// <summary>
        /// The area the subsets are drawn in; the pixel conversion uses the same area.
        /// </summary>
        internal Rectangle PlotRectangle
        {
            get
            {
                return new Rectangle(PlotMarginLeft, PlotMarginTop,
                    Math.Max(1, Width - PlotMarginLeft - PlotMarginRight),
                    Math.Max(1, Height - PlotMarginTop - PlotMarginBottom));
            }
        }

        internal float GraphXToPixel(double fX)
        {
            Rectangle rc = PlotRectangle;
            return (float)(rc.Left + (fX - 1) * rc.Width / Math.Max(1, PeData.Points - 1));
        }

        internal float GraphYToPixel(double fY)
        {
            Rectangle rc = PlotRectangle;
            return (float)(rc.Bottom - (fY - PeGrid.Configure.ManualMinY) * rc.Height / YRange);
        }

        internal double PixelToGraphX(int nX)
        {
            Rectangle rc = PlotRectangle;
            return 1 + (double)(nX - rc.Left) * Math.Max(1, PeData.Points - 1) / rc.Width;
        }

        internal double PixelToGraphY(int nY)
        {
            Rectangle rc = PlotRectangle;
            return PeGrid.Configure.ManualMinY + (double)(rc.Bottom - nY) * YRange / rc.Height;
        }

        /// <summary>
        /// In this stub the Y scale always comes from ManualMinY and ManualMaxY, with a range of 1
        /// when they are equal or reversed. ProEssentials scales Y from the data unless
        /// ManualScaleControlY asks for a manual scale, and this stub ignores that setting.
        /// </summary>
        private double YRange
        {
            get
            {
                double fRange = PeGrid.Configure.ManualMaxY - PeGrid.Configure.ManualMinY;
                return fRange > 0 ? fRange : 1;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            PeUserInterface.Cursor.LastMouseMove = e.Location;
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Paints only the main title, the plot frame and one line per subset. ProEssentials also
        /// draws axes, grid, legend, point labels and annotation tables, and it applies the color,
        /// font and style settings that this stub only stores.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (SolidBrush brText = new SolidBrush(ForeColor))
            {
                g.DrawString(PeString.MainTitle, Font, brText, PlotMarginLeft, 8);
            }
            g.DrawRectangle(SystemPens.ControlDark, PlotRectangle);
            if (PeData.Points < 2)
                return;

            PointF[] aptLine = new PointF[PeData.Points];
            for (int iSubset = 0; iSubset < PeData.Subsets; ++iSubset)
            {
                // Points are placed by index and PeData.X is never read, so a Pesgo here draws
                // like a Pego. The ProEssentials scatter graph places each point at its X value.
                for (int iPoint = 0; iPoint < PeData.Points; ++iPoint)
                    aptLine[iPoint] = new PointF(GraphXToPixel(iPoint + 1), GraphYToPixel(PeData.Y[iSubset, iPoint]));

                Color clrSubset = PeColor.SubsetColors[iSubset];
                using (Pen penSubset = new Pen(clrSubset.IsEmpty ? ForeColor : clrSubset, 2))
                {
                    g.DrawLines(penSubset, aptLine);
                }
            }
        }
    }

    /// <summary>
    /// Scatter graph; drawn the same way as Pego.
    /// </summary>
    public class Pesgo : Pego
    {
    }

    /// <summary>
    /// Raw property access to a chart by its handle.
    /// </summary>
    public class Api
    {
        private const int AppendYData = 3276;
        private const int AppendPointLabelData = 3277;

        /// <summary>
        /// 3276 appends nCount points to every subset from a float[] holding, point after point,
        /// one value a subset; 3277 appends nCount point labels from a string or string[]. Both
        /// drop the oldest points, so Points stays the same and the chart scrolls.
        /// </summary>
        public static void PEvset(IntPtr hObject, int nProperty, object value, int nCount)
        {
            Pego pego = (Pego)Control.FromHandle(hObject);
            if (AppendYData == nProperty)
            {
                float[] afValues = (float[])value;
                for (int iPoint = 0; iPoint < nCount; ++iPoint)
                {
                    for (int iSubset = 0; iSubset < pego.PeData.Subsets; ++iSubset)
                        pego.PeData.Y.Scroll(iSubset, pego.PeData.Points, afValues[iPoint * pego.PeData.Subsets + iSubset]);
                }
            }
            else if (AppendPointLabelData == nProperty)
            {
                string[] astrLabels = value as string[] ?? new string[] { (string)value };
                for (int iLabel = 0; iLabel < nCount; ++iLabel)
                    pego.PeString.PointLabels.Scroll(pego.PeData.Points, astrLabels[iLabel]);
            }
            pego.Invalidate();
        }
    }

    /// <summary>
    /// List that grows when an index past its end is written; reading past the end gives the
    /// default value.
    /// </summary>
    public class PeList<T>
    {
        private List<T> m_aItems = new List<T>();

        public T this[int iIndex]
        {
            get { return iIndex < m_aItems.Count ? m_aItems[iIndex] : default(T); }
            set
            {
                while (m_aItems.Count <= iIndex)
                    m_aItems.Add(default(T));
                m_aItems[iIndex] = value;
            }
        }

        public void Clear()
        {
            m_aItems.Clear();
        }

        /// <summary>
        /// Appends item as entry nLength - 1 and drops the first entry.
        /// </summary>
        internal void Scroll(int nLength, T item)
        {
            while (m_aItems.Count < nLength)
                m_aItems.Add(default(T));
            m_aItems.RemoveAt(0);
            m_aItems.Insert(nLength - 1, item);
        }
    }

    /// <summary>
    /// Two-dimensional table that grows when a cell past its end is written.
    /// </summary>
    public class PeArray2D<T>
    {
        private T[,] m_aValues = new T[0, 0];

        public T this[int iRow, int iColumn]
        {
            get
            {
                return iRow < m_aValues.GetLength(0) && iColumn < m_aValues.GetLength(1) ? m_aValues[iRow, iColumn] : default(T);
            }
            set
            {
                Resize(Math.Max(iRow + 1, m_aValues.GetLength(0)), Math.Max(iColumn + 1, m_aValues.GetLength(1)));
                m_aValues[iRow, iColumn] = value;
            }
        }

        internal void Resize(int nRows, int nColumns)
        {
            if (nRows == m_aValues.GetLength(0) && nColumns == m_aValues.GetLength(1))
                return;
            T[,] aNewValues = new T[nRows, nColumns];
            for (int iRow = 0; iRow < Math.Min(nRows, m_aValues.GetLength(0)); ++iRow)
                for (int iColumn = 0; iColumn < Math.Min(nColumns, m_aValues.GetLength(1)); ++iColumn)
                    aNewValues[iRow, iColumn] = m_aValues[iRow, iColumn];
            m_aValues = aNewValues;
        }

        /// <summary>
        /// Shifts row iRow one cell to the left and writes item into its last cell, nColumns - 1.
        /// </summary>
        internal void Scroll(int iRow, int nColumns, T item)
        {
            for (int iColumn = 0; iColumn < nColumns - 1; ++iColumn)
                this[iRow, iColumn] = this[iRow, iColumn + 1];
            this[iRow, nColumns - 1] = item;
        }
    }

    public class PeData
    {
        private int m_nSubsets;
        private int m_nPoints;

        public PeArray2D<double> X { get; } = new PeArray2D<double>();
        public PeArray2D<double> Y { get; } = new PeArray2D<double>();
        public DataPrecision Precision { get; set; }
        public bool DateTimeMode { get; set; }
        public bool UsingXDataii { get; set; }

        public int Subsets
        {
            get { return m_nSubsets; }
            set { m_nSubsets = value; Resize(); }
        }

        public int Points
        {
            get { return m_nPoints; }
            set { m_nPoints = value; Resize(); }
        }

        private void Resize()
        {
            X.Resize(m_nSubsets, m_nPoints);
            Y.Resize(m_nSubsets, m_nPoints);
        }
    }

    public class PeString
    {
        public string MainTitle { get; set; } = "";
        public string SubTitle { get; set; } = "";
        public string XAxisLabel { get; set; } = "";
        public string YAxisLabel { get; set; } = "";
        public PeList<string> PointLabels { get; } = new PeList<string>();
        public PeList<string> SubsetLabels { get; } = new PeList<string>();
        public PeList<string> MultiBottomTitles { get; } = new PeList<string>();
    }

    public class PeGrid
    {
        public PeGridConfigure Configure { get; } = new PeGridConfigure();
        public GridLineControl LineControl { get; set; }
        public PeGridOption Option { get; } = new PeGridOption();
        public PeGridZoom Zoom { get; } = new PeGridZoom();
    }

    public class PeGridConfigure
    {
        public double ManualMinY { get; set; }
        public double ManualMaxY { get; set; }
        public double ManualMinX { get; set; }
        public double ManualMaxX { get; set; }
        public ManualScaleControl ManualScaleControlY { get; set; }
        public ManualScaleControl ManualScaleControlX { get; set; }
        public string ManualMaxDataString { get; set; }
        public string ManualMaxPointLabel { get; set; }
    }

    public class PeGridOption
    {
        public bool YAxisLongTicks { get; set; }
    }

    public class PeGridZoom
    {
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
        public bool Mode { get; set; }
    }

    public class PeColor
    {
        public PeList<Color> SubsetColors { get; } = new PeList<Color>();
        public QuickStyle QuickStyle { get; set; }
        public bool BitmapGradientMode { get; set; }
        public Color XAxis { get; set; }
        public Color YAxis { get; set; }
    }

    public class PeLegend
    {
        public PeList<LineType> SubsetLineTypes { get; } = new PeList<LineType>();
        public PeList<PointType> SubsetPointTypes { get; } = new PeList<PointType>();
        public LegendStyle Style { get; set; }
    }

    public class PeFont
    {
        public PeFontItem MainTitle { get; } = new PeFontItem();
        public PeFontItem SubTitle { get; } = new PeFontItem();
        public PeFontItem Label { get; } = new PeFontItem();
        public float SizeTitleCntl { get; set; }
        public float SizeMultiSubTitleCntl { get; set; }
        public float SizeMultiBottomTitleCntl { get; set; }
        public FontSize FontSize { get; set; }
        public bool Fixed { get; set; }
    }

    public class PeFontItem
    {
        public string Font { get; set; }
        public bool Bold { get; set; }
    }

    public class PePlot
    {
        public GraphPlottingMethod Method { get; set; }
        public PointSize PointSize { get; set; }
        public PePlotAllow Allow { get; } = new PePlotAllow();
    }

    public class PePlotAllow
    {
        public bool StackedData { get; set; }
        public bool Histogram { get; set; }
    }

    public class PeUserInterface
    {
        public PeScrollbar Scrollbar { get; } = new PeScrollbar();
        public PeUserInterfaceAllow Allow { get; } = new PeUserInterfaceAllow();
        public PeDialog Dialog { get; } = new PeDialog();
        public PeCursor Cursor { get; } = new PeCursor();
    }

    public class PeScrollbar
    {
        public int PointsToGraph { get; set; }
        public PointsToGraphInit PointsToGraphInit { get; set; }
        public int HorzScrollPos { get; set; }
    }

    public class PeUserInterfaceAllow
    {
        public bool ScaleData { get; set; }
        public bool FocalRect { get; set; }
        public bool Popup { get; set; }
        public bool Customization { get; set; }
        public AllowZooming Zooming { get; set; }
    }

    public class PeDialog
    {
        public bool PointsToGraph { get; set; }
    }

    public class PeCursor
    {
        /// <summary>
        /// The last mouse position over the control, in its client pixels.
        /// </summary>
        public Point LastMouseMove { get; set; }
        public bool PromptTracking { get; set; }
        public CursorPromptLocation PromptLocation { get; set; }
    }

    public class PeConfigure
    {
        public bool PrepareImages { get; set; }
        public bool CacheBmp { get; set; }
        public TextShadows TextShadows { get; set; }
    }

    public class PeAnnotation
    {
        public PeTable Table { get; } = new PeTable();
    }

    public class PeTable
    {
        public int Working { get; set; }
        public int Rows { get; set; }
        public int Columns { get; set; }
        public PeArray2D<LegendAnnotationType> Type { get; } = new PeArray2D<LegendAnnotationType>();
        public PeArray2D<Color> Color { get; } = new PeArray2D<Color>();
        public PeArray2D<string> Text { get; } = new PeArray2D<string>();
        public PeList<int> ColumnWidth { get; } = new PeList<int>();
        public bool Show { get; set; }
        public GraphTALocation Location { get; set; }
        public GraphTAAxisLocation AxisLocation { get; set; }
        public System.Drawing.Color BackColor { get; set; }
        public TABorder Border { get; set; }
    }

    public class PeFunction
    {
        private Pego m_pego;

        internal PeFunction(Pego pego)
        {
            m_pego = pego;
        }

        /// <summary>
        /// Empties the data.
        /// </summary>
        public void Reset()
        {
            m_pego.PeData.Subsets = 0;
            m_pego.PeData.Points = 0;
            m_pego.Invalidate();
        }

        /// <summary>
        /// Reinitialize and ReinitializeResetImage only repaint in this stub. In ProEssentials they
        /// rebuild the chart from its current properties before it is drawn again.
        /// </summary>
        public void Reinitialize()
        {
            m_pego.Invalidate();
        }

        public void ReinitializeResetImage()
        {
            m_pego.Invalidate();
        }

        /// <summary>
        /// Converts client pixels (nX, nY) to graph values (fX, fY), or the other way when
        /// bGraphToPixel is set; graph X is the 1-based point number.
        /// </summary>
        public void ConvPixelToGraph(ref int nX, ref int nY, ref double fX, ref double fY, bool bGraphToPixel)
        {
            if (bGraphToPixel)
            {
                nX = (int)Math.Round(m_pego.GraphXToPixel(fX));
                nY = (int)Math.Round(m_pego.GraphYToPixel(fY));
            }
            else
            {
                fX = m_pego.PixelToGraphX(nX);
                fY = m_pego.PixelToGraphY(nY);
            }
        }
    }

    public class PeSpecial
    {
        private Pego m_pego;

        internal PeSpecial(Pego pego)
        {
            m_pego = pego;
        }

        /// <summary>
        /// The handle Api.PEvset takes: the control's window handle.
        /// </summary>
        public IntPtr HObject
        {
            get { return m_pego.Handle; }
        }
    }
}
