using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Data;
using FenleLio.Geometry;
using FenleLio.Math;
using Norsavan.ProductModel;
using Xunit;

namespace FenleLio.ProductModel.Tests
{
	/// <summary>A constant world-frame force and moment at the centre of mass.</summary>
	public class ConstantLoad : ForceModelBase
	{
		public double Fx { get; set; }
		public double Fz { get; set; }
		public double Mz { get; set; }
		protected override void InternalEvaluate(IAxis2Placement worldToEvaluate, IStaticState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix outMatrix)
		{
			force = worldToEvaluate.Value.TransformVector(new Vector3DVal(Fx, 0, Fz));
			moment = worldToEvaluate.Value.TransformVector(new Vector3DVal(0, 0, Mz));
			outMatrix = null;
		}
	}

	public class ProductModelTests
	{
		private static Document NewDocument()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			DatabaseManager.DefaultDatabaseDirectory = folder;
			return new Document(Path.Combine(folder, "model"), typeof(XmlDatabase));
		}

		private static ITaxonomy Components(Catalog catalog)
		{
			return (ITaxonomy)catalog.Find("Components");
		}

		/// <summary>A 2 kg body (Izz 3) under a constant load, run 10 steps of 0.1 s.</summary>
		private static IRigidBody Simulate(double fx, double fz, double mz, double z0, double u0, Type bodyType = null, Action<Concept> editBeforeRun = null)
		{
			var doc = NewDocument();
			var concept = new Concept();
			doc.AddInstance(concept);
			concept.IsBody = true;
			concept.Mass = 2;
			concept.Ixx = 1; concept.Iyy = 2; concept.Izz = 3;
			var fmc = new ForceModelConfiguration();
			fmc.AddForceModel("Load", typeof(ConstantLoad).AssemblyQualifiedName, string.Format(CultureInfo.InvariantCulture, "Fx={0:R}|Fz={1:R}|Mz={2:R}", fx, fz, mz));
			doc.AddInstance(fmc);
			var view = new SimulationView(concept, new ISimulationViewMemento[] { new SimulationViewMemento(concept, fmc) });
			doc.AddInstance(view);

			var scenario = new Scenario<IConcept>();
			scenario.StateTaxonomy.AppendChildTaxon("Start", new EulerDynamicState { Z = z0, U = u0 });
			var sim = (DynamicSimulation)scenario.CreateSimulations(null, view, new KeyValuePair<string, IEnvironment>[0], bodyType).Single().Value;
			doc.AddInstance(sim);
			editBeforeRun?.Invoke(concept);
			sim.BeginTime = 0; sim.EndTime = 1; sim.TimeStep = 0.1;
			sim.Record(true);
			return sim.Bodies.Single();
		}

		[Fact]
		public void AConceptBuiltFromTheProductsComponentsKeepsItsPartOfRelationshipThroughCloneAndSaveLoad()
		{
			var doc = NewDocument();
			var concept = new Concept { Mass = 1200 };
			doc.AddInstance(concept);
			var hull = new Hull { Mass = 1000 };
			hull.SetGeometry(MeshFactory.RectangularSolid(new Point3DVal(0, 0, 0), new Point3DVal(2, 3, 4)));
			var engine = new DieselEngine { Mass = 200 };
			doc.AddInstance(hull); doc.AddInstance(engine);
			concept.ComponentTaxonomy.AppendChildTaxon("Hull", hull);
			concept.ComponentTaxonomy.AppendChildTaxon("Engine", engine);
			engine.AddAttribute(new ComponentRelationshipInstanceAttribute(new ComponentRelationship(hull, ComponentRelationshipType.PartOf)));
			Assert.Same(concept, ((IConceptContainable)concept.Components.First()).Concept);

			Assert.Equal(2, ((Concept)concept.Clone()).Components.Count());
			doc.AddEntryPoint("ProductModel", concept);
			doc.Save();
			doc.Dispose();
			var loaded = (Document)Document.Load(doc.FileName);
			var back = (Concept)loaded.GetEntryPoint("ProductModel");
			Assert.Equal(2, back.Components.Count());
			var backHull = Assert.IsType<Hull>(((ILeafTaxon)back.ComponentTaxonomy.Find("Hull")).Data);
			Assert.Equal(1000, backHull.Mass);
			var backEngine = Assert.IsType<DieselEngine>(((ILeafTaxon)back.ComponentTaxonomy.Find("Engine")).Data);
			var rel = (IComponentRelationship)((ComponentRelationshipInstanceAttribute)Assert.Single(backEngine.GetInstanceAttributes(typeof(ComponentRelationshipInstanceAttribute), typeof(ComponentRelationship)))).Data;
			Assert.Equal(ComponentRelationshipType.PartOf, rel.RelationshipType);
			Assert.Equal(hull.Moniker.InstanceGuid, rel.Component.Moniker.InstanceGuid);
			loaded.Dispose();
		}

