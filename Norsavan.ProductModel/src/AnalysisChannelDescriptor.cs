/*
 * Describes an analysis channel as a state variable that also carries a gravity inclusion setting,
 * an original position and a polarity-reversal flag. These three values are set only by the full
 * constructor or by deserialization, and are exposed read-only. Clone and the simple-type
 * serialization carry them alongside the base descriptor's members, and the base members are
 * always written or read first.
 */
using System;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class AnalysisChannelDescriptor : StateVariableDescriptor 
    {
        private GravityInclusion _gravity;
        private Point3DVal _originalPosition;
        private bool _polarityReversed;


        /// <summary>
        /// The three extra fields keep their default values here until DeserializeSimpleTypeMembers
        /// reads them.
        /// </summary>
        public AnalysisChannelDescriptor() :base(){}

        public AnalysisChannelDescriptor(Guid guid, string name, IExtent1d extent, UnitAttribute unitAttribute, Point3DVal originalPosition, GravityInclusion gravity, bool polarityReversed) : base(guid, name, extent, unitAttribute, null)
        {
            _originalPosition = originalPosition;
            _gravity = gravity;
            _polarityReversed = polarityReversed;
        }

        /// <summary>
        /// With newGuid false the copy keeps this Guid; with true it gets a new one. Every other
        /// value is carried over as it is.
        /// </summary>
        public override IVariableDescriptor Clone(bool newGuid)
        {
            return new AnalysisChannelDescriptor(newGuid ? System.Guid.NewGuid() : Guid, Name,
                Extent, UnitsAttribute, _originalPosition, _gravity, _polarityReversed);
        }

        public GravityInclusion Gravity { get { return _gravity; } }
        public Point3DVal OriginalPosition { get { return _originalPosition; } }
        public bool PolarityReversed { get { return _polarityReversed; } }


        public override void SerializeSimpleTypeMembers (IFenleLioSimpleTypeWriter writer)
	    {
		    base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue<GravityInclusion>("GravityInclusion", _gravity);
            writer.WriteValue<Point3DVal>("OriginalPosition", _originalPosition);
            writer.WriteValue<bool>("PolarityReversed", _polarityReversed);
	    }
        public override void DeserializeSimpleTypeMembers (IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Keys and order match SerializeSimpleTypeMembers, and the base members are read
            // before these three.
            reader.ReadValue<GravityInclusion>("GravityInclusion", out _gravity);
            reader.ReadValue<Point3DVal>("OriginalPosition", out _originalPosition);
            reader.ReadValue<bool>("PolarityReversed", out _polarityReversed);
        }


    }
}
