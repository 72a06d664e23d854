using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines the abstract class with common functionality for Static Force Models.
	/// </summary>
	public abstract class StaticForceModelBase : ForceModelBase, IStaticForceModel
	{
		#region Constructors
		/// <summary>
		/// Constructs a new instance of <see cref="StaticForceModelBase"/>.
		/// </summary>
		protected StaticForceModelBase()
		{
		}		
		#endregion

		#region IForceModel Members

		/// <summary>
		/// Gets an indicator used to determine if this force model provides a Jacobian (via the jacobian parameter <see cref="Evaluate(FenleLio.Geometry.IAxis2Placement,IStaticState,out Vector3DVal,out Vector3DVal,out IMatrix)" />)[Optional].
		/// </summary>
		/// <remarks>
		/// Unless an instance of this type is narrowed to a more specific type, this will return true.
		/// </remarks>
		public virtual bool HasJacobian
		{
			// Derived models without a Jacobian have to override this; otherwise the null
			// _outMatrix is reported as one.
			get { return true; }
		}

		/// <summary>
		/// <see cref="IForceModel.Evaluate(CoordinateFrame,IStaticState,out Vector3DVal,out Vector3DVal)" />
		/// Evaluates the force model and makes the results available to other clients.
		/// </summary> 
		/// <remarks>
		/// State must be of type <see cref="StateBase" />.
		/// </remarks> 
		public void Evaluate(CoordinateFrame outputFrame, IStaticState state, out Vector3DVal force, out Vector3DVal moment, out IMatrix jacobian)
		{
			var worldToEvaluate = ForceModelBase.CoordinateFrameToPlacement(outputFrame, state);
			Evaluate(worldToEvaluate, state, out force, out moment, out jacobian);
		}

		/// <summary>
		/// <see cref="IForceModel.Evaluate(IAxis2Placement,IStaticState,out Vector3DVal,out Vector3DVal)" />
		/// Evaluates the force model and makes the results available to other clients.
		/// </summary> 
		/// <remarks>
		/// State must be of type <see cref="StateBase" />.
		/// </remarks> 
		public void Evaluate(IAxis2Placement worldToEvaluate, IStaticState staticState, out Vector3DVal force, out Vector3DVal moment, out IMatrix jacobian)
		{
			Evaluate(worldToEvaluate, staticState, out force, out moment);
			// Reads the field that the base Evaluate has just set, so this line has to follow that
			// call.
			jacobian = _outMatrix;
		}

		/// <summary>
		/// Key/Value pair that provides the name and an element.
		/// </summary>
		[Browsable(false)]
		public override IDictionary<string, IElement> Elements
		{
			get
			{
				IDictionary<string, IElement> elements = base.Elements;
				// The base returns a new dictionary each time, so adding here does not change any
				// shared state; calling Add with an existing key would throw.
				elements.Add("Jacobian", new Element<IMatrix>(true, true, this.EvaluateOutMatrix, _outMatrixDescriptor));
				return elements;
			}
		}
		#endregion
	}
}
