using System;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;
using Gigasoft.ProEssentials;
using System.Drawing;
using System.Management;

namespace NetStress
{
    public class ChannelTimecourse
    {
		#region MEMBERS

		/// <summary>
		/// Static, so every ChannelTimecourse instance shares one peak; CreateSimpleGraph resets it
		/// to 0 and UpdateData only ever raises it.
		/// </summary>
		private static float m_fMaxValChannelTimecourse = 0.0f;
        private Gigasoft.ProEssentials.Pego m_pego;
        private System.Windows.Forms.Form m_ThisForm;

		/// <summary>
		/// Property ids passed to Api.PEvset: one appends an x-axis label, the other appends data
		/// values.
		/// </summary>
		private const int GraphNewLabels = 3277;
		private const int GraphNewData = 3276;

		#endregion

		#region METHODS

        public ChannelTimecourse(Gigasoft.ProEssentials.Pego pego, System.Windows.Forms.Form frm)
		{
			this.m_pego = pego;
			this.m_ThisForm = frm;
		}

		/// <summary>
		/// Appends one point per call and rescales the y-axis; returns false only when the control
		/// is already disposed.
		/// </summary>
		public bool UpdateData(Object grafObj, int iNextThroughputValue)
		{
			try
			{
				// cast type of incoming control instance
				Gigasoft.ProEssentials.Pego pego1 = (Gigasoft.ProEssentials.Pego)grafObj;

				// Checked before any use of PeSpecial or PeGrid, so a closed form's chart is never
				// touched.
				if (pego1.IsDisposed == true)
					return false;

				// stock data record
				int iNumberOfSubSets = 1;
				float [] fNewValues = new float[iNumberOfSubSets];

				for(int i=0; i<iNumberOfSubSets; i++)
				{
					fNewValues[i] = 0.0f;
				}

				// The single subset slot starts at 0, so it holds exactly the incoming value.
				fNewValues[0] += iNextThroughputValue;
	
				for(int i=0; i<iNumberOfSubSets ; i++)
				{
					if (fNewValues[i] > m_fMaxValChannelTimecourse)
						m_fMaxValChannelTimecourse = fNewValues[i];
				}


				// Below 5 the peak is forced to 180, giving an axis top of 270 instead of one
				// squashed near zero. Because later values must exceed 180 to replace it, readings
				// up to 180 keep the axis at 270.
				if (m_fMaxValChannelTimecourse < 5.0f )
				{
					m_fMaxValChannelTimecourse = 180.0f;
				}


				// stock string that PEGO will show as a hint
				string strXLabelDateTime = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute + ":" + System.DateTime.Now.Second;

				// Label goes in before the value, each with a count of 1, so the new point carries
				// this call's time. Time parts are not zero-padded, so 9:05:03 shows as 9:5:3.
				Api.PEvset(pego1.PeSpecial.HObject, GraphNewLabels, strXLabelDateTime, 1);
				Api.PEvset(pego1.PeSpecial.HObject, GraphNewData, fNewValues, 1);

				// set the max range of the graph = slightly fater the max value in the serie
				pego1.PeGrid.Configure.ManualMaxY = m_fMaxValChannelTimecourse*1.5f;

				pego1.Refresh();

			}

			catch (Exception)
			{

			}

			return true;
		}

