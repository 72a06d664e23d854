/*
 * Turns a set of RAOs and one sea spectrum into time-domain responses at a fixed speed and
 * heading, with one linear wave system per motion type. The constructor checks every RAO against
 * that speed and heading, builds a ResponseSpectrum for each RAO, then splits the frequency axis
 * into bands. For each band and motion it adds one Airy component whose amplitude comes from the
 * response spectrum's area over the band. Evaluate then sets the time on each system and samples
 * its surface elevation at x.
 */
using System;
using System.Collections.Generic;

using Norsavan.ProductModel;
using FenleLio.Math;


namespace Norsavan.ProductModel;

public class ResponseEnvironment
{
    #region Private Data Members
    private Dictionary<MotionType, IResponseAmplitudeOperator> _raos;
    private Dictionary<MotionType, LinearWaveSystem> _vesselResponses;
    private ISeaSpectrum _seaSpectrum;
    private Dictionary<MotionType, ResponseSpectrum> _responseSpectrums;
    private double _speed;
    private double _heading;
    private bool _useRandomPhase;

    #endregion

    #region Construction and Destruction

    public ResponseEnvironment(ISeaSpectrum seaSpectrum, Dictionary<MotionType, IResponseAmplitudeOperator> raos, double speed, double heading, bool useRandomPhase)
    {
        checkSpeedHeadingOfRAOs(raos, speed, heading);
        _seaSpectrum = seaSpectrum;
        _raos = raos;
        _speed = speed;
        _heading = heading;
        _useRandomPhase = useRandomPhase;
        _vesselResponses = new Dictionary<MotionType, LinearWaveSystem>();
        _responseSpectrums = new Dictionary<MotionType, ResponseSpectrum>();

        computeVesselResponses();
    }

    private void checkSpeedHeadingOfRAOs(Dictionary<MotionType, IResponseAmplitudeOperator> raos, double speed, double heading)
    {
        // Uses exact floating-point equality, so any RAO that differs by any amount throws before
        // a field is assigned.
        foreach (IRAODataSet i in raos.Values)
        {
            if (i.Heading != heading || i.Speed != speed)
            {
                throw new ArgumentException("The RAO speed and heading are not consistent with the Response Environment");
            }
        }
    }

    private void computeVesselResponses()
    {
        IList<IList<IWaveComponent>> waveComponents = new List<IList<IWaveComponent>>();
        // Creates one empty component list per RAO present. Which list belongs to which motion is
        // decided later by position in tempKeys.
        foreach (MotionType i in Enum.GetValues(typeof(MotionType)))
        {
            if (_raos.ContainsKey(i))
            {
                waveComponents.Add(new List<IWaveComponent>());
                _responseSpectrums[i] = new ResponseSpectrum(_raos[i], _seaSpectrum);
            }
        }

        MotionType[] tempKeys = new MotionType[_raos.Keys.Count];
        _raos.Keys.CopyTo(tempKeys, 0);

        // The first key's frequency grid serves every motion. Phases[i] of each RAO is read at
        // this grid's indices.
        IList<double> omegas = _raos[tempKeys[0]].Omegas;

        double wvsize;
        double phase = 0;
        double lastVal = 0;
        double wv;
        double nextVal;

        var uniformDistribution = new Troschuetz.Random.ContinuousUniformDistribution();

        for (int i = 0; i < omegas.Count; i++)
        {
            wv = omegas[i];
            // Band i runs from the previous edge to the midpoint with the next frequency. The
            // first band starts at 0 and the last ends at twice its frequency. Example: omegas
            // 0.4, 0.6 and 0.8 give the bands [0, 0.5], [0.5, 0.7] and [0.7, 1.6].
            if (i == omegas.Count - 1)
            {
                nextVal = 2 * wv;

            }
            else
            {
                nextVal = (omegas[i + 1] + wv) / 2;
            }

            // One random phase is drawn per frequency and added to every motion, so the motions
            // keep their relative RAO phases.
            if (_useRandomPhase)
            {
                phase = 2 * Math.PI * uniformDistribution.NextDouble();
            }
            else
            {
                phase = 0;
            }

            for (int j = 0; j < _raos.Count; j++)
            {
                MotionType r = tempKeys[j];

                double theta = _raos[tempKeys[j]].Phases[i];

                double a = Math.Min(lastVal, nextVal);
                double b = Math.Max(lastVal, nextVal);

                ContinuousDistribution rs = _responseSpectrums[r].GetResponseSpectrum(false);

                // The amplitude is √(2·area) of the response spectrum over the band. The spectrum
                // is taken over wave frequencies rather than encounter frequencies.
                wvsize = Math.Sqrt(2 * rs.Integrate(a, b));

                waveComponents[j].Add(new AiryWaveComponent(wvsize, wv, theta + phase, 0)); //the RAO phase is already relative to the vessel

            }

            lastVal = nextVal;
        }

        for (int i = 0; i < tempKeys.Length; i++)
        {
            // waveComponents[i] holds the components built for tempKeys[i], so each motion gets
            // its own system.
            _vesselResponses.Add(tempKeys[i], new LinearWaveSystem(waveComponents[i], Gravity.StandardG, WaveSystemBase.DefaultSaltwaterFluidProperties, -1, 0, GPUWaveType.None));
        }
    }

    #endregion

    #region Methods

    public Dictionary<MotionType, double> Evaluate(double x, double t)
    {
        Dictionary<MotionType, double> tempVal = new Dictionary<MotionType, double>();
        MotionType[] tempKeys = new MotionType[_raos.Keys.Count];
        _raos.Keys.CopyTo(tempKeys, 0);

        // Sets the time on the shared systems before sampling at (x, 0), so the last call's t
        // stays set on them afterwards.
        for (int i = 0; i < _vesselResponses.Count; i++)
        {
            LinearWaveSystem vr = _vesselResponses[tempKeys[i]];
            vr.SetTime(t);

            tempVal.Add(tempKeys[i], vr.EvaluateSurfaceElevation(x, 0));
        }

        return tempVal;
    }

    #endregion

    #region Properties

    public Dictionary<MotionType, ResponseSpectrum> ResponseSpectrums
    {
        get
        {
            return _responseSpectrums;
        }
    }
    public double Heading
    {
        get { return _heading; }
    }

    public double Speed
    {
        get { return _speed; }
    }

    #endregion


}
