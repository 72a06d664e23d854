using System;
using System.Collections.Generic;
using System.ComponentModel;
using Norsavan.ProductModel;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	[TypeConverter(typeof(HydrostaticForceModelConverter))]
	[IsNotRegisteredForceModel]
	public class HydrostaticForceModel : StaticForceModelBase, IHydrostaticForceModel
	{
		[NoAutoInitialize]
		protected IGravitationalFieldEnvironment _gravityEnviroment;
        [NoAutoInitialize]
        protected Dictionary<AnalysisMesh, IAxis2Placement> _meshes;
		[NoAutoInitialize]
        protected Vector3DVal _lastBodyCF;

		public HydrostaticForceModel()
		{
			_meshes = new Dictionary<AnalysisMesh, IAxis2Placement>();
		}

		/// <summary>
		/// The modeler's CF location, in body coordinates, as last evaluated.
		/// </summary>
		/// <returns></returns>
		public Vector3DVal LastBodyCF { get { return _lastBodyCF; } }

		#region IForceModel Members
		/// <summary>
		/// Initialize the model.
		/// </summary>
		/// <returns></returns>
		/// <remarks>Limit errors to those directly occuring on Initialize.  For example,
		/// don't catch errors in Evaluate.</remarks>
		public override bool Initialize(IRigidBody body)
		{
			bool ok = base.Initialize(body);

			try
			{
				//Do model specific initialization.
				_meshes.Clear();

				// Meshes supplied through the mediator take precedence; the body's placed
				// displacers are used only when none were found.
				if ((MediatorService != null) && MediatorService.Elements.ContainsKey("DisplacerMeshes"))
				{
					IDictionary<AnalysisMesh, IAxis2Placement> foundMeshes
						= MediatorService.Elements["DisplacerMeshes"].Value as IDictionary<AnalysisMesh, IAxis2Placement>;

					if (foundMeshes != null)
					{
                        foreach (var pair in foundMeshes)
                        {
                            _meshes.Add(pair.Key, pair.Value);
                        }
					}
				}

				if (_meshes.Count == 0)
				{
					foreach ( KeyValuePair<IDisplacer, IAxis2Placement> de in body.GetPlacedComponents<IDisplacer>() )
						_meshes.Add(new AnalysisMesh(de.Key.Brep, null), de.Value);
				}

				if ( _meshes.Count > 0 )
					ok = true;
				else
					ok = false;

				// A missing gravity environment makes initialization fail, because every
				// evaluation needs it.
				_gravityEnviroment = MediatorService.Elements["GravityEnvironment"].Value as IGravitationalFieldEnvironment;

				if ( _gravityEnviroment == null )
					ok = false;
			}
			catch
			{
				ok = false;
			}

			return ok;
		}

		/// <summary>
		/// Actual force/moment calculation routine.  The function is operating in specified frames.  The 
		/// field body frame is only needed because position and attitude information is encoded in it.  The
		/// evaluation frame is the CF frame as of the previous state for analytic force modules due to the
		/// slow updating of analysis at one state being used for the next, otherwise it is the computation
		/// frame.
		/// </summary>
		/// <param name="worldToEvaluation">The world to evaluation frame axis placement.</param>
		/// <param name="staticState">Static state, which contains the body frame info.</param>
		/// <param name="force"> The force in evaluation coordinates.</param>
		/// <param name="moment">The computed moment in evaluation coordinates.</param>
		/// <param name="jacobian">Matrix of partial derivatives of force and moment.</param>
		protected override void InternalEvaluate(IAxis2Placement worldToEvaluation, IStaticState staticState, out Vector3DVal force, out Vector3DVal moment, out IMatrix jacobian)
		{
			force = new Vector3DVal();
			moment = new Vector3DVal();
			// Six rows, three forces then three moments, by one column per state variable.
			jacobian = new Matrix(6, staticState.StateVector.Count, 0.0);

			double totalVolume = 0;
			double totalWaterplaneArea = 0;
			double totalIxx = 0;
			Vector3DVal totalV2 = new Vector3DVal(0, 0, 0);
			Vector3DVal totalMoment = new Vector3DVal(0, 0, 0);
			Vector3DVal totalDD2 = new Vector3DVal(0, 0, 0);
			Extent3d extent = new Extent3d();

			IWaveSystem calmWater = (MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment).GetEquivalentCalmWater().GetStateful(0);

			foreach (KeyValuePair<AnalysisMesh, IAxis2Placement> el in _meshes)
			{
				AnalysisMesh mesh = el.Key;
				// Meshes are moved to world coordinates before each evaluation, so the integrals
				// below are all taken in the world frame.
				mesh.TransformToWorldCoordinates(el.Value.Value * staticState.BodyToWorld);
				mesh.ComputeAnalysisData(calmWater, false, true);

				double volume;
				double ixx;
				Vector3DVal moments;
				mesh.IntegrateWetSurface(CoordinateFrame.World, 
                    out ixx, 
                    out volume, 
                    out moments);
				double waterplaneArea;
				Vector3DVal vwp;
				Vector3DVal dd2;
				mesh.IntegrateWaterplane(CoordinateFrame.World, 
                    out waterplaneArea, 
                    out vwp, 
                    out dd2);
				totalVolume += volume;
				totalWaterplaneArea += waterplaneArea;
				totalV2 += moments;
				totalIxx += ixx;
				totalMoment += vwp;
				totalDD2 += dd2;

				Extent3d meshExtent = mesh.GetMaxExtent(CoordinateFrame.World);
				extent.IncludePoint(meshExtent.Max);
				extent.IncludePoint(meshExtent.Min);
			}

			double density = calmWater.FluidProperties.MassDensity;

			// compute hydrostatic pressure force and moment
			Point3DVal evalCenterOfBuoyancy = new Point3DVal(0, 0, 0);
			Point3DVal worldCenterOfBuoyancy = new Point3DVal(0, 0, 0);

			// With no wetted volume the centre of buoyancy stays at the origin rather than
			// dividing by zero.
			if ( !MathUtil.IsZero(totalVolume) )
				evalCenterOfBuoyancy = new Point3DVal(totalV2 / totalVolume);

			Vector3DVal gravity = _gravityEnviroment.EvaluateCorrectedGravity(evalCenterOfBuoyancy);

			// Buoyancy acts opposite to gravity, so the weight of displaced fluid is negated; with
			// volume 2, density 1025 and g.Z -9.81 this gives about +20110 upward.
			Vector3DVal b1 = new Vector3DVal(0, 0, totalVolume * density * gravity.Z * -1);
			Vector3DVal c1 = new Vector3DVal(evalCenterOfBuoyancy) * b1;

			// compute water-plane pressure force and moment
			if (!MathUtil.IsZero(totalWaterplaneArea))
			{
				worldCenterOfBuoyancy = new Point3DVal(totalMoment / totalWaterplaneArea);

				Vector3DVal vVal = new Vector3DVal(worldCenterOfBuoyancy*staticState.WorldToBody);
				if (staticState is EulerHydrostaticState)
				{
					// Only Euler hydrostatic states record the centre of flotation returned by
					// LastBodyCF; other states leave the previous value in place.
					_lastBodyCF = vVal;
				}
			}

			// Gravity is evaluated again at the centre of flotation, because the waterplane terms
			// act there and not at the centre of buoyancy.
			gravity = _gravityEnviroment.EvaluateCorrectedGravity(worldCenterOfBuoyancy);
			Vector3DVal b2 = new Vector3DVal(0, 0, totalWaterplaneArea * density * gravity.Z);
			if (MathUtil.IsZero(b2.Length))
			{
				// With no waterplane area (fully submerged or clear of the water), the plan area
				// of the world extent stands in so the heave stiffness is never zero.
				b2 = new Vector3DVal(b2.X, b2.Y, (extent.Max.Y - extent.Min.Y)*(extent.Max.X - extent.Min.X) * density * gravity.Z);
			}

			Vector3DVal c2 = new Vector3DVal(0, 0, 0);
			Vector3DVal c3 = new Vector3DVal(0, 0, 0);

			// Both divisions below need a nonzero volume and waterplane area; otherwise the roll
			// and pitch stiffness terms stay zero.
			if (!MathUtil.IsZero(totalVolume) && !MathUtil.IsZero(totalWaterplaneArea))
			{
				// Shifts the waterplane second moments from the world origin to the centroid of
				// the waterplane area (parallel axis rule), so ydd2 and zdd2 are metacentric
				// radii.
				totalDD2 -= new Vector3DVal(totalWaterplaneArea*Math.Pow(worldCenterOfBuoyancy.Y, 2),
					totalWaterplaneArea*Math.Pow(worldCenterOfBuoyancy.X, 2), 0);
				double ydd2 = totalDD2.X / totalVolume;
				double zdd2 = totalDD2.Y / totalVolume;

				c2 = new Vector3DVal(-b1.Z * ydd2, 0, 0);
				c3 = new Vector3DVal(0, -b1.Z * zdd2, 0);
			}

			// partial derivative of CB wrt attitude
			Vector3DVal pd2 = new Vector3DVal(0, 0, 0);

			Vector3DVal pd4 = new Vector3DVal(0, 0, 0);
			Vector3DVal pd5 = new Vector3DVal(0, 0, 0);

			AffineMatrix3DVal worldToEvaluationVal = worldToEvaluation.Value;
			worldToEvaluationVal.TransformForceMoment(b1, c1, out force, out moment);
			Vector3DVal newCb = new Vector3DVal(worldCenterOfBuoyancy * worldToEvaluationVal);
			pd4 = newCb * b2;
            pd5 = new Vector3DVal(0, 0, newCb.Y * b2.Z);
            pd2 = new Vector3DVal(0, 0, -newCb.X * b2.Z);

			// Column 2 holds derivatives with respect to heave, columns 3 and 4 those with respect
			// to roll and pitch; all other columns stay zero.
			jacobian[0, 2] = b2.X;
			jacobian[1, 2] = b2.Y;
			jacobian[2, 2] = b2.Z;
			jacobian[3, 2] = pd4.X;
			jacobian[4, 2] = pd4.Y;
			jacobian[5, 2] = pd4.Z;

			jacobian[0, 3] = pd5.X;
			jacobian[1, 3] = pd5.Y;
			jacobian[2, 3] = pd5.Z;
			jacobian[3, 3] = c2.X;
			jacobian[4, 3] = c2.Y;
			jacobian[5, 3] = c2.Z;

			jacobian[0, 4] = pd2.X;
			jacobian[1, 4] = pd2.Y;
			jacobian[2, 4] = pd2.Z;
			jacobian[3, 4] = c3.X;
			jacobian[4, 4] = c3.Y;
			jacobian[5, 4] = c3.Z;

			// convert jacobian
			Matrix eval2world = null;
			Matrix jtemp1 = null;
			Matrix body2eval = null;
			Matrix jtemp2 = null;
			IMatrix jtemp3;
			Matrix world2eval = null;

			world2eval = new Matrix(3, 3);
			world2eval[0, 0] = worldToEvaluation.XAxis.X;
			world2eval[1, 0] = worldToEvaluation.XAxis.Y;
			world2eval[2, 0] = worldToEvaluation.XAxis.Z;

			world2eval[0, 1] = worldToEvaluation.YAxis.X;
			world2eval[1, 1] = worldToEvaluation.YAxis.Y;
			world2eval[2, 1] = worldToEvaluation.YAxis.Z;

			Vector3DVal vector3DVal = worldToEvaluation.ZAxis;
			world2eval[0, 2] = vector3DVal.X;
			world2eval[1, 2] = vector3DVal.Y;
			world2eval[2, 2] = vector3DVal.Z;


			// Each 3x3 block of the Jacobian is rotated into evaluation axes in turn; every block
			// is read out before it is overwritten.
			jtemp1 = jacobian.Submatrix(0, 2, 0, 2) as Matrix;
			jtemp3 = world2eval * jtemp1;

			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					jacobian[i, j] = jtemp3[i, j];
				}
			}

			body2eval = jacobian.Submatrix(0, 2, 3, 5) as Matrix;
			jtemp3 = world2eval * body2eval;

			for (int i = 0; i < 3; i++)
			{
				for (int j = 3; j < 6; j++)
				{
					jacobian[i, j] = jtemp3[i, j - 3];
				}
			}

			eval2world = jacobian.Submatrix(3, 5, 0, 2) as Matrix;
			jtemp3 = world2eval * eval2world;

			for (int i = 3; i < 6; i++)
			{
				// All three columns of this block are written back.
				for (int j = 0; j < 3; j++)
				{
					jacobian[i, j] = jtemp3[i - 3, j];
				}
			}

			jtemp2 = jacobian.Submatrix(3, 5, 3, 5) as Matrix;
			jtemp3 = world2eval * jtemp2;

			for (int i = 3; i < 6; i++)
			{
				for (int j = 3; j < 6; j++)
				{
					jacobian[i, j] = jtemp3[i - 3, j - 3];
				}
			}
		}
		#endregion
	}
}
