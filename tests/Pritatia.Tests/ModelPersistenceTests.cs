using System;
using System.Collections.Generic;
using System.Linq;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using Xunit;

namespace Pritatia.Tests
{
	/// <summary>
	/// The product model through a save and reopen: what was defined before saving still runs.
	/// </summary>
	public class ModelPersistenceTests
	{
		[Fact]
		public void DesignSimulationPlaysAfterTheModelIsSavedAndReadBack()
		{
			Guid id = PlugInFixture.AddBox(PlugInFixture.NewDocument(), 10, 4, 3);
			IRhinoObject box = RhUtil.RhinoApp().ActiveDoc().LookupObject(id);
			OrcaManager m = OrcaManager.Singleton;
			PritatiaPlugInData data = PritatiaPlugInData.Singleton;
			// OrcaDefineDesignSimulation past its check (as the design simulation test does), then a save and a file open.
			IStabilitySimulation before = PlugInFixture.DefineDesignByWeight(box, 60, 4, 3);
			before.PlaySynchronously();
			System.IO.MemoryStream file = new System.IO.MemoryStream();
			Assert.True(m.Write((MRhinoDoc)null, new OnBinaryArchive(file, true), null));
			Assert.True(m.Read(null, new OnBinaryArchive(new System.IO.MemoryStream(file.ToArray()), false), null, DocumentReadMode.Open));
			Assert.True(data.InitializeOrcaProductModel());

			IStabilitySimulation simulation = ((FenleLio.ProductModel.IStudy)data.StabilityStudy).Simulations.Cast<IStabilitySimulation>().Single(s => s.IsDesign);
			simulation.PlaySynchronously();
			Assert.True(simulation.Succeeded, simulation.LastError);
			Assert.NotSame(before, simulation);
			Assert.Equal("Design", ((UprightHydrostaticsAnalysis)simulation.Analysis).Description);
			Assert.Equal(60, simulation.Results[0].Results[0].Volume, 4);
			Assert.Equal(before.Results[0].Results[0].Trim, simulation.Results[0].Results[0].Trim, 6);
		}
	}
}
