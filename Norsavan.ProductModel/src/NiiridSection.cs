using System;
using System.Collections.Generic;
using System.IO;
using Troschuetz.Random;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
namespace Norsavan.ProductModel
{
    /// <summary>
    /// Holds one hull cross-section as 2D panels in the section's own frame, plus the lids, wave
    /// numbers and scaled radiation potentials that the strip-theory solver reads and writes for
    /// it.
    /// </summary>
    public class NiiridSection
    {
        ISection             _section;
        Point3DVal           _cg; // The CG as requested (probably from the parent ship).
        // In the following collections, the 2D points represent panel/lid
        // corners, and are in the 2D coordinate system of the section.
        IList<Point2DVal[]>  _niiridPanels;
        IList<StripTheorySegment> _segments;
        Point2DVal           _niiridCg;
        List<Point2DVal[]>   _lids;
        IList<Vector2DVal>   _panelNormals;  // Let user set these will ASM or AMM.
        List<int>            _contourIndices; // This will contain the index of the first node of each array in _niiridPanels.
        List<double>         _surgeNorms;     // The X component of the normal vector in global CS.
        double               _dimensionalization;
        bool                 _isValidGeometry;

        double          _verticalPosition; // The relative distance to the waterline. (positive below the WL)
        IAxis2Placement _placement;
        // Wave numbers are non-dimensionalized by the Beam of the section.
        List<double>    _waveNumbers;
        bool            _includesInfFreq;
        double          _g;                // The gravitational acceleration.

        // Dimensions are [MotionType, WaveNumberIndex, ContourIndex].
        ComplexVal[,,]  _potentials;
        bool            _isComputed;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="section">The ship section.</param>
        /// <param name="cg">The estimated center of rotation.</param>
        public NiiridSection(ISection section, Point3DVal cg)
        {
            // The section is copied, so later edits to the caller's section do not change these
            // panels.
            if( section != null ) _section = new Section(section);
            else                  _section = null;
            _cg                = cg;
            _verticalPosition = 0.0;
            _niiridPanels      = new List<Point2DVal[]>();
            _contourIndices    = new List<int>();
            _lids              = new List<Point2DVal[]>();
            _dimensionalization    = 1.0;
            // Wave numbers are non-dimensionalized by the Beam of the section.
            _waveNumbers       = new List<double>();
            _includesInfFreq   = false;
            _g                 = Math.Abs(new Gravity().GravitationalConstant.Z);

            // With a null section no panels are built and the dimensionalization stays at 1.0, so
            // frequencies are then scaled by a unit beam.
            if( _section != null )
            {
                CreateNiiridGeometry();
                // The beam is taken from the panels, so it must come after CreateNiiridGeometry.
                _dimensionalization = computeBeam();
            }

            _potentials        = null;
            _isComputed        = false;
        }

        public NiiridSection(ISection section, double distanceToWL)
        {
            if( section != null ) _section     = new Section(section);
            else                  _section     = null;
            // The CG is placed on the section plane along X (plane constant times the normal's X
            // component), with Y and Z at zero.
            _cg                                = section != null
                                                 ? new Point3DVal(section.PlaneConstant*section.PlaneNormal.X, 0, 0)
                                                 : new Point3DVal(0, 0, 0);
            _verticalPosition                  = distanceToWL;
            _niiridPanels                      = new List<Point2DVal[]>();
            _contourIndices                    = new List<int>();
            _lids                              = new List<Point2DVal[]>();
            _dimensionalization                    = 1.0;
            _waveNumbers                       = new List<double>();
            _includesInfFreq                   = false;
            _g                                 = Math.Abs(new Gravity().GravitationalConstant.Z);

            if( _section != null )
            {
                CreateNiiridGeometry();
                _dimensionalization = computeBeam();
            }
           
            _potentials                        = null;
            _isComputed                        = false;
        }

        /// <summary>
        /// Gets the plane of this section.
        /// </summary>
        public IPlane Plane { get { return _section.Plane; } }

