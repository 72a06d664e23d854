/*
 * Supplies a fixed, tabulated sea spectrum. The constructor feeds each frequency/value row of the
 * built-in table into the distribution inherited from the base class, through loadData. While
 * doing so it records the largest value and the frequency where that value occurs. Every integral,
 * moment and evaluation inherited from the base then works on that data. The persistence methods
 * add nothing of their own, so a deserialized instance relies on the data loaded at construction.
 */
using System;
using System.ComponentModel;

using Xml = System.Xml;

using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// A sea spectrum defined by tabulated frequency / spectral value pairs for the Hurricane Camille sea state.
  /// </summary>
  public class HurricaneCamille : CustomSeaSpectrumBase, ISeaSpectrum
  {
    #region constructor
    public HurricaneCamille()
      : base()
    {
      // The table field is initialized before this body runs, so loadData can read it. Without
      // this call the distribution stays empty and the base methods throw
      // InvalidOperationException.
      loadData();
    }

    /// <summary>
    /// Loads the tabulated spectrum data and determines its modal frequency and maximum value.
    /// </summary>
    private void loadData()
    {
      _ssData.Reset();
      // Fallback modal frequency. It is kept only if no row value exceeds the starting _maxValue,
      // which for a fresh instance is the default 0.
      _modalFreq = 1.0;
      {
        // Length of a two-dimensional array counts every element, so halving it gives the row
        // count: a table of 2n values yields n rows.
        for (int i = 0; i < _camilleSS.Length / 2; i++)
        {
          _ssData.AddDataPoint(_camilleSS[i, 0], _camilleSS[i, 1]);
          // The strict comparison keeps the first row of any tie. For this table the peak is the
          // row at 0.46 with 39.0865, which becomes ModalFreq and MaxValue.
          if (_camilleSS[i, 1] > _maxValue)
          {
            _maxValue = _camilleSS[i, 1];
            _modalFreq = _camilleSS[i, 0];
          }
        }
      }
    }
    #endregion

    #region ISeaSpectrum implementation

    /// <summary>
    /// Spectrum type identifier.
    /// </summary>
    /// <value>The type.</value>
    [Browsable(false)]
    [FenleLio.Framework.DisplayName("Spectrum Type")]
    [Category("Spectrum Parameters")]
    [Description("The type of sea spectrum.")]
    [PropertyOrder(1)]
    public SeaSpectrumType Type
    {
      // The type is fixed, since no field stores it.
      get { return SeaSpectrumType.HurricaneCamille; }
    }
    #endregion

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
    }

    /// <summary>
    /// Reads nothing and skips the base call, so the distribution keeps the table loaded by the
    /// constructor.
    /// </summary>
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
    }

    /// <summary>
    /// Writes nothing, not even the base's compound members, because the table is rebuilt whenever
    /// an instance is constructed.
    /// </summary>
    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
    }

    /// <summary>
    /// Frequency/Spectral Value pairs.
    /// </summary>
    [NoAutoInitialize]
    private double[,] _camilleSS = new double [,]{
            {0.2800, 0.0976},
            {0.2900, 0.1321},
            {0.3000, 0.1741},
            {0.3100, 0.2657},
            {0.3200, 0.4783},
            {0.3300, 0.8843},
            {0.3400, 1.5559},
            {0.3500, 2.5699},
            {0.3600, 4.0492},
			{0.3700, 6.1440},

			{0.3800, 9.0049},
			{0.3900, 12.7823},
			{0.4000, 17.5625},
			{0.4100, 22.9564},
			{0.4200, 28.3617},
			{0.4300, 33.1754},
			{0.4400, 36.7943},
			{0.4500, 38.7270},
			{0.4600, 39.0865},
			{0.4700, 38.1894},

			{0.4800, 36.3525},
			{0.4900, 33.8923},
			{0.5000, 31.1050},
			{0.5100, 28.2039},
			{0.5200, 25.3817},
			{0.5300, 22.8311},
			{0.5400, 20.7448},
			{0.5500, 19.2427},
			{0.5600, 18.2285},
			{0.5700, 17.5659},

			{0.5800, 17.1186},
			{0.5900, 16.7505},
			{0.6000, 16.3588},
			{0.6100, 15.9146},
			{0.6200, 15.3991},
			{0.6300, 14.7937},
			{0.6400, 14.0798},
			{0.6500, 13.2662},
			{0.6600, 12.4076},
			{0.6700, 11.5629},

			{0.6800, 10.7914},
			{0.6900, 10.1511},
			{0.7000, 9.6622},
			{0.7100, 9.2960},
			{0.7200, 9.0202},
			{0.7300, 8.8027},
			{0.7400, 8.6114},
			{0.7500, 8.4175},
			{0.7600, 8.1950},
			{0.7700, 7.9184},

			{0.7800, 7.5619},
			{0.7900, 7.1027},
			{0.8000, 6.5577},
			{0.8100, 5.9752},
			{0.8200, 5.4040},
			{0.8300, 4.8929},
			{0.8400, 4.4871},
			{0.8500, 4.1923},
			{0.8600, 3.9911},
			{0.8700, 3.8659},

			{0.8800, 3.7989},
			{0.8900, 3.7724},
			{0.9000, 3.7670},
			{0.9100, 3.7630},
			{0.9200, 3.7405},
			{0.9300, 3.6799},
			{0.9400, 3.5649},
			{0.9500, 3.4001},
			{0.9600, 3.1966},
			{0.9700, 2.9658},

			{0.9800, 2.7188},
			{0.9900, 2.4673},
            {1.0000, 2.2239},
			{1.0254, 1.7304},
			{1.0508, 1.5286},
			{1.0763, 1.4139},
			{1.1017, 1.1304},
			{1.1271, 0.8380},
			{1.1525, 0.7447},
			{1.1779, 0.7434},

			{1.2033, 0.6995},
			{1.2288, 0.6396},
			{1.2542, 0.6161},
			{1.2796, 0.6642},
			{1.3050, 0.7503},
			{1.3304, 0.7031},
			{1.3558, 0.4875},
			{1.3813, 0.3318},
			{1.4067, 0.3372},
			{1.4321, 0.3867},

			{1.4575, 0.3948},
			{1.4829, 0.3348},
			{1.5083, 0.2333},
			{1.5338, 0.1610},
			{1.5592, 0.1248},
			{1.5846, 0.0805},
			{1.6100, 0.0184}
      };
  }
}
