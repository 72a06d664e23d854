using System;
using System.Collections.Generic;
using FenleLio.ProductModel;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The resistance study of the model (see <see cref="ICfdStudy"/>).
    /// </summary>
    public class CfdStudy : Study<IRequirement, IEnvironment, IConcept, IScenario<IConcept>, ISimulation>, ICfdStudy
    {
        [NonSerialized]
        private SimericsParameters parameters = new SimericsParameters();

        [NonSerialized]
        private List<ISimericsPropulsorModel> propulsors = new List<ISimericsPropulsorModel>();

        /// <summary>An empty study (for reading from a file).</summary>
        public CfdStudy()
        {
        }

        /// <summary>A new study of the model (titled when <paramref name="initialize"/>).</summary>
        public CfdStudy(bool initialize)
            : this()
        {
            if (initialize)
            {
                Title = "CFD Study";
                Description = "The resistance and CFD analyses of the model.";
                CreationDate = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public SimericsParameters GetParameters()
        {
            if (parameters == null)
                parameters = new SimericsParameters();
            return parameters;
        }

        public IList<ISimericsPropulsorModel> GetPropulsors()
        {
            if (propulsors == null)
                propulsors = new List<ISimericsPropulsorModel>();
            return propulsors;
        }
    }
}