        /// <summary>
        /// Gets the ship section.
        /// </summary>
        public ISection Offsets { get { return _section; } }

        /// <summary>
        /// Gets the center of gravity of this section.
        /// </summary>
        public Point3DVal CenterOfGravity { get { return _cg; } }

        /// <summary>
        /// Rebuilds panels, segments, contour start indices and surge normals from scratch, so
        /// calling it again replaces earlier results rather than appending to them.
        /// </summary>
        public IList<Point2DVal[]> CreateNiiridGeometry()
        {
            IPlane wlPlane = new Plane(new Point3DVal(0, 0, _verticalPosition), new Vector3DVal(0, 0, 1));
            // Local X is the waterline normal crossed with the section normal, and local Y is the
            // section normal crossed with that. Local X therefore lies in the waterline plane
            // across the section, and local Y points up in the section plane.
            Vector3DVal xAxis = Vector3DVal.CrossProduct(wlPlane.Normal, _section.PlaneNormal);
            Vector3DVal yAxis = Vector3DVal.CrossProduct(_section.PlaneNormal, xAxis);
            _placement = new Axis2Placement(new Point3DVal(0, 0, 0), xAxis, yAxis);
            IAxis2Placement reflToCG = new Axis2Placement(new Point3DVal(_cg), Vector3DVal.UnitX, Vector3DVal.UnitY);
            _segments = new List<StripTheorySegment>();
            _niiridPanels = new List<Point2DVal[]>();
            _contourIndices = new List<int>();
            _surgeNorms = new List<double>();

            _isValidGeometry = true;

            // The CG is projected into the same 2D frame so the solver can take moments about it.
            Point3DVal pos = _placement.Inverse.TransformPoint(_cg);
            _niiridCg = new Point2DVal(pos.X, pos.Y);
            for (int iSection = 0; iSection < _section.Count; iSection++)
            {
                IContour contour = _section[iSection];
                double area = 0;
                contour.AreaProperties(_section.GetPlacement(), out area);
                // Contours are kept when their area is positive or within MathUtil.EffZero of
                // zero.
                if (area > -MathUtil.EffZero) // Negative areas mean opposing vectors with this frame of reference, and can be ignored.
                {
                    // Records the index of this contour's first panel. CreateLids uses these
                    // indices to split _niiridPanels back into separate contours.
                    _contourIndices.Add(_niiridPanels.Count);
                    int iSegment = 0;
                    for (int iNode = 0; iNode < _section[iSection].Count; iNode++)
                    {
                        Vector3DVal normal;
                        ContourPoint[] nodes = _section[iSection].GetSegment(iNode, out normal);
                        Point3DVal pt0 = nodes[0].Value;
                        Point3DVal pt1 = nodes[1].Value;
                        //  Skip any nodes that lie on the WL plane. They produce arguments to surface integrals as complex infinitys.
                        //  Why? Who knows but the equation of motion under Niirid's formulation is not solvable if the section
                        //  does not pierce the WL and the Kochin funcion evaluation integral, numerator, produces a complex infinity.
                        if (Math.Abs(wlPlane.DistanceTo(pt0)) > 0.000001 || Math.Abs(wlPlane.DistanceTo(pt1)) > 0.000001)
                        {
                            Point3DVal pt0Local = _placement.Inverse.TransformPoint(pt0);
                            Point3DVal pt1Local = _placement.Inverse.TransformPoint(pt1);
                            Vector3DVal normalLocal = _placement.Inverse.TransformVector(normal);
                            Point2DVal[] nodesLocal = new Point2DVal[2];
                            nodesLocal[0] = new Point2DVal(pt0Local.X, pt0Local.
                                Y);
                            nodesLocal[1] = new Point2DVal(pt1Local.X, pt1Local.Y);
                            _niiridPanels.Add(nodesLocal);
                            // The local Z of the normal is the component along the section normal.
                            // It is stored apart from the 2D panel, one entry per panel in the
                            // same order.
                            _surgeNorms.Add(normalLocal.Z);
                            _segments.Add(new StripTheorySegment(pt0, pt1, normal, reflToCG));
                            iSegment++;
                        }
                    }

                    // Validation test. We need both nodes on this contour to survive
                    //  to produce a reasonable section. Other section hydro validations
                    //  will be performed in the ASM.
                    if (iSegment < 2)
                    {
                        _isValidGeometry = false;
                    }
                }
            }

            // Only the capacity is set here, so the list starts empty and is filled through
            // SetSegmentNormal.
            _panelNormals = new List<Vector2DVal>(_niiridPanels.Count);
            return _niiridPanels;
        }

