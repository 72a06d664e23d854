/*
 * Combines several thin-ship hulls into one wave pattern: for each wave angle it sums every hull's
 * Kochin value, phase-shifted by that hull's origin offset from this group's origin. The
 * constructor fills the combined amplitudes before computing the resistance components.
 */
using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.HPC;
using FenleLio.Math;

namespace Norsavan.ProductModel;

public class MichellMultiHull : MichellThinShip
{
	private IList<MichellThinShip> _hulls;

	public MichellMultiHull(IList<MichellThinShip> hulls, Point3DVal origin, double u, double density, int nTheta = 300)
		: base(origin, u, density, nTheta)
	{
		_hulls = hulls;
		CalculateKochinFunction();
		CalculateWaveResistanceComponents();
	}

	private void CalculateKochinFunction()
	{
		// Each angle index is independent, so the angles run in parallel. The first hull's angle
		// and wave-number grid is the reference, so at least one hull is needed.
		FenleLio.HPC.Parallel.For(0, _hulls[0].Thetas.Count, (int i) =>
		{
			double theta = _hulls[0].Thetas[i];
			double cosTheta = System.Math.Cos(theta);
			double sinTheta = System.Math.Sin(theta);
			double waveNumber = _hulls[0].WaveNumbers[i];
			ComplexVal sumPos = default(ComplexVal);
			ComplexVal sumNeg = default(ComplexVal);
			foreach (MichellThinShip hull in _hulls)
			{
				if (hull.Thetas[i] != theta)
				{
					throw new ArgumentException("Inconsistent theta definitions in MichellMultHull.");
				}
				if (hull.WaveNumbers[i] != waveNumber)
				{
					throw new ArgumentException("Inconsistent wave numbers in MichellMultHull, check speeds.");
				}
				// The phase is the wave number times the offset projected on (cosθ, sinθ), or on
				// the mirrored (cosθ, −sinθ) below. For example, an offset of (0, 2) with k=1 and
				// θ=π/2 gives +2 and −2.
				double phasePos = waveNumber * ((hull.Origin.X - Origin.X) * cosTheta + (hull.Origin.Y - Origin.Y) * sinTheta);
				double phaseNeg = waveNumber * ((hull.Origin.X - Origin.X) * cosTheta - (hull.Origin.Y - Origin.Y) * sinTheta);
				sumPos += hull.KochinFunction[i] * ComplexVal.Polar(1.0, phasePos);
				sumNeg += hull.KochinFunction[i] * ComplexVal.Polar(1.0, phaseNeg);
			}
			_aPos[i] = sumPos;
			_aNeg[i] = sumNeg;
		});
	}
}
