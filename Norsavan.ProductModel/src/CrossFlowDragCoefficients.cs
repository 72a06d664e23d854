using System;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class tracks drag coefficients to drive cross flow resistance.  It also contains several
    /// utility functions to estimate drag coefficients based on reference documents.
    /// </summary>
    public class CrossFlowDragCoefficients : PersistableBase, ICrossFlowDragCoefficients {
        /// <summary>
        /// Type of model type for the drag coefficient (none is just a single scalar).
        /// </summary>
        private CrossFlowTransitionType _transitionType;

        /// <summary>
        /// Reynolds number for which all values after are supercritical.
        /// </summary>
        private double _transitionRe;

        /// <summary>
        /// Drag coefficient below critical.
        /// </summary>
        private double _subcriticalCd;

        /// <summary>
        /// Drag coefficient for Reynolds Number over _transitionRe.
        /// </summary>
        private double _supercriticalCd;

        /// <summary>
        /// Constant factor to tune Cx, Cy, Cz to preferred solution.
        /// </summary>
        private Vector3DVal _forceTuning;

        /// <summary>
        /// Constant factor to tune Cxx, Cyy, Czz to preferred solution.
        /// </summary>
        private Vector3DVal _momentTuning;

        /// <summary>
        /// Default (no transition, 0 Cd) drag coefficient.
        /// </summary>
        public CrossFlowDragCoefficients() {
            _transitionType = CrossFlowTransitionType.None;
            _transitionRe = 200000;
            _supercriticalCd = 0;
            _subcriticalCd = 0;
            _forceTuning = new Vector3DVal(1, 1, 1);
            _momentTuning = new Vector3DVal(1, 1, 1);
        }

        /// <summary>
        /// Construct a new flat cross flow drag coefficient.
        /// </summary>
        /// <param name="supercriticalCd">Flat Cd above and below zero.</param>
        public CrossFlowDragCoefficients(double supercriticalCd) : this() {
            // Only the flat Cd is set; the subcritical Cd stays 0 from the chained default
            // constructor.
            _transitionType = CrossFlowTransitionType.None;
            _supercriticalCd = supercriticalCd;
            _forceTuning = new Vector3DVal(1, 1, 1);
            _momentTuning = new Vector3DVal(1, 1, 1);
        }

        /// <summary>
        /// Construct a new stepped cross flow drag coefficient.
        /// </summary>
        /// <param name="transitionRe">Reynolds number at which the Cd changes.</param>
        /// <param name="subcriticalCd">Drag coeffiecient below transition Reynolds Number.</param>
        /// <param name="supercriticalCd">Drag coefficient above transition Reynolds Number.</param>
        public CrossFlowDragCoefficients(double transitionRe, double subcriticalCd, double supercriticalCd) : this() {
            _transitionType = CrossFlowTransitionType.Step;
            _transitionRe = transitionRe;
            _subcriticalCd = subcriticalCd;
            _supercriticalCd = supercriticalCd;
            _forceTuning = new Vector3DVal(1, 1, 1);
            _momentTuning = new Vector3DVal(1, 1, 1);
        }

        /// <summary>
        /// Evaluate drag coefficient for the given Reynolds number.
        /// </summary>
        /// <param name="Re">Reynolds number.</param>
        /// <returns>Drag coefficent for the given Reynolds number.</returns>
        public double EvaluateCd(double Re) {
            // With no transition, the supercritical value applies at every Reynolds number.
            if (_transitionType == CrossFlowTransitionType.None) return _supercriticalCd;

            if (_transitionType == CrossFlowTransitionType.Step) {
                // The transition Reynolds number itself counts as supercritical.
                if (Re < _transitionRe) return _subcriticalCd;
                else return _supercriticalCd;
            }

            // Transition types other than None and Step give zero drag.
            return 0;
        }

        #region ICrossFlowDragCoefficient Implementation via PersistableType<T>

        /// <summary>
        /// Tunes drag coefficient in body frame coordinates.
        /// </summary>
        public Vector3DVal ForceTuningCoefficents {
            get { return _forceTuning; }
            set {
                // A notification is raised only when the value changes, unlike the scalar setters
                // below, which always notify.
                if (value != _forceTuning) {
                    _forceTuning = value;
                    RaiseNotifyPersistablePropertyChanged("ForceTuningCoefficients");
                }
            }
        }

        /// <summary>
        /// Tunes moment drag coefficient in body frame coordinates.
        /// </summary>
        public Vector3DVal MomentTuningCoefficients {
            get { return _momentTuning; }
            set {
                if (value != _momentTuning) {
                    _momentTuning = value;
                    RaiseNotifyPersistablePropertyChanged("MomentTuningCoefficients");
                }
            }
        }

        /// <summary>
        /// Drag coeffiecient below transition Reynolds Number.
        /// </summary>
        public double SubCriticalCd {
            get { return _subcriticalCd; }
            set {
                _subcriticalCd = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Drag coeffiecient above transition Reynolds Number.
        /// </summary>
        public double SuperCriticalCd {
            get { return _supercriticalCd; }
            set {
                _supercriticalCd = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Reynolds number at which the drag crisis takes effect.
        /// </summary>
        public double TransitionReynolds {
            get { return _transitionRe; }
            set {
                _transitionRe = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Drag coeffiecient transition type.  Used to determine drag curve on Reynolds Number.
        /// </summary>
        public CrossFlowTransitionType Type {
            get { return _transitionType; }
            set {
                _transitionType = value;
                RaiseNotifyPersistableStateChanged();
            }
        }
        #endregion

        #region Cimpirical Usage Estimations
        /// <summary>
        /// Estimate the suberitical drag coefficient for a single section of a surface piercing
        /// section using a panel-style section method.
        /// </summary>
        /// <param name="beamDraftRatio">Beam Over Draft Ratio.</param>
        /// <returns>Estimated Cd.</returns>
        public static double EllipticalShapedSectionSubCriticalCd(double beamDraftRatio) {
            if (double.IsNaN(beamDraftRatio)) return 0;

            // The branches are piecewise in beam/draft and continuous at their breakpoints. For
            // example, at 0.5 both neighbouring lines give 1.6, and at 1.0 both give 1.0.
            if (beamDraftRatio < 0.5) return -0.8 * beamDraftRatio + 2.0;
            else if (beamDraftRatio < 1.0) return -1.2 * beamDraftRatio + 2.2;
            else if (beamDraftRatio <= 2.0) return -0.405 * beamDraftRatio + 1.405;
            else return 0.015 * (1 + beamDraftRatio) + 1.1 / beamDraftRatio;
        }

        /// <summary>
        /// Estimate the superitical drag coefficient for a single section of a surface piercing
        /// section using a panel-style section method.
        /// </summary>
        /// <param name="beamDraftRatio">Beam Over Draft Ratio.</param>
        /// <returns>Estimated Cd.</returns>
        public static double EllipticalShapedSectionSuperCriticalCd(double beamDraftRatio) {
            // A NaN ratio gives zero drag instead of propagating NaN.
            if (double.IsNaN(beamDraftRatio)) return 0;

            // At a ratio of 0.5 both lines give 1.1. The tail above 1 grows with 120/ratio², so it
            // is large for ratios just over 1 (0.63 at 1.0).
            if (beamDraftRatio < 0.5) return -1.8 * beamDraftRatio + 2;
            else if (beamDraftRatio <= 1.0) return -0.94 * beamDraftRatio + 1.57;
            else return 0.005 * (4 + 2 * beamDraftRatio + 120 / (beamDraftRatio * beamDraftRatio));
        }

        /// <summary>
        /// Estimate the subcritical drag coefficient for a single section of a surface piercing
        /// section using a panel-style section method.
        /// </summary>
        /// <param name="beamDraftRatio">Beam Over Draft Ratio.</param>
        /// <returns>Estimated Cd.</returns>
        public static double RectangularShapedSectionSubCriticalCd(double beamDraftRatio) {
            if (double.IsNaN(beamDraftRatio)) return 0;

            // This curve is continuous, with 1.9 at 0.5, 1.2 at 1.0 and 0.7 from 2.0 on.
            if (beamDraftRatio < 0.5) return -0.2 * beamDraftRatio + 2;
            else if (beamDraftRatio < 1.0) return -1.4 * beamDraftRatio + 2.6;
            else if (beamDraftRatio <= 2.0) return -0.5 * beamDraftRatio + 1.7;
            else return 0.7;
        }

        /// <summary>
        /// Estimate the superitical drag coefficient for a single section of a surface piercing
        /// section using a panel-style section method.
        /// </summary>
        /// <param name="beamDraftRatio">Beam Over Draft Ratio.</param>
        /// <returns>Estimated Cd.</returns>
        public static double RectangularShapedSectionSuperCriticalCd(double beamDraftRatio) {
            if (double.IsNaN(beamDraftRatio)) return 0;

            // At a ratio of 0.5 both lines give 1.5, at 1.0 they give 0.6, and at 2.0 they give
            // 0.5.
            if (beamDraftRatio < 0.5) return -beamDraftRatio + 2;
            else if (beamDraftRatio < 1.0) return -1.8 * beamDraftRatio + 2.4;
            else if (beamDraftRatio < 2.0) return -0.1 * beamDraftRatio + 0.7;
            else return 0.5;
        }
        #endregion

        #region Serialization
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
            base.SerializeSimpleTypeMembers(writer);
            // The key names, including the ForceTuningCoefficents spelling, must match the ones in
            // Deserialize exactly, or stored data will not read back.
            writer.WriteValue("TransitionType", _transitionType);
            writer.WriteValue("TransitionRe", _transitionRe);
            writer.WriteValue("SuperCd", _supercriticalCd);
            writer.WriteValue("SubCd", _subcriticalCd);
            writer.WriteValue("ForceTuningCoefficents", _forceTuning);
            writer.WriteValue("MomentTuningCoefficients", _momentTuning);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("TransitionType", out _transitionType);
            reader.ReadValue("TransitionRe", out _transitionRe);
            reader.ReadValue("SuperCd", out _supercriticalCd);
            reader.ReadValue("SubCd", out _subcriticalCd);
            reader.ReadValue("ForceTuningCoefficents", out _forceTuning);
            reader.ReadValue("MomentTuningCoefficients", out _momentTuning);
        }
        #endregion
    }
}
