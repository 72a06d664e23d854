using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class handles finding dominant load parameters.
    /// </summary>
    public abstract class DominantLoadParameter<RAOResultType> 
        where RAOResultType: RAODataSet, IEquatable<RAOResultType>, IDifferentiableRAO<RAOResultType>, ICopyable<RAOResultType>, new()
    {
        /// <summary>
        /// The current list of search results
        /// </summary>
        protected IList<RAOResultType> _searchResults;

        /// <summary>
        /// The descriptor for the seach quantity
        /// </summary>
        protected string _descriptor;

        /// <summary>
        /// The order of derivative to be evaluated
        /// </summary>
        protected int _derivativeOrder;

        /// <summary>
        ///  The type of filter that this DLP is using.
        /// </summary>
        protected FilterResponses Filter; 

        /// <summary>
        ///  Base constructor called by all derived classes.
        /// </summary>
        protected DominantLoadParameter()
        {
            _searchResults = new List<RAOResultType>();
            _descriptor = "";
            
            // Filter is a delegate so derived classes can swap in their own index selection; until
            // they do, every response in the set is a candidate.
            Filter = new FilterResponses(DefaultFilter);

            // Order zero means the raw RAO is ranked and returned, with no differentiation.
            _derivativeOrder = 0;
        }

        /// <summary>
        /// Sorts list of unsorted data by max value, returns topX data list
        /// </summary>
        /// <param name="filteredIndices"> A list of unsorted RAODataSets</param>
        /// <param name="shipResponses"> The responses the indices refer to </param>
        /// <param name="topX"> Top x number requested </param>
        /// <param name="comparer"> Method of sorting </param>
        private void SortByMax(IList<int> filteredIndices, ShipResponses<RAOResultType> shipResponses, int topX, RAODataSetComparerByMaxRAO<RAOResultType> comparer)
        {
            // An empty filter result leaves the search results empty and skips the topX check, so
            // topX is only validated when there is something to rank.
            if (filteredIndices.Count == 0)
            {
                return;
            }

            if (topX <= 0)
            {
                throw new ArgumentOutOfRangeException("topX cannot be <= 0");
            }

            // Only the filtered subset is copied out, so the sort never reorders the caller's
            // ShipResponses.
            var tmp = new List<RAOResultType>();

            foreach (var index in filteredIndices)
            {
                tmp.Add(shipResponses.RAODataSets[index]);
            }

            // Sorts the search results in place
            tmp.Sort(comparer);

            // Reverse the sort to produce max's
            tmp.Reverse();

            // Fewer matches than topX is not an error; all matches are kept. For example, topX = 5
            // with 3 matches keeps 3.
            for (var iterator = 0; iterator < topX && iterator < tmp.Count; iterator++)
            {
                _searchResults.Add(tmp[iterator]);
            }
        }

        /// <summary>
        /// Performs a search on the ResponseList given as the BAse Class's Search Parameter
        /// </summary>
        /// <param name="shipResponses"> The list of RAODataSets to search </param>
        /// <param name="topX"> The top x number responses to search </param>
        public virtual void Search(ShipResponses<RAOResultType> shipResponses, int topX)
        {
            // Results from a previous search are discarded, so Max and SearchResults always
            // reflect the latest call only.
            _searchResults.Clear();

            // The comparer ranks by the max of the derivative of the same order that SearchResults
            // later returns, so the ranking and the output refer to the same quantity.
            var cmp = new RAODataSetComparerByMaxRAO<RAOResultType>(_derivativeOrder);

            IList<int> indices = Filter(shipResponses);

            SortByMax(indices, shipResponses, topX, cmp);
        }

        /// <summary>
        /// Default case just calls all RAO datasets
        /// </summary>
        /// <param name="shipResponses"> The responses to filter </param>
        /// <returns>All indices in the set</returns>
        private IList<int> DefaultFilter(ShipResponses<RAOResultType> shipResponses)
        {
            IList<int> indices = new List<int>();

            var count = shipResponses.Count;
            for (int index = 0; index < count; index++)
                indices.Add(index);

            return indices;
        }

        /// <summary>
        /// Removes the search result at the given index
        /// </summary>
        /// <param name="i"> Index of the result to remove </param>
        /// <returns> True if a result was removed </returns>
        public bool Remove(int i)
        {
            // Indices that are negative or past the end return false instead of throwing.
            if (_searchResults == null)
            {
                return false;
            }

            if (i < 0 || i >= _searchResults.Count)
            {
                return false;
            }

            _searchResults.RemoveAt(i);

            return true;
        }


        /// <summary>
        /// Clears all stored searches
        /// </summary>
        public void ClearResults()
        {
            _searchResults.Clear();
        }


        /// <summary>
        /// This is the filter to use to find dominant responses.
        /// </summary>
        /// <param name="shipResponses"> The responses to filter </param>
        /// <returns> A List of Indices into the ship responses </returns>
        protected delegate IList<int> FilterResponses(ShipResponses<RAOResultType> shipResponses);

        /// <summary>
        /// Returns a DeepCopy of the DLP's search results
        /// </summary>
        public IList<RAOResultType> SearchResults
        {
            get
            {
                // A fresh instance is built per result and filled from the derivative of the
                // stored set, so the caller gets derived data and the stored list stays unchanged.
                IList<RAOResultType> tmpResults = new List<RAOResultType>();
                foreach (var result in _searchResults)
                {
                    var tmp = new RAOResultType();
                    tmp.Copy(result.Derivative(_derivativeOrder));
                    tmpResults.Add(tmp);
                }

                return tmpResults;
            }
        }


        /// <summary>
        /// Returns the Largest response in the Search if it exists
        /// </summary>
        public RAOResultType Max
        {
            get
            {
                // The list is sorted in descending order, so element zero is the largest. With no
                // results this returns null for reference types.
                if (_searchResults.Count >= 1)
                {
                    return _searchResults[0];
                }

                return default(RAOResultType);
            }
        }

        /// <summary>
        /// This is an arbitrary description attached to the DLP
        /// </summary>
        public string Description
        {
            get
            {
                return _descriptor;
            }
            set
            {
                _descriptor = value;
            }
        }
    }
}
