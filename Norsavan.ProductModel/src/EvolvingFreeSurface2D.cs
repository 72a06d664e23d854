/*
 * Advances a free-surface boundary in time by multi-step integration of its elevation and
 * potential, with one integrator per component key for each of Z, Y and Phi. Initialize must run
 * once before Reset or TimeStep, since it fills both the inherited potentials and the integrator
 * dictionaries. TimeStep reads the PhiY, PhiZ and Phi left by the last boundary-value solve, steps
 * them forward, and writes back Phi, Eta and PhiT, which FreeSurfacePotential2D then returns as
 * boundary values for the next Dirichlet solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	public class EvolvingFreeSurface2D : FreeSurface2D
	{
		private int _intOrder;
		private FreeSurfaceIntegrationMethod _intMethod;
		private FreeSurfaceApproximation _approx;
		private IDictionary<string, IMultiStepIntegrator> _phiIntegrator;
		private IDictionary<string, IMultiStepIntegrator> _zIntegrator;
		private IDictionary<string, IMultiStepIntegrator> _yIntegrator;

		public EvolvingFreeSurface2D(double[] spacing, bool yPlus = true)
			: base(spacing, yPlus)
		{
			// An order of -1 and empty dictionaries mark an instance that has not been
			// initialized; Initialize supplies the real order and integrators.
			_intOrder = -1;
			_intMethod = FreeSurfaceIntegrationMethod.ExplicitImplicit;
			_approx = FreeSurfaceApproximation.WaveSlope;
			_zIntegrator = new Dictionary<string, IMultiStepIntegrator>();
			_yIntegrator = new Dictionary<string, IMultiStepIntegrator>();
			_phiIntegrator = new Dictionary<string, IMultiStepIntegrator>();
		}

		public void Initialize(IList<string> components, 
			FreeSurfaceIntegrationMethod integrationMethod, int integrationOrder, 
			FreeSurfaceApproximation approx)
		{
			Initialize(components);
			_intMethod = integrationMethod;
			_intOrder = integrationOrder;
			_approx = approx;
			// The integrator dictionaries are never cleared, so a second Initialize call throws
			// from Dictionary.Add on a key already present.
			foreach (var k in ComponentKeys)
			{
				_zIntegrator.Add(k, new AdamsBashforthIntegrator(integrationOrder));
				_yIntegrator.Add(k, new AdamsBashforthIntegrator(integrationOrder));
				// Z and Y always use Adams-Bashforth; only Phi switches, to Adams-Moulton for the
				// explicit-implicit scheme.
				if (integrationMethod == FreeSurfaceIntegrationMethod.EplicitExplicit)
					_phiIntegrator.Add(k, new AdamsBashforthIntegrator(integrationOrder));
				else if (integrationMethod == FreeSurfaceIntegrationMethod.ExplicitImplicit)
					_phiIntegrator.Add(k, new AdamsMoultonIntegrator(integrationOrder));
				else
					throw new NotImplementedException("FreeSurfaceIntegrationMethod not supported.");
			}
		}

		public override void Reset()
		{
			base.Reset();
			foreach (var k in ComponentKeys)
			{
				_yIntegrator[k].Reset();
				_zIntegrator[k].Reset();
				_phiIntegrator[k].Reset();
			}
		}

		public void TimeStep(double stepSize, double grav, double yDot = 0.0)
		{
			// NA and WaveSlope share the linear step; yDot is used only on that path, and the
			// nonlinear step ignores it.
			if (_approx == FreeSurfaceApproximation.NA || _approx == FreeSurfaceApproximation.WaveSlope)
				LinearTimeStepIntegration(stepSize, grav, yDot);
			else if (_approx == FreeSurfaceApproximation.WeakScatterer)
				throw new NotImplementedException("Not yet implemented.");
			else if (_approx == FreeSurfaceApproximation.Nonlinear)
				NonlinearTimeStepIntegration(stepSize, grav);
			else
				throw new InvalidOperationException("Invalid free surface approximation.");
		}

		private void LinearTimeStepIntegration(double stepSize, double grav, double yDot = 0.0)
		{
			foreach (var k in ComponentKeys)
			{
				var s = Potentials[k] as FreeSurfacePotential2D[];
				IList<double> eta = s.Select(d => d.Eta).ToArray();
				IList<double> phi = s.Select(d => d.Phi).ToArray();
				var outPhi = new double[N];
				var outEta = new double[N];
				// Elevation rate at each point: the vertical velocity, plus the yDot-weighted
				// slope term, minus the Mu damping of the current elevation.
				for (int i = 0; i < N; i++)
					outEta[i] = s[i].PhiZ + yDot * s[i].EtaY - Controls[i].Mu * s[i].Eta;
				var zInt = _zIntegrator[k].Step(eta, outEta, stepSize);
				IList<double> etaBC = null;
				// The explicit-implicit scheme feeds the just-advanced elevation into the Phi
				// equation; the explicit-explicit scheme uses the elevation from before this step.
				if (_intMethod == FreeSurfaceIntegrationMethod.ExplicitImplicit)
					etaBC = zInt;
				else if (_intMethod == FreeSurfaceIntegrationMethod.EplicitExplicit)
					etaBC = eta;
				for (int i = 0; i < N; i++)
					outPhi[i] = -grav * etaBC[i] + yDot * s[i].PhiY - Controls[i].Mu * s[i].Phi;
				var phiInt = _phiIntegrator[k].Step(phi, outPhi, stepSize);
				/* Correct the potential and zeta values to the internal, evolved values. */
				for (int i = 0; i < N; i++)
				{
					s[i].Eta = zInt[i];
					s[i].Phi = phiInt[i];
					// The PhiT stored here is what PhiTBC returns for the next time-derivative
					// solve.
					s[i].PhiT = -grav * zInt[i];
				}
			}
		}

		private void NonlinearTimeStepIntegration(double stepSize, double grav)
		{
			// The key is taken from the Phi integrators, so exactly one component must exist.
			if (ComponentKeys.Count != 1) throw new InvalidOperationException("Nonlinear time-stepping cannot be completed on multiple components.");
			var key = _phiIntegrator.Keys.First();
			var pot = Potentials[key] as FreeSurfacePotential2D[];
			IList<double> outY = Controls.Select(d => d.Y).ToArray();
			IList<double> outZ = Controls.Select(d => d.Z).ToArray();
			IList<double> phiIn = pot.Select(d => d.Phi).ToArray();
			var outPhi = new double[N];
			var outY1 = new double[N];
			var outZ1 = new double[N];
			for (int i = 0; i < N; i++)
			{
				var p = pot[i];
				outY1[i] = p.PhiY;
				outZ1[i] = p.PhiZ;
				outPhi[i] = 0.5 * (p.PhiY * p.PhiY + p.PhiZ * p.PhiZ);
			}
			var y = _yIntegrator[key].Step(outY, outY1, stepSize);
			var z = _zIntegrator[key].Step(outZ, outZ1, stepSize);
			// As in the linear step, the Phi rate uses the new Z for explicit-implicit and the old
			// Z for explicit-explicit.
			IList<double> zBC = null;
			if (_intMethod == FreeSurfaceIntegrationMethod.ExplicitImplicit)
				zBC = z;
			else if (_intMethod == FreeSurfaceIntegrationMethod.EplicitExplicit)
				zBC = outZ;
			for (int i = 0; i < N; i++)
			{
				var p = pot[i];
				outPhi[i] = 0.5 * (p.PhiY * p.PhiY + p.PhiZ * p.PhiZ) - grav * zBC[i];
			}
			var phi = _phiIntegrator[key].Step(phiIn, outPhi, stepSize);
			for (int i = 0; i < N; i++)
			{
				pot[i].Eta = z[i];
				pot[i].Phi = phi[i];
				// NaN marks PhiT as not computed in this mode.
				pot[i].PhiT = double.NaN;
				Controls[i].Y = y[i];
				Controls[i].Z = z[i];
				Sources[i].Y = y[i];
				// Sources take the new Y but are shifted in Z only by the change in elevation, so
				// any Z offset between a source and its control point is kept.
				Sources[i].Z += z[i] - outZ[i];
			}
		}
	}
}