        public void CreateSimpleGraph(Gigasoft.ProEssentials.Pego peg, TypeOfTimecourse eTypeOfTimecourse)
		{
			int iNumberOfSubSets = 1;

			// The shared peak is cleared so the new chart scales from its own data only.
			m_fMaxValChannelTimecourse = 0.0f;
		
			peg.PeFunction.Reset();

			peg.PeFunction.Reinitialize();

			peg.PeConfigure.PrepareImages = true;

			peg.PeConfigure.CacheBmp = true;

			// VERY IMPORTANT: Data is initialized to 0

			// Number of Curves to Graph
			peg.PeData.Subsets = iNumberOfSubSets;

			// Points per Curve
			peg.PeData.Points = 200;

			// Important: Sets the Maximum <Points to Graph> in Axes Data Scroll in the 
			// User Interface.  Must have peg.PeUserInterface.Scrollbar.Allow = true 
			peg.PeUserInterface.Scrollbar.PointsToGraph = 20;

			// Important: Causes <Points to Graph> to be auto-set to this value.  If using
			// this option, and 'peg.PeUserInterface.Scrollbar.PointsToGraph' is set in sample source,
			// then you could set 'peg.PeUserInterface.Scrollbar.PointsToGraph' after calling 'PeData_Subsets_Points'
			peg.PeUserInterface.Scrollbar.PointsToGraphInit = Gigasoft.ProEssentials.Enums.PointsToGraphInit.Last;

			// Graph using lines & points (dots)
			peg.PePlot.Method = Gigasoft.ProEssentials.Enums.GraphPlottingMethod.PointsPlusLine;
    
			peg.PeUserInterface.Allow.ScaleData = false;

			// Strings for Main Title, Sub Title, Y-axes Title
        if (eTypeOfTimecourse == TypeOfTimecourse.Server)
            peg.PeString.MainTitle = "Maximum Network Throughput (Server)";
        else
            peg.PeString.MainTitle = "Maximum Network Throughput (Client)";

			peg.PeString.SubTitle = "(KBytes Per Second)";
			peg.PeString.YAxisLabel = "KBytes Per Second";
			peg.PeString.XAxisLabel = "Real-Time (Hour:Min:Sec)";

			peg.PeString.MultiBottomTitles[0] = "  ";

			// The Y-axis range is set within ProEssentials and grows as new data is graphed.
			// You can control the range of axes using the 'peg.PeGrid.Configure' methods.
			peg.PeGrid.Configure.ManualMinY = 0.0f;

			// MinMax makes the chart use both ManualMinY (0) and ManualMaxY, and UpdateData sets
			// ManualMaxY on every call.
			peg.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;

			// Set unique colors for each Graph Subset
			peg.PeColor.SubsetColors[0] = Color.FromArgb(0, 148, 000);
			peg.PeColor.SubsetColors[1] = Color.FromArgb(148, 000, 000);
			peg.PeColor.SubsetColors[2] = Color.FromArgb(000, 000, 148);
			peg.PeColor.SubsetColors[3] = Color.FromArgb(148, 148, 000);
			peg.PeColor.SubsetColors[4] = Color.FromArgb(000, 148, 148);
			peg.PeColor.SubsetColors[5] = Color.FromArgb(000, 182, 000);
			peg.PeColor.SubsetColors[6] = Color.FromArgb(182, 0, 000);
			peg.PeColor.SubsetColors[7] = Color.FromArgb(000, 000, 182);
			peg.PeColor.SubsetColors[8] = Color.FromArgb(182, 182, 000);
			peg.PeColor.SubsetColors[9] = Color.FromArgb(000, 182, 182);
			peg.PeColor.SubsetColors[10] = Color.FromArgb(000, 198, 000);
			peg.PeColor.SubsetColors[11] = Color.FromArgb(198, 000, 000);
			peg.PeColor.SubsetColors[12] = Color.FromArgb(000, 000, 198);
			peg.PeColor.SubsetColors[13] = Color.FromArgb(198, 198, 000);
			peg.PeColor.SubsetColors[14] = Color.FromArgb(000, 198, 148);

			peg.PePlot.Allow.StackedData  = false;
			// Toggles what to do with user supplied data from Dialog box PointsToGraph
			peg.PeUserInterface.Dialog.PointsToGraph = false;

			// Allows the creation of Histograms.  Bars are created from data in the same
			// row only.   set True (recommended) / False
			peg.PePlot.Allow.Histogram = false;	

			peg.PeUserInterface.Allow.FocalRect = false;

			peg.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.None;

			peg.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.OneDecimal;

			peg.PePlot.PointSize = Gigasoft.ProEssentials.Enums.PointSize.Large;

			// variable that comes last in the X-axis
			peg.PeString.PointLabels[199]="";

			// Establish line type for EverySubSet.  If you want different LineTypes for
			// each subset, then loop peg.PeLegend.SubsetLineTypes individually.
			for(int iCurrentSubSet = 0; iCurrentSubSet < iNumberOfSubSets; iCurrentSubSet++)
				peg.PeLegend.SubsetLineTypes[iCurrentSubSet] = Gigasoft.ProEssentials.Enums.LineType.ThinSolid;

			//By Default Received Data Subsets are 0.0
			for(int ThisCurve=0; ThisCurve < iNumberOfSubSets; ThisCurve++)
			{
				// All 200 points start at 0, so the line is flat until real values scroll in.
				for(int ThisSet=0; ThisSet<peg.PeData.Points; ThisSet++)
                    peg.PeData.Y[ThisCurve, ThisSet] = 0.0f;
			}
		
			
			peg.PeColor.BitmapGradientMode = false;

			// SELECT QUICK STYLE
			peg.PeColor.QuickStyle = Gigasoft.ProEssentials.Enums.QuickStyle.DarkNoBorder;	

			peg.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.Both;	

			// SET Y-AXIS LONG TICKS
			peg.PeGrid.Option.YAxisLongTicks = true;	

			peg.PeUserInterface.Allow.Popup = false;

			peg.PeUserInterface.Allow.Customization = false;

			// SET FONT
			peg.PeFont.MainTitle.Font = "Arial";	 
			peg.PeFont.SubTitle.Font = "Arial";	
			peg.PeFont.SizeTitleCntl = 1.1f;	
			peg.PeFont.SizeMultiSubTitleCntl = 1.1f;    
			peg.PeFont.SizeMultiBottomTitleCntl = 1.1f;	
			peg.PeFont.FontSize = Gigasoft.ProEssentials.Enums.FontSize.Medium;		
			peg.PeFont.Fixed = true;

			peg.PeFont.MainTitle.Bold = false;
			peg.PeFont.SubTitle.Bold = false;
			peg.PeFont.Label.Bold = false;

			peg.PeColor.XAxis = Color.White;
			peg.PeColor.YAxis = Color.White;

			peg.PeConfigure.TextShadows = Gigasoft.ProEssentials.Enums.TextShadows.NoShadows;

			peg.Refresh();
		}
        #endregion
    }
}
