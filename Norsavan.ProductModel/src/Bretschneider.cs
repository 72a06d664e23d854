/*
 * Defines a Bretschneider sea spectrum from a significant wave height and a modal frequency,
 * rejects values that are not positive, and precomputes two coefficients from them. The
 * parameterised constructor and PostDeserialize both go through initParameters, so the
 * coefficients are rebuilt whenever the two parameters are set or restored.
 */
using System;
using System.ComponentModel;
using Norsavan.ProductModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Class encapsulating a simple Bretschneider sea spectrum that is defined by 
	/// two parameters:
	/// H 1/3 (significant wave height) and omega0 (the modal frequency).
	/// </summary>
	[TypeConverter(typeof(SeaSpectrumConverter))]
	public class Bretschneider : SeaSpectrumBase, ISeaSpectrum
	{
		public Bretschneider() : base() { }

		public Bretschneider(double sigHeight, double modalFreq) : base()
		{
			initParameters(sigHeight, modalFreq);
		}

		private void initParameters(double sigHeight, double modalFreq)
		{
			if (sigHeight <= 0)
			{
				throw new ArgumentOutOfRangeException("Significant Wave Height must be greater than zero.");
			}
			if (modalFreq <= 0)
			{
				throw new ArgumentOutOfRangeException("Modal Frequency must be greater than zero.");
			}
			_sigHeight = sigHeight;
			_modalFreq = modalFreq;

			// Despite its name, this holds the modal frequency to the fourth power, which both
			// coefficients share.
			double omega02 = Math.Pow(_modalFreq, 4.0);

			// Example: a height of 2 and a frequency of 1 give _A = 0.3125*4*1 = 1.25 and _B =
			// 1.25*1 = 1.25.
			_A = 0.3125 * Math.Pow(_sigHeight, 2.0) * omega02;
			_B = 1.25 * omega02;
		}

		[Browsable(false)]
		[FenleLio.Framework.DisplayName("Spectrum Type")]
		[Category("Spectrum Parameters"), Description("The type of sea spectrum.")]
		[PropertyOrder(1)]
		public SeaSpectrumType Type { get { return SeaSpectrumType.Bretschneider; } }

		[NoPrePostDeserialize()]
		public override void PostDeserialize()
		{
			base.PostDeserialize();
			// Rebuilds _A and _B from the restored height and frequency, and also re-runs the
			// positive-value checks on them.
			initParameters(_sigHeight, _modalFreq);
		}
	}
}
