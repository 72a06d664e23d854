using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Collection of strip theory sections.
	/// </summary>
	public class StripTheorySectionCollection : MonikerCollection<IStripTheorySection>
	{
		#region Fields
		/// <summary>
		/// The beam type stored alongside the sections, defaulting to the maximum submerged beam.
		/// </summary>
		private DimensionWithType _dimensionWithType;
		#endregion

		#region Construction
		/// <summary>
		/// Default constructor.
		/// </summary>
		public StripTheorySectionCollection()
		{
			// The parameterless constructor picks the maximum submerged beam; the other
			// constructors take the dimension type explicitly.
			_dimensionWithType = DimensionWithType.MaxSubmergedBeam;
		}

		/// <summary>
		/// Construct with a specific initial allocation.
		/// </summary>
		public StripTheorySectionCollection(int nsections, DimensionWithType dimensionWithType) : base (nsections)
		{
			_dimensionWithType = dimensionWithType;
		}

		/// <summary>
		/// Construct from an existing list of sections.
		/// </summary>
		public StripTheorySectionCollection (IList<IStripTheorySection> sections, DimensionWithType dimensionWithType) : base (sections)
		{
			_dimensionWithType = dimensionWithType;
		}

		#endregion

		#region Properties

        /// <summary>
        /// The number of sections that this collection holds.
        /// </summary>
		public int NumberSections
		{
			// Same as Count, exposed under a section-specific name.
			get { return (Count); }
		}

		/// <summary>
		/// The dimension type is fixed at construction or by deserialization; no setter is
		/// provided.
		/// </summary>
		public DimensionWithType DimensionWithType
		{
			get 
            {
                return (_dimensionWithType); 
            }
		}
		#endregion

		#region IFenleLioSerializable Implementation
		/// <summary>
		/// Deserializes a type's simple members from the provided reader.
		/// </summary>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers (reader);
			// A missing key is read with no presence check, unlike the per-property reads in the
			// section properties.
			reader.ReadValue<DimensionWithType>("dimensionWithType", out _dimensionWithType);
		}

		/// <summary>
		/// Serializes a type's simple members to the provided writer.
		/// </summary>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers (writer);
			// The dimension type is always written so it comes back on reading.
			writer.WriteValue<DimensionWithType>("dimensionWithType", _dimensionWithType);
		}
		#endregion
	} // end of StripTheorySectionCollection
} // end of Norsavan.ProductModel namespace
