/*
 * Works out cross-flow drag coefficients for a hull section from its draft, wetted area, beam and
 * Reynolds number. EvaluateCd picks a pair of sub- and super-critical drag curves by approximation
 * type. It feeds both curves a beam-to-draft ratio from EquivalentBeamDraft, then uses one curve
 * or blends the two depending on where the Reynolds number falls against the two transition
 * limits. EvaluateCk scales that Cd by the wetted geometry, and EvaluateCz is fixed at zero. The
 * four settings live in fields shared by the constructor defaults, the notifying properties and
 * the by-name serialization.
 */
using System;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class ApproximateCrossFlowSection :
        CrossFlowSectionBase
    {
        double _lowTrans;
        double _highTrans;
        /// <summary>
        /// Selects the Cd curve pair in EvaluateCd and, under EquivalentArea, also which
        /// area-equivalent ratio formula is used.
        /// </summary>
        CrossFlowDragApproximation _approxType;
        BeamDraftRatioMethod _beamDraftRatioMethod;

        public ApproximateCrossFlowSection()
        {
            // Reynolds numbers below 2e5 use sub-critical Cd, above 5e5 super-critical Cd, and
            // values in between are blended linearly.
            _lowTrans = 200000;
            _highTrans = 500000;
            _approxType = CrossFlowDragApproximation.Rectangular;
            _beamDraftRatioMethod = BeamDraftRatioMethod.EquivalentArea;
        }

        public override double EvaluateCz(CrossFlowSectionState state)
        {
            // This section type returns zero for Cz whatever the state holds.
            return 0.0;
        }

        public override double EvaluateCk(CrossFlowSectionState state)
        {
            // Example: Cd 1.0, draft 2, wet area 8 give 0.125*1*16/8 = 0.25.
            if (state.Draft <= 0)
                return 0.0;
            // Cd comes from a fresh EvaluateCd call, so Ck follows the same approximation type,
            // ratio method and Reynolds blending.
            return 0.125 * EvaluateCd(state) * System.Math.Pow(2.0 * state.Draft, 2) / state.WetArea;
        }

        public override double EvaluateCd(CrossFlowSectionState state)
        {
            CrossFlowDragCoefficientEvaluator subCriticalEvaluator = null;
            CrossFlowDragCoefficientEvaluator superCriticalEvaluator = null;
            // A dry or emerged section has no drag; this check also keeps a zero draft out of the
            // divisions below.
            if (state.Draft <= 0)
                return 0;

            // The ratio is computed before the curves are chosen. So an approximation type outside
            // Rectangular and Elliptical under EquivalentArea throws here rather than reaching the
            // zero-drag default case.
            double B = EquivalentBeamDraft(state);

            switch(_approxType)
            {
                case CrossFlowDragApproximation.Rectangular:
                    subCriticalEvaluator = CrossFlowDragCoefficients.RectangularShapedSectionSubCriticalCd;
                    superCriticalEvaluator = CrossFlowDragCoefficients.RectangularShapedSectionSuperCriticalCd; 
                    break;
                case CrossFlowDragApproximation.Elliptical:
                    subCriticalEvaluator = CrossFlowDragCoefficients.EllipticalShapedSectionSubCriticalCd;
                    superCriticalEvaluator = CrossFlowDragCoefficients.EllipticalShapedSectionSuperCriticalCd;
                    break;
                default:
                    // Unknown approximation types give zero drag.
                    subCriticalEvaluator = x => 0.0;
                    superCriticalEvaluator = x => 0.0;
                    break;
            }

            // The comparisons are strict, so a Reynolds number exactly at either limit goes to the
            // blending branch, whose end points equal the pure curve values. For example, Re
            // 350000 lies halfway between the defaults and blends the two curve values at B.
            if (state.Reynolds < _lowTrans)
                return subCriticalEvaluator(B);
            else if (state.Reynolds > _highTrans)
                return superCriticalEvaluator(B);
            else
                return Interpolators.Linear(_lowTrans, _highTrans, state.Reynolds, subCriticalEvaluator(B), superCriticalEvaluator(B));
        }

        /// <summary>
        /// Returns a beam-to-draft ratio used as the argument of the Cd curves.
        /// </summary>
        double EquivalentBeamDraft(CrossFlowSectionState state)
        {
            // RegularBeamDraft uses the section's actual beam. EquivalentArea instead derives the
            // ratio from the wetted area, using the shape that matches the approximation type.
            switch (_beamDraftRatioMethod)
            {
                case BeamDraftRatioMethod.RegularBeamDraft:
                    return BeamDraft(state);
                case BeamDraftRatioMethod.EquivalentArea:
                    switch (_approxType)
                    {
                        case CrossFlowDragApproximation.Rectangular: return RectEquivalentBeamDraft(state);
                        case CrossFlowDragApproximation.Elliptical: return EllipseEquivalentBeamDraft(state);
                    }
                    // EquivalentArea combined with an approximation type other than Rectangular or
                    // Elliptical ends here and throws.
                    break;
            }
            throw new NotImplementedException("Beam draft calc not implemented");
        }

        double RectEquivalentBeamDraft(CrossFlowSectionState state)
        {
            // Example: wet area 8 and draft 2 give 8/(2*4) = 1.0, which is B/(2T) for a rectangle
            // of the same area.
            return state.WetArea / (2 * state.Draft * state.Draft);
        }

        double EllipseEquivalentBeamDraft(CrossFlowSectionState state)
        {
            // Example: wet area 2π and draft 2 give 4π/(4π) = 1.0 for a half-ellipse of the same
            // area.
            return 2 * state.WetArea / (System.Math.PI * state.Draft * state.Draft);
        }

        /// <summary>
        /// Example: beam 4 and draft 2 give 4/(2*2) = 1.0, the same scale as the area-equivalent
        /// ratios above.
        /// </summary>
        double BeamDraft(CrossFlowSectionState state)
        {
            // Uses half-beam over draft.
            return state.Beam / (2 * state.Draft);
        }
        /// <summary>
        /// Any new value takes effect on the next EvaluateCd call. The notification uses the same
        /// name as the serialization key.
        /// </summary>
        public double TurbulentTransitionHighRe
        {
            get
            {
                return _highTrans;
            }
            set
            {
                _highTrans = value;
                RaiseNotifyPersistablePropertyChanged("TurbulentTransitionHighRe");
            }
        }

        /// <summary>
        /// The setter stores the value as given, and EvaluateCd reads it directly as the boundary
        /// between sub-critical and blended drag.
        /// </summary>
        public double TurbulentTransitionLowRe
        {
            get
            {
                return _lowTrans;
            }
            set
            {
                _lowTrans = value;
                RaiseNotifyPersistablePropertyChanged("TurbulentTransitionLowRe");
            }
        }

        /// <summary>
        /// Switching the type changes both the Cd curves and, under EquivalentArea, the ratio
        /// formula, so it can turn a throwing combination into a working one or the reverse.
        /// </summary>
        public CrossFlowDragApproximation ApproximationType
        {
            get
            {
                return _approxType;
            }
            set
            {
                _approxType = value;
                RaiseNotifyPersistablePropertyChanged("ApproximationType");
            }
        }

        public BeamDraftRatioMethod BeamDraftMethod
        {
            get
            {
                return _beamDraftRatioMethod;
            }
            set
            {
                _beamDraftRatioMethod = value;
                RaiseNotifyPersistablePropertyChanged("BeamDraftMethod");
            }
        }

        #region PersistableBase overrides
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The keys written here must match the ones DeserializeSimpleTypeMembers looks up, or
            // saved settings will not load back.
            writer.WriteValue("TurbulentTransitionLowRe", _lowTrans);
            writer.WriteValue("TurbulentTransitionHighRe", _highTrans);
            writer.WriteValue("ApproximationType", _approxType);
            writer.WriteValue("BeamDraftMethod", _beamDraftRatioMethod);
        }

        /// <summary>
        /// Each field is replaced only when its key is found, so data without one of these keys
        /// keeps the constructor default for that setting.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // The one local receives both Reynolds limits in turn, and each read is copied into
            // its field before the next read overwrites it.
            double x = 0;
            if (reader.ReadValue("TurbulentTransitionLowRe", out x))
                _lowTrans = x;
            if (reader.ReadValue("TurbulentTransitionHighRe", out x))
                _highTrans = x;
            if (reader.ReadValue("ApproximationType", out CrossFlowDragApproximation approxType))
                _approxType = approxType;
            if(reader.ReadValue("BeamDraftMethod", out BeamDraftRatioMethod beamMethod))
                _beamDraftRatioMethod = beamMethod;
        }
        #endregion
    }
}
