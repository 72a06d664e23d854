/*
 * Describes one cross-flow section, identified by a settable Guid, that evaluates three
 * coefficients (Cd, Ck, Cz) from a section state. Its force and moment tuning vectors are Vector3d
 * values, not the Vector3DVal used by ICrossFlowDragCoefficients.
 */
using System;

using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public interface ICrossFlowSection : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable,
                                         IImmutable
    {
        double EvaluateCd(CrossFlowSectionState state);

        double EvaluateCk(CrossFlowSectionState state);

        double EvaluateCz(CrossFlowSectionState state);

        Guid SectionGuid { get; set; }

        Vector3d ForceTuningCoefficients { get; }

        Vector3d MomentTuningCoefficients { get; }
    }
}
