/*
 * Wraps an N-parameter B-spline so that single control points can be handed to metapole
 * collections, which then become their only writers. OverrideControlPoint freezes the point,
 * records the collection and a ControlPointUpdater in _managedControlPoints, and returns that
 * updater. The public indexer refuses writes to recorded indices, while the updater writes through
 * a private path. Releasing through the updater removes the record and puts a fresh point in
 * place. The geometry ID and the managed-point records are written after the base members and read
 * back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
	/// <summary>
	/// An <see cref="BSplineNp{T}"/> whose control points can be overridden by metapole collections.
	/// </summary>
	public partial class ManagedBSplineNp<T> : BSplineNp<T>, IOverrideableControlPoints<T>, IGeometryID
		where T : FenleLio.Math.Blossoming.IControlPoint<T>, IPersistable, IImmutable, new()
	{
		private GeomIDImpl _geomID;
		public ManagedBSplineNp() : base()
		{
			// Every constructor, including the copy constructors, builds a new GeomIDImpl, so a
			// copy never shares the source's ID holder.
			_geomID = new GeomIDImpl(this);
		}
		public ManagedBSplineNp(BSplineNp<T> other) : base(other)
		{
			_geomID = new GeomIDImpl(this);
		}

		public ManagedBSplineNp(ManagedBSplineNp<T> other) : base(other)
		{
			_geomID = new GeomIDImpl(this);
		}

		public ManagedBSplineNp(int dimensions, int[] degrees, int[] controlPointCounts) : base(dimensions, degrees, controlPointCounts)
		{
			_geomID = new GeomIDImpl(this);
		}

		private Dictionary<int, MetapoleCollectionBase.SourcePole<T>> _managedControlPoints = new Dictionary<int, MetapoleCollectionBase.SourcePole<T>>();


		/// <summary>
		/// Gets or sets a control point.
		/// 
		/// It's illegal to overwrite a control point that is overridden.
		/// </summary>
		/// <param name="index">The index of the control point.</param>
		public override T this[int index]
		{
			get
			{
				return base[index];
			}
			set
			{
				// Only public writes are blocked here; the owning collection writes through
				// ControlPointUpdater, which reaches base[] via InternalUpdateControlPoint.
				if (_managedControlPoints.ContainsKey(index))
				{
					throw new InvalidOperationException("You cannot set a managed control point");
				}
				base[index] = value;
			}
		}

		public IControlPointOverrider<T> OverrideControlPoint(IMetapoleCollection<T> collection, int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new IndexOutOfRangeException();
			}

			ControlPointUpdater updater = null;
			
			if (_managedControlPoints.ContainsKey(index))
			{
				// An existing entry can be taken again only when it has no updater and its
				// controller has the same GeomID as the caller; an entry with a live updater, or
				// one owned by another collection, is rejected.
				if (
					_managedControlPoints[index].Updater != null ||
					collection.GeomID != _managedControlPoints[index].ControllerID
					)
				{
					throw new InvalidOperationException("Cannot override a control point that has already been overridden");
				}

				// update the existing one
				updater = new ControlPointUpdater(this, index);
				_managedControlPoints[index] = new MetapoleCollectionBase.SourcePole<T>(collection, updater);
			}
			else
			{
				// The current point is frozen so the instance cannot be changed in place while a
				// collection controls it.
				base[index].MakeImmutable();
				updater = new ControlPointUpdater(this, index);
				_managedControlPoints.Add(index, new MetapoleCollectionBase.SourcePole<T>(collection, updater));
			}

			return updater;
		}

		public IList<IMetapoleCollection<T>> MetapoleCollections()
		{
			List<IMetapoleCollection<T>> answer = new List<IMetapoleCollection<T>>();
			// Controllers come out in dictionary order with duplicates dropped by a linear
			// Contains; for example, indices 0 and 5 owned by A and index 2 owned by B yield just
			// A and B.
			foreach (MetapoleCollectionBase.SourcePole<T> pole in _managedControlPoints.Values)
			{
				if (!answer.Contains(pole.Controller))
				{
					answer.Add(pole.Controller);
				}
			}
			return answer;
		}

		private void InternalUpdateControlPoint(int index, T newCP)
		{
			// This skips the override check in the public setter, which is why only the updater
			// calls it.
			base[index] = newCP;
		}



		/// <summary>
		/// Releases the hold taken in OverrideControlPoint; reached only through
		/// ControlPointUpdater.UnoverrideControlPoint. The frozen point is replaced by a copy that
		/// can change again.
		/// </summary>
		private void UnoverrideControlPoint(int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new IndexOutOfRangeException();
			}

			if (!_managedControlPoints.ContainsKey(index))
			{
				throw new InvalidOperationException("Cannot remove an override for a control point that is not overridden");
			}
			_managedControlPoints.Remove(index);

			// Scaling by 1.0 keeps every coordinate and yields the replacement for the frozen
			// instance.
			base[index] = base[index].ScalarMultiply(1.0);
		}

		public bool IsControlPointOverridden(int index)
		{
			return _managedControlPoints.ContainsKey(index);
		}

		public bool CanOverrideControlPoint(int index)
		{
			return !_managedControlPoints.ContainsKey(index);
		}

		public IMetapoleCollection<T> WhoOverridesControlPoint(int index)
		{
			if (!_managedControlPoints.ContainsKey(index))
			{
				// Unmanaged or out-of-range indices give null rather than an exception.
				return null;
			}
			return _managedControlPoints[index].Controller;
		}

		public Guid GeomID
		{
			get
			{
				return _geomID.GeomID;
			}
		}


		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			// The write order must match the read order in DeserializeCompoundTypeMembers.
			base.SerializeCompoundTypeMembers(writer);
			writer.WriteSerializableInstance("GeomID", _geomID, false);
			MetapoleCollectionBase.SerializePolesManagedByOthers<T>(writer, _managedControlPoints);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			reader.ReadSerializableInstance("GeomID", _geomID);
			MetapoleCollectionBase.DeserializePolesManagedByOthers<T>(reader, _managedControlPoints);
		}

		public override Object Clone()
		{
			Object copy = base.Clone();
			ManagedBSplineNp<T> clone = copy as ManagedBSplineNp<T>;
			// If base.Clone returns some other type, the copy is returned without touching any ID.
			if (clone != null)
			{
				clone._geomID.OnOwnerClone();
			}
			return copy;
		}

		private class ControlPointUpdater : IControlPointOverrider<T>
		{
			private ManagedBSplineNp<T> _owner;

			private int _index;

			public ControlPointUpdater(ManagedBSplineNp<T> owner, int index)
			{
				_owner = owner;
				_index = index;
			}

			public bool CanOverrideControlPoint
			{
				get
				{
					// An index of -1 is the marker that UnoverrideControlPoint leaves behind.
					return _owner != null && !(-1 == _index);
				}
			}
			public T ControlPoint
			{
				get
				{
					return _owner[_index];
				}
				set
				{
					if (!CanOverrideControlPoint)
					{
						throw new InvalidOperationException("Invalid control point updater");
					}
					_owner.InternalUpdateControlPoint(_index, value);
				}
			}

			public void UnoverrideControlPoint()
			{
				_owner.UnoverrideControlPoint(_index);
				// Once both fields are cleared, the ControlPoint setter throws
				// InvalidOperationException.
				_owner = null;
				_index = -1;
			}
		}


	}
}
