/*
 * Groups alternative value ranges for one plot axis under a shared name and point count, with one
 * variant selected at a time. The single-range constructor wraps an existing range as the only
 * variant. The sized constructor only reserves empty slots, and the indexer must fill them before
 * Selected or FindStringIndex is used.
 */
using System;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry.Plot
{
    public class PlotAxes
    {
        private string _name;
        /// <summary>
        /// Set at construction and reported by Count; it is not checked against the length of any
        /// variant stored later.
        /// </summary>
        private int _nPoints;
        private int _iSelected;
        private PlotVariableRange[] _variants;

        public PlotAxes() { }
        public PlotAxes(PlotVariableRange axis)
        { // variant container for axis within a SurfacePlot
            _name = axis.Name;
            _nPoints = axis.Count;
            _iSelected = 0;
            _variants = new PlotVariableRange[1];
            _variants[0] = axis;
        }
        public PlotAxes(string name, int nPoints, int nVariants)
        {
            _name = name;
            _iSelected = 0;
            _variants = new PlotVariableRange[nVariants];
            _nPoints = nPoints;
        }

        public PlotVariableRange this[int i]
        {
            get { return _variants[i]; }
            set { _variants[i] = value; }
        }
        public string Name
        {
            get { return _name; }
        }
        public int Count
        {
            get { return _nPoints; }
        }
        public int VariantCount
        {
            get { return _variants.Length; }
        }
        public int SelectedIndex
        {
            get { return _iSelected; }
            // Out-of-range values are ignored, so the previous selection stays in place.
            set { if (value >= 0 && value < _variants.Length) { _iSelected = value; } }
        }
        public PlotVariableRange Selected
        {
            get { return _variants[_iSelected]; }
        }
        /// <summary>
        /// Returns the last index whose labelled string, such as "r=2.5m", equals the key, or -1
        /// when none matches.
        /// </summary>
        public int FindStringIndex(string key)
        {
            PlotVariableRange var = Selected;
            int found = -1;
            for (int i = 0; i < Count; i++)
            {
                if (var.GetString(i, true).Equals(key))
                {
                    found = i;
                }
            }
            return found;
        }
    }
}
