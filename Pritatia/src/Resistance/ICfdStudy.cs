using System.Collections.Generic;
using FenleLio.ProductModel;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The study holding the resistance (CFD and NavCad) set-up of the model: the analysis
    /// parameters and the propulsors.
    /// </summary>
    public interface ICfdStudy : IStudy
    {
        /// <summary>The analysis parameters.</summary>
        SimericsParameters GetParameters();

        /// <summary>The propulsors of the analysis.</summary>
        IList<ISimericsPropulsorModel> GetPropulsors();
    }
}
