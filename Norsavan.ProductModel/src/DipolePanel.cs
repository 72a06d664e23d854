/*
 * Panel carrying a dipole strength and an onset velocity, which evaluates dipole potential and
 * induced velocity at field points given in global coordinates. Each evaluation moves the point
 * into the panel's local frame through the inherited transforms. An InfluenceFunctionSelector then
 * picks a formula from the point's distance and the panel's shape. For velocity, the result is
 * turned back into the global frame.
 */
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class DipolePanel : InfluencePanelProperties, IDipolePanel
    {

        #region privateMembers

        double _gamma;
        Vector3DVal _onsetVelocity;
        /// <summary>
        /// Each panel owns its own selector object, but the formula objects inside the selector are
        /// static and shared by every instance.
        /// </summary>
        InfluenceFunctionSelector _influenceFunction = new InfluenceFunctionSelector();
        
        #endregion

        #region  constructors

        public DipolePanel(bool allowDynamicGeo, IEnumerable<Vector3DVal> vertices) : base( allowDynamicGeo, vertices) { }
        public DipolePanel(bool allowDynamicGeo, params Point3DVal[] vertices) : base(allowDynamicGeo, vertices) { }
        public DipolePanel(bool allowDynamicGeo, IEnumerable<Point3DVal> vertices) : base(allowDynamicGeo, vertices) { }

        #endregion

        #region methods

        /// <summary>
        /// The Select call is deferred, so each point's influence is computed only when the
        /// sequence is enumerated, using the panel state at that moment.
        /// </summary>
        public IEnumerable<Vector3DVal> DipoleInfluence(IEnumerable<Point3DVal> fieldPoints)
        {
            return fieldPoints.Select(p => DipoleInfluence(p));
        }

        public Vector3DVal DipoleInfluence(Point3DVal fieldPoint)
        {
            Point3DVal localPoint = _globalToLocal.TransformPoint(ref fieldPoint);

            Vector3DVal localVelocity = _influenceFunction.DipoleVelocity(this, localPoint);
            
            //transform local frame velocity to global frame
            return (_localToGlobal.TransformVector(ref localVelocity));
        }

        /// <summary>
        /// Unlike the velocity, the scalar potential needs no transform back to the global frame.
        /// </summary>
        public double DipolePotentialInfluence(Point3DVal fieldPoint)
        {
            Point3DVal localPoint = _globalToLocal.TransformPoint(ref fieldPoint);

            return(_influenceFunction.DipolePotential(this, localPoint));
        }

        /// <summary>
        /// Onset velocity in the local panel frame (direction of flow, magnitude
        /// equal to speed of advance)
        /// </summary>
        public Vector3DVal OnsetVelocity
        {
            get { return _onsetVelocity; }
            set { _onsetVelocity = value; }
        }

        /// <summary>
        /// Dipole strength (vortex strength in lifting line terminology)
        /// </summary>
        public double VortexStrength
        {
            get { return _gamma; }
            set { _gamma = value; }
        }

        /// <summary>
        /// Reports which potential and velocity formulas would be chosen for the point, without
        /// evaluating either one.
        /// </summary>
        public void EvaluateSelector (Point3DVal fieldPoint, out InfluenceFunctionType potType, out InfluenceFunctionType velType)
        {
            Point3DVal localPoint = _globalToLocal.TransformPoint(fieldPoint);
            _influenceFunction.SelectDipoleFunction(this, ref localPoint, out potType, out velType);

        }
        #endregion
    }
}
