using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// <para>A hull section whose seakeeping properties are characterized
	/// by strip theory.</para>
	/// 
	/// <para>This section includes a number of arrays indexed by variables that
	/// are intrinsic to the strip theory processes.  The per segment data is
	/// indexed by heading, relative height, non-dimensional wave number,
	/// a component index and the segment.  Negative relative heights are
	/// underwater.</para>
	/// </summary>
	public class StripTheorySection : ReferenceableBase, IStripTheorySection
	{
		#region Fields

		LateBoundObject<IHull> _hull = new LateBoundObject<IHull>();
		List<double> _phis;					// headings
		List<double> _relativeHeights;		// negative values are underwater
		List<double> _nonDimensionalWaveNumbers;
		[NoAutoInitialize] bool _includesInfFreq;

		// This is compound information gained from stripping the section.
		Point3DVal _centerOfMass;
		Guid _sectionRef;

		TensorCollection<Complex> _perSegmentData;
		TensorCollection<StripTheorySegment> _perTransformedSectionData;
		TensorCollection<StripTheorySectionProperties> _perTransformedSectionProperties;
		int _maxSegmentCount;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public StripTheorySection()
		{
			_phis = new List<double>();
			_relativeHeights = new List<double>();
			_nonDimensionalWaveNumbers = new List<double>();

			_includesInfFreq = false;
			_centerOfMass = new Point3DVal();
			_maxSegmentCount = 0;

			_perSegmentData = null;
			_perTransformedSectionData = null;
			_perTransformedSectionProperties = null;
		}

		private void STS_PersistableStateChanged(object sender, EventArgs e)
		{
			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="phis"></param>
		/// <param name="relativeHeights"></param>
		/// <param name="nonDimensionalWaveNumbers"></param>
		/// <param name="centerOfMass"></param>
		/// <param name="sectionRef"></param>
		/// <param name="maxSegmentCount"></param>
		public StripTheorySection(IList<double> phis, IList<double> relativeHeights, IList<double> nonDimensionalWaveNumbers, Point3DVal centerOfMass, Guid sectionRef, int maxSegmentCount)
		{
			_phis = new List<double>(phis);						// NOTE: no lock for these vars, for opt performance
			_relativeHeights = new List<double>(relativeHeights);

			_nonDimensionalWaveNumbers = new List<double>(nonDimensionalWaveNumbers);
			// Sorting puts positive infinity, if present, last, so the infinite-frequency entry is
			// always the final wave number and finite ones ascend before it.
			_nonDimensionalWaveNumbers.Sort();

            // The flag is derived from the data rather than passed in, so it cannot disagree with
            // the stored wave numbers.
            if (_nonDimensionalWaveNumbers.Contains(double.PositiveInfinity))
			{
				_includesInfFreq = true;
			}
			else
			{
				_includesInfFreq = false;
			}
			_maxSegmentCount = maxSegmentCount;
			_centerOfMass = centerOfMass;
			_sectionRef = sectionRef;

			// setup the key tensor
			_perSegmentData =
				new TensorCollection<Complex>(new int[] 
					{
						_phis.Count, 
						_relativeHeights.Count, 
						_nonDimensionalWaveNumbers.Count,
						4,
						_maxSegmentCount
					});
			// With this set, reading an empty slot yields a temporary default instead of null, so
			// readers need not check every cell.
			_perSegmentData.ReturnTemporaryDefaultForNullItem = true;
			// Changes inside the tensor are forwarded as this section's own persistable-state
			// change, so the owner sees edits made through any index.
			_perSegmentData.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);

			// Segment results carry no wave-number dimension; one list of up to _maxSegmentCount
			// segments is kept per heading and relative height.
			_perTransformedSectionData = new TensorCollection<StripTheorySegment>(new int[] 
					{
						_phis.Count, 
						_relativeHeights.Count,
						_maxSegmentCount
					},
					new StripTheorySegment());
			_perTransformedSectionData.ReturnTemporaryDefaultForNullItem = true;
			_perTransformedSectionData.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);

			// Section properties are stored once per heading and relative height, so every wave
			// number at that pair shares one beam and draft.
			_perTransformedSectionProperties = new TensorCollection<StripTheorySectionProperties>(new int[] 
					{
						_phis.Count, 
						_relativeHeights.Count
					},
					new StripTheorySectionProperties());
			_perTransformedSectionProperties.ReturnTemporaryDefaultForNullItem = true;
			_perTransformedSectionProperties.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
		}

		/// <summary>
		/// Convenience constructor for one value sets.
		/// </summary>
		/// <param name="phi"></param>
		/// <param name="relativeHeight"></param>
		/// <param name="nonDimensionalWaveNumber"></param>
		/// <param name="centerOfMass"></param>
		/// <param name="sectionRef"></param>
		/// <param name="maxSegmentCount"></param>
		public StripTheorySection(double phi, double relativeHeight,  double nonDimensionalWaveNumber, Point3DVal centerOfMass, Guid sectionRef, int maxSegmentCount)
		{
			// Unlike the list constructor, nothing is sorted here because a single wave number is
			// already in order.
			_phis = new List<double>(new double[] { phi });						// NOTE: no lock for these vars, for opt performance
			_relativeHeights = new List<double>(new double[] { relativeHeight });
			_nonDimensionalWaveNumbers = new List<double>(new double[] { nonDimensionalWaveNumber });

            if (Double.IsPositiveInfinity(nonDimensionalWaveNumber))
			{
				_includesInfFreq = true;
			}
			else
			{
				_includesInfFreq = false;
			}

			_maxSegmentCount = maxSegmentCount;
			_centerOfMass = centerOfMass;
			_sectionRef = sectionRef;

			// setup the key tensor
			_perSegmentData =
				new TensorCollection<Complex>(new int[] 
					{
						_phis.Count, 
						_relativeHeights.Count, 
						_nonDimensionalWaveNumbers.Count,
						4,
						_maxSegmentCount
					});
			_perSegmentData.ReturnTemporaryDefaultForNullItem = true;
			_perSegmentData.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);

			_perTransformedSectionData = new TensorCollection<StripTheorySegment>(new int[] 
					{
						_phis.Count, 
						_relativeHeights.Count,
						_maxSegmentCount
					},
					new StripTheorySegment());
			_perTransformedSectionData.ReturnTemporaryDefaultForNullItem = true;
			_perTransformedSectionData.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);

			_perTransformedSectionProperties = new TensorCollection<StripTheorySectionProperties>(new int[] 
					{
						_phis.Count, 
						_relativeHeights.Count
					},
					new StripTheorySectionProperties());
			_perTransformedSectionProperties.ReturnTemporaryDefaultForNullItem = true;
			_perTransformedSectionProperties.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
		}
		#endregion

        #region Method
        /// <summary>
        /// Update the stored variable at the given indices and raise the appropriate event(s).
        /// </summary>
        /// <returns>Always true.</returns>
        public bool SetTransformedSectionProperties(int phiIndex, int relativeHeightIndex, StripTheorySectionProperties sectionProperties)
        {
            if (sectionProperties == null)
            {
                throw new ArgumentNullException("sectionProperties parameter can not be null.");
            }
            // The old entry is unhooked before replacement so a discarded properties object no
            // longer raises change events for this section.
            _perTransformedSectionProperties[phiIndex, relativeHeightIndex].PersistableStateChanged -= new EventHandler(STS_PersistableStateChanged);
            // A copy is stored, so later edits to the caller's object do not reach this section.
            _perTransformedSectionProperties[phiIndex, relativeHeightIndex] = new StripTheorySectionProperties(sectionProperties);
            _perTransformedSectionProperties[phiIndex, relativeHeightIndex].PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
            RaiseNotifyPersistableStateChanged();
            return true;
        }

        /// <summary>
        /// Get the section properties stored at the given indices.
        /// </summary>
        /// <returns>The section properties at the given indices.</returns> 
        public StripTheorySectionProperties GetTransformedSectionProperties(int phiIndex, int relativeHeightIndex)
        {
            // The indices are range checked here, while the setter leaves that to the tensor
            // indexer.
            if (phiIndex < 0 || phiIndex >= _phis.Count) { throw new ArgumentOutOfRangeException("phiIndex");}
            if (relativeHeightIndex < 0 || relativeHeightIndex >= _relativeHeights.Count) { throw new ArgumentOutOfRangeException("relativeHeightIndex"); }
            return _perTransformedSectionProperties[phiIndex, relativeHeightIndex];
        }

        public bool SetPerTransformedSectionData
            (int phiIndex, int relativeHeightIndex, IList<StripTheorySegment> segments)
        {
            // Longer lists are rejected because the segment dimension was sized at construction.
            // Slots beyond a shorter list are cleared, so no entries from an earlier list remain.
            if (segments.Count > _maxSegmentCount)
            {
                throw new ArgumentOutOfRangeException("segments");
            }

            for (int i = 0; i < segments.Count; i++)
            {
                // Each segment is copied before storing, so the caller keeps ownership of its list
                // items.
                _perTransformedSectionData[phiIndex, relativeHeightIndex, i] = new StripTheorySegment(segments[i]);
                _perTransformedSectionData[phiIndex, relativeHeightIndex, i].PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
            }
            for (int i = segments.Count; i < _maxSegmentCount; i++)
            {
                _perTransformedSectionData[phiIndex, relativeHeightIndex, i] = null;
            }
            RaiseNotifyPersistableStateChanged();
            return true;
        }

        /// <summary>
        /// Get the list of StripTheorySegments at the indices provided.
        /// </summary>
        /// <param name="phiIndex"></param>
        /// <param name="relativeHeightIndex"></param>
        /// <returns></returns>
        public IList<StripTheorySegment> GetPerTransformedSectionData(int phiIndex, int relativeHeightIndex)
        {
            if (phiIndex < 0 || phiIndex >= _phis.Count) { throw new ArgumentOutOfRangeException("phiIndex"); }
            if (relativeHeightIndex < 0 || relativeHeightIndex >= _relativeHeights.Count) { throw new ArgumentOutOfRangeException("relativeHeightIndex"); }

			List<StripTheorySegment> segments = new List<StripTheorySegment>();
			// Reading stops at the first empty or non-positive-length segment, so the stored
			// segments are taken to be packed from index 0 and a zero-length entry ends the list.
			for (int k = 0; k < _maxSegmentCount; k++)
			{
				StripTheorySegment segment = _perTransformedSectionData.GetItemNullIfEmpty(phiIndex, relativeHeightIndex, k);

				if (segment == null || !(segment.Length > 0))
				{
					break;
				}
				segments.Add(segment);
			}
			return segments;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Set (or query) the value of the collection at the given indices.
        /// </summary>
        public ComplexVal this[int i, int j, int k, int m, int n]
		{
			get { return ((ComplexVal)(_perSegmentData[i, j, k, m, n])); }
			// An existing Complex is updated in place to keep its event subscription; a new one is
			// created only where the slot is still null.
			set { Complex c = _perSegmentData.GetItemNullIfEmpty(i, j, k, m, n); if (c == null) _perSegmentData[i, j, k, m, n] = new Complex(value); else c.Value = value; }
		}
	
		///<summary>The station calculation headings (in radians).</summary>
		public IList<double> Phis
		{
			get
			{
				// Copies are returned so callers cannot reorder or resize the lists that index the
				// tensors.
				return new List<double>(_phis);
			}
		}

		/// <summary>
		/// Gets an IList of the draft for each stored phi angle
		/// </summary>
		public IList<double> DraftsPerPhi
		{
			get
			{
				IList<double> draftsPerPhi = new List<double>();

                // assumed that the relative height index of zero is the freeboard
				double freeboard = _relativeHeights[0];

				// for each phi
				for (int j = 0; j < _phis.Count; j++)
				{
                    // the freeboard minus the draft stored at relative height index zero
					double draft = freeboard - _perTransformedSectionProperties[j, 0].Draft;
					draftsPerPhi.Add(draft);
				}
				return draftsPerPhi;
			}
		}

		///<summary>The through water relative unit section vertical heights.</summary>
		public IList<double> RelativeHeights
		{
			get
			{
				return new List<double>(_relativeHeights);
			}
		}

		///<summary>The sorted non-dimensional wave numbers of the section.</summary> 
		public IList<double> NonDimensionalWaveNumbers
		{
			get
			{
				return new List<double>(_nonDimensionalWaveNumbers);
			}
		}

		///<summary>Get the calculation frequencies for the given indices, scaled by the chosen beam dimension.
        /// </summary>
		public IList<double> GetFrequencies(int phiIndex, int relativeHeightIndex, DimensionWithType dimType)
		{
			List<double> frequencies = new List<double>();
			double beam = 0.0;
			double g = Gravity.StandardG;
			// An unmatched dimension type leaves beam at 0.0, so every frequency becomes positive
			// infinity, or NaN for a zero wave number.
			switch (dimType)
			{
                case DimensionWithType.WaterlineBeam: beam = _perTransformedSectionProperties[phiIndex, relativeHeightIndex].WaterlineBeam; break;
                case DimensionWithType.MaxSubmergedBeam: beam = _perTransformedSectionProperties[phiIndex, relativeHeightIndex].MaxSubmergedBeam; break;
                case DimensionWithType.MaxUprightBeam: beam = _perTransformedSectionProperties[phiIndex, relativeHeightIndex].MaxUprightBeam; break;
			}

			// frequency = sqrt(g * k), with k = non-dimensional wave number / beam
			foreach (double nomFreq in _nonDimensionalWaveNumbers)
			{
				// Example: wave number 1.0 and beam 10 with g = 9.80665 give sqrt(0.980665), about
				// 0.990 rad/s. An infinite wave number gives an infinite frequency.
				frequencies.Add(Math.Sqrt((nomFreq / beam) * g));
			}
			return frequencies;
		}

		/// <summary> Does the frequency list include the infinite frequncy estimate </summary>
		public bool IncludesInfiniteFrequency 
		{ 
			get 
			{
				return (_includesInfFreq); 
			}
		}
		#endregion

		#region ISectionRef Implementation
		///<summary>The center of mass of the section (modeler units).</summary>
		public Point3DVal   CenterOfMass
		{
			get { return (_centerOfMass); }
		}

		///<summary>Referebce to the hydrostatic section</summary>
		public Guid SectionRef
		{
			get { return (_sectionRef); }
		}

		///<summary>Gets or sets the hull model with which this unit is referenced.</summary>
		public IHull Hull
		{
			get
			{
				return(_hull.Data);
			}
			set
			{
				// The hull can be assigned only once; later sets are ignored while a hull is
				// present.
				if (_hull.Data == null)
					_hull.Data = value;
			}
		}
		#endregion

		#region IFenleLioSerializable Implementation
		/// <summary>
		/// Deserializes a type's simple members from the provided reader.
		/// </summary>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);

			// Phi headings
			List<double> values = new List<double>();
			// A key missing from the reader keeps the current list unchanged instead of clearing
			// it.
			if (reader.ReadValueCollection("phis", values))
			{
				_phis.Clear();
				_phis.AddRange(values);				// NOTE: no lock, for optimal performance
			}

			// heights
			values.Clear();
			if (reader.ReadValueCollection("relativeHeights", values))
			{
				_relativeHeights.Clear();
				_relativeHeights.AddRange(values);				// NOTE: no lock, for optimal performance
			}

			// wavenumbers
			values.Clear();
			if (reader.ReadValueCollection("waveNumbers", values))
			{
				_nonDimensionalWaveNumbers.Clear();
				_nonDimensionalWaveNumbers.AddRange(values);		// NOTE: no lock, for optimal performance
			}

			// our guid reference
			Guid refId;
			if (reader.ReadValue("sectionRef", out refId))
			{
				_sectionRef = refId;
			}

			int segCount;
			if (reader.ReadValue("maxSegmentCount", out segCount))
			{
				_maxSegmentCount = segCount;
			}

            // Unlike the other values, the center of mass is read without checking whether the key
            // was present.
            reader.ReadValue<Point3DVal>("CenterOfMass", out _centerOfMass);
        } // end of Deserialize

		/// <summary>
		/// Deserializes a type's compound members from the provided reader.
		/// </summary>
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable instance;
            // The tensors are replaced wholesale, and the new ones have no handlers until
            // PostDeserialize wires them.
            if (reader.ReadAndCreateInstance("PerSegmentData", out instance))
            {
                _perSegmentData = instance as TensorCollection<Complex>;
            }

            if (reader.ReadAndCreateInstance("PerTransformedSectionData", out instance))
            {
                _perTransformedSectionData = instance as TensorCollection<StripTheorySegment>;
            }

            if (reader.ReadAndCreateInstance("PerTransformedSectionProperties", out instance))
            {
                _perTransformedSectionProperties = instance as TensorCollection<StripTheorySectionProperties>;
            }

			// Hull reference
			if (reader.ReadAndCreateInstance("Hull", out instance))
			{
				_hull = (instance as LateBoundObject<IHull>);
			}
		} // end of DeserializeCompoundTypeMembers

		/// <summary>
		/// Post-deserialization initialization.
		/// </summary>
		/// <remarks>
		/// Calling of this method is the responsibility of anything that creates
		/// an instance of a class supporting IFenleLioSerializable and the
		/// IFenleLioDeserializer.  See the FenleLioSerializationAgent~DeserializeChildNode
		/// method for an example usage.  After an IFenleLioSerialzable instance
		/// is created and the deserializer called, this method should be called
		/// to any requisite post-construction initialization.
		/// </remarks>
		public override void PostDeserialize()
		{
			base.PostDeserialize();

			if (_perSegmentData != null)
			{
				_perSegmentData.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
			}
			if (_perTransformedSectionData != null)
			{
				_perTransformedSectionData.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
			}

			if (_perTransformedSectionProperties != null)
			{
				_perTransformedSectionProperties.PersistableStateChanged += new EventHandler(STS_PersistableStateChanged);
			}

			// The sort and infinity flag are redone here because the stored wave numbers may come
			// in any order and the flag itself is never serialized.
			_nonDimensionalWaveNumbers.Sort();

            if (_nonDimensionalWaveNumbers.Contains(Double.PositiveInfinity))
			{
				_includesInfFreq = true;
			}
			else
			{
				_includesInfFreq = false;
			}
		} // end of PostDeserialize

		/// <summary>
		/// Serializes a type's simple members to the provided writer.
		/// </summary>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);

			// Phi headings
			if (_phis.Count > 0)
				writer.WriteValueCollection("phis", _phis);

			if (_relativeHeights.Count > 0)
				writer.WriteValueCollection("relativeHeights", _relativeHeights);

			if (_nonDimensionalWaveNumbers.Count > 0)
				writer.WriteValueCollection("waveNumbers", _nonDimensionalWaveNumbers);

			// our guid reference
			writer.WriteValue("sectionRef", _sectionRef);

			// our segment counter
			writer.WriteValue("maxSegmentCount", _maxSegmentCount);

            // serialize the center 
            writer.WriteValue<Point3DVal>("CenterOfMass", _centerOfMass);
        } // end of Serialize

		/// <summary>
		/// Serializes a type's compound members to the provided writer.
		/// </summary>
		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			if (_perSegmentData != null)
			{
				writer.WriteSerializableInstance("PerSegmentData", _perSegmentData);
			}

			if (_perTransformedSectionData != null)
			{
				writer.WriteSerializableInstance("PerTransformedSectionData", _perTransformedSectionData);
			}

			if (_perTransformedSectionProperties != null)
			{
				writer.WriteSerializableInstance("PerTransformedSectionProperties", _perTransformedSectionProperties);
			}
			
			// this reference to Hull is not really hard-linked into the document, so
			// it should not be a hard reference here.  It is a hard reference in case
			// the user moves the surfaces out of the document without taking the hull.
			writer.WriteSerializableInstance("Hull", _hull);
		} // end of SerializeCompoundTypeMembers
		#endregion
	} // end of Norsavan.ProductModel.StripTheorySection class

}
