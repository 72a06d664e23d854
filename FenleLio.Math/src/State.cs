using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.Math
  {/// <summary>
   /// Class implements the <see cref="IState"/> interface for conventional LTI dynamic systems governed by
   /// ODEs of the form \f$ \dot{x} = f(x,u) \f$.
   /// </summary>
   /// <remarks>This is the parent class for any object that holds a dynamic state (or estimated state) definition.
   /// It contains an "ordered" collection of \ref IStateVariable instances. Moreover, it contains a collection
   /// of auxilary variables common to all descendents of the class. Further descendents of this class may
   /// define different auxialry variable groups (e.g. aircraft vs. quadcopter).</remarks>
   /// <threadsafe static="true" instance="false"/>
   /// <autodocument value="true" />
   [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
   public class State : PersistableBase, IState
      {protected DescriptorKeyedCollection<IStateVariable> _stateVariables;
       /// <summary>
       /// Auxiliary variables share their index with _auxilaryVariableCallbacks: entry i here is
       /// updated by callback i there, so every add or remove must touch both lists at the same
       /// position.
       /// </summary>
       protected DescriptorKeyedCollection<IVariable> _auxilaryVariables;

       /// <summary>
       /// May hold null entries, because a null callback is accepted at registration and stored as
       /// is to keep the indices aligned.
       /// </summary>
       [NoAutoInitialize] protected List<AuxilaryVariableCallback>? _auxilaryVariableCallbacks;

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing x position in body coordinates.</summary>
      /// <value>{5549CE6B-AF8E-4074-B55C-1783F9F032EE}</value>
      public static Guid XDescriptorGuid { get => new Guid("{5549CE6B-AF8E-4074-B55C-1783F9F032EE}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing y position in body coordinates.</summary>
      /// <value>{B58DB67C-AC36-4375-98D4-9252E4993443}</value>
      public static Guid YDescriptorGuid { get => new Guid("{B58DB67C-AC36-4375-98D4-9252E4993443}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing z position in body coordinates.</summary>
      /// <value>{0B25E335-BFC6-447e-8441-3CC22F619B50}</value>
      public static Guid ZDescriptorGuid { get => new Guid("{0B25E335-BFC6-447e-8441-3CC22F619B50}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing phi (roll) in body coordinates.</summary>
      /// <value>{AFCF83EE-6891-4e80-8F74-6F53AED2D167}</value>
      public static Guid PhiDescriptorGuid { get => new Guid("{AFCF83EE-6891-4e80-8F74-6F53AED2D167}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing theta (pitch) in body coordinates.</summary>
      /// <value>{04B407DE-156F-497d-94A0-6A8A0ABF22AC}</value>
      public static Guid ThetaDescriptorGuid { get => new Guid("{04B407DE-156F-497d-94A0-6A8A0ABF22AC}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing psi (yaw) in body coordinates.</summary>
      /// <value>{3AC3D233-8B49-4a4b-992F-04ABB47F24F4}</value>
      public static Guid PsiDescriptorGuid { get => new Guid("{3AC3D233-8B49-4a4b-992F-04ABB47F24F4}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing u (x-velocity) in body coordinates.</summary>
      /// <value>{0ABFC0B8-07E7-48C2-9AFF-2C3E54ADAF85}</value>
      public static Guid UDescriptorGuid { get => new Guid("{0ABFC0B8-07E7-48C2-9AFF-2C3E54ADAF85}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing v (y-velocity) in body coordinates.</summary>
      /// <value>{7CB707D8-D1D0-4139-9F72-7B1ED93CE4DB}</value>
      public static Guid VDescriptorGuid { get => new Guid("{7CB707D8-D1D0-4139-9F72-7B1ED93CE4DB}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing w (z-velocity) in body coordinates.</summary>
      /// <value>{F7B218D1-A172-4FB9-9B02-79F5C29A9490}</value>
      public static Guid WDescriptorGuid { get => new Guid("{F7B218D1-A172-4FB9-9B02-79F5C29A9490}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing p (roll-rate) in body coordinates.</summary>
      /// <value>{F871B97F-CE91-41DD-AE8F-AC7D85997E70}</value>
      public static Guid PDescriptorGuid { get => new Guid("{F871B97F-CE91-41DD-AE8F-AC7D85997E70}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing q (pitch rate) in body coordinates.</summary>
      /// <value>{5655CECC-F6AB-45E9-84E7-0B92F11C774F},</value>
      public static Guid QDescriptorGuid { get => new Guid("{5655CECC-F6AB-45E9-84E7-0B92F11C774F}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing r (yaw-rate) in body coordinates.</summary>
      /// <value>{259FD5B1-45F3-400E-A8B4-F430A576EDC3}</value>
      public static Guid RDescriptorGuid { get => new Guid("{259FD5B1-45F3-400E-A8B4-F430A576EDC3}"); }

      /// <summary>Define the A&Uml;S Guid for standard state descriptor representing time.</summary>
      /// <value>{1A75D4D5-AE18-44aa-A22A-0445EC0B2359}</value>
      public static Guid TimeDescriptorGuid { get => new Guid("{1A75D4D5-AE18-44aa-A22A-0445EC0B2359}"); }

      /// <summary>Provide the name string for state and auxilary variables given their A&Uml;S Guids values.</summary>
      /// <param name="descriptorGuid">Guid value for the descriptor to look up ame.</param>
      /// <returns>The common name, if this is a standard A&Uml;S guid, or the empty string.</returns>
      public static string DescriptrNameFromGuid(Guid descriptorGuid)
         {if (descriptorGuid == XDescriptorGuid) return "X";
          // Comparisons run in sequence and the first match wins; a Guid that matches none of the
          // standard descriptors falls through to the empty string.
          if (descriptorGuid == YDescriptorGuid) return "Y";
          if (descriptorGuid == ZDescriptorGuid) return "Z";
          if (descriptorGuid == PhiDescriptorGuid) return "Phi";
          if (descriptorGuid == ThetaDescriptorGuid) return "Theta";
          if (descriptorGuid == PsiDescriptorGuid) return "Psi";
          if (descriptorGuid == UDescriptorGuid) return "u";
          if (descriptorGuid == VDescriptorGuid) return "v";
          if (descriptorGuid == WDescriptorGuid) return "w";
          if (descriptorGuid == PDescriptorGuid) return "p";
          if (descriptorGuid == QDescriptorGuid) return "q";
          if (descriptorGuid == RDescriptorGuid) return "r";
          if (descriptorGuid == TimeDescriptorGuid) return "t";
          return string.Empty;
         }

      /// <summary>Class contains a collection of <see cref="IStateVariable"/> objects where the state variable's Guid and Name are unique. in the object. </summary>
      /// <typeparam name="T">Type of \ref IStateVariable'" object.</typeparam>
      protected class DescriptorKeyedCollection<T> : DoubleKeyedCollection<Guid, string, T> where T : IVariable
         {/// <summary>Create an instance of the collection.</summary>
          /// <summary>
          /// Items are keyed twice, by descriptor Guid and by descriptor name, so both must be
          /// unique within one collection.
          /// </summary>
          public DescriptorKeyedCollection() : base() {}

          /// <summary>Extract "key" from given instance of T.</summary>
          /// <remarks>The "key" being used here is the state variable's \ref IStateVariableDescriptor guid.</remarks>
          /// <param name="item">Instance of type T from which to extract the key.</param>
          /// <returns>The \ref IStateVariableDescriptor guid of the instance.</returns>
          protected override Guid GetKeyForItem(T item)
             {if (item != null && item.Descriptor != null)
                 return item.Descriptor.Guid;
              // An item with no descriptor is keyed by Guid.Empty, so a second such item collides
              // with the first on the primary key.
              return Guid.Empty;
             }

          /// <summary>Extract "key" from given instance of T.</summary>
          /// <remarks>The "key" being used here is the state variable's \ref IStateVariableDescriptorName name.</remarks>
          /// <param name="item">Instance of type T from which to extract the key.</param>
          /// <returns>The \ref IStateVariableDescriptorName name of the instance.</returns>
          protected override string GetSecondKeyForItem(T item)
             {if (item != null && item.Descriptor != null)
                 return item.Descriptor.Name;
              // An item with no descriptor gets the empty name as its second key, so two of them
              // also collide on name.
              return string.Empty;
             }
         }


      /// <summary>Create an empty <see cref="State"/> object with no state variables or auxilary variables defined.</summary>
      public State()
         {_stateVariables = new DescriptorKeyedCollection<IStateVariable>();
          // The three collections are created empty here, so every member can use them without a
          // null check.
          _auxilaryVariables = new DescriptorKeyedCollection<IVariable>();
          _auxilaryVariableCallbacks = new List<AuxilaryVariableCallback>();
         }

      /// <summary>Clone the given <see cref="IState"/> object.</summary>
      /// <param name="other"><see cref="IState"/> object with which to clone this object's state.</param>
      public State(IState other)
         {_stateVariables = new DescriptorKeyedCollection<IStateVariable>();
          // State variables are cloned, so later value changes in the source state do not reach
          // this copy.
          foreach (IStateVariable stateVariable in other.StateVariables)
             _stateVariables.Add(stateVariable.Clone() as IStateVariable);

          _auxilaryVariables = new DescriptorKeyedCollection<IVariable>();
          _auxilaryVariableCallbacks = new List<AuxilaryVariableCallback>();
          // Auxiliary variables are added without cloning, so this state and the source share the
          // same instances.
          foreach (IVariable variable in other.AuxilaryVariables)
             {_auxilaryVariables.Add(variable);
              _auxilaryVariableCallbacks.Add(null);
             }

          // Callbacks are not copied; each copied variable gets a null callback so the two lists
          // stay aligned.
         }

      /// <summary>Provide a record descriptor built from the descriptors of the state variables contained in this state.</summary>
      [Browsable(false)]
      public IRecordDescriptor StateDescriptor
         {get
             {var stateDescriptor = new RecordDescriptor();
              // The descriptor is rebuilt on every get and lists the state variables in their
              // collection order, so it matches the order of StateVector.
              stateDescriptor.Name = @"State descriptor for " + GetType().Name;
              foreach (var stateVariable in _stateVariables)
                 stateDescriptor.Add(stateVariable.Descriptor);

              return stateDescriptor;
             }
         }

      /// <summary>Provide the ordered collection of IStateVariables contained in this state.</summary>
      [TypeConverter(typeof(CollectionConverter)), Browsable (false)]
      public virtual IList<IStateVariable> StateVariables { get => new System.Collections.ObjectModel.ReadOnlyCollection<IStateVariable>(_stateVariables); }


      /// <summary>Provide the vector of flags indicating whether or not a given state variable is computed in this state.</summary>
      /// <returns><b>True</b> for each state variable that is computed, <b>false</b> otherwise.</returns>
      [TypeConverter(typeof(CollectionConverter)), Browsable(false)]
      public virtual IList<bool> IsComputed
         {get
             {var isComputed = new List<bool>();
              // Flags come out in the same order as StateVariables, so index i refers to the same
              // variable in both.
              foreach (var stateVariable in _stateVariables)
                 isComputed.Add(stateVariable.IsComputed);

              return isComputed;
             }

          // The setter is all or nothing on length: a vector of the wrong size throws before any
          // flag changes.
          set
             {if (value.Count != _stateVariables.Count)
                 throw new ArgumentException(@"Number of vector elements does not match the number of state variables");

              for (var index = 0 ; index < _stateVariables.Count ; index++)
                 _stateVariables[index].IsComputed = value[index];
             }
         }


      /// <summary>Provide the vector of values the state variables in the current state.</summary>
      /// <returns>A vector of values associated with each of the variables of the current state.</returns>
      [TypeConverter(typeof(CollectionConverter)), Browsable(false)]
      public virtual IList<double> StateVector
         {get
             {var @value = new List<double>(_stateVariables.Count);
              // Values are copied into a new list, so editing the returned vector does not change
              // the state; call Update to write values back.
              foreach (var stateVariable in _stateVariables)
                 @value.Add(stateVariable.Value);
              return @value;
             }
         }

      /// <summary>Provide the number of state variables that are currently defined in this state.</summary>
      public virtual int StateCount { get => _stateVariables.Count; }

      /// <summary>Provide the ordered collection of IAuxilaryVariables contained in this state.</summary>
      [Browsable(false)] public virtual IList<IVariable> AuxilaryVariables { get => new System.Collections.ObjectModel.ReadOnlyCollection<IVariable>(_auxilaryVariables); }

      /// <summary>Provide the variable object identified by the given guid in this state.</summary>
      /// <param name="guid">Guid associated with the desired variable.</param>
      /// <param name="index">Index of the state variable in the <see cref="StateVariables"/> array.</param>
      /// <returns>The \ref IVariable instance corresponding to the given guid, or <b>null</b> if no such variable is defined.</returns>
      public virtual IVariable? FindVariableByGuid(Guid guid, out int index)
         {index = -1;
          // State variables are searched before auxiliary variables, so a Guid found in both
          // resolves to the state variable.
          if (_stateVariables.Contains(guid))
             {var stateVariable = _stateVariables[guid];
              // The index is set only for state variables; an auxiliary match or no match leaves
              // it at -1.
              index = _stateVariables.IndexOf(stateVariable);
              return stateVariable;
             }

          // An auxiliary variable is returned with index still -1, so a caller cannot tell it
          // apart from a miss by the index alone.
          if (_auxilaryVariables.Contains(guid))
             return _auxilaryVariables[guid];

          return null;
         }

    /// <summary>Provide the variable object identified by the given name in this state.</summary>
    /// <param name="name">Name associated with the desired variable.</param>
    /// <returns>The \ref IVariable instance corresponding to the given name, or <b>null</b> if no such variable is defined.</returns>
      public virtual IVariable? FindVariableByName(string name)
         {if (_stateVariables.ContainsSecondKey(name))
             return _stateVariables.GetItem(name);

          // As with the Guid lookup, a state variable wins over an auxiliary variable that has the
          // same name.
          if (_auxilaryVariables.ContainsSecondKey(name))
             return _auxilaryVariables.GetItem(name);

          return null;
         }


      /// <summary>Find the variable object identified by the given variable descriptor.</summary>
      /// <param name="vd">Variable descriptor to look up.</param>
      /// <param name="create">Create the variable.</param>
      /// <returns>The instance of <see cref="IVariable"/> or <b>null</b> if no such variable is defined.</returns>
      public virtual IVariable? FindVariable(IVariableDescriptor vd, bool create)
         {var retVal = FindVariableByGuid(vd.Guid, out _);
          // A match by Guid is tried before a match by name, so a descriptor whose Guid matches
          // one variable and whose name matches another returns the Guid match.
          if (retVal == null)
             retVal = FindVariableByName(vd.Name);
          // Only when both lookups miss and create is true is a new auxiliary variable registered;
          // it gets a clone of the descriptor and no callback.
          if (retVal == null && create == true)
             retVal = _auxilaryVariables[RegisterAuxilaryVariableCallback(vd.Clone() as IVariableDescriptor, null)];

          return retVal;
         }


      /// <summary>Update the state from a vector.</summary>
      /// <remarks>Note that only variables indicated as "computed" are updated by this method; the others keep their values.</remarks>
      /// <param name="stateVector">Vector of state values to use to update the state.</param>
      public virtual void Update(IList<double> stateVector)
         {if (stateVector == null)
             throw new ArgumentNullException(@"The stateVector argument may not be null");

          // The length must match exactly; no partial update is done.
          if (stateVector.Count != _stateVariables.Count)
             throw new IndexOutOfRangeException(@"List count for stateVector does not match the number of state variables");

          // Values are matched to variables by position, so the vector must follow the order of
          // StateVariables. Variables that are not computed (held fixed) keep their current value
          // and the vector entry at that position is ignored.
          for (var index = 0 ; index < stateVector.Count ; index++)
             {if (_stateVariables[index].IsComputed)
                 _stateVariables[index].Value = stateVector[index];
             }
         }


      /// <summary>Update the state from another state.</summary>
      /// <remarks>Note that only variables indicated as "computed" are updated by this method; the others keep their values.</remarks>
      /// <param name="newState">State to use for update.</param>
      public virtual void Update(IState newState)
         {if (newState == null)
             throw new ArgumentNullException(@"The newState argument may not be null");

          // Only the other state's values are used, taken in its own order, so both states must
          // list their variables in the same order for the update to be meaningful.
          var vector = newState.StateVector;
          Update(vector);
         }


      /// <summary>Register an auxilary variable and its callback routine.</summary>
      /// <param name="descriptor">The descriptor of the auxilary variable, or null if one already exists.</param>
      /// <param name="cb">Instance of delegate of type <see cref="AuxilaryVariableCallback"/> which will be called to update the auxilary variable, or null to use the variable's descriptor name to find the element in the <see cref="State"/>.</param>
      /// <returns>Index of the registered auxilary variable.</returns>
      public virtual int RegisterAuxilaryVariableCallback(IVariableDescriptor descriptor, AuxilaryVariableCallback? cb)
         {var retVal = _auxilaryVariables.Count;

          // The callback is added before the variable, so if adding the variable throws (for
          // example on a duplicate Guid or name) the callback list keeps one extra entry.
          _auxilaryVariableCallbacks.Add(cb);
          _auxilaryVariables.Add(new Variable(descriptor));

          // The returned index is the count before the add, which is the position of the new
          // variable as long as the add succeeded.
          return retVal;
         }


      /// <summary>Unregister the given auxilary variable.</summary>
      /// <param name="var">The auxilary variable to be unregistered and remove from the state.</param>
      public virtual void UnregisterAuxilaryVariableCallback(IVariable var)
         {if (var != null)
             {var index = _auxilaryVariables.FindIndex(var.Equals);
              // FindIndex uses the variable's Equals; if no auxiliary variable matches, the index
              // is -1 and RemoveAt throws.
              _auxilaryVariables.RemoveAt(index);
              // The same index is removed from both lists so they stay aligned.
              _auxilaryVariableCallbacks.RemoveAt(index);
             }
         }

      /// <summary>Unregister the given auxilary variable using its descriptor.</summary>
      /// <param name="vd">The auxilary variable descriptor to be unregistered.</param>
      public virtual void UnregisterAuxilaryVariableCallback(IVariableDescriptor vd)
         {UnregisterAuxilaryVariableCallback(FindVariable(vd, false));}


      /// <summary>Add the given variable to the current state.</summary>
      /// <remarks>
      /// The variable added is cloned so that further updates existing variable do not effect its value.
      /// If multiple chracteristics are needed please use \ref CompositeState object instaed.
      /// </remarks>
      /// <param name="stateVariable">The IVariable to be added.</param>
      public virtual void AddStateVariable(IStateVariable stateVariable)
         {if (stateVariable == null)
             throw new ArgumentNullException(@"The state variable argument may not be null");

          // The caller's variable is cloned before it is added, so later changes to it do not
          // reach this state. A duplicate Guid or name is rejected by the keyed collection.
          _stateVariables.Add(stateVariable.Clone() as IStateVariable);
         }

      /// <summary>Deserialize simple type properties from serialized XML.</summary>
      /// <param name="reader">An instance of <see cref="IFenleLioSimpleTypeReader"/> used to read the data from the XML stream.</param>
      public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
         {base.DeserializeSimpleTypeMembers(reader);}


      /// <summary>Deserialize complex type members from serialized XML.</summary>
      /// <param name="reader">An instance of <see cref="IFenleLioCompoundTypeReader"/> used to read the data from the XML stream.</param>
      public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
         {
          base.DeserializeCompoundTypeMembers(reader);

          var stateVariables = new List<IStateVariable>();
          // Each collection is replaced only if the reader found its element; if the element is
          // missing, the current contents are kept.
          if (SerializationHelper.ReadGenericCollection<IStateVariable>(reader, "StateVariables", stateVariables))
             {_stateVariables.Clear();
              // The callback list is not restored; it is rebuilt with null entries to line up
              // with the auxiliary variables.
              _stateVariables.AddRange(stateVariables);
             }

          var auxilaryVariables = new List<IVariable>();
          // Like the state variables, the auxiliary variables are replaced as a whole, never
          // merged.
          if (SerializationHelper.ReadGenericCollection<IVariable>(reader, "AuxilaryVariables", auxilaryVariables))
             {_auxilaryVariables.Clear();
              _auxilaryVariables.AddRange(auxilaryVariables);
              _auxilaryVariableCallbacks = new List<AuxilaryVariableCallback>();
              foreach (var variable in auxilaryVariables)
                 _auxilaryVariableCallbacks.Add(null);
             }
         }

      /// <summary>Serialize simple type properties to XML.</summary>
      /// <param name="writer">An instance of <see cref="IFenleLioSimpleTypeWriter"/> used to write the data to the XML stream.</param>
      public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
         {base.SerializeSimpleTypeMembers(writer);}


      /// <summary>Serialize complex type members to XML.</summary>
      /// <param name="writer">An instance of <see cref="IFenleLioCompoundTypeWriter"/> used to write the data to the XML stream.</param>
      public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
         {
          // Both collections are written under the element names that
          // DeserializeCompoundTypeMembers reads back, so changing a name here breaks the round
          // trip.
          base.SerializeCompoundTypeMembers(writer);

          SerializationHelper.WriteGenericCollection<IStateVariable>(writer, "StateVariables", _stateVariables);
          SerializationHelper.WriteGenericCollection<IVariable>(writer, "AuxilaryVariables", _auxilaryVariables);
         }


      /// <summary>Provide the all the variables (i.e. <see cref="IStateVariable"/> and <see cref="IVariable"/>) contained in this state.</summary>
      public virtual IList<IVariable> AllVariables
         {get
             {var allVariables = new List<IVariable>();
              // State variables come first, then auxiliary variables. The result is a read-only
              // snapshot, so variables added later do not show up in it.
              foreach (var variable in _stateVariables)
                 allVariables.Add((IVariable) variable);
              allVariables.AddRange(_auxilaryVariables);
              return new System.Collections.ObjectModel.ReadOnlyCollection<IVariable>(allVariables);
             }
         }
   }
}
