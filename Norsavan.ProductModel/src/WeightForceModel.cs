using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Static force model evaluating the weight of a rigid body.
	/// </summary>
 	[TypeConverter(typeof(WeightForceModelConverter))]
	public class WeightForceModel : StaticForceModelBase
	{
		#region Functions

		/// <summary>
		/// Default constructor.
		/// </summary>
		public WeightForceModel() : base()
		{
			// no initialize
			_environment = null;
			// Both references stay null until Initialize succeeds. Evaluating before that
			// dereferences null.
			_mass = null;
		}

		/// <summary>
		/// Properly evaluate the weight.
		/// </summary>
		/// <param name="worldToEvaluation"/>
		/// <param name="staticState"/>
		/// <remarks>
		///		<para>Overrides the base class's implementation of this method to 
		///		properly evaluate the weight..</para>
		/// </remarks>
		/// <param name="force"/>
		/// <param name="moment"/>
		/// <param name="jacobian"/>
		protected override void  InternalEvaluate
			(IAxis2Placement worldToEvaluation, IStaticState staticState, 
			out Vector3DVal force, out Vector3DVal moment, out IMatrix jacobian)
		{
			force = new Vector3DVal();
			moment = new Vector3DVal();
			jacobian = new Matrix(6, 6, 0.0);


			//  get the gravity vector, point is already in world coords.
			Vector3DVal gVec = _environment.EvaluateCorrectedGravity(staticState.Position);
			// Weight force is mass times the corrected gravity vector at the body position,
			// component by component.
			Vector3DVal forceVec = new Vector3DVal(_mass.Mass * gVec.X, _mass.Mass * gVec.Y, _mass.Mass * gVec.Z);
			//  statePt is mass center in body coords (eq, S&O 5.4)
			Vector3DVal massPt = new Vector3DVal(staticState.Position) * forceVec;

			//  evaluate force and moment, eq. 5.7 and 5.8
			worldToEvaluation.Value.TransformForceMoment(forceVec, massPt, out force, out moment);

			// The origin of the inverse placement is the evaluation-frame origin expressed in
			// world coordinates.
			Point3DVal cb = worldToEvaluation.Inverse.Origin;

			//derivitive wrt displacement:
			//derive:  x X F  wrt displacement vec:
			Vector3DVal dxF = cb - staticState.Position;
				
				//j1 x (a,b,c) = (0,c,-b)
			Vector3DVal dj1xF = new Vector3DVal(0, dxF.Z, -dxF.Y) * forceVec;
				//j2 x (a,b,c) = (-c,0,a)
			Vector3DVal dj2xF = new Vector3DVal(-dxF.Z, 0, dxF.X) * forceVec;
				//j3 x (a,b,c) = (b,-a,0)
			Vector3DVal dj3xF = new Vector3DVal(dxF.Y, -dxF.X, 0) * forceVec;


			//moment components, derivitive wrt displacement:
			jacobian[3, 3] = dj1xF.X;
			jacobian[3, 4] = dj1xF.Y;
			jacobian[3, 5] = dj1xF.Z;

			jacobian[4, 3] = dj2xF.X;
			jacobian[4, 4] = dj2xF.Y;
			jacobian[4, 5] = dj2xF.Z;

			jacobian[5, 3] = dj3xF.X;
			jacobian[5, 4] = dj3xF.Y;
			jacobian[5, 5] = dj3xF.Z;

			Matrix arg1a, arg1b, arg2a, arg2b;
			IMatrix term;
			Matrix worldToEval = new Matrix(3, 3);
			Vector3DVal temp;

			// extract the rotational component of worldToEvaluation
			worldToEval[0, 0] = worldToEvaluation.XAxis.X;
			worldToEval[1, 0] = worldToEvaluation.XAxis.Y;
			worldToEval[2, 0] = worldToEvaluation.XAxis.Z;

			worldToEval[0, 1] = worldToEvaluation.YAxis.X;
			worldToEval[1, 1] = worldToEvaluation.YAxis.Y;
			worldToEval[2, 1] = worldToEvaluation.YAxis.Z;

            temp = worldToEvaluation.ZAxis;
			worldToEval[0, 2] = temp.X;
			worldToEval[1, 2] = temp.Y;
			worldToEval[2, 2] = temp.Z;

			// perform the transformation on the appropriate submatrix blocks
			arg1a = jacobian.Submatrix(0, 2, 0, 2) as Matrix; 
			term = worldToEval * arg1a;

			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					jacobian[i, j] = term[i, j];

			arg1b = jacobian.Submatrix(0, 2, 3, 5) as Matrix; 
			term = worldToEval * arg1b;

			for (int i = 0; i < 3; i++)
				for (int j = 3; j < 6; j++)
					jacobian[i, j] = term[i, j - 3];

			arg2a = jacobian.Submatrix(3, 5, 0, 2) as Matrix; 
			term = worldToEval * arg2a;

			for (int i = 3; i < 6; i++)
				for (int j = 0; j < 3; j++)
					jacobian[i, j] = term[i - 3, j];

			arg2b = jacobian.Submatrix(3, 5, 3, 5) as Matrix; 
			term = worldToEval * arg2b;

			for (int i = 3; i < 6; i++)
				for (int j = 3; j < 6; j++)
					jacobian[i, j] = term[i - 3, j - 3];
		} // end of InternalEvaluate function


		/// <summary>
		/// Initializes the reference to the body.
		/// </summary>
		/// <param name="body">The body.</param>
		/// <returns></returns>
		public override bool Initialize(IRigidBody body)
		{
			bool initialized = base.Initialize(body);

            try
            {
                // The cast throws for a body without IMass; the catch turns that, like a missing
                // gravity environment, into a false result instead of an exception.
                _mass = (IMass)body;

                if (_mass == null)
                {
                    throw new ArgumentException("WeightForceModel expected a rigid body supporting IMass.");
                }

                // The gravity environment is looked up by the fixed key "GravityEnvironment" from
                // the mediator service elements.
                _environment = (this.MediatorService.Elements["GravityEnvironment"].Value) as IGravitationalFieldEnvironment;

                if (_environment == null)
                {
                    throw new ArgumentException("Could not find a gravity environment in the mediator service elements");
                }
            }
            catch
            {
                // Any failure, including a missing key, reports not initialized even if the base
                // class succeeded.
                initialized = false;
            }

			return initialized;
		}
		#endregion
		#region Data

		[NoAutoInitialize]
		private IMass _mass;
		[NoAutoInitialize]
		private IGravitationalFieldEnvironment _environment;
		#endregion
	} // end of WeightForce class
}
