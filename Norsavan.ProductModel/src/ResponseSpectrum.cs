/*
 * Combines one RAO with a sea spectrum into a response spectrum. At each RAO frequency the
 * ordinate is |RAO|² times the sea spectrum at the wave frequency. The constructor integrates that
 * ordinate, and its products with powers 1 to 4 of the absolute encounter frequency, by the
 * trapezoidal rule in one pass. This yields the moments M0 to M4 used by the period, broadness and
 * extreme-response formulas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;

namespace Norsavan.ProductModel;

public class ResponseSpectrum
{
    private ISeaSpectrum _sea;
    private IResponseAmplitudeOperator _rao;
    private double[] _amplitudes;

    private double _m0;
    private double _m1;
    private double _m2;
    private double _m3;
    private double _m4;


    public ResponseSpectrum(IResponseAmplitudeOperator rao, ISeaSpectrum seaSpectrum)
    {
        _sea = seaSpectrum;
        _rao = rao;
        _amplitudes = new double[_rao.Count];

        var integrator = new MultivariateTrapezoidalIntegrator(0);
        // Integration starts at the first wave frequency with all five sums at zero. An RAO with
        // no points fails at Omegas[0].
        integrator.Reset(Omegas[0], new double[5]);
        for (int i = 0; i < _amplitudes.Length; i++)
        {
            double omega = Omegas[i];
            double omegaE = Math.Abs(OmegaEs[i]);
            double omegaESquared = omegaE * omegaE;

            // The integration variable is the wave frequency, while the moment weights use |ωe|.
            double dAmp = Math.Pow(_rao.Magnitudes[i], 2) * _sea.Evaluate(omega);
            _amplitudes[i] = dAmp;
            integrator.Step(omega, new double[]{dAmp, dAmp * omegaE, dAmp * omegaESquared, 
                                                dAmp * omegaE * omegaESquared, dAmp * omegaESquared * omegaESquared});
        }

        _m0 = integrator.Area[0];
        _m1 = integrator.Area[1];
        _m2 = integrator.Area[2];
        _m3 = integrator.Area[3];
        _m4 = integrator.Area[4];
    }

    #region Properties

    public double M0
    {
        get { return _m0; }
    }

    public double M1
    {
        get { return _m1; }
    }

    public double M2
    {
        get { return _m2; }
    }

    public double M3
    {
        get { return _m3; }
    }

    public double M4
    {
        get { return _m4; }
    }

    public double AverageZeroUpcrossingPeriod
    {
        // 2π√(M0/M2). Example: M0 = 1 and M2 = 0.04 give 2π·5 ≈ 31.4.
        get { return Math.PI * 2 * Math.Sqrt(_m0 / _m2); }
    }

    public double AverageMaximaPeriod
    {
        get { return Math.PI * 2 * Math.Sqrt(_m2 / _m4); }
    }

    public double Broadness
    {
        // √(1 − M2²/(M0·M4)). It is 0 when M2² equals M0·M4.
        get { return Math.Sqrt(1 - _m2 * _m2 / (_m0 * _m4)); }
    }

    public IList<double> Omegas
    {
        get { return _rao.Omegas; }
    }

    public IList<double> OmegaEs
    {
        get { return _rao.OmegaEs; }
    }

    public IResponseAmplitudeOperator RAO
    {
        get { return _rao; }
    }

    public ISeaSpectrum SeaSpectrum
    {
        get { return _sea; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a distribution that represents the response spectrum, over the absolute encounter frequencies by default
    /// </summary>
    /// <returns></returns>
    public ContinuousDistribution GetResponseSpectrum(bool useEncounterFrequency = true)
    {
        double[] omegas = useEncounterFrequency ? this.OmegaEs.ToArray() : this.Omegas.ToArray();
        for (int i = 0; i < omegas.Length; i++)
        {
            // Encounter frequencies can be negative, so every abscissa is made non-negative before
            // the distribution is built.
            omegas[i] = Math.Abs(omegas[i]);
        }

        return new ContinuousDistribution(omegas, _amplitudes);
    }

    public double GetExtremeResponse(double exposureTime, double alpha)
    {
        // exposureTime is multiplied by 3600, then divided by alpha and the zero-upcrossing period
        // to get N. The result is √(2 ln N)·√M0. Example: 3, alpha 1 and a period of 10 give N =
        // 1080 and a factor of about 3.74.
        return Math.Sqrt(2 * Math.Log(exposureTime * 3600 / alpha / this.AverageZeroUpcrossingPeriod)) * Math.Sqrt(this.M0);
    }

    public void GetEquivalentDesignWave(double exposureTime, double alpha, out double amplitude, out double waveLength)
    {
        //Find peak response
        int idx = 0;
        // The search starts from 0 at index 0, so with all magnitudes zero maxR stays 0 in the
        // division below.
        double maxR = 0;
        for (int i = 0; i < _rao.Magnitudes.Count; i++)
        {
            if (_rao.Magnitudes[i] > maxR)
            {
                maxR = _rao.Magnitudes[i];
                idx = i;
            }
        }

        amplitude = GetExtremeResponse(exposureTime, alpha) / maxR;
        double omega = _rao.Omegas[idx];
        // The wavelength is taken at the frequency of peak RAO magnitude, using the RAO's Depth.
        waveLength = GravityWaveHelper.LinearWavelength(omega, Gravity.StandardG, _rao.Depth);

    }

    public double GetTimeToExtremeAmplitude(double amplitude, double alpha)
    {
        // Solves the GetExtremeResponse relation for time: alpha·2π√(M0/M2)·exp(a²/(2·M0)). There
        // is no factor of 3600 here.
        return alpha * 2 * Math.PI * Math.Sqrt(this._m0 / this._m2) * Math.Exp(amplitude * amplitude / 2 / this._m0);

    }
    #endregion
}