		[Fact]
		public void EditingTheBrepGivenToAComponentChangesTheComponentsGeometry()
		{
			var hull = new Hull();
			var brep = new FenleLio.Geometry.Topology.Brep();
			hull.SetGeometry(brep);
			int changes = 0;
			hull.GeometryChanged += (s, e) => changes++;

			brep.AddSurface(MeshFactory.RectangularSolid(new Point3DVal(0, 0, 0), new Point3DVal(2, 3, 4)));
			Assert.NotEqual(0, changes);
		}

		[Fact]
		public void ACatalogTakesOnlyItemsThatCanBeFrozenAndThenFixesThem()
		{
			var doc = NewDocument();
			var catalog = new Catalog(new Dictionary<string, Type> { { "Components", typeof(IComponent) }, { "Environments", typeof(IEnvironment) } });
			var hull = new Hull();
			var water = new CalmWaterEnvironment();
			doc.AddInstance(catalog); doc.AddInstance(hull); doc.AddInstance(water);

			Assert.ThrowsAny<ArgumentException>(() => Components(catalog).AppendChildTaxon("Hull", hull, true));
			var leaf = (ILeafTaxon)((ITaxonomy)catalog.Find("Environments")).AppendChildTaxon("Calm", water, true);
			Assert.Equal("Environments.Calm", leaf.Fullname);
			Assert.True(MutabilityHelpers.IsImmutable(water));
			Assert.Throws<InvalidOperationException>(() => leaf.Data = new CalmWaterEnvironment());
			Assert.False(Components(catalog).IsAcceptable(new ForceModelConfiguration()));
		}

		[Theory]
		// free fall: Z = 100 - g/2 t^2, W = -g t
		[InlineData(0, -19.62, 0, 100, 0, 0, 95.095, 0, -9.81, 0, 0, null, 9)]
		// Fx = 4 on 2 kg from U0 = 1: X = 1 + 1, U = 1 + 2
		[InlineData(4, 0, 0, 0, 1, 2, 0, 3, 0, 0, 0, null, 9)]
		// Mz = 1.5 on Izz = 3: R = 0.5 t, Psi = 0.25 t^2; the quaternion path is not a polynomial
		// in t, so its RK4 steps leave an error near 1e-8
		[InlineData(0, 0, 1.5, 0, 0, 0, 0, 0, 0, 0.5, 0.25, null, 9)]
		[InlineData(0, 0, 1.5, 0, 0, 0, 0, 0, 0, 0.5, 0.25, typeof(SixDOFDynamicRigidBody<SixDegreeOfFreedomQuaternionODE>), 6)]
		public void ARigidBodyUnderAConstantLoadMovesAsWorkedByHand(double fx, double fz, double mz, double z0, double u0, double x, double z, double u, double w, double r, double psi, Type bodyType, int digits)
		{
			var s = (IDynamicState)Simulate(fx, fz, mz, z0, u0, bodyType).SystemOfEquations.CopyState();

			Assert.Equal(1, s.Time, 9);
			Assert.Equal(new[] { x, z, u, w, r, psi }, new[] { s.X, s.Z, s.U, s.W, s.R, s.Psi }.Select(v => System.Math.Round(v, digits)));
		}

		[Fact]
		public void AConceptMassChangedAfterTheSimulationIsBuiltIsTheMassTheRunUses()
		{
			// Fx = 4 on the body made 4 kg before the run, from U0 = 1: U = 1 + 1
			var s = (IDynamicState)Simulate(4, 0, 0, 0, 1, editBeforeRun: c => c.Mass = 4).SystemOfEquations.CopyState();

			Assert.Equal(2, s.U, 9);
		}

		[Fact]
		public void AFreeFallHistoryHoldsEveryStepOnTheParabola()
		{
			var h = Simulate(0, -19.62, 0, 100, 0).Histories.Single();

			int t = h.RecordDescriptor.FindIndex(new VariableDescriptorPredicate("t").MatchByName);
			int z = h.RecordDescriptor.FindIndex(new VariableDescriptorPredicate("Z").MatchByName);
			Assert.Equal(10, h.Count);
			for (int k = 0; k < h.Count; k++)
			{
				Assert.Equal(0.1 * (k + 1), h[k][t], 9);
				Assert.Equal(100 - 4.905 * h[k][t] * h[k][t], h[k][z], 9);
			}
		}