        public double[] SurgeNormals
        {
            get
            {
                // Returns a copy, so callers cannot change the stored surge normals.
                double[] normals = new double[_surgeNorms.Count];
                _surgeNorms.CopyTo(normals, 0);
                return normals;
            }
        }



        /// <summary>
        /// Gets the vertical distance to the plane.
        /// </summary>
        public double VerticalPosition { get { return _verticalPosition; } }

        /// <summary>
        /// Gets the beam of this section as computed from the WL section.
        /// </summary>
        public double Beam { get { return computeBeam(); } }

        public double Dimensionalization
        {
            get { return _dimensionalization; } 
            set
            {
                // Zero or negative values are rejected because the beam divides wave numbers in
                // ComputeFrequency.
                if (value <= 0)
                    throw new System.InvalidOperationException("Niirid section beam dimensionalization must be set to a positive non-zero value.");
                _dimensionalization = value;
            }
        }

        /// <summary>
        /// The beam is the X extent of all panel vertices. For example, vertices from X = -4 to X =
        /// 5 give 9. With no panels it returns 0.
        /// </summary>
        double computeBeam()
        {
            double minExtreme = Double.MaxValue;
            double maxExtreme = Double.MinValue;
            if (_niiridPanels.Count > 0)
            {
                foreach (var panel in _niiridPanels)
                {
                    foreach (var vertex in panel)
                    {
                        if (vertex.X < minExtreme)
                            minExtreme = vertex.X;
                        if (vertex.X > maxExtreme)
                            maxExtreme = vertex.X;
                    }
                }

                return maxExtreme - minExtreme;
            }
            else
                return 0.0;
        }

        /// <summary>
        /// Create the lids representing the underwater surface of the section,
        /// in the 2D coordinate system of the section.
        /// </summary>
        /// <returns>True if the lids were successfully created.</returns>
        public bool CreateLids()
        {
            return CreateLids(2); //Default to 2.  Pretty sure this is the minumum number that should be used when integrating half discs.
        }

        /// <param name="numberLids">The number of lids that should be made for each section of the profile (as defined by SectionContourIndices.</param>
        /// <returns></returns>
        public bool CreateLids(int numberLids)
        {
            //For every piece of the section profile, create the specified number of lids
            _lids = new List<Point2DVal[]>();           
            // With one contour or none, all panels are treated as one contour. Otherwise each
            // range between consecutive contour start indices gets its own lids.
            if (_contourIndices.Count <= 1 ) 
            {
                _lids.AddRange(createLids(_niiridPanels, numberLids));
            }
            else
            {
                for (int i = 1; i <= _contourIndices.Count; i++)
                {
                    int indexLow        = _contourIndices[i - 1];
                    // The last contour runs to the end of the panel list. For example, starts [0,
                    // 5] with 8 panels give the ranges 0..4 and 5..7.
                    int indexHigh       = i < _contourIndices.Count ? _contourIndices[i] : _niiridPanels.Count;
                    IList<Point2DVal[]> surgePanels = new List<Point2DVal[]>();
                    for (int j = indexLow; j < indexHigh; j++)
                    {
                        surgePanels.Add(_niiridPanels[j]);
                    }
                    // Ranges with no panels are skipped, because createLids reads contour[0].
                    if (surgePanels.Count > 0)
                        _lids.AddRange(createLids(surgePanels, numberLids));
                }

            }

            return true;
        }

