using System.Collections.Generic;
using System.Linq;
using Pritatia.HullAssistant;
using RMA.OpenNURBS;
using Xunit;

namespace Pritatia.Tests
{
	/// <summary>
	/// Hull design: the typed commands refuse behind their own licence check, so these run what
	/// each command does after it (assistant.Parameters = the prompt values, then CalcGeometry).
	/// </summary>
	public class HullDesignTests
	{
		private static OnBoundingBox Box(IEnumerable<IOnGeometry> geometry)
		{
			OnBoundingBox box = new OnBoundingBox();
			foreach (IOnGeometry g in geometry)
				box.Union(((OnGeometry)g).BoundingBox());
			return box;
		}

		private static void AssertBox(OnBoundingBox box, double x0, double y0, double z0, double x1, double y1, double z1)
		{
			Assert.Equal(x0, box.m_min.x, 6); Assert.Equal(y0, box.m_min.y, 6); Assert.Equal(z0, box.m_min.z, 6);
			Assert.Equal(x1, box.m_max.x, 6); Assert.Equal(y1, box.m_max.y, 6); Assert.Equal(z1, box.m_max.z, 6);
		}

		[Fact]
		public void PlaningHullFillsTheBoxOfItsPrincipalDimensions()
		{
			// As OrcaCreatePlaningHull: defaults, the prompt's values, then CurvesAndSurfaces.
			PlaningHullAssistant assistant = new PlaningHullAssistant();
			IDictionary<string, object> p = assistant.Parameters;
			p["LengthOnDeck"] = 8.0; p["BeamOnDeck"] = 3.0; p["DeckBeamAtTransom"] = 1.0;
			p["DeckHeightAtStem"] = 1.2; p["DeckHeightAtTransom"] = 1.2; p["SheerHeight"] = 1.0;
			p["StemRake"] = 0.0; p["TransomRake"] = 0.0; p["TransomHeight"] = -0.3;
			assistant.Parameters = p;
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(assistant.CalcGeometry(geometry, GeometryOutput.CurvesAndSurfaces));

			// Upright ends: transom at x = 0, stem at x = L; full beam at the transom (ratio 1);
			// flat sheer at 1.2; keel lowest at the transom (-0.3), rising only forward.
			AssertBox(Box(geometry), 0, -1.5, -0.3, 8, 1.5, 1.2);
			string name = null;
			Assert.Contains(geometry, g => g.GetUserString("Name", ref name) && name == "Hull Port");
			Assert.Contains(geometry, g => g.GetUserString("Name", ref name) && name == "Chine");
		}

		[Fact]
		public void RIBTubeRestsOnTheSheerAndStandsOutByItsRadius()
		{
			// As OrcaCreateRIB: the assistant gets the prompt's values, then GeometryOutputType.All.
			RIBAssistant assistant = new RIBAssistant();
			assistant.Parameters = new Dictionary<string, object>
			{
				{ "LengthOnDeck", 6.0 }, { "BeamOnDeck", 2.0 }, { "DeckBeamAtTransom", 1.0 },
				{ "DeckHeightAtStem", 0.8 }, { "DeckHeightAtTransom", 0.8 }, { "SheerHeight", 1.0 },
				{ "StemRake", 0.0 }, { "TransomRake", 0.0 }, { "TubeRadius", 0.25 }, { "TubeEndRadiusFactor", 1.0 }, { "NumCols", 7 }
			};
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(assistant.CalcGeometry(geometry, GeometryOutputType.All));

			string name = null;
			IOnGeometry[] tubes = geometry.Where(g => g.GetUserString("Name", ref name) && name.StartsWith("Tube")).ToArray();
			Assert.Equal(2, tubes.Length);
			OnBoundingBox stbd = Box(tubes.Where(g => g.GetUserString("Name", ref name) && name == "Tube Stbd"));
			// Full length; outboard edge at half beam + radius (1 + 0.25) at the transom; sits on the
			// 0.8 sheer, never higher than sheer + diameter.
			Assert.Equal(0.0, stbd.m_min.x, 6); Assert.Equal(6.0, stbd.m_max.x, 6);
			Assert.Equal(1.25, stbd.m_max.y, 6);
			Assert.InRange(stbd.m_min.z, 0.8, 0.8 + 1e-9 + 0.25);
			Assert.InRange(stbd.m_max.z, 0.8 + 0.25, 0.8 + 0.5 + 1e-9);
			Assert.Equal(-1.25, Box(geometry).m_min.y, 6);
		}

		[Fact]
		public void FoilSpansDownFromItsRootWithSweptTipAndRefusesAZeroSpan()
		{
			// As OrcaCreateFoil on OK: the form's values, then CalcGeometry along the x axis.
			FoilAssistant foil = new FoilAssistant();
			foil.Parameters = new Dictionary<string, object>
			{
				{ "RootChord", 1.0 }, { "TipChord", 0.6 }, { "Span", 2.0 }, { "Sweep", 30.0 }, { "Thickness", 0.12 }, { "HasBulb", false }
			};
			List<IOnGeometry> geometry = new List<IOnGeometry>();
			Assert.True(foil.CalcGeometry(geometry, FoilAxis.X));
			Assert.Single(geometry);
			OnBoundingBox box = Box(geometry);

			// Root at z = 0, tip at z = -2; tip trailing edge at 2 tan 30 + 0.6 = 1.7547;
			// leading edge at the root near x = 0; NACA 0012 half thickness at most 0.06 of the root chord.
			Assert.Equal(0.0, box.m_max.z, 6); Assert.Equal(-2.0, box.m_min.z, 6);
			Assert.Equal(2 * System.Math.Tan(System.Math.PI / 6) + 0.6, box.m_max.x, 6);
			Assert.InRange(box.m_min.x, 0.0, 0.01);
			Assert.InRange(box.m_max.y, 0.05, 0.06);
			Assert.Equal(-box.m_max.y, box.m_min.y, 9);

			List<IOnGeometry> none = new List<IOnGeometry>();
			foil.Parameters = new Dictionary<string, object> { { "Span", 0.0 } };
			Assert.False(foil.CalcGeometry(none, FoilAxis.X));
			Assert.Empty(none);
		}
	}
}
