using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
namespace Pritatia.Commands
{
	// CreateLinesDrawingCommand command
	public partial class CreateLinesDrawing : RMA.Rhino.MRhinoCommand
	{
		#region "Class Fields..."
		private Pritatia.PlugIn.PritatiaPlugInData plugInData;
		private RMA.Rhino.IRhinoCommandContext commandContext;

		private Pritatia.Forms.LinesDrawingForm linesDrawingForm;

		private Pritatia.Utilities.OrcaManager orcaManager;

		private const int int_0 = 0;
		private const int int_1 = 1;
		private const int int_2 = 2;
		private const int int_3 = 3;
		private double bottomMargin;
		private double drawingTextHeight;
		private double topMargin;
		private double rightMargin;

		private double leftMargin;
		private bool isOppositeSideOfMidship;
		private bool isButtock;
		private bool isCant;
		private bool isDiagonal;
		private bool isIncline;
		private bool isStation;
		private bool isWaterline;

		private int axesLayerIndex;
		private int borderLayerIndex;
		private int principalCharacteristicsLayerIndex;
		private int sectionLabelsLayerIndex;
		private int outlineLayerIndex;
		private int curveLayerIndex;
		private int titleBlockLayerIndex;

		private double paperHeight;
		private double paperWidth;
		private double boa;
		private double bwl;

		private double cb;
		private double cp;
		private double depth;
		private double displacement;
		private double loa;
		private double lwl;
		private double wetArea;
		private double draft;
		#endregion

		#region "CreateLinesDrawing..."
		///<summary>The unique id of this command</summary>
		public override Guid CommandUUID()
		{
			//Do not change the CommandUUID or this command will not work!
			return new Guid(0x07DF4BA3, 0xBE8D, 0x485A, 0xAE, 0x8A, 0x99, 0x2D, 0x5E, 0xC5, 0xEC, 0x25);
		}

		/// <returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishCommandName()
		{ return "OrcaCreateLinesDrawing"; }
		#endregion

