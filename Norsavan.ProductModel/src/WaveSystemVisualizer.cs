using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Allows visualization of the results from an IWaveSystemExtended.
    /// </summary>
    public class WaveSystemVisualizer
    {
        private string _prefix;
        private int _timeStamp;
        private IWaveSystemExtended _waves;
        private IMesh _evalMesh;
        private IList<Point3DVal> _waveProbePoints;

        /// <summary>
        /// Constructor for time-series wave profile evaluation.
        /// </summary>
        /// <param name="waves">The wave environment.</param>
        /// <param name="evalMesh">The mesh facets to evaluate.</param>
        /// <param name="prefix"></param>
        public WaveSystemVisualizer(IWaveSystemExtended waves, IMesh evalMesh, string prefix)
        {
            _waves = waves;
            _evalMesh = evalMesh;
            _prefix = prefix;
            _timeStamp = 0;
            _waveProbePoints = new List<Point3DVal>();
        }

        /// <summary>
        /// Add a wave-probe, location where wave elevation time-series will be computed and output.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="zLocs"></param>
        public void AddWaveProbe(double x, double y, IList<double> zLocs)
        {
            foreach (var item in zLocs)
            {
                _waveProbePoints.Add(new Point3DVal(x,y,item));
            }        
        }

        /// <summary>
        /// Evaluate a range of discrete times.
        /// </summary>
        /// <param name="tRange"></param>
        public void EvaluateRange(IList<double> tRange)
        {
            foreach (var item in tRange)
            {
                Evaluate(item);
            }
        }

        /// <summary>
        /// Evaluate a single time.  Results are written to VTK files.
        /// </summary>
        /// <param name="time"></param>
        public void Evaluate(double time)
        {
            // The object time must be set first, because EvaluateSurfaceElevation reads the stored
            // time, not the argument.
            _waves.SetTime(time);

            //Get the free surface elevation outputs
            var points = new Point3DVal[_evalMesh.VertexCount];
            int i = 0;
            foreach (var item in _evalMesh.Vertices)
            {
                // Vertices are lifted onto the free surface so that the evaluation and the written
                // mesh follow the wave shape.
                points[i++] = new Point3DVal(item.X, item.Y, _waves.EvaluateSurfaceElevation(item.X, item.Y));
            }
            var data = _waves.ParallelEvaluateAll(points, time, WaveCalcOutput.OrbAcceleration);
            var mesh = new MeshData(points, _evalMesh.FaceLists);
            mesh.AddVertexData("Elevation", data.Select(p => p.Eta));
            mesh.AddVertexData("Pressure", data.Select(p => p.Pressure));
            // Output files are numbered by call order, not by time value, so each call writes new
            // files even when a time repeats.
            MeshDataWriters.VtkUnstructuredGrid(_prefix+"FreeSurface"+_timeStamp+".vtk", mesh, "Free Surface at t = "+time, "G6");

            //Get the wave probe
            data = _waves.ParallelEvaluateAll(_waveProbePoints, time, WaveCalcOutput.OrbAcceleration);
            var sData = new ScatteredData(_waveProbePoints);
            sData.Add("Pressure", data.Select(p => p.Pressure));
            sData.Add("Phi", data.Select(p => p.Phi));
            sData.Add("Phi_t", data.Select(p => p.PhiT));
            sData.Add("OrbitalVelocity", data.Select(p => p.OrbitalVelocity));
            sData.Add("OrbitalAcceleration", data.Select(p => p.OrbitalAcceleration));
            ScatteredDataWriters.VtkScatteredData(_prefix + "WaveProbes" + _timeStamp + ".vtk", sData, "Wave Probe Data at t = " + time, "G6");
            // Advanced only after both files are written, so the two file names stay paired.
            _timeStamp++;

        }

    }
}