        /// <summary>
        /// Lids are laid along the waterline, from the contour's last vertex X to its first vertex
        /// X. The method returns an empty list when the contour closes on itself or when the
        /// section is too small for the panel size.
        /// </summary>
        IList<Point2DVal[]> createLids(IList<Point2DVal[]> contour, int numberLids)
        {
            IList<Point2DVal[]> lidsLocal = new List<Point2DVal[]>();

            Point2DVal firstMinVert = contour[0][0];
            Point2DVal lastMinVert  = contour[contour.Count - 1][1];
            // When the first and last vertices coincide, the contour does not open onto the
            // waterline, so there is nothing to cover.
            if (MathUtil.IsZero(firstMinVert.X - lastMinVert.X) && MathUtil.IsZero(firstMinVert.Y - lastMinVert.Y)) //Is this a line segement aligned with the waterline?
            {
                return lidsLocal; //An empty lid
            }

            double beam          = Math.Abs(lastMinVert.X - firstMinVert.X);
            // The lowest point search starts from the first vertex of the whole panel list, not
            // from this contour.
            double lowestPoint   = _niiridPanels[0][0].Y;
            double lengthSum     = 0;
            for (int i = 1; i < contour.Count; i++)  //This will have the first and last point of the stern/bow transom coming from the centerline.  Those are accurate data points and shouldn't be used when determining an average interval distance between points along the profile.
            {
                Point2DVal pointA = contour[i][0];
                Point2DVal pointB = contour[i][1];
                if (pointB.Y < lowestPoint)
                    lowestPoint = pointB.Y;
                double xDistance  = pointB.X - pointA.X;
                double yDistance  = pointB.Y - pointA.Y;
                lengthSum        += Math.Sqrt(xDistance * xDistance + yDistance * yDistance);
            }

            // The length sum covers panels 1 and up, but it is divided by the full panel count.
            double averageMinInterval = lengthSum / contour.Count;
            lowestPoint               = -lowestPoint;  //Set it to a positive value (distance).

            //For 2D seakeeping codes where line source and dipole panels are used (rather than disc source and dipole panels),
            //the following tests ensure that considerable error doesn't enter into the final results. 
            
            if (beam < 2 * averageMinInterval) return  lidsLocal;  //If beam is less than twice the average panel length, return an empty lid set.
            if (lowestPoint < 2 * averageMinInterval) return  lidsLocal; //If the section draft is less than twice the average panel length, return an empty lid set.

            int lidCount      = numberLids;
            double startX     = lastMinVert.X;
            double endX       = firstMinVert.X;
            // Equal spacing: with startX = 5, endX = -5 and 2 lids, the increment is 5, giving
            // lids [5,0] and [0,-5] at the height _verticalPosition.
            double increment  = (startX - endX) / lidCount;
            Point2DVal curPos = new Point2DVal(startX, _verticalPosition);
            for (int i = 1; i < lidCount+1; i++)
            {
                Point2DVal prevPos = curPos;
                curPos             = new Point2DVal(startX - increment*i, _verticalPosition);
                lidsLocal.Add(new Point2DVal[] {prevPos, curPos});
            }
            return lidsLocal;
        }

