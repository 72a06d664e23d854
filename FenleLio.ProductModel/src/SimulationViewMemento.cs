/*
 * Describes how one body enters a simulation: a body concept, the force model configuration to
 * apply to it, and the view that owns the memento. Concept and configuration are kept behind
 * late-bound monikers, so each property read resolves them through the moniker's Data, and
 * persistence writes and reads the monikers rather than the objects themselves. The parameterized
 * constructor accepts only a concept flagged as a body and a non-null configuration, while the
 * owning view starts null and can be set once.
 */
#region Using Statements
using System;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;

#endregion

namespace FenleLio.ProductModel
{
	/// <summary>
	/// This class contains information that describes now to produce a specified <see cref="ISimulation"/>.  It is 
	/// more appropriate to base specific implementations of this class on one of the generic versions of this class.
	/// </summary>
	public class SimulationViewMemento : AttributedPersistableBase, ISimulationViewMemento
	{
		#region Private Properties
		protected LateBoundMoniker<IConcept> _bodyConceptMoniker;
		protected LateBoundMoniker<ForceModelConfiguration> _forceModelConfigurationMoniker;

		/// <summary>
		/// The owning view is a back-reference; neither persistence override writes or reads it, so
		/// after deserialization it stays null until a view assigns it.
		/// </summary>
		[NoAutoInitialize()]
		protected ISimulationView _owningView;
		#endregion

		#region Constructor
		public SimulationViewMemento()
		{
			_owningView = null;
			// Empty monikers keep both fields non-null until deserialization replaces them with
			// the stored ones.
			_bodyConceptMoniker = new LateBoundMoniker<IConcept>();
			_forceModelConfigurationMoniker = new LateBoundMoniker<ForceModelConfiguration>();
		}

		public SimulationViewMemento(IConcept bodyConcept, ForceModelConfiguration forceModelConfiguration)
		{
			this._owningView = null;

			if (bodyConcept.IsBody == false)
				throw new ArgumentException(this.FormatExceptionString("Concept must represent a single body"));

			if (forceModelConfiguration == null)
				throw new ArgumentNullException(this.FormatExceptionString("Force model configuration cannot be null"));

			this._bodyConceptMoniker = new LateBoundMoniker<IConcept>(bodyConcept);
			this._forceModelConfigurationMoniker = new LateBoundMoniker<ForceModelConfiguration>(forceModelConfiguration);
		}
		#endregion

		#region Public Members
		
		#region BodyConcept
		[Browsable(false)]
		public virtual IConcept BodyConcept
		{
			get
			{
				return this._bodyConceptMoniker.Data;
			}
		}
		#endregion

		#region ForceModelConfiguration
		[DecomposedPart("Force Model Configuration")]
		[Category("Body Properties")]
		public virtual ForceModelConfiguration ForceModelConfiguration
		{
			get
			{
				return this._forceModelConfigurationMoniker.Data;
			}
		}
		#endregion

		#region OwningView
		[Browsable(false)]
		public virtual ISimulationView OwningView
		{
			get
			{
				return this._owningView;
			}
			set
			{
				// The first non-null assignment wins: setting view A and then view B leaves A in
				// place, with no error; assigning null while unset leaves the slot open.
				if (this._owningView == null)
					this._owningView = value;
			}
		}
		#endregion
		#endregion
		#region Persistence
		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable serializableReader;

			// A field is replaced only when the reader reports the entry was found; otherwise the
			// moniker made by the constructor is kept.
			if (reader.ReadAndCreateInstance<LateBoundMoniker<IConcept>>("BodyConceptMoniker", out serializableReader))
				this._bodyConceptMoniker = serializableReader as LateBoundMoniker<IConcept>;

			if (reader.ReadAndCreateInstance<LateBoundMoniker<ForceModelConfiguration>>("ForceModelConfigurationMoniker", out serializableReader))
				this._forceModelConfigurationMoniker = serializableReader as LateBoundMoniker<ForceModelConfiguration>;
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);

			// These names must match the ones read in DeserializeCompoundTypeMembers.
			writer.WriteSerializableInstance("BodyConceptMoniker", this._bodyConceptMoniker);
			writer.WriteSerializableInstance("ForceModelConfigurationMoniker", this._forceModelConfigurationMoniker);
		}
		#endregion
	}
}
