/*
 * Stores a response amplitude operator as a map from wave frequency to a complex value, with
 * speed, heading and motion type kept alongside. Constructors fill the map from polar lists,
 * complex lists, another operator, a data set or time-domain results. The inner dictionary's
 * PersistableStateChanged event is re-raised as this object's own notification. Omegas, OmegaEs,
 * Magnitudes and Phases each build a new list on every read, copying keys or values in the map's
 * enumeration order, so index i refers to the same point in all four. ComputeDerivative returns a
 * new operator whose values are scaled and phase-rotated for a time derivative.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Math;




namespace Norsavan.ProductModel;

/// <summary>
/// The default RAO type
/// </summary>
public class ResponseAmplitudeOperator : PersistableBase, IDictionary<double, Complex>, IResponseAmplitudeOperator
{
    #region Private Data Members

    private double _speed;
    private double _heading;
    private MotionType _response;
    /// <summary>
    /// Keys are wave frequencies. The order of Keys and Values is the only thing that ties the list
    /// properties' indices together.
    /// </summary>
    private PersistableEventDictionary<double, Complex> _data;

    #endregion

    #region Construction and Destruction

    public ResponseAmplitudeOperator()
        : this(0, 0, MotionType.Unknown)
    {
    }

    /// <summary>
    /// Forwards change notifications from _data, so edits made directly on the inner map still
    /// reach listeners on this object.
    /// </summary>
    private void _data_PersistableStateChanged(object sender, EventArgs e)
    {
        RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="otherRAO"></param>
    public ResponseAmplitudeOperator(IResponseAmplitudeOperator otherRAO)
        : this(otherRAO.Speed, otherRAO.Heading, otherRAO.Response)
    {
        // Each point is rebuilt from the magnitude and phase at the same index of otherRAO. Its
        // three lists must therefore be aligned, and Magnitudes and Phases must be at least as
        // long as Omegas.
        for (int i = 0; i < otherRAO.Omegas.Count; i++)
        {
            Complex z = new Complex(Complex.Polar(otherRAO.Magnitudes[i], otherRAO.Phases[i]));
            _data.Add(otherRAO.Omegas[i], z);
        }

    }

    /// <summary>
    /// Every other constructor chains here, so _data exists and its event is wired before any point
    /// is added.
    /// </summary>
    public ResponseAmplitudeOperator(double speed, double heading, MotionType response)
    {
        _speed = speed;
        _heading = heading;
        _response = response;
        _data = new PersistableEventDictionary<double, Complex>();
        _data.PersistableStateChanged += new EventHandler(_data_PersistableStateChanged);
    }

    /// <summary>
    /// Polar lists.
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="heading"></param>
    /// <param name="response"></param>
    /// <param name="omegas"></param>
    /// <param name="magnitudes"></param>
    /// <param name="phases"></param>
    public ResponseAmplitudeOperator(double speed, double heading, MotionType response, IList<double> omegas, IList<double> magnitudes, IList<double> phases)
        : this(speed, heading, response)
    {
        // The lengths are compared before anything is added, so a mismatch throws while the map is
        // still empty.
        if (omegas.Count != magnitudes.Count || omegas.Count != phases.Count)
        {
            throw new ArgumentOutOfRangeException("omegas, magnitudes, and phases must be the same length lists");
        }

        for (int i = 0; i < omegas.Count; i++)
        {
            // Goes through Add(KeyValuePair), which calls _data.Add directly with no overwrite
            // step. Example: omegas {0.5, 1.0}, magnitudes {2, 3} and phases {0, π/2} give the
            // values 2+0i and about 0+3i.
            Add(new KeyValuePair<double, Complex>(omegas[i], Complex.Polar(magnitudes[i], phases[i])));
        }
    }

    /// <summary>
    /// Cartesian constructor
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="heading"></param>
    /// <param name="response"></param>
    /// <param name="omegas"></param>
    /// <param name="data"></param>
    public ResponseAmplitudeOperator(double speed, double heading, MotionType response, IList<double> omegas, IList<Complex> data)
        : this(speed, heading, response)
    {
        if (omegas.Count != data.Count)
        {
            throw new ArgumentOutOfRangeException("omegas, magnitudes, and phases must be the same length lists");
        }

        // Pairs each frequency with the complex value at the same index, with no conversion.
        for (int i = 0; i < omegas.Count; i++)
        {
            Add(new KeyValuePair<double, Complex>(omegas[i], data[i]));
        }
    }

    public ResponseAmplitudeOperator(RAODataSet raoData)
        : this(raoData.Speed, raoData.Heading, raoData.TypeOfMotion)
    {
        // The loop length comes from WaveFrequencies alone, so RAOTransferFunction needs at least
        // that many entries. The data set's depth and amplitude are not kept, because Depth and
        // Amplitude here are constants.
        for (int i = 0; i < raoData.WaveFrequencies.Count; i++)
        {
            _data.Add(raoData.WaveFrequencies[i], raoData.RAOTransferFunction[i]);
        }
    }

    /// <summary>
    /// Transfer function constructor.  Bottom line of transfer function can be anything.
    /// </summary>
    /// <param name="timeDomainData"></param>
    public ResponseAmplitudeOperator(IList<TimeDomainRegularWaveResult> timeDomainData)
        : this(timeDomainData[0].Speed, timeDomainData[0].WaveHeading, MotionType.Unknown)
    {
        // Speed and heading were already read from element 0, so an empty list fails on that index
        // before this check runs. The motion type is always Unknown.
        HarmonicAnalysis.CheckDataConsistency(timeDomainData);

        foreach (var iData in timeDomainData)
        {
            double modulus, phase, amp;
            int flipped;
            // Each result adds one point keyed by its wave frequency, built from the modulus and
            // phase returned here.
            HarmonicAnalysis.CalculateTransferFunction(iData, out modulus, out phase, out amp, out flipped);
            this._data.Add(iData.WaveFrequency, Complex.Polar(modulus, phase));

        }
    }

    #endregion

    #region Properties
    public double Speed
    {
        get
        {
            return _speed;
        }
    }

    public double Heading
    {
        get { return _heading; }
    }

    /// <summary>
    /// Depth is always positive infinity and Amplitude is always 1, whatever the source data.
    /// OmegaEs passes this Depth to the encounter-frequency calculation.
    /// </summary>
    public double Depth
    {
        get { return double.PositiveInfinity; }
    }

    public double Amplitude
    {
        get { return 1; }
    }

    public MotionType Response
    {
        get
        {
            return _response;
        }
    }

    public IList<double> Omegas
    {
        get
        {
            // Callers get a fresh array, so changing it does not touch the map.
            double[] temp = new double[Count];
            this.Keys.CopyTo(temp, 0);

            return temp;
        }
    }

    public IList<double> OmegaEs
    {
        get
        {
            double[] temp = new double[Count];
            this.Keys.CopyTo(temp, 0);

            for (int i = 0; i < Count; i++)
            {
                // Converts each wave frequency using this object's speed, heading and Depth.
                // temp[i] keeps the position of Omegas[i].
                temp[i] = GravityWaveHelper.EncounterFrequency(temp[i], _speed, _heading, this.Depth);
            }

            return temp;    
        }
    }

    public IList<double> Magnitudes
    {
        get
        {
            IList<double> temp = new List<double>();
            var data = new Complex[Count];
            Values.CopyTo(data, 0);
            for (int i = 0; i < Count; i++)
            {
                // Takes the modulus of each value in Values order, giving one entry per point.
                temp.Add(Complex.Modulus(data[i]));
            }
            return temp;
        }
    }

    public IList<double> Phases
    {
        get
        {
            IList<double> temp = new List<double>();
            var data = new Complex[Count];
            Values.CopyTo(data, 0);
            for (int i = 0; i < Count; i++)
            {
                // Takes the argument of each value in the same order as Magnitudes, so the two
                // lists pair up by index.
                temp.Add(Complex.Arg(data[i]));
            }
            return temp;
        }
    }
    #endregion

    #region IDictionary<double,Complex> Members

    /// <summary>
    /// Inserts a new key or overwrites an existing one, so a repeated frequency keeps its last
    /// value instead of reaching _data.Add twice.
    /// </summary>
    public void Add(double key, Complex value)
    {
        if (!_data.ContainsKey(key))
        {
            _data.Add(key, value);
        }
        else
        {
            _data[key] = value;
        }
    }

    public bool ContainsKey(double key)
    {
        return _data.ContainsKey(key);
    }

    public ICollection<double> Keys
    {
        get { return _data.Keys; }
    }

    public bool Remove(double key)
    {
        return _data.Remove(key);
    }

    public bool TryGetValue(double key, out Complex value)
    {
        return _data.TryGetValue(key, out value);
    }

    public ICollection<Complex> Values
    {
        get { return _data.Values; }
    }

    public Complex this[double key]
    {
        get
        {
            return _data[key];
        }
        set
        {
            // Writing an equal value is skipped, so no change notification is raised for it; a
            // missing key is added.
            Complex existing;
            if (!_data.TryGetValue(key, out existing))
            {
                _data.Add(key, value);
            }
            else if (value != existing)
            {
                _data[key] = value;
            }
        }
    }

    /// <summary>
    /// Factory method so that ResponseAmplitudeOperator can easily have derived ApproximateRAO classes
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="heading"></param>
    /// <param name="rsType"></param>
    /// <param name="timeSeries"></param>
    /// <param name="seaSpectrum"></param>
    /// <returns></returns>
    public static IResponseAmplitudeOperator Create(double speed, double heading, MotionType rsType, TimeSeries timeSeries, ISeaSpectrum seaSpectrum)
    {
        // Returns an operator with the given speed, heading and motion type and no points;
        // timeSeries and seaSpectrum are not read.
        return new ResponseAmplitudeOperator(speed, heading, rsType);
    }

    #endregion

    #region ICollection<KeyValuePair<double,Complex>> Members

    public void Add(KeyValuePair<double, Complex> item)
    {
        // Unlike Add(double, Complex), this has no ContainsKey check, so duplicates are handled by
        // _data.Add itself.
        _data.Add(item.Key, item.Value);
    }

    public void Clear()
    {
        _data.Clear();
    }

    public bool Contains(KeyValuePair<double, Complex> item)
    {
        return _data.Contains(item);
    }

    public void CopyTo(KeyValuePair<double, Complex>[] array, int arrayIndex)
    {
        ((ICollection<KeyValuePair<double, Complex>>)_data).CopyTo(array, arrayIndex);
    }

    public int Count
    {
        get { return _data.Count; }
    }

    public bool IsReadOnly
    {
        get { return ((ICollection<KeyValuePair<double, Complex>>)_data).IsReadOnly; }
    }

    public bool Remove(KeyValuePair<double, Complex> item)
    {
        return ((ICollection<KeyValuePair<double, Complex>>)_data).Remove(item);
    }

    #endregion

    #region IEnumerable<KeyValuePair<double,Complex>> Members

    public IEnumerator<KeyValuePair<double, Complex>> GetEnumerator()
    {
        // Casts the inner map's enumerator to the generic pair enumerator that this interface
        // requires.
        return (IEnumerator<KeyValuePair<double, Complex>>)_data.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _data.GetEnumerator();
    }

    #endregion

    #region ISerializable Members

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        double temp;
        // Each scalar is replaced only when the reader finds its key, so a missing key leaves the
        // value set by the constructor.
        if (reader.ReadValue("speed", out temp))
        {
            _speed = temp;
        }
        if (reader.ReadValue("heading", out temp))
        {
            _heading = temp;
        }

        MotionType tempMotion;
        if (reader.ReadValue("response", out tempMotion))
        {
            _response = tempMotion;
        }

    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
        base.DeserializeCompoundTypeMembers(reader);

        // The map is cleared first, so it stays empty if "RaoData" is absent. Entries are read
        // into a plain Dictionary and then added to _data in one AddRange.
        _data.Clear();
        var tempDict = new Dictionary<double, Complex>();

        if (SerializationHelper.ReadGenericDictionary(reader, "RaoData", tempDict))
        {
            _data.AddRange(tempDict);
        }
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        writer.WriteValue("speed", _speed);
        writer.WriteValue("heading", _heading);
        writer.WriteValue("response", _response);
    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
        base.SerializeCompoundTypeMembers(writer);

        // Uses the same "RaoData" key that DeserializeCompoundTypeMembers reads back.
        SerializationHelper.WriteGenericDictionary(writer, "RaoData", _data);
    }

    #endregion

    #region Additional Functions

    public static ResponseAmplitudeOperator ComputeDerivative(ResponseAmplitudeOperator rao)
    {
        // A first-order derivative.
        return ComputeDerivative(rao, 1);
    }

    /// <summary>
    /// Each value r·e^(iφ) becomes ωe^order·r·e^(i(φ+order·π/2)), where ωe is the encounter
    /// frequency at the same index. Example: r = 2, φ = 0, ωe = 0.5 and order 1 give od = 1 and the
    /// result 0+1i.
    /// </summary>
    public static ResponseAmplitudeOperator ComputeDerivative(ResponseAmplitudeOperator rao, int order)
    {
        //Takes the derivative of the response operator at the encounter frequency.  Done as a rotation.  Not very efficient.  Sorry for that.
        double omega_E; //derivative function, omega_e
        double od; //modulus of derivative at this point
        double cos; //cos(phi)
        double sin; //sin(phi)
        double re_prime, im_prime;
        IList<Complex> data = new List<Complex>(); //the new derivative data

        for (int i = 0; i < rao.Values.Count; i++)
        {
            // The full values array and OmegaEs are rebuilt on every pass, and only element i of
            // each is used.
            Complex[] temp = new Complex[rao.Omegas.Count];
            rao.Values.CopyTo(temp, 0);
            var z = temp[i];

            omega_E = rao.OmegaEs[i];

            // With a negative order this divides by powers of ωe. An ωe of zero then makes
            // Math.Pow return infinity.
            od = Complex.Modulus(z) * Math.Pow(omega_E, order);

            double phase = Complex.Arg(z); //prior phase
            cos = Math.Cos(phase);
            sin = Math.Sin(phase);

            //W[r * e^(i phi)] =  (i*w)^d * r * e^(i*phi) = w^d * r * e^(i*phi) * e^(i*order*pi/2), when order = 0, 1, 2, 3
            //only use real order here for simplicity
            //so since sinusoidal in time, *each derivative results in a phase shift*

            switch (((order % 4) + 4) % 4)
            {
                // ((order % 4) + 4) % 4 maps negative orders into 0 to 3. Example: order −1 gives
                // ((−1) + 4) % 4 = 3, which applies the −π/2 rotation of case 3.
                case 0:
                    re_prime = od * cos;
                    im_prime = od * sin;
                    break;
                case 1:
                    re_prime = -od * sin;
                    im_prime = od * cos;
                    break;
                case 2:
                    re_prime = -od * cos;
                    im_prime = -od * sin;
                    break;
                case 3:
                    re_prime = od * sin;
                    im_prime = -od * cos;
                    break;
                default:
                    throw new ArgumentException("The derivative computation could not return a reasonable value");
            }

            data.Add(new Complex(re_prime, im_prime));


        }

        // The keys are taken from rao.Omegas in the same order as the values were read, so each
        // new value stays with its frequency.
        return new ResponseAmplitudeOperator(rao.Speed, rao.Heading, rao.Response,
            rao.Omegas, data);

    }


    #endregion

}
