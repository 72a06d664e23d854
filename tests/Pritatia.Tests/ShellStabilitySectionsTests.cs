/*
 * Drives the plug-in after a load that the licence check refused, and checks what still works: the
 * model and commands are set up, a gated command and the help command fail with their messages,
 * cross curves of a 10 x 4 x 3 box match hand-worked hydrostatics, typed sections of the box are
 * drawn, a cancelled rename keeps the stored station name, and two construction planes are set.
 * The tests share the fixture's singleton plug-in data, its message list and the section command's
 * static settings; tests that change the data or settings put them back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Pritatia.Geometry;
using Pritatia.PlugIn;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;
using RMA.OpenNURBS;
using RMA.Rhino;
using Xunit;

namespace Pritatia.Tests
{
	public class ShellStabilitySectionsTests
	{
		[Fact]
		public void LoadIsRefusedThenBehindTheCheckTheModelAndCommandsAreSetUp()
		{
			// Even though the load was refused with a dialog, the asserts below require the
			// studies, tree dock bar, move control, command list and script object to exist.
			Assert.Equal(LoadReturnCode.ErrorShowDialog, PlugInFixture.LoadResult);
			Assert.Contains(PlugInFixture.LoadMessages, m => m.StartsWith("No MisaDex license found.") && m.Contains("not currently authorized to load"));
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			Assert.NotNull(data.StabilityStudy);
			Assert.NotNull(data.WeightCostStudy);
			Assert.NotNull(data.TreeDockbar);
			Assert.NotNull(data.MoveObjectControl);
			Assert.Contains(Command.GetCommandList(), c => c.EnglishName == "OrcaHydrostatics");
			Assert.IsType<OrcaScriptData>(PlugInFixture.Start().GetPlugInObject());
		}

		[Fact]
		public void AGatedCommandKeepsItsOwnLicenceCheckAndLeavesTheDocumentAlone()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			// Every access to the shared message list holds its lock; clearing it first means only
			// this run's messages are searched.
			lock (PlugInFixture.Messages) PlugInFixture.Messages.Clear();
			// The box id answers the object prompt; Run returns false because the command's own
			// check refuses it.
			Assert.False(PlugInFixture.Run("OrcaSections " + box + " Enter"));
			lock (PlugInFixture.Messages) Assert.Contains(PlugInFixture.Messages.Cast<string>(), m => m.StartsWith("MisaDex command not authorized"));
			// Only the box is in the document, so the refused command added no section curves.
			Assert.Single(doc.Objects);
		}

		[Fact]
		public void HelpContentsWithoutTheHelpFileSaysSo()
		{
			PlugInFixture.NewDocument();
			lock (PlugInFixture.Messages) PlugInFixture.Messages.Clear();
			Assert.False(PlugInFixture.Run("OrcaHelp HelpType=Contents Enter"));
			lock (PlugInFixture.Messages) Assert.Contains(PlugInFixture.Messages.Cast<string>(), m => m.StartsWith("MisaDex Error") && m.Contains("Could not locate MisaDex Help File"));
		}

		[Fact]
		public void CrossCurvesOfABoxAtOneMetreDraftGiveItsHydrostaticsAndRightingArm()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			// A unique temp name keeps runs apart; the file is deleted as soon as it is read.
			string csv = Path.Combine(Path.GetTempPath(), "box-cross-curves-" + Guid.NewGuid().ToString("N") + ".csv");
			// The box is picked, Enter ends the selection, sinkage is fixed at 1 and the heel
			// angles are 0 and 10 before the CSV is written.
			Assert.True(PlugInFixture.Run("OrcaCrossCurves " + box + " Enter SinkageOptions=SpecifySinkage 1 HeelAngles 0,10 WriteToCSV=Yes \"" + csv + "\" Enter"));
			string[] lines = File.ReadAllLines(csv);
			File.Delete(csv);
			// 10 x 4 box at 1 m draft: V = 40, Awp = 40, KB = 0.5, BMt = B^2/12T = 4/3.
			string[] header = lines[Array.IndexOf(lines, "Hydrostatic Data") + 1].Split(',').Select(h => h.Trim()).ToArray();
			string[] upright = lines[Array.IndexOf(lines, "Hydrostatic Data") + 3].Split(',');
			Func<string, double> col = name => double.Parse(upright[Array.IndexOf(header, name)], System.Globalization.CultureInfo.InvariantCulture);
			Assert.Equal(40, col("Volume"), 6);
			Assert.Equal(40, col("WpArea"), 6);
			Assert.Equal(0.5, col("VCB"), 6);
			Assert.Equal(4.0 / 3, col("BMt"), 6);
			// Wall-sided at 10 deg with G at the keel: GZ = sin(10)(KB + BM + BM/2 tan^2(10)) = 0.32195.
			string[] heeled = lines.First(l => l.StartsWith("10, ")).Split(',');
			Assert.Equal(0.32195, double.Parse(heeled[2], System.Globalization.CultureInfo.InvariantCulture), 4);
		}

		[Fact]
		public void CrossCurvesWithTheHeelAnglesClearedWriteTheWholeCsv()
		{
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			string csv = Path.Combine(Path.GetTempPath(), "box-no-heel-" + Guid.NewGuid().ToString("N") + ".csv");
			// HeelAngles followed straight by Enter empties the angle list.
			Assert.True(PlugInFixture.Run("OrcaCrossCurves " + box + " Enter SinkageOptions=SpecifySinkage 1 HeelAngles Enter WriteToCSV=Yes \"" + csv + "\" Enter"));
			string[] lines = File.ReadAllLines(csv);
			File.Delete(csv);
			// The condition has no righting arms: its block says so and the cross curve section follows.
			Assert.Contains("Number of Heel Angles, 0", lines);
			// The heading is the last line, so no cross curve rows follow it.
			Assert.Equal("Cross Curve Data", lines.Last());
		}

		[Fact]
		public void AStationButtockAndWaterlineOfTheBoxAreDrawnAsItsClosedSections()
		{
			// What OrcaSections does past its own licence check: the picked hull, the per-type settings,
			// the typed station at x = 5, buttock at y = 1 and waterline at z = 1 into the section list,
			// then the list is drawn into the document.
			RhinoDoc doc = PlugInFixture.NewDocument();
			Guid box = PlugInFixture.AddBox(doc, 10, 4, 3);
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			// SectionList is shared singleton state, so it is replaced for the test and put back
			// in finally.
			var saved = data.SectionList;
			try
			{
				data.SectionList = new Pritatia.HullAssistant.Wizard.Commands.SectionList();
				var command = new Pritatia.Commands.CreateSectionCommand();
				// The private id list is filled through reflection instead of an interactive pick.
				PlugInFixture.Field<System.Collections.Generic.List<Guid>>(command, "sectionObjectIds").Add(box);
				// sectionSettings is static and so shared by every command instance; any missing
				// type gets a default helper so that the command line finds all six.
				var types = (System.Collections.Generic.Dictionary<SectionType, Pritatia.Commands.SectionHelper>)command.GetType().GetField("sectionSettings", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
				foreach (SectionType type in new[] { SectionType.Station, SectionType.Buttock, SectionType.Waterline, SectionType.Diagonal, SectionType.Cant, SectionType.Incline })
					if (!types.ContainsKey(type)) types.Add(type, new Pritatia.Commands.SectionHelper(type));
				// The typed words are queued before the call that reads them; ClearAll empties the
				// list first.
				PlugInFixture.Type("ClearAll Stations Add 5 Enter Buttocks Add 1 Enter Waterlines Add 1 Enter Enter");
				Assert.True((bool)PlugInFixture.Call(command, "GetSectionsFromCommandLine", data, 0.001, 1.0));
				data.SectionList.AddToDocument(RhUtil.RhinoApp().ActiveDoc(), true);
				var curves = doc.Objects.Where(o => o.Id != box).Select(o => (Rhino.Geometry.Curve)o.Geometry).ToArray();
				// Curves come back in the order they were added: station, buttock, then waterline.
				Assert.Equal(3, curves.Length);
				// Each a closed rectangle: the 4 x 3 cross-section, the 10 x 3 profile, the 10 x 4 plan.
				double[][] expected = { new double[] { 5, 5, -2, 2, 0, 3 }, new double[] { 0, 10, 1, 1, 0, 3 }, new double[] { 0, 10, -2, 2, 1, 1 } };
				for (int i = 0; i < 3; i++)
				{
					Assert.True(curves[i].IsClosed);
					var bb = curves[i].GetBoundingBox(true);
					double[] e = expected[i];
					// The perimeter is twice the sum of the extents; for the station that is 2 *
					// (0 + 4 + 3) = 14.
					Assert.Equal(2 * (e[1] - e[0] + e[3] - e[2] + e[5] - e[4]), curves[i].GetLength(), 6);
					// Rounding to six places lets the bounding box be compared exactly.
					Assert.Equal(e, new[] { bb.Min.X, bb.Max.X, bb.Min.Y, bb.Max.Y, bb.Min.Z, bb.Max.Z }.Select(v => Math.Round(v, 6)).ToArray());
				}
				// The lines drawing takes every section curve, the waterline among them.
				var form = new Pritatia.Forms.LinesDrawingForm(false, data);
				// The form takes its curves from the data's section list filled above.
				Assert.Equal(3, form.CurvesToDraw.Count);
			}
			finally
			{
				data.SectionList = saved;
			}
		}

		[Fact]
		public void RenamingTheStationLayerAndThenCancellingKeepsTheStoredStationName()
		{
			// OrcaSections' typed path edits a copy of the stored station settings; a cancel must leave
			// the stored name as it was.
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			var command = new Pritatia.Commands.CreateSectionCommand();
			var types = (System.Collections.Generic.Dictionary<SectionType, Pritatia.Commands.SectionHelper>)command.GetType().GetField("sectionSettings", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			// saved stays null when no station entry exists, and finally then removes the one
			// added here.
			types.TryGetValue(SectionType.Station, out Pritatia.Commands.SectionHelper saved);
			try
			{
				// A fresh default helper makes the stored name start as "Station".
				types[SectionType.Station] = new Pritatia.Commands.SectionHelper(SectionType.Station);
				PlugInFixture.Type("Stations LayerName Renamed Cancel");
				// Cancel makes the call return false.
				Assert.False((bool)PlugInFixture.Call(command, "GetSectionsFromCommandLine", data, 0.001, 1.0));
				Assert.Equal("Station", types[SectionType.Station].Name);
			}
			finally
			{
				if (saved != null) types[SectionType.Station] = saved; else types.Remove(SectionType.Station);
			}
		}

		[Fact]
		public void EditPlaneSetsTheStationAndWaterplaneConstructionPlanes()
		{
			PlugInFixture.NewDocument();
			Assert.True(PlugInFixture.Run("OrcaEditPlane Station"));
			IOnPlane plane = RhUtil.RhinoApp().ActiveView().ActiveViewport().ConstructionPlane().m_plane;
			// The station plane's normal lies along x; only its size is checked, since the sign is
			// not asserted.
			Assert.Equal(1, Math.Abs(plane.zaxis.x), 9);
			Assert.True(PlugInFixture.Run("OrcaEditPlane Waterplane"));
			plane = RhUtil.RhinoApp().ActiveView().ActiveViewport().ConstructionPlane().m_plane;
			// The waterplane's normal points along +z.
			Assert.Equal(1, plane.zaxis.z, 9);
		}
	}
}
