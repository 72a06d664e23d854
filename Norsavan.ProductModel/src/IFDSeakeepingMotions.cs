/*
 * Holds frequency-domain seakeeping motion results that Compute builds from strip theory data and
 * reports on with a bool. Results cover lists of speeds and wave headings, which carry velocity
 * and angle unit attributes. For a sea spectrum, responses come back as surface plots, either
 * overall or derived at a point of interest. Wave environments are stored by string key, each
 * paired with a sea condition.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public interface IFDSeakeepingMotions
    {
        IList<SurfacePlot> GetDerivedResponse(IAnalysisPointOfInterest poi, ISeaSpectrum spectrum);

        bool Compute(StripTheory stripTheoryData);

        string Description { get; set; }

        [Unit(DerivedDimension.Velocity), TypeConverter(typeof (UnitizedCollectionConverter))]
        IList<double> Speeds { get; set; }

        [Unit(DerivedDimension.Angle), TypeConverter(typeof (UnitizedCollectionConverter))]
        IList<double> WaveHeadings { get; set; }

        IList<SurfacePlot> GetResponse(ISeaSpectrum spectrum);

        IList<ISeaSpectrum> GetSpectrums();

        #region Public Properties

        List<IAnalysisPointOfInterest> PointsOfInterest { get; set; }

        IDictionary<string, System.Tuple<SeaCondition, IWaveEnvironment>> WaveEnvironments { get; set; }

        #endregion Public Properties
    }
}
