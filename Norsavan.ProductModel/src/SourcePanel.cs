using System.Collections.Generic;
using FenleLio.Geometry;
namespace Norsavan.ProductModel
{
    /// <summary>
    /// A simple source panel refactored from the original Hess source panel
    /// to use InfluencePanel and InfluenceFunction
    /// </summary>
    public class SourcePanel : InfluencePanelProperties, ISourcePanel, IInfluencePanelProperties,
        IBVPSourcePoint
    {
        #region Private Members

        /// <summary>
        /// Source strength for this panel
        /// </summary>
        private double _sigma;

        private int _globalJ;

        /// <summary>
        /// Live overrideable influence function, this is allowed to change
        /// throughout the life of a panel, but the InfluencePanel object contained
        /// within it is permanently constructed with a particular influence function
        /// </summary>
        private InfluenceFunctionSelector _influenceFunction = new
            InfluenceFunctionSelector();

        #endregion

        /// <summary>
        /// Construct a panel based on the supplied vertices
        /// </summary>
        /// <param name="vertices">The 4 or 3 vertices that make up this panel</param>
        /// <param name="allowDynamicGeo">Should the panel be created with snapshot
        /// geometry or is it permitted to update with new vertices</param>
        public SourcePanel(bool allowDynamicGeo,
            IEnumerable<Vector3DVal> vertices)
            : base(allowDynamicGeo, vertices)
        {
        }

        /// <summary>
        /// Construct an influence panel based on the supplied vertices
        /// </summary>
        /// <param name="allowDynamicGeo">Should the panel be created with snapshot
        ///     geometry or is it permitted to update with new vertices</param>
        /// <param name="vertices">The 4 or 3 vertices that make up this panel</param>
        public SourcePanel(bool allowDynamicGeo, params Point3DVal[] vertices)
            : base(allowDynamicGeo, vertices)
        {
        }

        /// <summary>
        /// Construct an influence panel based on an enumeration of points
        /// </summary>
        /// <param name="allowDynamicGeo">Should the panel be created with snapshot
        ///     geometry or is it permitted to update with new vertices</param>
        /// <param name="vertices">the vertices</param>
        public SourcePanel(bool allowDynamicGeo, IEnumerable<Point3DVal> vertices)
            : base(allowDynamicGeo, vertices)
        {
        }

        /// <summary>
        /// The source potential at a point
        /// of the point.  Result is a mess of a function that is computed in
        /// a specialized way with coefficients that are solved for this panel
        /// </summary>
        /// <param name="fieldPoint">Global point in question</param>
        /// <returns>potential at this point</returns>
        public double SourcePotential(Point3DVal fieldPoint)
        {
            // The field point is moved into the panel frame before evaluation, because influence
            // functions assume the panel sits at the origin in the local xy plane.
            var fl = _globalToLocal.TransformPoint(fieldPoint);
            return _influenceFunction.SourcePotential(this, fl); ;
        }

        /// <summary>
        /// Potential influence velocity of a circulation panel,
        /// this is computed in the panel's local coordinate
        /// system
        /// </summary>
        /// <param name="fieldPoint">Point in question</param>
        /// <returns>Velocity of circulation panel</returns>
        public Vector3DVal SourceVelocity(Point3DVal fieldPoint)
        {
            var fl = _globalToLocal.TransformPoint(fieldPoint);
            // The velocity is computed in local axes and rotated back; TransformVector applies no
            // translation.
            return _localToGlobal.TransformVector(_influenceFunction.SourceVelocity(this, fl));
        }

        /// <summary>
        /// Compute the full velocity list at the supplied field points
        /// </summary>
        /// <param name="fieldPoints">All the points we want to calculate at once</param>
        /// <returns>enumerable with the same number of points that were provied</returns>
        public IEnumerable<Vector3DVal> SourceVelocity(IEnumerable<Point3DVal> fieldPoints)
        {
            foreach (var p in fieldPoints)
            {
                yield return SourceVelocity(p);
            }
        }

        /// <summary>
        /// Monopole getter and setter
        /// </summary>
        public double SourceStrength { get { return _sigma; } set { _sigma = value; } }

        /// <summary>
        /// Retrieve the source influence model associated with this panel.
        /// </summary>
        /// <returns>
        /// A source panel influence model.
        /// </returns>
        public double[] GetInfluence(Point3DVal iPoint)
        {
            Vector3DVal cp_V = this.SourceVelocity(iPoint);
            var potSource = this.SourcePotential(iPoint);
            // The result holds the potential followed by the negated velocity components, in that
            // order.
            return new[] { potSource,
                           -cp_V.X,
                           -cp_V.Y,
                           -cp_V.Z };
        }

        #region ISourcePanel Members

        #region IInfluenceGeometry Members

        /// <summary>
        /// Implemention.  See interface Notes
        /// </summary>
        public Point3DVal Point
        {
            get { return Centroid; }
            // The setter always throws; the point is always the centroid.
            set { throw new System.NotImplementedException("This does not have a setter on SourcePanel"); }
        }

        #endregion IInfluenceGeometry Members

        /// <summary>
        /// Implementation.  Just assigns the value
        /// </summary>
        public int GlobalJ { get { return _globalJ; } set { _globalJ = value; } }

        #endregion
    }
}
