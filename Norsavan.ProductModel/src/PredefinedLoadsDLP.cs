using System.Collections.Generic;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class stores predefined search types for convenience 
    /// </summary>

    public class PredefinedLoadsDLP
    {
        /// <summary>
        /// Base constructor that fills in the predefined DLPs
        /// </summary>
        public PredefinedLoadsDLP()
        {
            // The keys are the names used by the LoadsDLP default constructor; "Vertical Shear
            // Force" must remain present or that constructor fails its lookup.
            _predefinedDLPs = new Dictionary<string, LoadDLPCriteria>();

            // Longitudinal Tension Force
            _predefinedDLPs.Add("Longitudinal Tension Force", new LoadDLPCriteria(LoadType.Force, 0, CutType.Transverse));

            // Horizontal Shear Force
            _predefinedDLPs.Add("Horizontal Shear Force", new LoadDLPCriteria(LoadType.Force, 1, CutType.Transverse));

            // Vertical Shear Force
            _predefinedDLPs.Add("Vertical Shear Force", new LoadDLPCriteria(LoadType.Force, 2, CutType.Transverse));

            //Longitudinal Shear Force
            _predefinedDLPs.Add("Longitudinal Shear Force", new LoadDLPCriteria(LoadType.Force, 0, CutType.Longitudinal));

            // Transverse Tension Force
            _predefinedDLPs.Add("Transverse Tension Force", new LoadDLPCriteria(LoadType.Force, 1, CutType.Longitudinal));

            // VERTICAL SHEAR FORCE ALONG LONGITUDINAL PLANE
            _predefinedDLPs.Add("Vertical Shear Force Along Longitudinal Plane", new LoadDLPCriteria(LoadType.Force, 2, CutType.Longitudinal));

            // Torsional MOMENT
            _predefinedDLPs.Add("Torsional Moment", new LoadDLPCriteria(LoadType.Moment, 0, CutType.Transverse));

            // Vertical Bending Moment
            _predefinedDLPs.Add("Vertical Bending Moment", new LoadDLPCriteria(LoadType.Moment, 1, CutType.Transverse));

            // Horizontal Bending Moment
            _predefinedDLPs.Add("Horizontal Bending Moment", new LoadDLPCriteria(LoadType.Moment, 2, CutType.Transverse));

            // Vertical Bending Moment Along Longitudinal Plane    
            _predefinedDLPs.Add("Vertical Bending Moment - Longitudinal Cut", new LoadDLPCriteria(LoadType.Moment, 0, CutType.Longitudinal));

            // TORSIONAL MOMENT Along Longitudinal Plane 
            _predefinedDLPs.Add("Torsional Moment - Longitudinal Cut", new LoadDLPCriteria(LoadType.Moment, 1, CutType.Longitudinal));

            // HORIZONTAL BENDING MOMENT Along Longitudinal Plane    
            _predefinedDLPs.Add("Horizontal Bending Moment - Longitudinal Cut", new LoadDLPCriteria(LoadType.Moment, 2, CutType.Longitudinal));

        }

        /// <summary>
        /// Gets a copy of the list of the available names of predefined DLPs.
        /// </summary>
        public IList<string> PredefinedDLPTypes
        {
            get
            {
                // The names are copied into a new list, so callers cannot add to or remove from
                // the dictionary through it.
                var names = new string[_predefinedDLPs.Keys.Count];
                _predefinedDLPs.Keys.CopyTo(names, 0);
                return new List<string>(names);
            }
        }

        /// <summary>
        /// Returns a copy of the predefined DLPs keyed by name
        /// </summary>
        public IDictionary<string, LoadDLPCriteria> PredefinedDLPs
        {
            get
            {
                // A shallow copy is returned on every read. The values are structs, so callers
                // cannot change the stored criteria.
                return new Dictionary<string, LoadDLPCriteria>(_predefinedDLPs);
            }
        }

        private IDictionary<string, LoadDLPCriteria> _predefinedDLPs;
    };
}