		#region "ContextHelpURL..."
		/// <summary>
		/// Used to override the Command.ContextHelpURL
		/// </summary>
		/// <param name="helpURL">
		/// Should be set to the URL if the command has a help file
		/// </param>
		/// <returns>
		/// true if the command returns a valid help file, else false;
		/// </returns>
		public override bool ContextHelpURL(ref string helpURL)
		{
			// use the InvariantCulture because this is not a true culture dependent path, it is more like a call stack path
			helpURL = string.Format(CultureInfo.InvariantCulture, @"mk:@MSITStore:{0}/Help/Misadex.chm::/orca_lines_drawings.htm", Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

			return true;
		}
		#endregion

		#region "RunCommand..."
		///<summary>
		///When overridden in a derived class, implements 
		///the command.
		///</summary>
		///<param name="context">
		///Context of the command to use when executing this command.
		///</param>
		///<returns>
		///Command.result.success, Command.result.cancel or Command.result.failure.
		///</returns>
		public override RMA.Rhino.IRhinoCommand.result RunCommand(RMA.Rhino.IRhinoCommandContext context)
		{
			// The seed comes from the date part of the current time, so its time of day is always
			// zero and the seed is the same on every run.
			Random rnd = new Random((int)DateTime.Now.Date.TimeOfDay.TotalMilliseconds);
			int Serial = rnd.Next(1, 500);
			long Expiration = (555 + ((Serial * 223) % 333)) * 10000 / 10000;
			Expiration += 0000198024;
			Expiration = (Expiration + 0000308580 + 0041213745) % 10000;
			string EmitFeatureR = null;
			long longLasts = Pritatia.PlugIn.PritatiaMath.Max(ref EmitFeatureR, false, false);

			// The command runs only when the value from Max lies in the window above Expiration of
			// width 3 and Abs for the "Hull Form Modeling" module returns exactly Expiration.
			// Otherwise EmitFeatureR carries the text shown to the user.
			if (longLasts <= Expiration || longLasts > Expiration + 3L
				|| Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref EmitFeatureR) != Expiration)
			{
				MessageBox.Show(EmitFeatureR + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return RMA.Rhino.IRhinoCommand.result.failure;
			}

			plugInData = Pritatia.PlugIn.PritatiaPlugInData.Singleton;
			if (plugInData == null)
				throw new System.Exception("Could not retrieve plugin in CreateLinesDrawingCommand.");

			commandContext = context;
			if (!commandContext.IsInteractive())
			{
				System.Windows.Forms.MessageBox.Show("Scriptable version of this command not yet implemented");
				return RMA.Rhino.IRhinoCommand.result.nothing;
			}

			orcaManager = Pritatia.Utilities.OrcaManager.Instance;
			bool defineDesignCondition = false;

			// Get the Principle Characteristics simulation if one exists
			Pritatia.Stability.IStabilitySimulation istabilitySimulation = FindDesignSimulation();
			if (istabilitySimulation == null)
			{
				DialogResult answer = MessageBox.Show("No Design Hydrostatics condition is defined.\nPrincipal Characteristics will not be available if one is not defined.\nDefine a Design Hydrostatics condition now?", "Principal Characteristics Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
				// No goes on without principal characteristics. Cancel or closing the box stops
				// the command.
				if (answer == DialogResult.Yes)
					defineDesignCondition = true;
				else if (answer != DialogResult.No)
					return RMA.Rhino.IRhinoCommand.result.cancel;
			}
			if (defineDesignCondition)
			{
				RMA.Rhino.RhUtil.RhinoApp().RunScript("_OrcaDefineDesignSimulation");
				// Looked up again after the script runs, because the user may cancel the
				// definition and leave it null.
				istabilitySimulation = FindDesignSimulation();
			}

			// setup and call the UI with lines drawing options
			if (linesDrawingForm == null)
			{
				// The form is kept between runs, so later runs only refresh whether principal
				// characteristics can be offered.
				linesDrawingForm = new Pritatia.Forms.LinesDrawingForm(istabilitySimulation != null, plugInData);
			}
			else
			{
				linesDrawingForm.PriCharCreated = (istabilitySimulation != null);
			}
			if (linesDrawingForm.ShowDialog() == DialogResult.Cancel)
				return RMA.Rhino.IRhinoCommand.result.cancel;
			// Retry means the form asked for a new curve selection. The loop selects curves and
			// shows the form again until it closes with anything other than Retry.
			while (linesDrawingForm.DialogResult == DialogResult.Retry)
			{
				// had to select new object(s)
				RMA.Rhino.MRhinoGetObject gc = new RMA.Rhino.MRhinoGetObject();
				gc.AcceptNothing(false);
				gc.SetCommandPrompt("Select the curves to draw in the Lines Plan");
				gc.EnablePreSelect(false);
				gc.SetGeometryFilter(RMA.Rhino.IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object);
				// At least one curve is required. The 0 upper bound allows any number.
				if (gc.GetObjects(1, 0) == RMA.Rhino.IRhinoGet.result.@object)
				{
					System.Collections.Generic.List<RMA.Rhino.MRhinoObject> RhObjects = new System.Collections.Generic.List<RMA.Rhino.MRhinoObject>();
					for (int i = 0; i < gc.ObjectCount(); i++)
					{
						RhObjects.Add(gc.Object(i).Object());
					}
					linesDrawingForm.SetCurvesToDraw(RhObjects);
				}
				if (linesDrawingForm.ShowDialog() == DialogResult.Cancel)
					return RMA.Rhino.IRhinoCommand.result.cancel;
			}
			// Check that user has sections to draw
			if (linesDrawingForm.CurvesToDraw.Count == 0)
			{
				if (linesDrawingForm.OrcaSectionsChecked)
				{
					MessageBox.Show("No MisaDex sections are currently defined. Define MisaDex sections before creating a lines drawing.", "MisaDex Command Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return RMA.Rhino.IRhinoCommand.result.cancel;
				}
			}
			// use a rhino layer for the new plans
			// current layer will become the parent of new sublayers
			// create new layer table entry and set it visible
			RMA.Rhino.MRhinoLayerTable layerTable = commandContext.m_doc.m_layer_table;
			string drawingName = "Lines Drawing - ";

			// This date string is to add to the end of a new layer name
			drawingName = drawingName + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");

			setDrawingLayers(layerTable, drawingName);

			// final settings from form
			drawingTextHeight = linesDrawingForm.TextHeight;
			if (linesDrawingForm.HydrosChecked)
			{
				UpdateHydrostatics();
			}

			// Without a valid bounding box the layers stay but nothing is laid out, and the
			// command still reports success.
			if (!linesDrawingForm.BoundingBox.IsValid())
				return RMA.Rhino.IRhinoCommand.result.success;

			// Scale from the form's unit system to the page units of the active document.
			pageUnitScale = RMA.OpenNURBS.OnUtil.UnitScale(linesDrawingForm.UnitSystem, RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system);

			double drawScaleRatio = 1.0;
			RMA.Rhino.MRhinoPageView pageView = null;
			// UpdateLayoutAndScale fills in the scale and the page view. The view is used at the
			// end to zoom and redraw, so it must be set before those calls.
			UpdateLayoutAndScale(drawingName, ref drawScaleRatio, ref pageView);
			// One transform per view, indexed 0 to 2. The same index is used for axes and for the
			// curve views below.
			RMA.OpenNURBS.OnXform[] viewTransforms = Translate(drawScaleRatio);
			CreateSheetFurniture(drawScaleRatio);
			CreateOutlineLines(viewTransforms);
			CreateChineLines(viewTransforms);
			for (int view = 0; view < 3; view++)
			{
				if (linesDrawingForm.AxesChecked)
					Insert2dViewPortLayout(viewTransforms[view], view);
			}

			// These lists are recreated on every run so leaders from a previous drawing are not
			// carried over.
			oppositeStationLeaders = new List<Rhino.Geometry.Leader>();
			alignedStationLeaders = new List<Rhino.Geometry.Leader>();
			waterlineLeaders = new List<Rhino.Geometry.Leader>();
			buttockLeaders = new List<Rhino.Geometry.Leader>();
			diagonalLeaders = new List<Rhino.Geometry.Leader>();

			foreach (RMA.Rhino.MRhinoObject rhinoObject in linesDrawingForm.CurvesToDraw)
			{
				// These flags are cleared for each curve because Plot3DTitle sets them for the
				// current curve. The planar branch reads them to decide whether and how to draw
				// it.
				isStation = false;
				isOppositeSideOfMidship = false;
				isWaterline = false;
				isButtock = false;
				isDiagonal = false;
				isCant = false;
				isIncline = false;
				// The section ids are collected again for each curve, so sections added or removed
				// by earlier drawing steps are seen.
				List<Guid> sectionIds = new List<Guid>();
				foreach (RMA.Rhino.MRhinoObject sectionObject in plugInData.GetObjectWithUserString("section"))
				{
					sectionIds.Add(sectionObject.ModelObjectId());
				}

				// Only curves are drawn. Anything else in the list is skipped before a layer is
				// created for it.
				if (rhinoObject.Geometry().ObjectType() != RMA.OpenNURBS.IOn.object_type.curve_object)
					continue;

				// This sets curveLayerIndex to the curve's sublayer before any of its views are drawn.
				setCurveLayer(rhinoObject, drawingName);
				bool isSection = sectionIds.Contains(rhinoObject.ModelObjectId());
				RMA.OpenNURBS.OnNurbsCurve nurbsCurve = RMA.OpenNURBS.OnCurve.ConstCast(rhinoObject.Geometry()).NurbsCurve();
				RMA.OpenNURBS.OnPlane curvePlane = new RMA.OpenNURBS.OnPlane();

				// A planar curve is classified by its plane in Plot3DTitle. A non-planar one is
				// always drawn as a custom curve in all three views.
				if (nurbsCurve.IsPlanar(curvePlane, RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance()))
				{
					Plot3DTitle(rhinoObject, curvePlane);
					// A planar curve is drawn only if Plot3DTitle set one of these flags. Otherwise
					// it is left out of the drawing.
					if (isStation || isButtock || isWaterline || isDiagonal)
					{
						for (int view = 0; view < 3; view++)
						{
							// Each view works on its own copy, so the transform applied for one
							// view does not carry into the next.
							RMA.OpenNURBS.OnCurve viewCurve = nurbsCurve.Duplicate();
							RMA.OpenNURBS.OnCurveArray curveArray = new RMA.OpenNURBS.OnCurveArray();
							RMA.OpenNURBS.OnCurveArray firstCurves = new RMA.OpenNURBS.OnCurveArray();
							RMA.OpenNURBS.OnCurveArray secondCurves = new RMA.OpenNURBS.OnCurveArray();
							SplitAtMidship(viewCurve, ref curveArray);
							SeparateByMidship(curveArray, ref firstCurves, ref secondCurves);
							TranslateCurve(view, ref viewCurve, ref firstCurves, ref secondCurves, curvePlane, viewTransforms);
							if (isSection)
								AddSectionLeader(viewCurve, view);
							// isDiagonal picks AddDiagonalCurves over AddSectionCurves for this curve's
							// split pieces.
							if (isDiagonal)
								AddDiagonalCurves(rhinoObject, firstCurves, secondCurves, view);
							else
								AddSectionCurves(rhinoObject, firstCurves, secondCurves, view);
						}
					}
				}
				else
				{
					for (int view = 0; view < 3; view++)
					{
						RMA.OpenNURBS.OnCurve viewCurve = nurbsCurve.Duplicate();
						RMA.OpenNURBS.OnCurveArray curveArray = new RMA.OpenNURBS.OnCurveArray();
						RMA.OpenNURBS.OnCurveArray firstCurves = new RMA.OpenNURBS.OnCurveArray();
						RMA.OpenNURBS.OnCurveArray secondCurves = new RMA.OpenNURBS.OnCurveArray();
						SplitAtMidship(viewCurve, ref curveArray);
						SeparateByMidship(curveArray, ref firstCurves, ref secondCurves);
						TranslateCurve(view, ref viewCurve, ref firstCurves, ref secondCurves, curvePlane, viewTransforms);

						RMA.OpenNURBS.OnColor thisRhObjectColor;
						// With custom colour on, each curve keeps its own display colour.
						// Otherwise all custom curves use the form's perimeter colour.
						if (linesDrawingForm.CustomColorChecked)
						{
							thisRhObjectColor = rhinoObject.Attributes().DrawColor();
						}
						else
						{
							Color perimeterColor = linesDrawingForm.PerimeterCurveColor;
							thisRhObjectColor = new RMA.OpenNURBS.OnColor(ref perimeterColor);
						}
						curveLabel = "Custom Curve";
						AddCurves(firstCurves, secondCurves, thisRhObjectColor, curveLayerIndex);
					}
				}
			}

			CreateLabelDimensions();
			RMA.Rhino.RhUtil.RhinoDollyExtents(pageView, false);
			pageView.Redraw();
			return RMA.Rhino.IRhinoCommand.result.success;
		}
		#endregion

		/// <summary>
		/// Adds the drawing's parent layer and its sublayers, and stores their indices in the layer
		/// index fields for later drawing. Sublayers not chosen on the form keep their old index values.
		/// </summary>
		private void setDrawingLayers(RMA.Rhino.MRhinoLayerTable layerTable, string drawingName)
		{
			int currentLayerIndex = layerTable.CurrentLayerIndex();

			try
			{
				RMA.OpenNURBS.OnLayer drawingLayer = new RMA.OpenNURBS.OnLayer();
				drawingLayer.m_name = drawingName;
				drawingLayer.SetVisible(true);
				int drawingLayerIndex = layerTable.AddLayer(drawingLayer);
				RMA.Rhino.IRhinoLayer parentLayer = layerTable[drawingLayerIndex];
				layerTable.SetCurrentLayerIndex(drawingLayerIndex);
				RMA.OpenNURBS.OnLayer outlineLayer = new RMA.OpenNURBS.OnLayer();
				string text = "Outline - " + drawingName;
				outlineLayer.m_name = text;
				outlineLayer.SetVisible(true);
				outlineLayer.m_parent_layer_id = parentLayer.m_layer_id;
				outlineLayerIndex = layerTable.AddLayer(outlineLayer);

				if (linesDrawingForm.AxesChecked)
				{
					RMA.OpenNURBS.OnLayer axesLayer = new RMA.OpenNURBS.OnLayer();
					text = "Axes - " + drawingName;
					axesLayer.m_parent_layer_id = parentLayer.m_layer_id;
					// Only the axes layer gets an explicit new id. The others leave the id for the
					// layer table to assign.
					axesLayer.m_layer_id = Guid.NewGuid();
					axesLayer.m_name = text;
					axesLayer.SetVisible(true);
					axesLayerIndex = layerTable.AddLayer(axesLayer);
				}
				if (linesDrawingForm.BorderChecked)
				{
					RMA.OpenNURBS.OnLayer borderLayer = new RMA.OpenNURBS.OnLayer();
					text = "Border - " + drawingName;
					borderLayer.m_parent_layer_id = parentLayer.m_layer_id;
					borderLayer.m_name = text;
					borderLayer.SetVisible(true);
					borderLayerIndex = layerTable.AddLayer(borderLayer);
				}
				if (linesDrawingForm.TitleBlockChecked)
				{
					RMA.OpenNURBS.OnLayer titleBlockLayer = new RMA.OpenNURBS.OnLayer();
					text = "Title Block - " + drawingName;
					titleBlockLayer.m_name = text;
					titleBlockLayer.SetVisible(true);
					titleBlockLayer.m_parent_layer_id = parentLayer.m_layer_id;
					titleBlockLayerIndex = layerTable.AddLayer(titleBlockLayer);
				}
				if (linesDrawingForm.HydrosChecked)
				{
					RMA.OpenNURBS.OnLayer principalCharacteristicsLayer = new RMA.OpenNURBS.OnLayer();
					text = "Principal Characteristics - " + drawingName;
					principalCharacteristicsLayer.m_name = text;
					principalCharacteristicsLayer.SetVisible(true);
					principalCharacteristicsLayer.m_parent_layer_id = parentLayer.m_layer_id;
					principalCharacteristicsLayerIndex = layerTable.AddLayer(principalCharacteristicsLayer);
				}
				if (linesDrawingForm.SectionLabelsChecked)
				{
					RMA.OpenNURBS.OnLayer sectionLabelsLayer = new RMA.OpenNURBS.OnLayer();
					text = "Section Labels - " + drawingName;
					sectionLabelsLayer.m_name = text;
					sectionLabelsLayer.SetVisible(true);
					sectionLabelsLayer.m_parent_layer_id = parentLayer.m_layer_id;
					sectionLabelsLayerIndex = layerTable.AddLayer(sectionLabelsLayer);
				}
			}
			finally
			{
				// The current layer is restored even if a layer add throws, so the new layers
				// never become the user's working layer. Sublayers are parented by id, so making
				// the drawing layer current first is not what nests them.
				layerTable.SetCurrentLayerIndex(currentLayerIndex);
			}
		}

		/// <summary>
		/// Finds or creates the sublayer for a curve under this drawing's parent layer and stores
		/// its index in curveLayerIndex.
		/// </summary>
		private void setCurveLayer(RMA.Rhino.MRhinoObject rhinoObject, string drawingName)
		{
			RMA.Rhino.MRhinoLayerTable layerTable = commandContext.m_doc.m_layer_table;

			// The per-curve layer is named after the curve's own layer plus the drawing name, so
			// every curve from one source layer shares one sublayer. A result of -1 means it is
			// not there yet and is created below.
			curveLayerIndex = LinesDrawingLayers.FindLayerIndex(layerTable, rhinoObject.ObjectLayer().m_name + " - " + drawingName, true);
			if (curveLayerIndex != -1)
			{
				return;
			}

			RMA.OpenNURBS.OnLayer onLayer = new RMA.OpenNURBS.OnLayer();
			onLayer.m_name = rhinoObject.ObjectLayer().m_name + " - " + drawingName;
			onLayer.SetVisible(true);
			// The parent is looked up by the drawing name, so the layer added by setDrawingLayers
			// for this same run must already exist.
			onLayer.m_parent_layer_id = layerTable[LinesDrawingLayers.FindLayerIndex(layerTable, drawingName, true)].m_layer_id;
			// curveLayerIndex holds the layer index that the custom-curve drawing in RunCommand uses
			// for the curve just processed, so this must run before that curve is drawn.
			curveLayerIndex = layerTable.AddLayer(onLayer);
		}
	}
}