        /// <summary>
        /// Properties are cut at the same waterline plane as the panels. Both an absent section and
        /// a failed calculation throw.
        /// </summary>
        public StripTheorySectionProperties GetSectionProperties()
        {
            if (_section == null)
                throw new InvalidOperationException("Section is null, properties can not be assessed.");
            double area         = 0.0;
            double cbY          = 0.0;
            double cbZ          = 0.0;
            double areaI        = 0.0;
            double areaJ        = 0.0;
            IAxis2Placement csys;
            Vector2DVal     iVector;
            IPlane wlPlane      = new Plane(new Point3DVal(0, 0, _verticalPosition), new Vector3DVal(0, 0, 1));
            if (!_section.GetSectionProperties(wlPlane, out area, out cbY, out cbZ, out areaI, out areaJ, out csys, out iVector))
                throw new InvalidOperationException("Section properties failed.");
            return new StripTheorySectionProperties(area, cbY, cbZ, areaI);
        }
        /// <summary>
        /// Insert shifts later entries, so normals must be set in segment order for index i to
        /// match panel i.
        /// </summary>
        public void SetSegmentNormal(int iSegment, Vector2DVal normal)
        {
            _panelNormals.Insert(iSegment, normal);
        }
        public IList<StripTheorySegment> Segments { get { return _segments; } }
        /// <summary>
        /// Rebuilds the 3D segment from the stored 2D panel by adding the section plane constant as
        /// local Z.
        /// </summary>
        public StripTheorySegment GetSegmentGeometry(int iSegment)
        {
            if( iSegment < 0 || iSegment >= _niiridPanels.Count ) throw new ArgumentOutOfRangeException("iSegment is out of range.");
            Point2DVal yzPt0 = _niiridPanels[iSegment][0];
            Point2DVal yzPt1 = _niiridPanels[iSegment][1];

            // If solution performed, get stored norm from _panelNormals. Else really hack comp.
            double x              = _section.PlaneConstant;
            Point3DVal pt0        = _placement.TransformPoint(new Point3DVal(yzPt0.X, yzPt0.Y, x));
            Point3DVal pt1        = _placement.TransformPoint(new Point3DVal(yzPt1.X, yzPt1.Y, x));

            Vector3DVal  normal;
            normal = new Vector3DVal();

            // After a solve, the normal is built from the solver's 2D normal and the stored surge
            // component. Before that, it is read from the section contours.
            if (_isComputed)
            {
                Vector2DVal niiridNormal = _panelNormals[iSegment];
                normal                   = _placement.TransformVector(new Vector3DVal(niiridNormal.X, niiridNormal.Y, _surgeNorms[iSegment]));
            }
            else
            {
                for (int i = 0; i < _section.Count; i++)
                {
                    if (iSegment < _section[i].Count)
                    {
                        _section[i].GetSegment(iSegment, out normal);
                        break;
                    }
                    iSegment -= _section[i].Count;
                }
            }
            
            IAxis2Placement reflToCG = new Axis2Placement(new Point3DVal(_cg), Vector3DVal.UnitX, Vector3DVal.UnitY);
            return new StripTheorySegment(pt0, pt1, normal, reflToCG);
        }

