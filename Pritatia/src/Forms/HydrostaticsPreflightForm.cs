/*
 * Runs optional pre-checks on the objects chosen for a hydrostatics run and shows each result as
 * "Passed" or "See Details", collecting the explanations in one diagnosis text that the Details
 * button displays. Run places each object's analysis meshes below the highest point of the
 * combined extent to find objects with negative displacement, compares the CG values typed on the
 * hydrostatics form with that combined extent, and compares the selected object ids with those
 * stored for sections. Objects found with negative displacement go into a list that the Flip and
 * Select/Exit buttons act on, and Run enables those two buttons only when that list is non-empty.
 * Close ends the dialog with OK; Select/Exit ends it with Cancel, leaving the flagged objects
 * selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Norsavan.ProductModel;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;
using Rhino;
using Rhino.DocObjects;
using Rhino.PlugIns;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Geometry;
using FenleLio.Math;
using GeometryBase = Rhino.Geometry.GeometryBase;

namespace Pritatia.Forms
{
	/// <summary>
	/// Modal pre-check dialog; each Run starts by resetting the results of the previous Run.
	/// </summary>
	public class HydrostaticsPreflightForm : Form
	{
		#region State

		PritatiaPlugInData pritatiaPlugInData;
		IHydrostaticsForm hydrostaticsForm;
		/// <summary>
		/// Copied from the constructor argument, so later changes to the caller's list do not
		/// change what Run, Close and Select/Exit iterate.
		/// </summary>
		List<IRhinoObject> preflightSelectedObjects;
		/// <summary>
		/// Objects whose summed displacement is below -EffZero. Run fills it,
		/// InitializeControlDeafults empties it, and Flip and Select/Exit consume it.
		/// </summary>
		List<IRhinoObject> flippedRhinoObjects;
		/// <summary>
		/// Each message appended to it starts with two newlines. Run enables Details only when this
		/// text is non-empty.
		/// </summary>
		string diagnosisString;
		/// <summary>
		/// True when at least one flagged object is a block instance, so Flip asks for confirmation
		/// first.
		/// </summary>
		bool displacementRecheck;

		#endregion

		private IContainer components;
		private CheckBox _chkLCG;
		private CheckBox _chkTCG;
		private CheckBox _chkVCG;
		private CheckBox _chkDisplacement;
		private Label _lblLCGStatus;
		private Label _lblTCGStatus;
		private Label _lblVCGStatus;
		private Label _lblDisplacementStatus;
		private Button _btnDetails;
		private Button _btnRun;
		private Button _btnClose;
		private Button _btnFlip;
		private Button _btnSelect;
		private CheckBox _chkSections;
		private Label _lblSectionStatus;
		private Label label1;
		private LinkLabel _linkLabel;

		public HydrostaticsPreflightForm(PritatiaPlugInData plugIn, IHydrostaticsForm hydroForm, IList<IRhinoObject> selectedObjects)
		{
			InitializeComponent();
			pritatiaPlugInData = plugIn;
			hydrostaticsForm = hydroForm;
			preflightSelectedObjects = new List<IRhinoObject>(selectedObjects);
			flippedRhinoObjects = new List<IRhinoObject>();
			displacementRecheck = false;
		}

		private void HydrostaticsPreflightForm_Load(object sender, EventArgs e)
		{
			_chkDisplacement.Checked = true;
			_chkLCG.Checked = true;
			_chkTCG.Checked = true;
			_chkVCG.Checked = true;
			_chkSections.Checked = true;
			// Called after the check boxes are set, so the status labels start empty and the
			// action buttons disabled.
			InitializeControlDeafults();
		}

		/// <summary>
		/// Clears every per-run result. Clearing the flipped list matters: without it, Flip would
		/// also act on objects flagged by an earlier Run.
		/// </summary>
		private void InitializeControlDeafults()
		{
			_lblDisplacementStatus.Text = string.Empty;
			_lblLCGStatus.Text = string.Empty;
			_lblTCGStatus.Text = string.Empty;
			_lblVCGStatus.Text = string.Empty;
			_lblSectionStatus.Text = string.Empty;
			_btnDetails.Enabled = false;
			_btnFlip.Enabled = false;
			_btnSelect.Enabled = false;

			diagnosisString = string.Empty;
			flippedRhinoObjects.Clear();
			displacementRecheck = false;
		}

		private void _btnRun_Click(object sender, EventArgs e)
		{
			InitializeControlDeafults();

			// Highlight all selected objects so we know which objects are being queried
			foreach (var obj in preflightSelectedObjects)
			{
				obj.Highlight(true);
			}
			RhUtil.RhinoApp().ActiveDoc().Redraw();

			CalmWaterEnvironment waveEnvironment = new CalmWaterEnvironment();
			// Combined extent of the valid analysis meshes of all objects. It only grows as points
			// are added, so it holds the meshes of every object processed so far.
			var difference = new Extent3d();

			// Get a combined bounding box for the selected objects and collect
			// the objects with a negative displacement
			foreach (var objRef in preflightSelectedObjects)
			{
				Displacer displacer = new Displacer(objRef.ModelObjectId());
				double localWetArea = 0, localDisplacement = 0, totalDisplacement = 0;
				Vector3d localMoment = new Vector3d(0, 0, 0);

				// Each object's analyses are reset before use and cleared after, so no analysis
				// data carries from one object to the next.
				displacer.ResetAnalyses();
				// The extent is gathered only when a check needs it. The displacement check below
				// also relies on it for its Z offset.
				if (_chkDisplacement.Checked || _chkLCG.Checked || _chkTCG.Checked || _chkVCG.Checked)
				{
					foreach (AnalysisMesh analysisMesh in displacer.AnalysisMeshes)
					{
						// Add the 3d extents of the mesh
						analysisMesh.ComputeAnalysisData(waveEnvironment);
						// Invalid extents are skipped so they do not distort the combined box.
						if (analysisMesh.MaxExtent.IsValid)
						{
							difference.AddPoint3d(analysisMesh.MaxExtent.Max);
							difference.AddPoint3d(analysisMesh.MaxExtent.Min);
						}
					}
				}

				if (_chkDisplacement.Checked)
				{
					foreach (AnalysisMesh analysisMesh in displacer.AnalysisMeshes)
					{
						// Submerge the mesh completely below the waterline
						analysisMesh.WorldPlacement = new Axis2Placement(new Vector3d(0, 0, (-difference.Max.Z) - 2 * Utility.EffZero), Vector3d.Axis(CardinalDirection.X), Vector3d.Axis(CardinalDirection.Y));
						analysisMesh.ComputeAnalysisData(waveEnvironment);
						analysisMesh.IntegrateWetSurface(ref localWetArea, ref localDisplacement, ref localMoment);
						totalDisplacement += localDisplacement;
					}
					// Uses -EffZero rather than 0, so numerical noise near zero is not flagged. A
					// total of -0.5 is flagged; a total of -EffZero/2 is not.
					if (totalDisplacement < -Utility.EffZero)
					{
						// Block instances need a confirmation before flipping
						if (objRef.ObjectType() == IOn.object_type.instance_reference)
						{
							displacementRecheck = true;
						}
						flippedRhinoObjects.Add(objRef);
					}
				}
				displacer.ClearAnalyses();
			}

			//Get the hydrostatic form computation values for LCG, TCG, VCG
			OrcaManager geometry = OrcaManager.Instance;
			// Each axis starts as passing, so an axis whose input is not used, or whose text fails
			// to parse, reports "Passed".
			var bounds = new bool[] { true, true, true };
			// For VCG, the Enabled state of the text box, not a radio button, decides whether the
			// input is checked.
			var hydroCheckbox = new bool[] { hydrostaticsForm.RadLCG.Checked, hydrostaticsForm.RadTCG.Checked, hydrostaticsForm.TxtVCG.Enabled };
			var hydroInputGuessText = new string[] { hydrostaticsForm.TxtLCG.Text, hydrostaticsForm.TxtTCG.Text, hydrostaticsForm.TxtVCG.Text };
			// Signs that map typed values into model axes. LCG uses the negated sign of the
			// longitudinal X component. For example, if that component is positive, an input of 10
			// is tested as -10 before dimensionalizing.
			var boxSign = new int[] { -Math.Sign(geometry.XComponent(geometry.LongitudinalVector())), Math.Sign(geometry.YComponent(geometry.TransverseVector())), Math.Sign(geometry.ZComponent(geometry.VerticalVector())) };
			var labels = new Label[] { _lblLCGStatus, _lblTCGStatus, _lblVCGStatus };
			var extentMin = new double[] { difference.Min.X, difference.Min.Y, difference.Min.Z };
			var extentMax = new double[] { difference.Max.X, difference.Max.Y, difference.Max.Z };
			//Define the direction associated with each CheckBox
			var name = new string[] { "longitudinal", "transverse", "vertical" };
			var checkBoxItems = new bool[] { _chkLCG.Checked, _chkTCG.Checked, _chkVCG.Checked };

			//Check the hydrostatic form input CGs against the object extents
			for (int i = 0; i < 3; ++i)
			{
				if (checkBoxItems[i])
				{
					if (hydroCheckbox[i])
					{
						IList<double> inputValues = null;
						// Every parsed value must lie within the extent on that axis. The first
						// value outside it fails the axis and stops the inner loop.
						if (DoubleListParser.TryParse(hydroInputGuessText[i], ref inputValues))
						{
							foreach (var inputValue in inputValues)
							{
								var value = geometry.Units.Dimensionalize("length", inputValue * boxSign[i]);
								if (value < extentMin[i] || value > extentMax[i])
								{
									bounds[i] = false;
									break;
								}
							}
						}
					}
				}
				else
				{
					// An unchecked axis keeps an empty label and adds nothing to the diagnosis.
					continue;
				}
				if (bounds[i])
				{
					//Format the status message for CGs within the qualified bounding box
					labels[i].Text = "Passed";
					continue;
				}
				else
				{
					//Format the status message for CGs outside the bounding box together with the 'diagnosis string'
					diagnosisString += string.Format("\n\nThe input {0} center of gravity is not within the bounding box of the selected objects.", name[i]);
					labels[i].Text = "See Details";
				}
			}

			if (flippedRhinoObjects.Count > 0)
			{
				// Unhighlight the selected objects and highlight only the negatively displaced ones
				foreach (IRhinoObject obj in preflightSelectedObjects)
				{
					obj.Highlight(false);
				}
				foreach (IRhinoObject obj in flippedRhinoObjects)
				{
					obj.Highlight(true);
				}
				RhUtil.RhinoApp().ActiveDoc().Redraw();

				diagnosisString += "\n\nOne or more objects has a negative displacement. This might be an indication of an incorrect surface or mesh normal direction, or could be intended. " +
								   "Examples of geometry that intentionally contribute a negative displacement include holes in the model (bow/stern thruster openings, exhaust ports), " +
								   "the inward-facing surfaces of a multihull, and geometry that is nearly perpendicular to the centerplane (like a chine flat or flat transom) " +
								   "whose outboard edge is slightly below or aft of the inboard edge. These objects are currently highlighted. \n\n" +
								   "If you believe the normals on all of these selected objects are incorrect and need to be flipped, click the Flip button. " +
								   "Or, click the Select/Exit button to exit the MisaDex hydrostatics command and review/modify these objects manually. " +
								   "If you believe that the normals are all correct, click Close and continue with the hydrostatics analysis.";
				_lblDisplacementStatus.Text = "See Details";
				_btnFlip.Enabled = true;
				_btnSelect.Enabled = true;
			}
			else
			{
				_lblDisplacementStatus.Text = "Passed";
				_btnFlip.Enabled = false;
				_btnSelect.Enabled = false;
			}

			// Check section-objects consistency only if a set of sections have been defined
			if (_chkSections.Checked)
			{
				bool sectionMismatch = false;
				// A mismatch is possible only when sections exist and have stored object ids;
				// otherwise the check reports "Passed".
				if (pritatiaPlugInData.SectionList.SectionCount() > 0 && pritatiaPlugInData.SectionList.ObjectGuids().Count > 0)
				{
					// Equal counts followed by a containment test of each selected key; the first
					// missing id sets the mismatch.
					if (hydrostaticsForm.RhinoObjectGuids.Keys.Count != pritatiaPlugInData.SectionList.ObjectGuids().Count)
					{
						sectionMismatch = true;
					}
					else
					{
						foreach (Guid objectGuid in hydrostaticsForm.RhinoObjectGuids.Keys)
						{
							if (!pritatiaPlugInData.SectionList.ObjectGuids().Contains(objectGuid))
							{
								sectionMismatch = true;
								break;
							}
						}
					}
				}

				if (sectionMismatch)
				{
					diagnosisString += "\n\nA mismatch was found between the objects currently selected for the hydrostatics calculation and " +
									   "the objects previously selected when defining MisaDex sections. The section-based hydrostatics output (e.g. " +
									   "sectional area curve, Cp, ...) will apply to the objects currently selected for hydrostatics.";
					_lblSectionStatus.Text = "See Details";
				}
				else
				{
					_lblSectionStatus.Text = "Passed";
				}
			}

			// Details stays disabled when every enabled check passed.
			_btnDetails.Enabled = diagnosisString != string.Empty;
		}

		private void _btnDetails_Click(object sender, EventArgs e)
		{
			MessageBox.Show(diagnosisString, "Hydrostatics Pre-Float Details",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void _btnFlip_Click(object sender, EventArgs e)
		{
			// Stays false, so RecursiveFlip leaves flagged block instances unchanged; confirming
			// only lets the other objects be flipped.
			bool flipBlocks = false;
			if (displacementRecheck)
			{
				DialogResult negDisCancel = MessageBox.Show("The objects with negative displacement include one or more block instances. Click OK to continue with flipping the normals of the non-block instance objects or click Cancel if you don't wish to flip any normals.", "Blocks found", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
				// Cancel returns before any setting is changed or any normal is flipped.
				if (negDisCancel == DialogResult.Cancel)
					return;
			}

			//Mast the Rhino General Settings so they do not interfere with flipping mesh directions
			var settings = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
			// The settings are rewritten only when split creases is on, and restored only when the
			// current value differs from the saved one.
			if (settings.m_bSplitCreasedSurfaces)
			{
				//Switch off Split Creases for meshes
				var settingsMast = new MRhinoAppGeneralSettings(settings);
				settingsMast.m_bSplitCreasedSurfaces = false;
				RhUtil.RhinoApp().AppSettings().SetGeneralSettings(settingsMast);
			}

			foreach (IRhinoObject obj in flippedRhinoObjects)
			{
				obj.Highlight(true);

				// Call the recursive flip on this object
				RecursiveFlip(obj, flipBlocks);
			}

			//Return the Rhino General Settings
			if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != settings.m_bSplitCreasedSurfaces)
				RhUtil.RhinoApp().AppSettings().SetGeneralSettings(settings);

			//Turn off the FLIP button one all is complete
			_btnFlip.Enabled = false;
		}

		/// <summary>
		/// Reverses one object's normals. A document object is replaced in the active document and
		/// null is returned. An object that is block-definition geometry is not replaced; instead a
		/// new object with the flipped geometry is returned, so the caller can rebuild the
		/// definition. Instance references are handled only when flipBlocks is true; other geometry
		/// types return null unchanged.
		/// </summary>
		protected IRhinoObject RecursiveFlip(IRhinoObject rhinoObj, bool flipBlocks)
		{
			// Determine the object to be flipped (armoured to serially support deep "onion-like" nestings)
			List<IRhinoObject> onionLayers = new List<IRhinoObject>();

			if (rhinoObj == null)
			{
				throw new ArgumentNullException("Null Rhino object argument passed into RecursiveFlip");
			}

			// Geometry with a brep form is tested first, so a mesh reaches the next branch only
			// when it has no brep form.
			if (rhinoObj.Geometry().HasBrepForm())
			{
				OnBrep brep1 = rhinoObj.Geometry().BrepForm();
				brep1.Flip();
				if (!(rhinoObj.IsInstanceDefinitionGeometry()))
					RhUtil.RhinoApp().ActiveDoc().ReplaceObject(new MRhinoObjRef(rhinoObj), brep1);
				else
				{
					MRhinoBrepObject brepObj = new MRhinoBrepObject(rhinoObj.Attributes());
					brepObj.SetBrep(brep1);
					return brepObj;
				}
			}
			else if (rhinoObj.Geometry().ObjectType() == IOn.object_type.mesh_object)
			{
				OnMesh m2 = new OnMesh(OnMesh.ConstCast(rhinoObj.Geometry()));
				m2.Flip();
				if (!(rhinoObj.IsInstanceDefinitionGeometry()))
					RhUtil.RhinoApp().ActiveDoc().ReplaceObject(new MRhinoObjRef(rhinoObj), m2);
				else
				{
					MRhinoMeshObject meshObj = new MRhinoMeshObject(rhinoObj.Attributes());
					meshObj.SetMesh(m2);
					return meshObj;
				}
			}
			else if (rhinoObj.Geometry().ObjectType() == IOn.object_type.instance_reference && flipBlocks)
			{
				//
				// Handle object instances
				//
				IOnInstanceRef ref1 = OnInstanceRef.ConstCast(rhinoObj.Geometry());
				// A failed cast yields null, which the caller treats as nothing to collect.
				if (ref1 == null)
					return null;
				InstanceDefinition idef = RhinoDoc.ActiveDoc.InstanceDefinitions.FindId(ref1.m_instance_definition_uuid);
				// An unknown definition leaves the reference untouched but still returns it.
				if (idef == null)
					return rhinoObj;
				for (int i = 0; i < idef.ObjectCount; i++)
				{
					// Recurses into each object of the definition; nested references are followed
					// with the same flipBlocks value.
					MRhinoObject o = MRhinoObject.WrapNativePointer(Rhino.Runtime.Interop.RhinoObjectConstPointer(idef.Object(i)), true, false);
					IRhinoObject subObj1 = RecursiveFlip(o, flipBlocks);
					if (subObj1 != null) onionLayers.Add(subObj1);
				}
				// The definition is rewritten only when at least one sub-object returned flipped
				// geometry.
				if (onionLayers.Count > 0)
				{
					// Compile all objects in this idef by copying
					List<GeometryBase> objs = new List<GeometryBase>();
					foreach (var obj in onionLayers)
					{
						// Convert the RMA geometry to RhinoCommon geometry
						IOnGeometry onGeo = obj.Geometry();
						GeometryBase geo = null;
						if (onGeo != null)
						{
							var objType = onGeo.ObjectType();
							// Only brep, surface and mesh geometry is converted; any other type
							// gives null and is not added to the list.
							if (objType == IOn.object_type.brep_object)
							{
								geo = Rhino.Runtime.Interop.FromOnBrep(OnBrep.ConstCast(onGeo));
							}
							else if (objType == IOn.object_type.surface_object)
							{
								geo = Rhino.Runtime.Interop.FromOnSurface(OnSurface.ConstCast(onGeo));
							}
							else if (objType == IOn.object_type.mesh_object)
							{
								geo = Rhino.Runtime.Interop.FromOnMesh(OnMesh.ConstCast(onGeo));
							}
							if (geo != null)
								objs.Add(geo);
						}
					}
					// Replaces the definition's geometry with the converted list, which changes
					// every instance of that definition.
					RhinoDoc.ActiveDoc.InstanceDefinitions.ModifyGeometry(idef.Index, objs);
				}
				return rhinoObj;
			}
			return null;
		}

		private void _btnClose_Click(object sender, EventArgs e)
		{
			// Restores the highlight on every queried object, because Run may have narrowed it to
			// the flagged objects.
			foreach (IRhinoObject obj in preflightSelectedObjects)
			{
				obj.Highlight(true); // Switch highlight back on in order to have the same functionality as before.
			}

			RhUtil.RhinoApp().ActiveDoc().Redraw();
			DialogResult = DialogResult.OK;
		}

		private void _btnSelect_Click(object sender, EventArgs e)
		{
			// Clears the selection of all queried objects, then selects only the flagged ones, so
			// they stay selected after the dialog returns Cancel.
			foreach (IRhinoObject obj in preflightSelectedObjects)
			{
				obj.Select(false, true);
			}
			foreach (IRhinoObject obj in flippedRhinoObjects)
			{
				obj.Select(true, true, true, true);
			}
			DialogResult = DialogResult.Cancel;
		}

		private void _linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The help file is expected in a Help folder next to the plug-in assembly.
			string helpLocation = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm",
									Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			Help.ShowHelp(this, helpLocation, HelpNavigator.Topic, "hydrostatics_model.htm");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout, loads the explanatory text of label1 from resources, and wires the
		/// Load, link and button handlers used above.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(HydrostaticsPreflightForm));
			this._chkLCG = new CheckBox();
			this._chkTCG = new CheckBox();
			this._chkVCG = new CheckBox();
			this._chkDisplacement = new CheckBox();
			this._lblLCGStatus = new Label();
			this._lblTCGStatus = new Label();
			this._lblVCGStatus = new Label();
			this._lblDisplacementStatus = new Label();
			this._btnDetails = new Button();
			this._btnRun = new Button();
			this._btnClose = new Button();
			this._btnFlip = new Button();
			this._btnSelect = new Button();
			this._chkSections = new CheckBox();
			this._lblSectionStatus = new Label();
			this.label1 = new Label();
			this._linkLabel = new LinkLabel();
			this.SuspendLayout();
			// 
			// _chkLCG
			// 
			this._chkLCG.AutoSize = true;
			this._chkLCG.Location = new System.Drawing.Point(15, 151);
			this._chkLCG.Name = "_chkLCG";
			this._chkLCG.Size = new System.Drawing.Size(153, 21);
			this._chkLCG.TabIndex = 0;
			this._chkLCG.Text = "LCG Bounds Check";
			this._chkLCG.UseVisualStyleBackColor = true;
			// 
			// _chkTCG
			// 
			this._chkTCG.AutoSize = true;
			this._chkTCG.Location = new System.Drawing.Point(15, 179);
			this._chkTCG.Name = "_chkTCG";
			this._chkTCG.Size = new System.Drawing.Size(154, 21);
			this._chkTCG.TabIndex = 1;
			this._chkTCG.Text = "TCG Bounds Check";
			this._chkTCG.UseVisualStyleBackColor = true;
			// 
			// _chkVCG
			// 
			this._chkVCG.AutoSize = true;
			this._chkVCG.Location = new System.Drawing.Point(15, 207);
			this._chkVCG.Name = "_chkVCG";
			this._chkVCG.Size = new System.Drawing.Size(154, 21);
			this._chkVCG.TabIndex = 2;
			this._chkVCG.Text = "VCG Bounds Check";
			this._chkVCG.UseVisualStyleBackColor = true;
			// 
			// _chkDisplacement
			// 
			this._chkDisplacement.AutoSize = true;
			this._chkDisplacement.Location = new System.Drawing.Point(15, 235);
			this._chkDisplacement.Name = "_chkDisplacement";
			this._chkDisplacement.Size = new System.Drawing.Size(211, 21);
			this._chkDisplacement.TabIndex = 3;
			this._chkDisplacement.Text = "Positive Displacement Check";
			this._chkDisplacement.UseVisualStyleBackColor = true;
			// 
			// _lblLCGStatus
			// 
			this._lblLCGStatus.AutoSize = true;
			this._lblLCGStatus.Location = new System.Drawing.Point(238, 152);
			this._lblLCGStatus.Name = "_lblLCGStatus";
			this._lblLCGStatus.Size = new System.Drawing.Size(46, 17);
			this._lblLCGStatus.TabIndex = 4;
			this._lblLCGStatus.Text = "status";
			// 
			// _lblTCGStatus
			// 
			this._lblTCGStatus.AutoSize = true;
			this._lblTCGStatus.Location = new System.Drawing.Point(238, 180);
			this._lblTCGStatus.Name = "_lblTCGStatus";
			this._lblTCGStatus.Size = new System.Drawing.Size(46, 17);
			this._lblTCGStatus.TabIndex = 5;
			this._lblTCGStatus.Text = "status";
			// 
			// _lblVCGStatus
			// 
			this._lblVCGStatus.AutoSize = true;
			this._lblVCGStatus.Location = new System.Drawing.Point(238, 208);
			this._lblVCGStatus.Name = "_lblVCGStatus";
			this._lblVCGStatus.Size = new System.Drawing.Size(46, 17);
			this._lblVCGStatus.TabIndex = 6;
			this._lblVCGStatus.Text = "status";
			// 
			// _lblDisplacementStatus
			// 
			this._lblDisplacementStatus.AutoSize = true;
			this._lblDisplacementStatus.Location = new System.Drawing.Point(238, 236);
			this._lblDisplacementStatus.Name = "_lblDisplacementStatus";
			this._lblDisplacementStatus.Size = new System.Drawing.Size(46, 17);
			this._lblDisplacementStatus.TabIndex = 7;
			this._lblDisplacementStatus.Text = "status";
			// 
			// _btnDetails
			// 
			this._btnDetails.Location = new System.Drawing.Point(96, 298);
			this._btnDetails.Name = "_btnDetails";
			this._btnDetails.Size = new System.Drawing.Size(75, 25);
			this._btnDetails.TabIndex = 8;
			this._btnDetails.Text = "Details...";
			this._btnDetails.UseVisualStyleBackColor = true;
			this._btnDetails.Click += new EventHandler(this._btnDetails_Click);
			// 
			// _btnRun
			// 
			this._btnRun.Location = new System.Drawing.Point(15, 298);
			this._btnRun.Name = "_btnRun";
			this._btnRun.Size = new System.Drawing.Size(75, 25);
			this._btnRun.TabIndex = 9;
			this._btnRun.Text = "Run";
			this._btnRun.UseVisualStyleBackColor = true;
			this._btnRun.Click += new EventHandler(this._btnRun_Click);
			// 
			// _btnClose
			// 
			this._btnClose.Location = new System.Drawing.Point(363, 298);
			this._btnClose.Name = "_btnClose";
			this._btnClose.Size = new System.Drawing.Size(75, 25);
			this._btnClose.TabIndex = 10;
			this._btnClose.Text = "Close";
			this._btnClose.UseVisualStyleBackColor = true;
			this._btnClose.Click += new EventHandler(this._btnClose_Click);
			// 
			// _btnFlip
			// 
			this._btnFlip.Location = new System.Drawing.Point(177, 298);
			this._btnFlip.Name = "_btnFlip";
			this._btnFlip.Size = new System.Drawing.Size(75, 25);
			this._btnFlip.TabIndex = 11;
			this._btnFlip.Text = "Flip";
			this._btnFlip.UseVisualStyleBackColor = true;
			this._btnFlip.Click += new EventHandler(this._btnFlip_Click);
			// 
			// _btnSelect
			// 
			this._btnSelect.Location = new System.Drawing.Point(258, 298);
			this._btnSelect.Name = "_btnSelect";
			this._btnSelect.Size = new System.Drawing.Size(99, 25);
			this._btnSelect.TabIndex = 12;
			this._btnSelect.Text = "Select/Exit";
			this._btnSelect.UseVisualStyleBackColor = true;
			this._btnSelect.Click += new EventHandler(this._btnSelect_Click);
			// 
			// _chkSections
			// 
			this._chkSections.AutoSize = true;
			this._chkSections.Location = new System.Drawing.Point(15, 263);
			this._chkSections.Name = "_chkSections";
			this._chkSections.Size = new System.Drawing.Size(200, 21);
			this._chkSections.TabIndex = 13;
			this._chkSections.Text = "Section Consistency Check";
			this._chkSections.UseVisualStyleBackColor = true;
			// 
			// _lblSectionStatus
			// 
			this._lblSectionStatus.AutoSize = true;
			this._lblSectionStatus.Location = new System.Drawing.Point(238, 264);
			this._lblSectionStatus.Name = "_lblSectionStatus";
			this._lblSectionStatus.Size = new System.Drawing.Size(46, 17);
			this._lblSectionStatus.TabIndex = 14;
			this._lblSectionStatus.Text = "status";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(423, 109);
			this.label1.TabIndex = 15;
			this.label1.Text = resources.GetString("label1.Text");
			// 
			// _linkLabel
			// 
			this._linkLabel.Location = new System.Drawing.Point(12, 118);
			this._linkLabel.Name = "_linkLabel";
			this._linkLabel.Size = new System.Drawing.Size(329, 26);
			this._linkLabel.TabIndex = 26;
			this._linkLabel.TabStop = true;
			this._linkLabel.Text = "Click to see hydrostatics requirements.";
			this._linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this._linkLabel_LinkClicked);
			// 
			// HydrostaticsPreflightForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(448, 335);
			this.Controls.Add(this._linkLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._lblSectionStatus);
			this.Controls.Add(this._chkSections);
			this.Controls.Add(this._btnSelect);
			this.Controls.Add(this._btnFlip);
			this.Controls.Add(this._btnClose);
			this.Controls.Add(this._btnRun);
			this.Controls.Add(this._btnDetails);
			this.Controls.Add(this._lblDisplacementStatus);
			this.Controls.Add(this._lblVCGStatus);
			this.Controls.Add(this._lblTCGStatus);
			this.Controls.Add(this._lblLCGStatus);
			this.Controls.Add(this._chkDisplacement);
			this.Controls.Add(this._chkVCG);
			this.Controls.Add(this._chkTCG);
			this.Controls.Add(this._chkLCG);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "HydrostaticsPreflightForm";
			this.Text = "MisaDex Hydrostatics Pre-Float";
			this.Load += new EventHandler(this.HydrostaticsPreflightForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
