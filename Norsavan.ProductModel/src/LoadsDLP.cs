using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    ///  A custom type to reduce error in defining DLP derived quantities.
    /// </summary>
    public struct LoadDLPCriteria
    {
        /// <summary>
        /// Plain fields with only getters make the criteria read-only once it has been built.
        /// </summary>
        private LoadType _loadType;
        private CutType _cutType;
        private int _loadAxis;

        public LoadType TypeOfLoad { get { return _loadType; } }
        public int LoadAxis { get { return _loadAxis; } }
        public CutType TypeOfCut { get { return _cutType; } }

        public LoadDLPCriteria(LoadType loadType, int loadAxis, CutType cutType)
        {
            _loadType = loadType;
            _loadAxis = loadAxis;
            _cutType = cutType;
        }
    };

    /// <summary>
    /// This class is a DLP for dealing with RAOLoadDataSets
    /// </summary>
    public class LoadsDLP: DominantLoadParameter<RAOLoadDataSet>, IEquatable<LoadsDLP>
    {

        /// <summary>
        /// The types of load to search for
        /// </summary>
        private LoadType _loadType;

        /// <summary>
        ///  The cut locations to filter the DLP on.
        /// </summary>
        private IList<double> _cutLocations;

        /// <summary>
        /// The types of cuts to search for
        /// </summary>
        private CutType _cutType;

        /// <summary>
        /// The load axis to search for
        /// </summary>
        private int _loadAxis;

        /// <summary>
        /// This is the constructor for defining a LoadsDLP on custom conditions.
        /// </summary>
        /// <param name="loadType"> The type of load </param>
        /// <param name="loadAxis"> The load axis </param>
        /// <param name="cutType"> The cut type </param>
        /// <param name="cutLocations"> The cut locations </param>
        public LoadsDLP
            (
            LoadType loadType, 
            int loadAxis, 
            CutType cutType, 
            IList<double> cutLocations
            ):
            this()
        {
            _loadType = loadType;
            _cutType = cutType;
            _loadAxis = loadAxis;
            // The list is copied, so later changes to the caller's list do not change the filter.
            _cutLocations = new List<double>(cutLocations);
        }

        /// <summary>
        /// This constructor uses a predefined DLP together with a descriptor.
        /// </summary>
        /// <param name="descriptor"> The name of the DLP </param>
        /// <param name="predefinedDLP"> The interpreted, predefined DLP </param>
        /// <param name="cutLocations"> The cut locations for the DLP </param>
        public LoadsDLP(string descriptor, LoadDLPCriteria predefinedDLP, IList<double> cutLocations)
            : this(predefinedDLP, cutLocations)
        {
            // This runs after the chained constructors, so the descriptor set here is not
            // overwritten.
            _descriptor = descriptor;
        }
        

        /// <summary>
        /// Constructs a LoadsDLP using a one of the predefined DLPs and the list.
        /// </summary>
        /// <param name="predefinedDLP"> The predefined DLP criteria </param>
        /// <param name="cutlocations"> The cut locations </param>
        public LoadsDLP(LoadDLPCriteria predefinedDLP, IList<double> cutlocations)
            : this(predefinedDLP)
        {
            _cutLocations = new List<double>(cutlocations);
        }

        /// <summary>
        /// Generates a custom LoadsDLP set to a predefined parameter
        /// </summary>
        /// <param name="predefinedDLP"> The predefined DLP criteria </param>
        public LoadsDLP(LoadDLPCriteria predefinedDLP):
            this()
        {
            SetToPredefinedDLP(predefinedDLP);
        }

        /// <summary>
        /// Base constructor defaults to vertical shear force.
        /// </summary>
        public LoadsDLP() : base()
        {
            // The default constructor sets the Vertical Shear Force criteria and an empty cut
            // list. With no cut locations, CustomFilter matches nothing until they are set.
            var predefinedLoadsDLP = new PredefinedLoadsDLP();
            SetToPredefinedDLP(predefinedLoadsDLP.PredefinedDLPs["Vertical Shear Force"]);
            _cutLocations = new List<double>();
            // This replaces the base filter, so searches match on load type, axis, cut type and
            // cut position.
            Filter = CustomFilter;
        }

        /// <summary>
        /// Filters the shipResponses, returns relevant loads.
        /// </summary>
        /// <param name="shipResponses"> The responses to filter </param>
        /// <returns> The indices of the matching responses </returns>
        private IList<int> CustomFilter(ShipResponses<RAOLoadDataSet> shipResponses)
        {
            IList<int> indices = new List<int>();

            var count = shipResponses.Count;

            for (int index = 0; index < count; index++)
            {
                // Cut positions are matched by exact double equality, so a position that differs
                // only by rounding is not matched.
                if (_loadType == shipResponses[index].TypeOfLoad && _loadAxis == shipResponses[index].LoadAxis 
                    && _cutType == shipResponses[index].TypeOfCut && _cutLocations.Contains(shipResponses[index].PositionOfCut))
                {
                    indices.Add(index);
                }
                        
            }

            return indices;
        }
    

        /// <summary>
        /// Defines a custom LoadsDLP using one of the predefined DLPs
        /// </summary>
        /// <param name="predefinedDLP"> The predefined DLP criteria </param>
        /// <returns> Boolean indicating succssful or unsuccessful defining of DLP </returns>
        public bool SetToPredefinedDLP(LoadDLPCriteria predefinedDLP)
        {
            // All three criteria fields are overwritten and the result is always true. Unlike the
            // property setters, this does not clear the existing search results.
            _loadType = predefinedDLP.TypeOfLoad;
            _loadAxis = predefinedDLP.LoadAxis;
            _cutType = predefinedDLP.TypeOfCut;

            return true;
        }

        /// <summary>
        /// Equals function for DLP.
        /// </summary>
        /// <param name="other"> The DLP to compare with </param>
        /// <returns> True if the DLPs are equal </returns>
        bool IEquatable<LoadsDLP>.Equals(LoadsDLP other)
        {
            // Checks that each DLP's cut locations are all in the other's list, so two empty
            // lists count as equal.
            // Cut type and the descriptor are part of this comparison.
            return _loadType == other._loadType && _loadAxis == other._loadAxis && _descriptor == other._descriptor
                && _cutType == other._cutType
                && _cutLocations.All(l => other._cutLocations.Contains(l)) && other._cutLocations.All(l => _cutLocations.Contains(l));
        }


        /// <summary>
        ///  Get/ set for the load type.
        /// </summary>
        public LoadType TypeOfLoad
        { 
            get { return _loadType; }
            set
            {
                // Changing any search criterion clears the stored results, because they no longer
                // match the filter.
                _searchResults.Clear();
                _loadType = value;
            }
        }

        /// <summary>
        /// Get/ set the cut locations
        /// </summary>
        public IList<double> CutLocations
        {
            get
            {
                // The live list is returned, so editing it directly changes the filter without
                // clearing the stored results.
                return _cutLocations;
            }
            set
            {
                _searchResults.Clear();
                _cutLocations = new List<double>(value);
            }
        }

        /// <summary>
        /// Gets / sets the cut type
        /// </summary>
        public CutType TypeOfCut
        {
            get { return _cutType;}
            set
            {
                _searchResults.Clear();
                _cutType = value;
            }
        }

        /// <summary>
        /// Gets / sets the load axis
        /// </summary>
        public int LoadAxis
        {
            get { return _loadAxis; }
            set
            {
                _searchResults.Clear();
                _loadAxis = value;
            }
        }

        public override string ToString()
        {
            string cut = "";
            foreach (var cutLoc in CutLocations)
            {
                // The "R" format with the invariant culture writes each cut location so it reads
                // back as the same double on any locale.
                cut += cutLoc.ToString("R",CultureInfo.InvariantCulture) + " ";
            }

            return "Load Type: " + _loadType.ToString() + "\n" +
            "Load Axis: " + LoadAxis.ToString() + "\n" +
            "Cut Type: " + TypeOfCut.ToString() + "\n" +
            "Cut Locations: " + cut;
        }


    }
}