        /// <summary>
        /// A non-positive dimensionalization falls back to the geometric beam. The getter throws
        /// only when that is also zero, which means no panels.
        /// </summary>
        public IList<double> Frequencies
         {
            get
            {
                if( _dimensionalization <=  0 )
                    _dimensionalization = computeBeam();
                if (_dimensionalization <= 0 )
                    throw new InvalidOperationException("NiiridSection does not contain geometry.");
                return ComputeFrequencies(_waveNumbers, _dimensionalization);
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot bypass the sorting done when wave numbers are added.
        /// </summary>
        public IList<double> WaveNumbers { get { return new List<double>(_waveNumbers); } }

        public void AddWaveNumber(double waveNumber)
        {
            _waveNumbers.Add(waveNumber);
            // Sorting keeps positive infinity as the last entry. Wnn0 and
            // SetInfFreqRadiationPotentials rely on that position.
            _waveNumbers.Sort();
            if (_waveNumbers.Contains(double.PositiveInfinity))
            {
                _includesInfFreq = true;
            }
        }

        public void AddWaveNumberRange(IEnumerable<double> waveNumbers)
        {
            _waveNumbers.AddRange(waveNumbers);
            _waveNumbers.Sort();
            if (_waveNumbers.Contains(double.PositiveInfinity))
            {
                _includesInfFreq = true;
            }
        }

        public void ClearWaveNumbers()
        {
            _waveNumbers.Clear();
            _includesInfFreq = false;
        }

        public bool IncludesInfiniteFrequency { get { return _includesInfFreq; } }

        /// <summary>
        /// Uses Gravity.StandardG, not the _g field that SetRadiationPotentials uses.
        /// </summary>
        public static IList<double> ComputeFrequencies(IList<double> nonDimensionalWaveNumbers, double beam)
        {
            double g = Gravity.StandardG;

            if( beam <= 0 ) 
                throw new ArgumentOutOfRangeException("Ship beam must be greater than zero.");
            IList<double> freqs = new List<double>();
            foreach( double waveNum in nonDimensionalWaveNumbers )
            {
                freqs.Add( ComputeFrequency(waveNum, beam, g) );
            }
            return freqs;
        }
        /// <summary>
        /// Determines the frequency of  a wave train that has a non-dimensional
        /// wave number praticularNondimensionalWaveProperty.
        /// </summary>
        /// <param name="nonDimensionalWaveNumber">The non-dimensional wave number. Note that the non-dimensionalized
        /// wave numbers, including this value are supplied as input to Niirid::Compute.</param>
        /// <param name="beam">The ship beam used to non-dimensionalize the wave numbers.</param>
        /// <param name="g">The gravitational acceleration, 9.80665 m/s^2 at the earth's surface.</param>
        /// <returns>The frequency of the wave train in rad/s.</returns>
        public static double ComputeFrequency(double nonDimensionalWaveNumber, double beam, double g)
        {
            // The dimensional wave number is the non-dimensional value divided by the beam. For
            // example, 2 with a beam of 10 gives k = 0.2.
            return GravityWaveHelper.LinearFrequency(nonDimensionalWaveNumber/beam, g);
        }

        /// <summary>
        /// Determines the non-dimensional wavenumber that corresponds to a wave train whose frequency
        /// is given by dimensionalFrequency.
        /// </summary>
        /// <param name="dimensionalFrequency">The frequency of the wave train in rad/s. Note that the wave
        /// train encountering a ship has a frequency of omega_0, the ordinal frequency, which typically
        /// depends on the course heading of the ship.</param>
        /// <param name="beam">The ship beam used to non-dimensionalize the wave numbers.</param>
        /// <param name="g">The gravitational acceleration, 9.80665 m/s^2 at the earth's surface.</param>
        /// <returns>The non-dimensional wave number associated with the wave train.</returns>
        public static double ComputeNonDimWaveNumber(double dimensionalFrequency, double beam, double g)
        {
            // This is the inverse of ComputeFrequency: the dimensional wave number is multiplied
            // by the beam.
            return GravityWaveHelper.LinearWaveNumber(dimensionalFrequency, g)*beam;
        }

        public ComplexVal[,,] Potentials { get { return _potentials; } }
        public void SetRadiationPotentials(MotionType mode, int iWaveNumber, CMatrix potentials)
        {

            // The array is sized on the first call from the current wave number and panel counts.
            // Adding wave numbers or rebuilding panels afterwards does not resize it.
            if( _potentials == null ) _potentials = new ComplexVal[4, _waveNumbers.Count, _niiridPanels.Count];

            // MotionType values are taken as starting at 1. Index 3 and above is treated as the
            // rotational mode.
            int modeIndex         = (int)mode - 1;
            double w              = ComputeFrequency(_waveNumbers[iWaveNumber], _dimensionalization, _g);
            double angularSection = _dimensionalization; // For surge, sway, heave
            // Translational modes are scaled by beam times frequency, and roll by beam squared
            // times frequency. For example, a beam of 10 and w = 0.5 give 5 for translation and 50
            // for roll.
            if( modeIndex > 2 )  angularSection *= _dimensionalization; // For roll
            for( int i = 0; i < potentials.Rows; i++ )
            {
                ComplexVal p      = potentials[i, 0]*angularSection*w;
                _potentials[modeIndex, iWaveNumber, i] = p;
            }
        }

        /// <summary>
        /// At infinite frequency there is no frequency factor, only the beam scaling. The values
        /// are stored at the last wave-number slot, where sorting puts infinity.
        /// </summary>
        public void SetInfFreqRadiationPotentials(MotionType mode, CMatrix potentials)
        {

            if (_potentials == null) _potentials = new ComplexVal[4, _waveNumbers.Count, _niiridPanels.Count];
            
            int modeIndex = (int)mode - 1;
            double angularSection = _dimensionalization; // For surge, sway, heave
            if (modeIndex > 2) angularSection *= _dimensionalization; // For roll
            int iWaveNumber = _waveNumbers.Count - 1;
            for (int i = 0; i < potentials.Rows; i++)
            {
                ComplexVal p = potentials[i, 0] * angularSection;
                _potentials[modeIndex, iWaveNumber, i] = p;
            }
        }

        public void WriteData(string fileName)
        {
            // The file has the panel corners first and then the lid corners, with two rows per
            // panel or lid and six decimals each.
            StreamWriter writer = File.CreateText(fileName + ".csv");
            writer.WriteLine("Panels");
            foreach(Point2DVal[] panel in _niiridPanels)
            {
                foreach(Point2DVal pt in panel)
                {
                    writer.WriteLine(string.Format("{0}, {1}", pt.X.ToString("0.000000"), pt.Y.ToString("0.000000")));
                }
            }
            writer.WriteLine("Lids");
            foreach (Point2DVal[] lid in _lids)
            {
                foreach (Point2DVal pt in lid)
                {
                    writer.WriteLine(string.Format("{0}, {1}", pt.X.ToString("0.000000"), pt.Y.ToString("0.000000")));
                }
            }
            writer.Close();
        }

        /// <summary>
        /// A header of key and value rows comes before the same panel and lid listing. The stack
        /// trace is quoted because it can contain commas and line breaks.
        /// </summary>
        public void WriteData(string fileName, int sectionId, int maxSegments, string roll, string distWl, string sectionDraft,string sectionMaxBeam, string draftOverBeam, string errorMsg, string stackTrace)
        {
            StreamWriter writer = File.CreateText(fileName + ".csv");
            writer.WriteLine(string.Format("SectionID, {0}", sectionId));
            writer.WriteLine(string.Format("MaxSegments, {0}",maxSegments));
            writer.WriteLine(string.Format("ActualSegments, {0}",PanelCount));
            writer.WriteLine(string.Format("Roll, {0}",roll));
            writer.WriteLine(string.Format("DistWl, {0}",distWl));
            writer.WriteLine(string.Format("SectionDraft, {0}",sectionDraft));
            writer.WriteLine(string.Format("SectionMaxBeam, {0}", sectionMaxBeam));
            writer.WriteLine(string.Format("DraftOverBeam, {0}", draftOverBeam));
            writer.WriteLine(string.Format("ErrorMsg, {0}", errorMsg));
            writer.WriteLine(string.Format("Stack Trace, \"{0}\"",stackTrace));
            writer.WriteLine("");
            writer.WriteLine("Panels");
            foreach (Point2DVal[] panel in _niiridPanels)
            {
                foreach (Point2DVal pt in panel)
                {
                    writer.WriteLine(string.Format("{0}, {1}", pt.X.ToString("0.000000"), pt.Y.ToString("0.000000")));
                }
            }
            writer.WriteLine("Lids");
            foreach (Point2DVal[] lid in _lids)
            {
                foreach (Point2DVal pt in lid)
                {
                    writer.WriteLine(string.Format("{0}, {1}", pt.X.ToString("0.000000"), pt.Y.ToString("0.000000")));
                }
            }
            writer.Close();

        }
        /// <summary>
        /// The layout is: the wave-number count, then the finite wave numbers on one line, then the
        /// column count, then the XV values ordered n, j, i with a line break after every 7 values,
        /// and finally the waterline distance.
        /// </summary>
        public void WriteFortranInputFile(string fileName)
        {
            var writer = File.CreateText(fileName + ".dat");
            // Wnn0 leaves out the infinite wave number, so the count written is the number of
            // finite values.
            double[] wns = Wnn0;
            writer.WriteLine(string.Format("\t{0}", wns.Length));
            for (int i = 0; i < wns.Length; i++)
            {
                
                writer.Write(string.Format("\t{0}", wns[i].ToString("0.0000000e00")));
            }

            writer.WriteLine();

            var xv = Niirid.CreateXV(this);

            int cols = xv.GetLength(0);
            int customCount = 0;
            writer.WriteLine(string.Format("\t{0}", cols));
            for (int  n= 0; n < 2; n++)
            {
                for (int j = 0; j < 2; j++)
                {
                    for (int i = 0; i < cols; i++)
                    {
                        writer.Write(string.Format("\t{0}", xv[i, j, n].ToString("0.000000e00")));
                        customCount++;
                        if (customCount > 6)
                        {
                            writer.WriteLine();
                            customCount = 0;
                        }
                    }
                    
                }
            }

            writer.WriteLine(VerticalPosition.ToString("0.000000e00"));
            
            writer.Close();
        }
        public void WriteData(string fileName, IList<IPolyline> sections)
        {
            StreamWriter writer = File.CreateText(fileName + ".csv");
            for (int iSection = 0; iSection < sections.Count; iSection++ )
            {
                writer.WriteLine(string.Format("{0} - Polyline: {1}", Path.GetFileName(fileName), iSection));
                foreach( Point3DVal pt in sections[iSection].Vertices )
                {
                    writer.WriteLine(string.Format("{0}, {1}, {2}", pt.X.ToString("0.000000"), pt.Y.ToString("0.000000"),
                                                   pt.Z.ToString("0.000000")));
                }
            }
            writer.Close();
        }

        /// <summary>
        /// Perform validation to make sure the section is valid for the 
        /// Niirid method.
        /// </summary>
        /// <returns>True if the section is valid.</returns>
        public bool Validate()
        {
            if( _section.Count == 0 ) return false;
            for( int i = 0; i < _section.Count; i++ )
            {
                if( _section[i].Count <= 1 ) return false;
            }
            return true;
        }

        public bool IsValidGeometry { get { return _isValidGeometry; } }

        /// <summary>
        /// Get the collection of Strip Theory nodes that make up the Ikuda contours.
        /// 2D coordinate in the section plane.
        /// </summary>
        public IList<Point2DVal[]> NiiridPanels { get { return _niiridPanels; } }

        /// <summary>
        /// The center of rotation in the section coordinate system.
        /// </summary>
        public Point2DVal NiiridCg { get { return _niiridCg; } }

        /// <summary>
        /// The collection of strip-theory nodes, in 2D coordinates of the cross-section
        /// that make up the calculated lids.
        /// </summary>
        public IList<Point2DVal[]> NiiridLids { get { return _lids; } }


        /// <summary>
        /// Get the number of panels.
        /// </summary>
        public int PanelCount { get { return _niiridPanels.Count; } }

        /// <summary>
        /// Gets the number of lids.
        /// </summary>
        public int LidCount { get { return _lids.Count; } }

        /// <summary>
        /// Return the sorted wave numbers, without the
        /// infinite wave number if one was added.
        /// </summary>
        public double[] Wnn0
        {
            // This relies on infinity being the last entry after sorting. Otherwise a finite value
            // would be dropped.
            get
            {
                double[] wns; 
                if (_includesInfFreq)
                {
                    wns = new double[_waveNumbers.Count - 1];
                    _waveNumbers.CopyTo(0, wns, 0, _waveNumbers.Count-1);
                }
                else
                {
                    wns = new double[_waveNumbers.Count];
                    _waveNumbers.CopyTo(wns);
                }
                return wns;
            }
        }

        /// <summary>
        /// Gets whether this segment has been computed and
        /// the potentials are available.
        /// </summary>
        public bool IsComputed { get { return _isComputed; } set { _isComputed = value; } }

    }
}
