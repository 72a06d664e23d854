using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A strip theory section is a component of a strip theory hydrodynamic coefficient set.
	/// </summary>
	/// <remarks><para>
	/// A set of strip theory sections is composed as consecutive sectional hydrodynamic residues for a single vessel.
	/// Each strip theory section consists of multiple transformed section, generally a single transformed section for
	/// each discrete side slip angle.  Invariant hydrodynamic residues of the original section are stored here for access
	/// after new transformed sections are needed during a maneuvering simulation.
	/// </para></remarks>
	public interface IStripTheorySection : IReferenceable, INotifyPropertyChanged
	{
		/// <summary>
		/// Roll or side-slip angles; every index named phiIndex refers to this list.
		/// </summary>
		IList<double> Phis
		{
			get;
		}

		/// <summary>
		/// Runs parallel to Phis, with one draft for each angle.
		/// </summary>
		IList<double> DraftsPerPhi
		{
			get;
		}

		IList<double> RelativeHeights
		{
			get;
		}

		IList<double> NonDimensionalWaveNumbers
		{
			get;
		}

		/// <summary>
		/// Frequencies computed for one angle and relative height, returned dimensional or
		/// nondimensional as dimType asks.
		/// </summary>
		IList<double> GetFrequencies(int phiIndex, int relativeHeightIndex, DimensionWithType dimType);

		Point3DVal CenterOfMass
		{
			get;
		}

		Guid SectionRef
		{
			get;
		}

		IHull Hull
		{
			get; set;
		}

		/// <summary>
		/// True when the frequency list includes the infinite-frequency limit used for the
		/// added-mass asymptote.
		/// </summary>
		bool IncludesInfiniteFrequency
		{
			get;
		}

		bool SetTransformedSectionProperties(int phiIndex, int relativeHeightIndex, StripTheorySectionProperties sectionProperties);
		StripTheorySectionProperties GetTransformedSectionProperties(int phiIndex, int relativeHeightIndex);

		IList<StripTheorySegment> GetPerTransformedSectionData(int phiIndex, int relativeHeightIndex);
		bool SetPerTransformedSectionData(int phiIndex, int relativeHeightIndex, IList<StripTheorySegment> segments);

		/// <summary>
		/// Complex coefficient addressed by five indices; each index must stay inside the range of
		/// its list.
		/// </summary>
		ComplexVal this[int i, int j, int k, int m, int n]
		{
			get;
		}
	}
}
