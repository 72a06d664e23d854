/*
 * A COM-visible simulation that pairs a stability analysis and an initial static state with the
 * results it gathers, and exposes Succeeded and LastError to report the outcome.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.Framework;


namespace Norsavan.ProductModel
{
	[ComVisible(true)]
	public interface IStabilitySimulation : ISimulation
	{
		IStabilityAnalysis Analysis
		{
			get;
			set;
		}

		IList<IStabilityResult> Results
		{
			get;
		}

		bool UpcrossingsOnly
		{
			get;
			set;
		}

		bool Succeeded
		{
			get;
		}

        IStaticState InitialState
        {
            get;
            set;
        }

		string LastError
		{
			get;
		}
	}
}
