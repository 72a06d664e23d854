using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A History is a collection of records representing data recorded over time
    /// </summary>
    public class History : EntityBase, ITimeHistory, IHistory
    {
        /// <summary>
        /// Construct a new history object
        /// </summary>
        public History()
        {
			RecordDescriptor = new RecordDescriptor();
            _history = new List<IRecord<double>>();
            _metadata = new PersistableEventList<IVariable>();
            _metadata.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>(_metadata_CollectionChanged);
            _metadata.PersistableStateChanged += new EventHandler(_metadata_PersistableStateChanged);
        }

        void _metadata_PersistableStateChanged(object sender, EventArgs e)
        {
            // A state-change notification may carry collection details; if so, route it through
            // the index check so a change past the locked count is still allowed.
            ObservableCollectionChangedEventArgs arg = e as ObservableCollectionChangedEventArgs;
            if (arg != null)
            {
                _metadata_CollectionChanged(sender, arg);
                return;
            }

            // Any other state change of the metadata is treated as touching the locked part and is
            // rejected as a whole once Close has run.
            CheckLocked();
            RaiseNotifyPersistableStateChanged();
        }

        void _metadata_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            // Only changes at or past the locked count are allowed; a change whose old or new
            // starting index falls below it is rejected. An index of -1 (no position given) is
            // below any count of zero or more, so such changes are also rejected while locked.
            if (-1 != _lockedRecordCount)
            {
                // we're locked
                if (e.OldStartingIndex < _lockedRecordCount ||
                    e.NewStartingIndex < _lockedRecordCount)
                {
                    throw new InvalidOperationException("Cannot alter the locked portion of the metadata collection");
                }
            }

            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// -1 means unlocked. Every mutator calls this first so nothing is changed and no event is
        /// raised before the exception.
        /// </summary>
        void CheckLocked()
        {
            if (-1 != _lockedRecordCount)
            {
                throw new InvalidOperationException("Cannot alter the locked portion of the metadata collection");
            }
        }

        /// <summary>
        /// Construct a new history object with the specified column headers
        /// </summary>
        /// <param name="descriptor">descriptor for the records in this history</param>
        public History(IRecordDescriptor descriptor)
            : this()
        {
			// Initializes this._descriptor via RecordDescriptor
			RecordDescriptor = descriptor;
        }

        /// <summary>
        /// Serialize to a simple type writer
        /// </summary>
        /// <param name="writer">writer to write to</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("LockedRecordCount", _lockedRecordCount);
        }

        /// <summary>
        /// Deserialize from a simple type reader
        /// </summary>
        /// <param name="reader">reader to read from</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("LockedRecordCount", out _lockedRecordCount);
        }

        /// <summary>
        /// Deserialize from a compound type reader
        /// </summary>
        /// <param name="reader">reader to read from</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

			IFenleLioSerializable o;
			if (reader.ReadAndCreateInstance("RecordDescriptor", out o))
			{
				RecordDescriptor = o as IRecordDescriptor;
			}

            // Records are read into a fresh list and only swapped in on success, so a missing
            // "Records" entry keeps the current records.
            List<IRecord<double>> nl = new List<IRecord<double>>();
            if (SerializationHelper.ReadGenericCollection(
              reader, "Records", nl))
            {
                _history = nl;
            }

            List<IVariable> ml = new List<IVariable>();
            if (SerializationHelper.ReadGenericCollection(
              reader, "Metadata", ml))
            {
                // Unlock while the saved metadata is loaded, because the locked count was read in
                // the simple-type pass and would otherwise reject these inserts. Restore the count
                // afterwards so the loaded history stays closed.
                int lockedCount = _lockedRecordCount;
                _lockedRecordCount = -1;
                _metadata.AddRange(ml);
                _lockedRecordCount = lockedCount;
            }
        }

        /// <summary>
        /// Serialize to a compound type writer
        /// </summary>
        /// <param name="writer">writer to write to</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("RecordDescriptor", _descriptor);
            SerializationHelper.WriteGenericCollection(writer, "Records", _history);
            SerializationHelper.WriteGenericCollection(writer, "Metadata", _metadata);
        }

        /// <summary>
        /// Gets the <see cref="IRecordDescriptor"/> for this history
        /// </summary>
        /// <value>The <see cref="IRecordDescriptor"/> for this history.</value>
        /// <remarks>This may change when the history is initialized.</remarks>
        public virtual IRecordDescriptor RecordDescriptor
        {
			get
			{
				return _descriptor;
			}
			internal set
			{
				// Setting the same descriptor again does nothing: no resubscription and no events.
				if (value != _descriptor)
				{
					if (null != _descriptor)
					{
						// Unhook from the old descriptor first so its later changes don't reach
						// this history twice or after replacement.
						_descriptor.PersistableStateChanged -= new EventHandler(_descriptor_PersistableStateChanged);
					}
					_descriptor = value;
					if (null != _descriptor)
					{
						_descriptor.PersistableStateChanged += new EventHandler(_descriptor_PersistableStateChanged);
					}

					// Listeners on channel descriptors hear before the persistable-property
					// notice; inside AddRecord this first one is deferred.
					RaiseNotifyChannelDescriptorsChanged();
					RaiseNotifyPersistablePropertyChanged("RecordDescriptor");
				}
			}
        }
        /// <summary>
        /// Finds a record that matches the condition defined by the predicate.
        /// </summary>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the found record</returns>
        public virtual IRecord<double> Find(Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.Find(match);
            }
        }

        /// <summary>
        /// Finds all the records that match the condition defined by the predicate.
        /// </summary>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>An enumerator over the records that match the predicate</returns>
        public virtual IEnumerable<IRecord<double>> FindAll(Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                // FindAll returns a new list, so the caller can enumerate it outside the lock.
                return _history.FindAll(match);
            }
        }

        /// <summary>
        /// Finds the index of a record that matches the condition defined by 
        /// the predicate.
        /// </summary>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the index of the found record</returns>
        public virtual int FindIndex(Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.FindIndex(match);
            }
        }

        /// <summary>
        /// Finds the index of a record that matches the condition defined by 
        /// the predicate.
        /// </summary>
        /// <param name="startIndex">index to start at</param>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the index of the found record</returns>
        public virtual int FindIndex(int startIndex, Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.FindIndex(startIndex, match);
            }
        }

        /// <summary>
        /// Finds the index of a record that matches the condition defined by 
        /// the predicate.
        /// </summary>
        /// <param name="startIndex">index to start at</param>
        /// <param name="count">number of records to search</param>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the index of the found record</returns>
        public virtual int FindIndex(int startIndex, int count, Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.FindIndex(startIndex, count, match);
            }
        }

        /// <summary>
        /// Finds a record that matches the condition defined by the predicate 
        /// going backwards from the end.
        /// </summary>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the found record</returns>
        public virtual IRecord<double> FindLast(Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.FindLast(match);
            }
        }

        /// <summary>
        /// Finds the index of a record that matches the condition defined by 
        /// the predicate.
        /// </summary>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the index of the found record</returns>
        public virtual int FindLastIndex(Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.FindLastIndex(match);
            }
        }

        /// <summary>
        /// Finds the index of a record that matches the condition defined by 
        /// the predicate.
        /// </summary>
        /// <param name="startIndex">index to start at</param>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the index of the found record</returns>
        public virtual int FindLastIndex(int startIndex, Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                // An empty history or a negative start returns -1 here instead of throwing from
                // the list.
                if (startIndex < 0 || 0 == _history.Count)
                {
                    return -1;
                }
                return _history.FindLastIndex(startIndex, match);
            }
        }

        /// <summary>
        /// Finds the index of a record that matches the condition defined by 
        /// the predicate.
        /// </summary>
        /// <param name="startIndex">index to start at</param>
        /// <param name="count">number of records to search</param>
        /// <param name="match">predicate to use to filter the record.</param>
        /// <returns>the index of the found record</returns>
        public virtual int FindLastIndex(int startIndex, int count, Predicate<IRecord<double>> match)
        {
            lock (SyncRoot)
            {
                return _history.FindLastIndex(startIndex, count, match);
            }
        }

        /// <summary>
        /// Converts all the data in the history to time series (neatly plottable) vectors
        /// </summary>
        /// <returns>collection of series</returns>
        public virtual ICollection<TimeSeries> ConvertAllToTimeSeries()
        {
            lock (SyncRoot)
            {
                IList<TimeSeries> lstSeries = new List<TimeSeries>();
                // Each column j becomes one series. Column 0 of each record is used as the time
                // value: the start is record 0's time and the step is the gap between records 0
                // and 1. For times 0.0 and 0.5 the step is 0.5. At least two records are needed,
                // and every descriptor entry must be a StateVariableDescriptor.
                for (int j = 0; j < _descriptor.Count; j++)
                {
                    double dDelta = _history[1][0] - _history[0][0];
                    IList<double> lstValues = new List<double>();
                    for (int i = 0; i < _history.Count; i++)
                    {
                        lstValues.Add(_history[i][j]);
                    }
                    // _history[i] is an IRecord<double>
                    lstSeries.Add(new TimeSeries(lstValues, dDelta, _history[0][0], (FenleLio.Math.StateVariableDescriptor)_descriptor[j]));
                }

                return lstSeries;
            }
        }

        /// <summary>
        /// Converts the data in the history at the specified index to a time series (neatly plottable) vector
        /// </summary>
        /// <returns>the series</returns>
        public virtual TimeSeries ConvertToTimeSeries(int index)
        {
            lock (SyncRoot)
            {
                // Same time rules as ConvertAllToTimeSeries: column 0 gives the start and step,
                // and two or more records are required.
                double dDelta = _history[1][0] - _history[0][0];
                IList<double> lstValues = new List<double>();
                for (int i = 0; i < _history.Count; i++)
                {
                    lstValues.Add(_history[i][index]);
                }
                // _history[i] is an IRecord<double>
                return new TimeSeries(lstValues, dDelta, _history[0][0], (FenleLio.Math.StateVariableDescriptor)_descriptor[index]);
            }
        }

        /// <summary>
        /// Given a set of variables, return the indexes of those variables
        /// </summary>
        /// <param name="vd">variable to find</param>
        /// <param name="add">True to add the variable if it isn't found</param>
        /// <returns>positive integer index (including zero) if found, or negative if not found</returns>
        protected int FindVariableDesc(IVariableDescriptor vd, bool add)
        {
			// Match by Guid first, then by name, so a cloned descriptor with a suffixed name gets
			// its own column while the original is found by identity.
			int nIndex = _descriptor.FindIndex(new VariableDescriptorPredicate(vd.Guid).MatchByGuid);
			if (-1 == nIndex)
			{
				nIndex = _descriptor.FindIndex(new VariableDescriptorPredicate(vd.Name).MatchByName);
			}

            // A new variable is appended at the end of the descriptor, so existing column indexes
            // never shift. Every stored record is then zero-padded to the new width.
            if (add && -1 == nIndex && null != vd)
            {
                lock (SyncRoot)
                {
                    // The index is read before Add, so it is the position the new entry takes.
                    nIndex = RecordDescriptor.Count;
                    RecordDescriptor.Add(vd);
                    ResizeAllRecords();
                }
                // Raised outside the lock so handlers don't run while SyncRoot is held.
                RaiseNotifyPersistableStateChanged();
            }
            return nIndex;
        }

        /// <summary>
        /// Resize all of the records to be the same size as the descriptor
        /// </summary>
        protected virtual void ResizeAllRecords()
        {
            lock (SyncRoot)
            {
                int count = RecordDescriptor.Count;
                // Padding only grows records; a record longer than the descriptor is left as it
                // is.
                foreach (Record record in this)
                {
                    while (record.Count < count)
                    {
                        record.Add(0);
                    }
                }
            }
        }

        /// <summary>
        /// Add a record representing the state of all the variables in the states
        /// </summary>
        /// <param name="states"></param>
        /// <returns>The added record</returns>
        public virtual IRecord<double> AddRecord(IState[] states)
        {
            // DeferDescriptorEvents batches the many descriptor changes one record can cause (a
            // new column per new variable) into one ChannelDescriptorsChanged after the record is
            // stored.
            CheckLocked();
            DeferDescriptorEvents(true);

			IRecord<double> rec;
            lock (SyncRoot)
            {
                // Values are placed by descriptor index, not by arrival order, so states may list
                // variables in any order. Null states are skipped.
                List<double> values = new List<double>(_descriptor.Count);
                foreach (IState state in states)
                {
                    if (null != state)
                    {
                        ProcessVariableList(state.AllVariables, values);
                    }
                }

                // Add calculated variables...
                if (values.Count < _descriptor.Count)
                {
                    AddStateValueToList(_descriptor.Count - 1, values, 0.0);
                }

				rec = CreateRecord(values);
				_history.Add(rec);
            }

            DeferDescriptorEvents(false);
            RaiseNotifyPersistableStateChanged();
			return rec;
        }


        /// <summary>
        /// Process a list of IVariables - can be used by derived class to add calculated variables
        /// </summary>
        /// <param name="variables">list of variables to be proceesed - these get added to the value list</param>
        /// <param name="values">list of doubles to be filled in from the IVariables</param>
        protected virtual void ProcessVariableList<T>(IList<T> variables, IList<double> values)
            where T : IVariable
        {
            // go through all the variables in the vehicle being logged
            for (int i = 0; variables.Count != i; ++i)
            {
                if (null != variables[i])
                {
                    // add records that indicate the value at this point, and AddChild it to a list for later
                    if (null != variables[i].Value)
                    {
                        object v = variables[i].Value;

                        // Each supported value type becomes one or more double columns. Booleans
                        // map to 1.0 or 0.0, CoordinateFrame to its integer value, vectors and
                        // points to .X, .Y and .Z columns, matrices to "[r, c]" columns, and lists
                        // to ".name" or ".n" columns. Values of any other type are not recorded.
                        if (v is Double)
                        {
                            AddStateValueToList(FindVariableDesc(variables[i].Descriptor, true),
                                values, (double)variables[i].Value);
                            // A control variable adds a second column with " Commanded" appended
                            // to the name. For "Throttle" that is "Throttle Commanded".
                            if (variables[i] is IControlVariable)
                            {
                                IVariableDescriptor new_vd = variables[i].Descriptor.Clone(true) as IVariableDescriptor;
                                new_vd.Name = new_vd.Name + " Commanded";
                                AddStateValueToList(FindVariableDesc(new_vd, true),
                                    values, (variables[i] as IControlVariable).CommandedValue);
                            }
                        }
                        else if (v is Boolean)
                        {
							AddStateValueToList(FindVariableDesc(variables[i].Descriptor, true),
								values, ((bool)variables[i].Value) ? 1.0 : 0.0);
                        }
                        else if (v is CoordinateFrame)
                        {
							AddStateValueToList(FindVariableDesc(variables[i].Descriptor, true),
								values, (Int32)variables[i].Value);
                        }
                        else if (v is IVector3d)
                        {
                            ProcessVariableVector(variables[i].Descriptor, ((IVector3d)v).X, ((IVector3d)v).Y, ((IVector3d)v).Z, values);
                        }
                        else if (v is Vector3DVal)
                        {
                            ProcessVariableVector(variables[i].Descriptor, ((Vector3DVal)v).X, ((Vector3DVal)v).Y, ((Vector3DVal)v).Z, values);
                        }
                        // IPoint3d
                        else if (v is IPoint3d)
                        {
                            ProcessVariableVector(variables[i].Descriptor, ((IPoint3d)v).X, ((IPoint3d)v).Y, ((IPoint3d)v).Z, values);
                        }
                        // Point3DVal
                        else if (v is Point3DVal)
                        {
                            ProcessVariableVector(variables[i].Descriptor, ((Point3DVal)v).X, ((Point3DVal)v).Y, ((Point3DVal)v).Z, values);
                        }
                        else if (typeof(IVector3d).IsAssignableFrom(FenleLio.Framework.SerializationHelper.GetListType(v)))
                        {
                            int n = 0;
                            IList<string> itemNames = ((variables[i].Descriptor) as IVariableListDescriptor)?.ItemNames;
                            foreach (IVector3d vec in (IEnumerable)v)
                            {
                                IVariableDescriptor new_vd = variables[i].Descriptor.Clone(true) as IVariableDescriptor;
                                // Item names are used where the descriptor supplies enough of
                                // them; otherwise the position is used, so item 2 of "Pos" becomes
                                // "Pos.2.X".
                                string name = itemNames != null && itemNames.Count > n ? itemNames[n] : n.ToString();
                                new_vd.Name = $"{new_vd.Name}.{name}";
                                ProcessVariableVector(new_vd, vec.X, vec.Y, vec.Z, values);
                                ++n;
                            }
                        }
                        else if (v is IMatrix)
                        {
                            IMatrix clone = (IMatrix)v;
                            for (int r = 0; clone.Rows != r; ++r)
                            {
                                for (int c = 0; clone.Columns != c; ++c)
                                {
                                    IVariableDescriptor new_vd = variables[i].Descriptor.Clone(true) as IVariableDescriptor;
                                    // For a 2x2 matrix named "M" this makes columns "M[0, 0]",
                                    // "M[0, 1]", "M[1, 0]" and "M[1, 1]".
                                    new_vd.Name = $"{new_vd.Name}[{r}, {c}]";
                                    AddStateValueToList(FindVariableDesc(new_vd, true), values, clone[r, c]);
                                }
                            }
                        }
                        else if (v is IEnumerable<double>)
                        {
                            int n = 0;
                            IStateVariableListDescriptor ld = variables[i].Descriptor as IStateVariableListDescriptor;
                            IList<string> itemNames = ld?.ItemNames;

                            foreach (double dbl in (IEnumerable<double>)v)
                            {
                                IVariableDescriptor new_vd = variables[i].Descriptor.Clone(true) as IVariableDescriptor;
                                string name = itemNames != null && itemNames.Count > n ? itemNames[n] : n.ToString();
                                new_vd.Name = $"{new_vd.Name}.{name}";
                                AddStateValueToList(FindVariableDesc(new_vd, true), values, dbl);
                                ++n;
                            }
                        }
                    }
                }
            }
        }

        private void ProcessVariableVector(IVariableDescriptor vd, double x, double y, double z, IList<double> values)
        {
            // Each axis gets a fresh clone, so the suffixes don't pile up into ".X.Y".
            IVariableDescriptor new_vd = vd.Clone(true) as IVariableDescriptor;
            new_vd.Name += ".X";
            AddStateValueToList(FindVariableDesc(new_vd, true), values, x);
            new_vd = vd.Clone(true) as IVariableDescriptor;
            new_vd.Name += ".Y";
            AddStateValueToList(FindVariableDesc(new_vd, true), values, y);
            new_vd = vd.Clone(true) as IVariableDescriptor;
            new_vd.Name += ".Z";
            AddStateValueToList(FindVariableDesc(new_vd, true), values, z);
        }

        /// <summary>
        /// Create an instance of a record from an already culled list of values
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        protected virtual Record CreateRecord(IList<double> values)
        {
            return new Record(values);
        }

        /// <summary>
        /// Stick a state var in a list, allocating any additional places between existing and it
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="lstValues"></param>
        /// <param name="dValue"></param>
        protected static void AddStateValueToList(int nIndex, IList<double> lstValues, double dValue)
        {
            // Grows the list with zeros up to nIndex. For a count of 2 and nIndex 4, indexes 2 and
            // 3 get 0.0 and index 4 gets the value.
            while (nIndex > lstValues.Count - 1)
            {
                lstValues.Add(0.0);
            }

            lstValues[nIndex] = dValue;
        }

        /// <summary>
        /// This event is triggered when the IRecordDescriptor of this history changes
        /// </summary>
        public event EventHandler ChannelDescriptorsChanged;

		[NoAutoInitialize]
		private bool _deferDescriptorEvents;
		[NoAutoInitialize]
		private bool _needFireDescriptorEvents;
        /// <summary>
        /// Turning deferral off raises at most one pending descriptor event. The pending flag is
        /// cleared on every call, so turning deferral on also drops an earlier pending event.
        /// </summary>
        private void DeferDescriptorEvents(bool defer)
        {
			var lastVal = _deferDescriptorEvents;
			_deferDescriptorEvents = defer;

			if (lastVal && !defer && _needFireDescriptorEvents)
			{
				RaiseNotifyChannelDescriptorsChanged();
			}

			// Only one time
			_needFireDescriptorEvents = false;
        }

        private void RaiseNotifyChannelDescriptorsChanged()
        {
			// While deferred, only record that an event is owed.
			if (_deferDescriptorEvents)
			{
				_needFireDescriptorEvents = true;
				return;
			}

            if (null != ChannelDescriptorsChanged)
            {
                ChannelDescriptorsChanged(this, null);
            }
        }

        /// <summary>
        /// A descriptor change is refused once the history is closed.
        /// </summary>
        void _descriptor_PersistableStateChanged(object sender, EventArgs e)
        {
            CheckLocked();
            RaiseNotifyPersistableStateChanged();
            RaiseNotifyChannelDescriptorsChanged();
        }
        #region Metadata
        /// <summary>
        /// List of Metadata - variables other than state variables that may
        /// be relevant, such as parameter values, etc...
        /// </summary>
        public IList<IVariable> Metadata
        {
            get
            {
                return _metadata;
            }
        }

        /// <summary>
        /// Finds a variable in the metadata that matches the supplied condition.
        /// </summary>
        /// <param name="pred">The condition.</param>
        /// <returns>the variable, or null if the variable wasn't found.</returns>
        public IVariable FindInMetadata(Predicate<IVariable> pred)
        {
            return _metadata.Find(pred);
        }

        /// <summary>
        /// Gets the count of Locked records in the history
        /// </summary>
        /// <value>Count of locked records in the history</value>
        public int LockedRecordCount
        {
            get
            {
                return _lockedRecordCount;
            }
        }

        /// <summary>
        /// Closes the record by recording the number of records in LockedRecordCount
        /// </summary>
        public void Close()
        {
            // Close locks once; a later call keeps the first count. The count taken is the
            // metadata count, not the record count, and from then on the record list also rejects
            // Add, RemoveAt and Clear.
            if (-1 == _lockedRecordCount)
            {
                _lockedRecordCount = _metadata.Count;
            }
        }
        #endregion
        #region IList

        /// <summary>
        /// Removes the <see cref="IRecord<double>"/> at the specified index.
        /// </summary>
        /// <param name="index">index of the <see cref="IRecord<double>"/> to locate</param>
        public void RemoveAt(int index)
        {
            CheckLocked();

            lock (SyncRoot)
            {
                _history.RemoveAt(index);
            }

            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Indexer to get items within the collection using array index syntax
        /// </summary>
        /// <param name="index">index into the collection</param>
        /// <returns>the item</returns>
        public IRecord<double> this[int index] 
        {
            get
            {
                lock (SyncRoot)
                {
                    return _history[index];
                }
			}
        }

        /// <summary>
        /// Adds the specified <see cref="IRecord<double>"/> to the history.
        /// </summary>
        /// <param name="item">The record to be added.</param>
        public void Add(IRecord<double> item) 
        {
            CheckLocked();

            lock (SyncRoot)
            {
                _history.Add(item);
            }

            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Removes all of the data objects from the history.
        /// </summary>
        public void Clear()
        {
            CheckLocked();

            lock (SyncRoot)
            {
                _history.Clear();
            }

            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Determines whether the history contains the specified <see cref="IRecord<double>"/>.
        /// </summary>
        /// <param name="item">The <see cref="IRecord<double>"/> to check for.</param>
        /// <returns>true if the record exists within the collection, false otherwise.</returns>
        public bool Contains(IRecord<double> item) 
        {
            lock (SyncRoot)
            {
                return _history.Contains(item);
            }
        }

        /// <summary>Gets the count of records in the history.</summary>
        public int Count
        {
            get 
            {
                lock (SyncRoot)
                {
                    return _history.Count;
                }
			}
		}

        /// <summary>
        /// True if the history cannot be changed
        /// </summary>
        public bool IsReadOnly
        {
			get { return (-1 != _lockedRecordCount); }
		}

        #endregion
        #region IEnumerable

	    /// <summary>
        /// Get an enumerator
        /// </summary>
        /// <returns>enumerator</returns> 
        public IEnumerator<IRecord<double>> GetEnumerator()
        {
            lock (SyncRoot)
            {
                // The lock covers only creating the enumerator; iteration runs unlocked, so a
                // concurrent Add can invalidate it.
                return _history.GetEnumerator();
            }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            lock (SyncRoot)
            {
                return _history.GetEnumerator();
            }
        }
        #endregion
        #region ICollection

        /// <summary>
        /// Copies the elements of the <see cref="History"/> to an Array, starting at a particular Array
        /// index.
        /// </summary>
        /// <param name="array">One-dimensional Array that is the destination of the elements 
        /// copied from <see cref="History"/>. The Array must have zero-based indexing.</param>
        /// <param name="index">Zero-based index in array at which copying begins.</param>
        public void CopyTo(Array array, int index)
        {
            lock (SyncRoot)
            {
                foreach (IRecord r in _history)
                {
                    array.SetValue(r, index++);
                }
            }
        }

        /// <summary>
        ///  Gets a value indicating whether access to the <see cref="History"/> is thread synchronized (thread safe).
        /// </summary>
        public bool IsSynchronized
        {
            get { return true; }
        }

        public object SyncRoot
        {
            // The inner list's SyncRoot is shared by every lock here. Replacing _history on load
            // changes the lock object.
            get { return (_history as ICollection).SyncRoot; }
        }

        #endregion
        /// <summary>
        /// Collection of variable descriptors for each of the vehicles in the simulation
        /// </summary>
        protected IRecordDescriptor _descriptor;

        /// <summary>
        /// List of the states that have been recorded
        /// </summary>
        protected List<IRecord<double>> _history;

        /// <summary>
        /// Any metadata
        /// </summary>
        protected PersistableEventList<IVariable> _metadata;

        /// <summary>
        /// If not -1, this is the number of records that may not be altered (i.e. read-only)
        /// </summary>
        protected int _lockedRecordCount = -1; 
    }
}