		[Fact]
		public void AnExportedHistoryGivesNamesUnitsAndEachRecordInTheHeaderUnits()
		{
			var h = Simulate(4, 0, 0, 0, 1).Histories.Single();
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

			ExportHistory.Export(h, ExportType.ToCSV, file, "title");
			string[] lines = File.ReadAllLines(file);
			Assert.Equal(14, lines.Length);
			Assert.Equal(new[] { "\"t\"", "\"X\"" }, lines[1].Split(',').Take(2));
			Assert.Equal(new[] { "\"s\"", "\"m\"" }, lines[3].Split(',').Take(2));
			string[] first = lines[4].Split(',');
			int u = Array.IndexOf(lines[1].Split(','), "\"u\"");
			Assert.Equal(0.11, double.Parse(first[1], CultureInfo.InvariantCulture), 12);
			// u = 1.2 m/s shown in knots (1852 m per 3600 s)
			Assert.Equal("\"kn\"", lines[3].Split(',')[u]);
			Assert.Equal(1.2 * 3600 / 1852, double.Parse(first[u], CultureInfo.InvariantCulture), 9);
			File.Delete(file);
		}

		[Fact]
		public void ATecplotExportGivesUnitsOnlyToTheStateVariablesUnderTheirColumnNumbers()
		{
			var state = Simulate(4, 0, 0, 0, 1).Histories.Single().RecordDescriptor;
			var h = new History(new RecordDescriptor { state[0], new VariableDescriptor("n"), state[1] });
			h.Add(new FenleLio.Math.Record(new[] { 0.1, 2, 0.11 }));
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");

			ExportHistory.Export(h, ExportType.ToTecplot, file, null);
			Assert.Equal("VARAUXDATA 1 Units=\"s\" VARAUXDATA 3 Units=\"m\"", File.ReadAllLines(file)[1].Trim());
			File.Delete(file);
		}

		[Fact]
		public void AWbsWithoutRollUpTakesItsMassFromTheEstimatingExpression()
		{
			var concept = new Concept { Mass = 1200 };
			var wbs = (WorkBreakdownStructure)concept.WorkBreakdownStructure;

			wbs.UseRollUp = WorkBreakdownStructureRollUpType.RollUpNone;
			wbs.MassEstimatingExpression = "concept.Mass * 0.1 + 2**3 - max(1, 2)";
			Assert.Equal(126, wbs.Mass, 9);
			wbs.UseRollUp = WorkBreakdownStructureRollUpType.RollUpAll;
			Assert.Equal(0, wbs.Mass, 9);
		}

		[Fact]
		public void APrescribedSingleDofMotionIsASineInTime()
		{
			var motion = new PrescribedEulerMotion();

			motion.SetSingleDOF(3, 0, 1, 2, 0);
			motion.SetTime(0.3);
			Assert.Equal(System.Math.Sin(0.6), motion.Z, 12);
			Assert.Equal(2 * System.Math.Cos(0.6), motion.W, 12);
			Assert.Equal(-4 * System.Math.Sin(0.6), motion.Wdot, 12);
		}

		[Fact]
		public void EachSynchronousStepOfASimulationCountsAsOneStep()
		{
			var sim = (SimulationBase)Simulate(4, 0, 0, 0, 1).OwningSimulation;
			try
			{
				sim.Step(true); sim.Step(true); sim.Step(true);
				Assert.Equal(3, sim.StepCount);
			}
			finally
			{
				sim.Stop();
			}
		}

		[Fact]
		public void TheRunningFrequenciesOfUVAndRFollowTheVelocitiesAsWPAndQDo()
		{
			var tracker = new Running6DOFInstantFrequencies(8, 1.0);
			tracker.InitializeInstantFrequencies();

			// constant velocities of 2 with no accelerations fill the window with a steady 2
			for (int k = 1; k <= 8; k++)
				tracker.Update(new EulerDynamicState { Time = k, U = 2, V = 2, W = 2, P = 2, Q = 2, R = 2 });
			Assert.Equal(new[] { 2.0, 2.0, 2.0, 2.0, 2.0, 2.0 }, Enumerable.Range(6, 6).Select(i => System.Math.Round(tracker.GetDominantAmplitude(i), 9)));
		}

		[Fact]
		public void ATypedSimulationViewGivesItsMementosWithTheirBodyType()
		{
			var doc = NewDocument();
			var concept = new Concept();
			var fmc = new ForceModelConfiguration();
			doc.AddInstance(concept); doc.AddInstance(fmc);
			concept.IsBody = true;
			var memento = new SimulationViewMemento<Concept>(concept, fmc);
			var view = new SimulationView<Concept, Concept>(concept, new[] { memento });

			Assert.Same(memento, Assert.Single(view.Items));
		}
	}
}
