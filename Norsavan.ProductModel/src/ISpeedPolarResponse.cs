using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A speed polar response contains a response function of speed and heading.
	/// </summary>
	public interface ISpeedPolarResponse 
	{
		/// <summary>
		/// Builds the response for the opposite side of the vessel, used when RequiresMirror is set
		/// so that only half the headings are computed.
		/// </summary>
		ISpeedPolarResponse CreateMirror();
		double ContourInterval
		{
			get;
		}
		bool SetContourInterval(double interval);
		/// <summary>
		/// Contours are regenerated between min and max at the given step; returns false when the
		/// interval cannot produce contours, for example a zero or negative step.
		/// </summary>
		bool SetContourInterval(double min, double max, double interval);
		IList<double> Contours
		{
			get;
		}

        int Count 
        {
            get;
        }

		bool RequiresMirror
		{
			get; set;
		}
		bool IsEnabled
		{
			get; set;
		}

		double Max
		{
			get;
		}

		double Min
		{
			get;
		}

		FenleLio.Geometry.IMesh Response
		{
			get;
		}

		/// <summary>
		/// Gets or sets the response units attribute, which specifies the units and reporting number of significant digits of the response function.
		/// </summary>
		/// <value>The response units.</value>
		UnitAttribute ResponseUnitsAttribute
		{
			get; 
            set;
		}

		/// <summary>
		/// Gets or sets the name of the response.
		/// </summary>
		/// <value>The name of the response.</value>
		string ResponseName
		{
			get; set;
		}

		/// <summary>
		/// The sea condition for which this polar response was computed or is to be computed.
		/// </summary>
		SeaCondition Wave
		{
			get; set;
		}

		int NumberHeadings
		{
			get;
		}

		int NumberSpeeds
		{
			get;
		}

        /// <summary>
        /// Returns a grid indexed by speed and heading, in the order of Speeds and Headings,
        /// converted to user units when requested.
        /// </summary>
        double[,] GetResponse(bool userUnits, StatisticalAmplitudeType statistics);

		/// <summary>
		/// The full list of speeds on which this response is defined.
		/// </summary>
		IList<double> Speeds
		{
			get;
		}

		/// <summary>
		/// The full list of headings on which this response is defined.
		/// </summary>
		IList<double> Headings
		{
			get;
		}
	}
}
