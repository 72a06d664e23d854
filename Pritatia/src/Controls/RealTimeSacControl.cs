/*
 * A user control that plots sectional area curves on a ZedGraph pane. SetObject rebuilds the
 * current-area curve from the station data and a reference curve from a location-to-area map,
 * tagging each curve with an int. ShowCenters, ExportValues and the context menu find curves by
 * those tags: 1 is current, 2 is reference, 3 is LCB and 4 is LCF. The m_bShowCenters flag is
 * shared by the menu toggle and SetObject, so the marker choice survives each rebuild.
 * ExportValues writes whatever points are plotted at that moment, so it reflects the most recent
 * SetObject call.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using ZedGraph;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using Pritatia.Utilities;
using Pritatia.Stability;
using RMA.OpenNURBS;

namespace Pritatia.Controls
{

	public class RealTimeSacControl
        : UserControl
    {

        // Hydrostatics source for curve of forms, etc.
        private IHydrostatics	m_hydrostatics = null;
        private System.ComponentModel.IContainer components;
        private ZedGraph.ZedGraphControl zedGraphControl1;
        /// <summary>
        /// Arms a single Refresh on the next background paint. It is public so outside code can set
        /// it to true again to request another refresh.
        /// </summary>
        public bool	visibleStatus	    = true;

        /// <summary>
        /// Persists across SetObject calls, which re-add the LCB and LCF markers after clearing the
        /// pane whenever this is true.
        /// </summary>
        private bool	m_bShowCenters  = true;

        public RealTimeSacControl() :
            base()
        {
            this.InitializeComponent();

            // These repeat the field initializers. The control starts with no source and with the
            // center markers enabled.
            m_hydrostatics  = null;
            m_bShowCenters  = true;
        }

        // Implemented to avoid flashing form draw during refresh.
        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            base.OnPaintBackground(pe);

            // The flag is cleared before Refresh, so the refresh's own background paint does not
            // start another one. Only the first paint after arming triggers it.
            if (visibleStatus)
            {
                visibleStatus = false;
                this.Refresh();
            }
        }

        // Set IHydrostatics source object and optionally initialize the GUI given the
        // new hydrostatics instance.
        public void SetObject(IHydrostatics hydrostatics, IDictionary<double, double> targetSac, bool initialize)
        {
            // The source is stored before the null check. A call with both arguments null
            // therefore drops the old source but leaves the existing curves on screen.
            m_hydrostatics = hydrostatics;

            if (hydrostatics == null && targetSac == null)
            {
                return;
            }

            GraphPane pane = zedGraphControl1.GraphPane;

            // Title, legend and auto-scaling are set only on initialize. Later calls keep these
            // settings while refreshing the axis direction, the unit labels and the curves.
            if (initialize)
            {
                pane.Title.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture,
                                                "Sectional Area Curve - {0}",
                                                OrcaManager.GetInstance().GetModelName());

                pane.Legend.Position    = LegendPos.InsideTopLeft;
                pane.Legend.IsVisible   = true;

                pane.XAxis.Scale.MinAuto = true;
                pane.XAxis.Scale.MaxAuto = true;
            }

            // The > binds tighter than ==, so the axis is reversed when IsPositiveForward()
            // disagrees with whether the forward direction's longitudinal component is positive.
            // For example, IsPositiveForward() true with a component of -2 gives Sign -1, so the
            // comparison is false and the axis is reversed.
            pane.XAxis.Scale.IsReverse = !(OrcaManager.GetInstance().IsPositiveForward() ==
                System.Math.Sign(OrcaManager.GetInstance().GetLongitudinalComponent(OrcaManager.GetInstance().GetForwardDirection())) > 0);

            pane.XAxis.Title.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture,
                                                  "Longitudinal Location ({0})",
                                                  OrcaManager.GetInstance().GetUnitManager().GetUnitLabel(BaseDimension.LENGTH));

            pane.YAxis.Title.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture,
                                                  "Sectional Area ({0})",
                                                  OrcaManager.GetInstance().GetUnitManager().GetUnitLabel(DerivedDimension.AREA));

            // Every curve is removed, including any LCB and LCF markers. That is why the markers
            // are re-added below when m_bShowCenters is set.
            pane.CurveList.Clear();

            // The current curve and the center markers are drawn only when there is at least one
            // station. Station values are plotted without any unit conversion.
            if (hydrostatics != null && hydrostatics.StationData.Count > 0)
            {
                PointPairList listCurrent = new PointPairList();

                foreach (var station in hydrostatics.StationData)
                {
                    double dLocation    = station.Location;
                    double dArea        = station.ImmersedArea;

                    // The third argument becomes the point's tag text, holding both values at
                    // three decimals. A location of 12.5 with an area of 3.25 gives "12.500,
                    // 3.250".
                    listCurrent.Add(dLocation, dArea, dLocation.ToString("0.000") + ", " + dArea.ToString("0.000"));
                }

                LineItem curveSac = pane.AddCurve("Current Sectional Area",
                                                  listCurrent,
                                                  Color.Blue,
                                                  SymbolType.Circle);

                curveSac.Symbol.Fill    = new Fill(Color.Blue);
                // Halves the default symbol size so the dense station points stay readable.
                curveSac.Symbol.Size    *= 0.5f;
                // Tag 1 is how ExportValues finds this curve, so the value must stay in step with
                // that lookup.
                curveSac.Tag            = 1;

                if (m_bShowCenters)
                {
                    // Re-adds the markers that Clear removed, placing them after the current curve
                    // in the list.
                    this.ShowCenters(m_bShowCenters);
                }
            }

            if (targetSac != null && targetSac.Count > 0)
            {
                // Converting 1.0 gives a scale factor, which treats unit conversion as a pure
                // multiplication. If the length factor were 3.28, a key of 10 would plot at 32.8.
                double dX   = OrcaManager.GetInstance().GetUnitManager().ConvertToDisplay(BaseDimension.LENGTH, 1.0);
                double dY   = OrcaManager.GetInstance().GetUnitManager().ConvertToDisplay(DerivedDimension.AREA, 1.0);

                // Each reference point is added in its converted display units, so the export
                // reads these scaled values.
                PointPairList list = new PointPairList();

                foreach (KeyValuePair<double, double> pair in targetSac)
                {
                    double dLocation    = pair.Key * dX;
                    double dArea        = pair.Value * dY;

                    list.Add(dLocation, dArea, dLocation.ToString("0.000") + ", " + dArea.ToString("0.000"));
                }

                CurveItem curveTarget = pane.AddCurve("Reference Sectional Area",
                                                      list,
                                                      Color.Red,
                                                      SymbolType.Circle);

                // Tag 2 lets ExportValues find this curve.
                curveTarget.Tag = 2;
            }

            // AxisChange recomputes the axis ranges only on initialize. Later updates keep the
            // previous ranges, so new data can fall outside the visible range.
            if (initialize)
            {
                pane.XAxis.Scale.IsPreventLabelOverlap = false;
                pane.YAxis.Scale.IsPreventLabelOverlap = false;

                zedGraphControl1.AxisChange();
            }

            // Both paths end here, so every SetObject call that passes the null check repaints the
            // graph.
            zedGraphControl1.Refresh();
        }

    	/// <summary>
    	/// Appends four items to ZedGraph's default context menu. The grid items show their checked
    	/// state from the X axis only.
    	/// </summary>
    	private void zedGraphControl1_ContextMenuBuilder(ZedGraphControl control, 
    	                                                   ContextMenuStrip menuStrip, 
    	                                                   Point mousePoint, 
    	                                                   ZedGraphControl.ContextMenuObjectState objState)
        {
            ToolStripMenuItem item = new ToolStripMenuItem("Show Major Gridlines", null, 
                new EventHandler(this.ToggleMajorGridLines), "_tstripShowMajor");

            item.Checked	= control.GraphPane.XAxis.MajorGrid.IsVisible;

            menuStrip.Items.Add(item);
          
    		item = new ToolStripMenuItem("Show Minor Gridlines", null, 
                new EventHandler(this.ToggleMinorGridLines), "_tstripShowMinor");
                         
            item.Checked = control.GraphPane.XAxis.MinorGrid.IsVisible;

            menuStrip.Items.Add(item);

            item = new ToolStripMenuItem("Export Values ...", null, 
                  new EventHandler(this.ExportValues), "_tstripExport");
          
            menuStrip.Items.Add(item);

    	    item = new ToolStripMenuItem("Show Centers", null, 
                                           new EventHandler(this.ToggleShowCenters), 
                                           "_tstripShowCenters");
    	            
    	    // Reflects the shared flag, so the check mark matches what SetObject will do on its
    	    // next rebuild.
    	    item.Checked	= m_bShowCenters;
    	    
            menuStrip.Items.Add(item);
     				
        }
        
    	// Show/hide center curves
    	protected void ToggleShowCenters(object sender, EventArgs e)
    	{
    	    // The flag flips even when no markers can be drawn, so they will appear on a later
    	    // SetObject call once a source exists.
    	    m_bShowCenters	= !m_bShowCenters;
    	    
    	    this.ShowCenters(m_bShowCenters);
    	}
    	
    	// Add the LCB and LCF markers, or remove them when hiding
    	protected void ShowCenters(bool bShow)
    	{
    		CurveItem curveLCB	= null;
    		CurveItem curveLCF	= null;
    		
    		// For hiding, the first curve tagged 3 and the first tagged 4 are collected during the
    		// loop and removed afterwards. The list is not changed while it is being enumerated.
    		if (!bShow)
    		{
    			foreach(CurveItem item in zedGraphControl1.GraphPane.CurveList) 
    			{
    				// The cast unboxes Tag, so every tagged curve on this pane must carry a boxed
    				// int.
    				if (null == curveLCB && null != item.Tag && 3 == (int)item.Tag)
    				{
    					curveLCB	= item;
    				}
    				else if (null == curveLCF && null != item.Tag && 4 == (int)item.Tag)
    				{
    					curveLCF	= item;
    				}
    			}
    			
    			if (null != curveLCB)
    			{
    				zedGraphControl1.GraphPane.CurveList.Remove(curveLCB);
    			}
    			
    			if (null != curveLCF)
    			{
    				zedGraphControl1.GraphPane.CurveList.Remove(curveLCF);
    			}

                // Refresh
                zedGraphControl1.Refresh();

    			return;
    		}
    		
            // With no source there is nothing to place. The flag keeps its value, so SetObject can
            // draw the markers later.
            if (null == m_hydrostatics)
            {
                return;
            }

            PointPairList listLCB = new PointPairList();
            PointPairList listLCF = new PointPairList();

            // Both markers are drawn at half of m_hydrostatics.Ax, so they sit mid-height on the
            // curve. For an Ax of 40 they appear at y = 20.
            double dA               = m_hydrostatics.Ax * 0.5;

            // Each marker is a one-point curve, and its tag text shows the position to three
            // decimals.
            listLCB.Add(m_hydrostatics.LCB, dA, "LCB = " + m_hydrostatics.LCB.ToString("0.000"));
            listLCF.Add(m_hydrostatics.LCF, dA, "LCF = " + m_hydrostatics.LCF.ToString("0.000"));
            
            // Markers are added without first removing any existing ones. Showing them twice
            // without a hide in between would stack duplicate curves.
            curveLCB    = zedGraphControl1.GraphPane.AddCurve("LCB", 
                                            listLCB, 
                                            Color.Blue, 
                                            SymbolType.Star);
                                            
            // Tags 3 and 4 are what the hide branch searches for.
            curveLCB.Tag    = 3;            
    
            curveLCF = zedGraphControl1.GraphPane.AddCurve("LCF", 
                                            listLCF, 
                                            Color.Blue, SymbolType.Diamond);
                                            
            curveLCF.Tag    = 4;

            // Refresh
            zedGraphControl1.Refresh();
    	}
        
        // Export current sac curve data to a text file with csv extension
        protected void ExportValues(object sender, EventArgs e)
        {
            // Any failure in the dialog, the file creation or the writing is caught below and
            // shown in a message box, so nothing propagates to the menu.
            try
            {
                SaveFileDialog  dlgSaveFile = new SaveFileDialog();

			    dlgSaveFile.DefaultExt                  = "csv";
			    dlgSaveFile.FileName                    = "SectionAreaCurve";
			    dlgSaveFile.Filter                      = "CSV files|*.csv|All files|*.*";
			    dlgSaveFile.SupportMultiDottedExtensions = true;
			    dlgSaveFile.Title                       = "Specify File to Export";
			    dlgSaveFile.OverwritePrompt             = true;

			    if (DialogResult.OK == dlgSaveFile.ShowDialog())
                {
				    // File.CreateText overwrites an existing file. The dialog has already asked
				    // the user for confirmation through OverwritePrompt.
				    using (StreamWriter	writeStream = File.CreateText(dlgSaveFile.FileName))
                    {
                        GraphPane       pane    = zedGraphControl1.GraphPane;

					    // Main curve
					    CurveItem		curveSac	= null;
					
					    // Reference curve
					    CurveItem		curveTarget	= null;
                    
					    // number of points on each curve
					    int				iCurrentCount;
					    int				iTargetCount;
					
					    // number of locations to output
					    int				iMax;
                    
					    int				i;

                        // Invariant culture so that values use '.' as the decimal separator
	                    CultureInfo	    cultureInvariant	= CultureInfo.InvariantCulture;

	                    // Takes the first curve tagged 1 and the first tagged 2. Either one may be
	                    // missing, and its count then stays 0.
	                    foreach(CurveItem item in pane.CurveList) 
	                    {
	                    	if (null == curveSac && null != item.Tag && 1 == (int)item.Tag)
	                    	{
	                    		curveSac	= item;
	                    	}
	                    	else if (null == curveTarget && null != item.Tag && 2 == (int)item.Tag)
	                    	{
	                    		curveTarget	= item;
	                    	}
	                    }

	                    writeStream.WriteLine(string.Format(cultureInvariant, 
	                                                        "Sectional Area Curve Data"));

                        writeStream.WriteLine(string.Format(cultureInvariant, 
                                                            "Current Data,,Reference Data"));
                                                        
                        // The third header row names the units. Format item {0} is reused so both
                        // location columns share the length label.
                        writeStream.WriteLine(string.Format(cultureInvariant, 
                                                            "Location ({0}),Immersed Area ({1}),Location({0}),Immersed Area ({1})",
                                           OrcaManager.GetInstance().GetUnitManager().GetUnitLabel(BaseDimension.LENGTH), 
                                           OrcaManager.GetInstance().GetUnitManager().GetUnitLabel(DerivedDimension.AREA)));
	
					    iCurrentCount	= 0;
					
					    if (null != curveSac)
					    {
						    iCurrentCount	= curveSac.Points.Count;
					    }
					
					    iTargetCount	= 0;
					
					    if (null != curveTarget)
					    {
						    iTargetCount	= curveTarget.Points.Count;
					    }
					
					    // The row count follows the longer curve, so neither curve is truncated.
					    iMax	= System.Math.Max(iCurrentCount, iTargetCount);
					
					    for (i = 0; i < iMax; i++)
					    {
						    // Rows pair point i of each curve by index, not by location. With 3
						    // current and 5 reference points, rows 0 to 2 have four columns and
						    // rows 3 and 4 start with ",," to keep the reference values in columns
						    // three and four.
						    if (i < iCurrentCount && i < iTargetCount)
						    {
							    writeStream.WriteLine(string.Format(cultureInvariant, 
		                                            "{0},{1},{2},{3}",
		                                            curveSac.Points[i].X,
		                                            curveSac.Points[i].Y,
		                                            curveTarget.Points[i].X,
		                                            curveTarget.Points[i].Y));
						    }
						    else if (i < iCurrentCount)
						    {
							    // When only the current curve has a point at this index, the row
							    // has two columns and no trailing commas.
							    writeStream.WriteLine(string.Format(cultureInvariant, 
		                                            "{0},{1}",
		                                            curveSac.Points[i].X,
		                                            curveSac.Points[i].Y));
						    }
						    else if (i < iTargetCount)
						    {
							    writeStream.WriteLine(string.Format(cultureInvariant, 
		                                            ",,{0},{1}",
		                                            curveTarget.Points[i].X,
		                                            curveTarget.Points[i].Y));
						    }
					    }
						
					    writeStream.Flush();

                        writeStream.Close();
                    }
                }
            }	
            catch (Exception ex)
            {
                MessageBox.Show("Error encountered when exporting sectional area curve data.\n" +
                           ex.Message, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        // Handler for GUI control.
        protected void ToggleMinorGridLines(object sender, System.EventArgs e)
        {
            // Minor grid lines are dashed with 3 on and 3 off.
            this.zedGraphControl1.GraphPane.XAxis.MinorGrid.DashOn = 3.0f;
            this.zedGraphControl1.GraphPane.YAxis.MinorGrid.DashOn = 3.0f;

            this.zedGraphControl1.GraphPane.XAxis.MinorGrid.DashOff = 3.0f;
            this.zedGraphControl1.GraphPane.YAxis.MinorGrid.DashOff = 3.0f;

            // Visibility is read from the X axis and applied to both axes, so the two always end
            // up in the same state.
            bool bIsVisible = this.zedGraphControl1.GraphPane.XAxis.MinorGrid.IsVisible;
             
            this.zedGraphControl1.GraphPane.XAxis.MinorGrid.IsVisible = !bIsVisible;
            this.zedGraphControl1.GraphPane.YAxis.MinorGrid.IsVisible = !bIsVisible;

            this.zedGraphControl1.Refresh();
		}
		
        // Handler for GUI control.
        protected void ToggleMajorGridLines(object sender, System.EventArgs e)
        {
            // Setting DashOff to 0 leaves no gaps, so the major grid draws as solid lines.
            this.zedGraphControl1.GraphPane.XAxis.MajorGrid.DashOn = 10.0f;
            this.zedGraphControl1.GraphPane.YAxis.MajorGrid.DashOn = 10.0f;

            this.zedGraphControl1.GraphPane.XAxis.MajorGrid.DashOff = 0.0f;
            this.zedGraphControl1.GraphPane.YAxis.MajorGrid.DashOff = 0.0f;

            // As with the minor grid, the X axis state decides the new visibility for both axes.
            bool bIsVisible = this.zedGraphControl1.GraphPane.XAxis.MajorGrid.IsVisible;
             
            this.zedGraphControl1.GraphPane.XAxis.MajorGrid.IsVisible = !bIsVisible;
            this.zedGraphControl1.GraphPane.YAxis.MajorGrid.IsVisible = !bIsVisible;

            this.zedGraphControl1.Refresh();
		}

        // Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container only on explicit disposal. The base call runs in
            // both cases.
            if( disposing )
            {
                if (this.components != null) 
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	this.components = new System.ComponentModel.Container();
        	this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
        	this.SuspendLayout();
        	// 
        	// zedGraphControl1
        	// 
        	this.zedGraphControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        				| System.Windows.Forms.AnchorStyles.Left) 
        				| System.Windows.Forms.AnchorStyles.Right));
        	this.zedGraphControl1.Location = new System.Drawing.Point(4, 4);
        	this.zedGraphControl1.Margin = new System.Windows.Forms.Padding(4);
        	this.zedGraphControl1.Name = "zedGraphControl1";
        	this.zedGraphControl1.ScrollGrace = 0;
        	this.zedGraphControl1.ScrollMaxX = 0;
        	this.zedGraphControl1.ScrollMaxY = 0;
        	this.zedGraphControl1.ScrollMaxY2 = 0;
        	this.zedGraphControl1.ScrollMinX = 0;
        	this.zedGraphControl1.ScrollMinY = 0;
        	this.zedGraphControl1.ScrollMinY2 = 0;
        	this.zedGraphControl1.Size = new System.Drawing.Size(549, 268);
        	this.zedGraphControl1.TabIndex = 0;
        	this.zedGraphControl1.ContextMenuBuilder += new ZedGraph.ZedGraphControl.ContextMenuBuilderEventHandler(this.zedGraphControl1_ContextMenuBuilder);
        	// 
        	// RealTimeSacControl
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.Controls.Add(this.zedGraphControl1);
        	this.Name = "RealTimeSacControl";
        	this.Size = new System.Drawing.Size(557, 276);
        	this.ResumeLayout(false);
        }
        #endregion
    }

}
