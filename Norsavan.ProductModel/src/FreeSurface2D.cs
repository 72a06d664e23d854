/*
 * Builds a flat Dirichlet boundary of coincident control and source points along the Y axis at Z =
 * 0, and keeps one array of FreeSurfacePotential2D per component key whose Phi and PhiT serve as
 * boundary values for the BVP solver.
 */
using System;
using System.Collections.Generic;

namespace Norsavan.ProductModel
{
	public class FreeSurface2D : IBVPBoundary2D
	{
		private double _y0;
		private ControlPoint2D[] _controls;
		private PointSource2D[] _sources;
		private IDictionary<string, IPotential[]> _potentials;
		private IDictionary<string, double[]> _strengths;

		public FreeSurface2D(double[] spacing, bool yPlus = true)
		{
			int n = spacing.Length;
			_y0 = 0.0;
			_controls = new ControlPoint2D[n];
			_sources = new PointSource2D[n];
			double sum = 0;
			// Points sit at the running sum of the spacing, e.g. spacing {1, 2, 3} gives Y = 1, 3,
			// 6, or -1, -3, -6 when yPlus is false.
			for (int i = 0; i < n; i++)
			{
				double dy = spacing[i];
				if (yPlus)
					sum += dy;
				else
					sum -= dy;
				_controls[i] = new ControlPoint2D()
				{
					Y = sum,
					Z = 0.0,
					Length = dy,
				};
				_sources[i] = new PointSource2D() { Y = sum, Z = 0.0 };
			}
		}

		public void Update(double y0)
		{
			// Only the change from the previous offset is applied, so repeated calls with the same
			// y0 leave the points where they are.
			double dy = y0 - _y0;
			for (int i = 0; i < _controls.Length; i++)
			{
				_controls[i].Y += dy;
				_sources[i].Y += dy;
			}
			_y0 = y0;
		}

		public void Initialize(IList<string> components)
		{
			_potentials = new Dictionary<string, IPotential[]>();
			_strengths = new Dictionary<string, double[]>();
			foreach (var k in components)
			{
				var p = new FreeSurfacePotential2D[_controls.Length];
				for (int i = 0; i < _controls.Length; i++)
					p[i] = new FreeSurfacePotential2D();
				_potentials.Add(k, p);
				_strengths.Add(k, new double[_controls.Length]);
			}
		}

		public int N
		{ get { return _controls.Length; } }

		/// <summary>
		/// With the spacing example above and y0 = 0 this gives 6, or -6 for a negative-Y surface.
		/// </summary>
		public double Length
		{ get { return _controls[N - 1].Y - _y0; } }

		public ICollection<string> ComponentKeys { get { return _potentials.Keys; } }

		public BoundaryConditionType BCType
		{ get { return BoundaryConditionType.Dirichlet; } }

		public IBVPControl2D[] Controls
		{ get { return _controls; } }

		public IBVPSource2D[] Sources
		{ get { return _sources; } }

		public IDictionary<string, IPotential[]> Potentials
		{ get { return _potentials; } }

		/// <summary>
		/// The solver never reads this property here: for a Dirichlet boundary it sets the
		/// impulsive right-hand side to zero without reading it.
		/// </summary>
		public double[][] ImpulsivePotentials
		{
			get { throw new InvalidOperationException("The impulsive BC is zero for free surface."); }
			set { throw new InvalidOperationException("The impulsive BC is zero for free surface."); }
		}

		public virtual void Reset()
		{
			// The cast holds because Initialize fills every array with FreeSurfacePotential2D;
			// calling this before Initialize fails on the null dictionary.
			foreach (var k in _potentials.Values)
				foreach (var p in k as FreeSurfacePotential2D[])
					p.Reset();
		}
	}

	public class FreeSurfacePotential2D : Potential
	{
		public void Reset()
		{
			Phi = 0.0;
			PhiY = 0.0;
			PhiZ = 0.0;
			Eta = 0.0;
			EtaY = 0.0;
		}

		public double Eta { get; set; }
		public double EtaY { get; set; }

		/// <summary>
		/// The Dirichlet right-hand side is the current Phi, so the value to impose is set through
		/// Phi.
		/// </summary>
		public override double PhiBC
		{
			get { return Phi; }
			set { throw new InvalidOperationException("Cannot set BC, set Phi instead."); }
		}
		public override double PhiTBC
		{
			get { return PhiT; }
			set { throw new InvalidOperationException("Cannot set BC, set PhiT instead."); }
		}
	}
}
