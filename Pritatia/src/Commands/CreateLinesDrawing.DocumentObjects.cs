/*
 * Adds the geometry of a lines drawing to the active Rhino document: section and diagonal curves
 * with colours taken from the form's options, leader labels arranged in columns, and plain text.
 * AddSectionCurves and AddDiagonalCurves choose a colour and pass it to AddCurves, which names
 * each object with curveName and adds it to curveLayerIndex. TryGetHydrostatics runs the design
 * stability simulation to completion and returns its single hydrostatics result. Both the
 * OpenNURBS wrapper API and RhinoCommon are used, and values are converted between them where they
 * meet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.ProductModel;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Stability;

namespace Pritatia.Commands
{
	public partial class CreateLinesDrawing : MRhinoCommand
	{
		private readonly On2dPoint[] firstPoints = new On2dPoint[3];
		private readonly On2dPoint[] secondPoints = new On2dPoint[3];
		/// <summary>
		/// Starts at 1 for a full-size drawing.
		/// </summary>
		private double scale = 1d;
		/// <summary>
		/// Leaders are collected here for each curve family and later placed by
		/// AddLeadersInColumns.
		/// </summary>
		private List<Leader> oppositeStationLeaders = new List<Leader>();
		private List<Leader> alignedStationLeaders = new List<Leader>();
		private List<Leader> buttockLeaders = new List<Leader>();
		private List<Leader> waterlineLeaders = new List<Leader>();
		private List<Leader> diagonalLeaders = new List<Leader>();
		/// <summary>
		/// Becomes the name of every curve object that AddCurves adds, so it must be set before
		/// curves are added.
		/// </summary>
		private string curveName = "error";

		/// <summary>
		/// Fills full columns from the right and leaves any remainder in the leftmost column,
		/// working backwards from the last leader. Example: height 30 and textHeight 2 give rows =
		/// 10, and 23 leaders give columnsExact 2.3 and 3 columns. The start row is 10 - round(3) =
		/// 7, so the first column holds 3 leaders and the next two hold 10 each. An empty list
		/// gives 0 columns and adds nothing.
		/// </summary>
		private void AddLeadersInColumns(List<Leader> leaders, double x, double y, double height, int dimStyleIndex)
		{
			double textHeight = commandContext.m_doc.m_dimstyle_table[dimStyleIndex].m_textheight;
			int rows = (int)System.Math.Round(System.Math.Abs(height) / (textHeight * 1.5));
			if (rows == 0)
			{
				// Keeps the division below from failing when the height is small compared with the
				// text.
				rows = 2;
			}
			double columnsExact = (double)leaders.Count / rows;
			int columns = (columnsExact % 1.0 != 0.0) ? (int)columnsExact + 1 : (int)columnsExact;
			int index = leaders.Count - 1;
			Point2d point2d = new Point2d(x - (columns - 1) * 10 * textHeight, y);
			int row = rows - (int)System.Math.Round(columnsExact % 1.0 * rows);
			if (row == rows)
			{
				row = 0;
			}
			for (int column = 0; column < columns; column++)
			{
				for (; row < rows; row++)
				{
					if (leaders[index].Points2D != null)
					{
						// Adds the label position and a point one text height to its right, which
						// form the leader's tail.
						List<Point2d> list = new List<Point2d>(leaders[index].Points2D);
						list.Add(point2d);
						list.Add(new Point2d(point2d.X + textHeight, point2d.Y));
						leaders[index].Points2D = list.ToArray();
					}
					ObjectAttributes objectAttributes = RhinoDoc.ActiveDoc.CreateDefaultAttributes();
					objectAttributes.LayerIndex = sectionLabelsLayerIndex;
					RhinoDoc.ActiveDoc.Objects.AddLeader(leaders[index], objectAttributes);
					// Leaves equal gaps of height/(rows+1) between rows.
					point2d.Y -= height / (rows + 1.0);
					index--;
					if (index < 0)
					{
						return;
					}
				}
				row = 0;
				point2d.Y = y;
				point2d.X += textHeight * 10.0;
				if (index < 0)
				{
					return;
				}
			}
		}

		private void AddSectionCurves(MRhinoObject rhinoObject, OnCurveArray curves, OnCurveArray otherCurves, int curveType)
		{
			// curveType 0, 1 and 2 match the waterline, buttock and station flags, so only the
			// family being drawn is treated as primary.
			bool isPrimary = (isStation && curveType == 2) || (isButtock && curveType == 1) || (isWaterline && curveType == 0);
			if (isPrimary)
			{
				Color color = Color.Black;
				if (linesDrawingForm.CustomColorChecked)
				{
					OnColor drawColor = rhinoObject.Attributes().DrawColor();
					AddCurves(curves, otherCurves, drawColor, curveLayerIndex);
					return;
				}
				if (isStation)
				{
					color = linesDrawingForm.StationColor;
				}
				if (isButtock)
				{
					color = linesDrawingForm.ButtockColor;
				}
				// If more than one flag is set, the later assignment wins.
				if (isWaterline)
				{
					color = linesDrawingForm.WaterLineColor;
				}
				AddCurves(curves, otherCurves, new OnColor(ref color), curveLayerIndex);
			}
			else
			{
				// Curves outside the drawn family are drawn in a muted background colour.
				Color color = linesDrawingForm.CustomColorChecked ? Color.Gray : linesDrawingForm.BackgroundCurveColor;
				AddCurves(curves, otherCurves, new OnColor(ref color), curveLayerIndex);
			}
		}

		private void AddDiagonalCurves(MRhinoObject rhinoObject, OnCurveArray curves, OnCurveArray otherCurves, int curveType)
		{
			if (!isDiagonal)
			{
				return;
			}
			OnColor onColor = new OnColor();
			// Type 2 curves get the background colour and type 0 curves the diagonal colour. Type
			// 1 returns below without adding anything, and any other type is added with a default
			// OnColor.
			if (curveType == 2)
			{
				Color color = linesDrawingForm.CustomColorChecked ? Color.Gray : linesDrawingForm.BackgroundCurveColor;
				onColor = new OnColor(ref color);
			}
			else if (curveType == 0)
			{
				if (linesDrawingForm.CustomColorChecked)
				{
					onColor = rhinoObject.Attributes().DrawColor();
				}
				else
				{
					Color color = linesDrawingForm.DiagonalColor;
					onColor = new OnColor(ref color);
				}
			}
			if (curveType == 1)
			{
				return;
			}
			AddCurves(curves, otherCurves, onColor, curveLayerIndex);
		}

		private bool AddCurves(OnCurveArray curves, OnCurveArray otherCurves, OnColor color, int layerIndex)
		{
			OnCurve joinedCurve = null;
			// When the two arrays can be merged, they are added as a single object instead of
			// separate pieces.
			if (MergeCurves(otherCurves, curves, ref joinedCurve))
			{
				MRhinoObjectAttributes joinedAttributes = new MRhinoObjectAttributes(new MRhinoCurveObject().Attributes());
				joinedAttributes.m_layer_index = layerIndex;
				joinedAttributes.m_name = curveName;
				joinedAttributes.m_color = color;
				joinedAttributes.SetColorSource(IOn.object_color_source.color_from_object);
				return RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().AddCurveObject(joinedCurve, joinedAttributes) != null;
			}
			// Stays true only if every individual add succeeds. The curves array is added first,
			// then otherCurves.
			bool result = true;
			for (int i = 0; i < curves.Count(); i++)
			{
				MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(new MRhinoCurveObject().Attributes());
				attributes.m_layer_index = layerIndex;
				attributes.m_name = curveName;
				attributes.m_color = color;
				attributes.SetColorSource(IOn.object_color_source.color_from_object);
				result &= (RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().AddCurveObject(curves[i], attributes) != null);
			}
			for (int i = 0; i < otherCurves.Count(); i++)
			{
				MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(new MRhinoCurveObject().Attributes());
				attributes.m_layer_index = layerIndex;
				attributes.m_name = curveName;
				attributes.m_color = color;
				attributes.SetColorSource(IOn.object_color_source.color_from_object);
				result &= (RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().AddCurveObject(otherCurves[i], attributes) != null);
			}
			return result;
		}

		/// <summary>
		/// Returns the first simulation marked as design, or null if none is marked.
		/// </summary>
		private IStabilitySimulation FindDesignSimulation()
		{
			IStabilitySimulation designSimulation = null;
			foreach (IStabilitySimulation item in plugInData.StabilityStudy.Simulations)
			{
				if (item.IsDesign)
				{
					designSimulation = item;
					break;
				}
			}
			return designSimulation;
		}

		private bool TryGetHydrostatics(out IHydrostatics hydrostatics)
		{
			hydrostatics = null;
			// The wait cursor is cleared on every exit, including the early null return and the
			// finally block.
			Application.UseWaitCursor = true;
			IStabilitySimulation simulation = FindDesignSimulation();
			if (simulation == null)
			{
				Application.UseWaitCursor = false;
				return false;
			}
			try
			{
				plugInData.UpdateStabilityConcept(simulation.IsDesign);
				simulation.PlaySynchronously();
				// Pumps messages until the simulation reports that it is no longer busy.
				while (simulation.IsBusy)
				{
					Application.DoEvents();
				}
				Application.DoEvents();
			}
			catch
			{
				// Any exception during the update or the run is reported as false, with no
				// hydrostatics.
				return false;
			}
			finally
			{
				Application.UseWaitCursor = false;
			}
			if (!simulation.Succeeded)
			{
				return false;
			}
			// Only exactly one result set holding exactly one hydrostatics entry counts as
			// success.
			if (simulation.Results.Count != 1)
			{
				return false;
			}
			if (simulation.Results[0].Results.Count != 1)
			{
				return false;
			}
			hydrostatics = simulation.Results[0].Results[0];
			return true;
		}

		private static void AddText(double textHeight, string text, OnPlane plane, On3dmObjectAttributes objectAttributes)
		{
			TextEntity textEntity = new TextEntity();
			textEntity.TextHeight = textHeight;
			IOn3dPoint origin = plane.GetOrigin();
			IOn3dVector on3dVector = plane.Normal();
			// Only the origin and normal carry over to the new plane, so the text's rotation
			// within the plane is set by the Plane constructor.
			textEntity.Plane = new Plane(new Point3d(origin.x, origin.y, origin.z), new Vector3d(on3dVector.x, on3dVector.y, on3dVector.z));
			textEntity.Font = RhinoDoc.ActiveDoc.Fonts[RhinoDoc.ActiveDoc.Fonts.FindOrCreate("Times New Roman", false, false)];
			textEntity.PlainText = text;
			textEntity.Justification = TextJustification.Left | TextJustification.Bottom;
			ObjectAttributes attributes = RhinoDoc.ActiveDoc.CreateDefaultAttributes();
			// With null attributes, the text keeps the document's default layer and name.
			if (objectAttributes != null)
			{
				attributes.LayerIndex = objectAttributes.m_layer_index;
				attributes.Name = objectAttributes.m_name;
			}
			RhinoDoc.ActiveDoc.Objects.AddText(textEntity, attributes);
		}
	}
}
