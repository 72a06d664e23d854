using FenleLio.ProductModel;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A stability point of interest is a point on the hull in terms of X/LPP, Y and surface normal.
	/// </summary>
	public partial interface IStabilityPointOfInterest : IAnalysisPointOfInterest
	{
		/// <summary>
		/// When false this point is left out of the stability calculation.
		/// </summary>
		bool Calculate
		{
			get;
			set;
		}

		/// <summary>
		/// A point which allows water in once it goes under the waterline, and so limits the usable
		/// range of heel.
		/// </summary>
		bool IsDownflooding
		{
			get;
			set;
		}
	}
}
