using System.Collections.Generic;
using System;
using System.Linq;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;
using System.ComponentModel;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// This class implements an a prescribed motion class that performs roll-pith-yaw motion
  /// by reference to user defined data in the form of an IHistory object.  This object is used
  /// to specify the 6DOF motions exactly by referring to computed point-wise values which give
  /// the system state and the system rate at a relevant point in time.
  /// </summary>
  [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
  public class CustomUserDefinedMotions : LightWeightPersistableBase, ISixDOFMotionConstraints
  {
    #region Constructor(s)
    /// <summary>
    /// Need to provide this for serialization.
    /// </summary>
    public CustomUserDefinedMotions()
    {
      // The order of this list sets the fixed layout of each stored row: index 0 is time, 1 to 6
      // are the pose, and 7 to 12 are the body rates that ComputeAccelerations reads.
      _requiredStates = new List<string>();

      _requiredStates.Add("t");
      _requiredStates.Add("X");
      _requiredStates.Add("Y");
      _requiredStates.Add("Z");
      _requiredStates.Add("Phi");
      _requiredStates.Add("Theta");
      _requiredStates.Add("Psi");
      _requiredStates.Add("u");
      _requiredStates.Add("v");
      _requiredStates.Add("w");
      _requiredStates.Add("p");
      _requiredStates.Add("q");
      _requiredStates.Add("r");

      _states = new List<double[]>();
      _rates = new List<double[]>();

      _currentState = null;
      _currentRate = null;
      _currentTime = -1.0;

      _auxStateDesc = new Dictionary<string, int>();
      _auxRateDesc = new Dictionary<string, int>();
    }

    public CustomUserDefinedMotions(IHistory history) : this()
    {
      IList<int> stateIndexMap = new List<int>();
      IList<int> rateStateIndexMap = new List<int>();

      foreach (string v in _requiredStates)
      {
        int index = -1;

        // Each required variable must appear in the history both as itself and as "d/dt of"
        // itself; otherwise this throws.
        index = history.RecordDescriptor.FindIndex(new VariableDescriptorPredicate(v).MatchByName);
        if (index == -1)
        {
          throw new ArgumentException("Can't find index for variable: " + v);
        }

        stateIndexMap.Add(index);

        index = -1;
        index = history.RecordDescriptor.FindIndex(new VariableDescriptorPredicate("d/dt of " + v).MatchByName);
        if (index == -1)
        {
          throw new ArgumentException("Can't find index for variable: d/dt of " + v);
        }

        rateStateIndexMap.Add(index);
      }

      // Now find all the aux variables.
      int firstAux = history.RecordDescriptor.FindIndex(new VariableDescriptorPredicate("r").MatchByName) + 1;
      int lastAux = history.RecordDescriptor.FindIndex(new VariableDescriptorPredicate("d/dt of t").MatchByName) - 1;
      int rateBegin = lastAux - firstAux + 1;
      // When there is no auxiliary column, lastAux is below firstAux, so it is skipped.
      if (firstAux <= lastAux)
      {
        for (int i = firstAux; i <= lastAux; i++)
        {
          stateIndexMap.Add(i);
          _auxStateDesc.Add(history.RecordDescriptor[i].Name, i);
        }

        int rateBegins = stateIndexMap.Count;

        firstAux = history.RecordDescriptor.FindIndex(new VariableDescriptorPredicate("d/dt of r").MatchByName) + 1;
        lastAux = firstAux + rateBegin - 1;
        for (int i = firstAux; i <= lastAux; i++)
        {
          rateStateIndexMap.Add(i);
          // This stores each aux rate's position in the rate row. Example: with two auxiliaries,
          // rateBegins is 15 and the first one at descriptor index k is stored as k - 15.
          _auxRateDesc.Add(history.RecordDescriptor[i].Name, i - rateBegins);
        }

      }

      _stateL = stateIndexMap.Count;
      _currentState = new double[_stateL];
      _currentRate = new double[_stateL];

      // This check runs after the arrays are sized; the constructor throws earlier if a required
      // variable is missing.
      if (stateIndexMap.Count < 13)
      {
        throw new ArgumentException("Didn't find the required state variables");
      }


      if (rateStateIndexMap.Count < 13)
      {
        throw new ArgumentException("Didn't find the required rate variables");
      }

      foreach (Record rec in history)
      {
        double[] sec = new double[_stateL];
        double[] ratec = new double[_stateL];
        for (int i = 0; i < _stateL; i++)
        {
          sec[i] = rec[stateIndexMap[i]];
          ratec[i] = rec[rateStateIndexMap[i]];
        }

        _states.Add(sec);
        _rates.Add(ratec);
      }

      // Confirm that the first record is at zero initial relative displacement from the current
      // configuration.
      if (_states[0][0] != 0.0)
      {
        throw new NotSupportedException("Prescribed motions are assumed to start at t=0.0");
      }

      ComputeCurrentState(0.0);
    }
    #endregion

    #region Non-serialized non-public fields

    /// <summary>
    /// This is the list of state variables that are required on input.
    /// </summary>
    [NoAutoInitialize()]
    List<string> _requiredStates;
    #endregion

    #region Protected Fields
    /// <summary>
    /// Collection of state variables required to specify the prescribed motion.
    /// </summary>
    List<double[]> _states;
    
    /// <summary>
    /// Collection of rate variables required to specify the prescribed motion.
    /// </summary>
    List<double[]> _rates;

    /// <summary>
    /// This is the current time for which the current state and rate are to be calculated.
    /// </summary>
    [NoAutoInitialize()]
    double _currentTime;

    /// <summary>
    /// This is the current state at which the state and rate are to be calculated.
    /// </summary>
    [NoAutoInitialize()]
    double[] _currentState;

    /// <summary>
    /// This is the current rate at which the state and rate are to be calculated.
    /// </summary>
    [NoAutoInitialize()]
    double[] _currentRate;


    /// <summary>
    /// Stores the last constraint force computed as part of the ComputeAccelerations method.
    /// </summary>
    [NoAutoInitialize()]
    Vector3DVal _constraintForce;

    /// <summary>
    /// Stores the last constraint moment computed as part of the ComputeAccelerations method.
    /// </summary>
    [NoAutoInitialize()]
    Vector3DVal _constraintMoment;

    /// <summary>
    /// Auxiliary variable map
    /// </summary>
    Dictionary<string, int> _auxStateDesc;

    /// <summary>
    /// Auxiliary variable map
    /// </summary>
    Dictionary<string, int> _auxRateDesc;

    /// <summary>
    /// The total number of states.
    /// </summary>
    int _stateL = -1;
    #endregion

    #region Helper methods
    /// <summary>
    /// Given the time, this function computes the interpolated (linear, for now) value of the state
    /// and rate vectors.
    /// </summary>
    void ComputeCurrentState(double time)
    {
      // Caches on the exact time, so repeated calls for the same step skip the search. The -1
      // start value never matches a valid time.
      if (time == _currentTime)
      {
        return;
      }

      int srecI = -1;
      // This keeps the last matching interval, so a time on a shared endpoint uses the later
      // segment. It needs at least two records.
      for (int i = 0; i < _states.Count - 1; i++)
      {
        if (_states[i][0] <= time && _states[i + 1][0] >= time)
        {
          srecI = i;
        }
      }

      if (srecI == -1)
      {
        throw new ArgumentException("Requested time is outside of the prescribed range.");
      }

      // Linear interpolation. With rows at t=1 and t=3 and time 2, the ratio is 0.5. Two rows with
      // the same time give a zero divisor.
      double ratio = (time - _states[srecI][0]) / (_states[srecI + 1][0] - _states[srecI][0]);

      for (int i = 0; i < _stateL; i++)
      {
        _currentState[i] = _states[srecI][i] + (_states[srecI + 1][i] - _states[srecI][i]) * ratio;
        _currentRate[i] = _rates[srecI][i] + (_rates[srecI + 1][i] - _rates[srecI][i]) * ratio;
      }

      _currentTime = time;
    }

    #endregion

    #region Public Properties
    public double EndTime
    {
      get { return _states[_states.Count - 1][0]; }
    }
    #endregion

    #region ISixDOFMotionConstraints members
    /// <summary>
    /// Trivially returns true since we know this contraint implies a set of 6 DOF constraints.
    /// </summary>
    public bool HasMotionConstraints 
    {
      get { return true; }
    }

    /// <summary>
    /// Interestingly, the initialize simply calls AlignState, so may be eliminated.
    /// </summary>
    public void Initialize(IDynamicState dynamicState)
    {
      AlignState(dynamicState);
    }

    /// <summary>
    /// Aligns the dynamic state with the prescribed state and rate at the current time.
    /// </summary>
    public void AlignState(IDynamicState dynamicState)
    {
      ComputeCurrentState(dynamicState.Time);
      IList<double> state = dynamicState.StateVector;
      for (int i = 0; i < state.Count; i++)
      {
        // The first 13 entries map one-to-one onto the fixed layout; entries after that are looked
        // up by name.
        int j = i;

        // Deal with aux variables.
        if (i > 12)
        {
          IStateVariable sv = dynamicState.StateVariables[i];
          IStateVariable rv = dynamicState.GetRateVariableFromState(sv);
          if (!_auxRateDesc.ContainsKey(rv.Descriptor.Name))
          {
            string vnl = "";
            foreach (string v in dynamicState.AllVariables.Select(v => v.Descriptor.Name))
            {
              vnl += "\"" + v + "\" ";
            }

            throw new InvalidOperationException(string.Format("Rate variable \"{0}\" not defined in known history. Required variables are {1}", rv.Descriptor.Name, vnl));
          }

          if (!_auxStateDesc.ContainsKey(sv.Descriptor.Name))
          {
            string vnl = "";
            foreach (string v in dynamicState.AllVariables.Select(v => v.Descriptor.Name))
            {
              vnl += "\"" + v + "\" ";
            }

            throw new InvalidOperationException(string.Format("State variable \"{0}\" not defined in known history. Required variables are {1}", dynamicState.AllVariables[i].Descriptor.Name, vnl));
          }

          // The aux rate index is pushed into the rate variable directly; the state value is
          // written through Update below.
          j = _auxStateDesc[sv.Descriptor.Name];
          int auxIndex = _auxRateDesc[rv.Descriptor.Name];
          rv.Value = _currentRate[auxIndex];
        }

        state[i] = _currentState[j];
      }

      dynamicState.Update(state);
    }

    /// <summary>
    /// Delegated constraint acceleration computation
    /// </summary>
    public ColumnVector ComputeAccelerations(IDynamicState dynamicState, ColumnVector rhs, IMatrix massMatrix, double mass = 1.0)
    {
      ComputeCurrentState(dynamicState.Time);

      // The unconstrained acceleration M⁻¹·rhs is compared with the prescribed rates. The
      // difference times M is the force and moment needed to enforce the motion.
      ColumnVector sol = new ColumnVector(massMatrix.Solve(rhs));
      // The returned accelerations are the interpolated "d/dt of" u, v, w, p, q and r at indices 7
      // to 12.
      ColumnVector prA = new ColumnVector(new double[] { _currentRate[7], _currentRate[8], _currentRate[9],
                                                                       _currentRate[10], _currentRate[11], _currentRate[12]});

      IMatrix diff = prA.Subtract(sol);
      IMatrix cf = massMatrix.MatrixMultiply(diff);

      _constraintForce = new Vector3DVal(cf[0, 0], cf[1, 0], cf[2, 0]);
      _constraintMoment = new Vector3DVal(cf[3, 0], cf[4, 0], cf[5, 0]);


      // The variables are created if they are missing and are scaled by mass.
      dynamicState.FindVariable(ConstraintForceSvd, true).Value = _constraintForce * mass;
      dynamicState.FindVariable(ConstraintMomentSvd, true).Value = _constraintMoment * mass;

      return prA;
    }

    /// <summary>
    /// Replicates the method of the same name in FixedKinematicConstraint
    /// </summary>
    public Vector3DVal ConstraintForce
    {
      get { return _constraintForce; }
    }

    /// <summary>
    /// Replicates the method of the same name in FixedKinematicConstraint
    /// </summary>
    public Vector3DVal ConstraintMoment
    {
      get { return _constraintMoment; }
    }

    public static StateVariableDescriptor ConstraintForceSvd
    {
      get
      {
        // These GUIDs identify the stored variables, so they must not change.
        return new StateVariableDescriptor(new Guid("{F173885E-7EAC-4500-A0C1-0C013DB122D1}"),
                                    "CustomUserDefinedMotions.Force",
                                    Extent1d.Open,
                                    new UnitAttribute(DerivedDimension.Force));
      }
    }

    public static StateVariableDescriptor ConstraintMomentSvd
    {
      get
      {
        return new StateVariableDescriptor(new Guid("{0AF4F79A-5832-4AAF-A591-CA7B38117139}"),
                                    "CustomUserDefinedMotions.Moment",
                                    Extent1d.Open,
                                    new UnitAttribute(DerivedDimension.Moment));
      }
    }

    public void ResetConstraint(int index)
    {
      throw new NotImplementedException("Not applicable in this custom implementaiton.");
    }

    public void SetConstraint(int index, ConstraintType constraintType, IConstraint constraint, bool notifyChanged = true)
    {
      throw new NotImplementedException("Not applicable in this custom implementaiton.");
    }
    #endregion

    #region Overridden methods
    /// <summary>
    /// We haven't serialized the current values of the state and rate of the dependent variables simply because
    /// this might (sometimes) exceed the stack size on a parasolid node.  However, we do have to rebuild these things
    /// when the element has been deserialized from the received bytes and know the current state.
    /// </summary>
    [NoPrePostDeserializeAttribute()]
    public override void PostDeserialize()
    {
      base.PostDeserialize();

      // Current buffers are not serialized and are recreated from the restored length. This relies
      // on stateL being read before this runs.
      _currentRate = new double[_stateL];
      _currentState = new double[_stateL];

      // This resets the cache to t=0, so the first lookup after loading recomputes unless the time
      // is also 0.
      ComputeCurrentState(0.0);

    }

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericCollection<Record>(writer, "states", _states.Select(rec => new Record(rec)).ToList());
      SerializationHelper.WriteGenericCollection<Record>(writer, "rates", _rates.Select(rec => new Record(rec)).ToList());

      SerializationHelper.WriteGenericDictionary<string, int>(writer, "auxStateMap", _auxStateDesc);
      SerializationHelper.WriteGenericDictionary<string, int>(writer, "auxRateMap", _auxRateDesc);
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      // _stateL must be saved, because the buffer size is not recoverable from the maps alone.
      writer.WriteValue("stateL", _stateL);
    }

    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      List<Record> recs = new List<Record>();
      SerializationHelper.ReadGenericCollection<Record>(reader, "states", recs);
      _states = recs.Select(r => r.ToArray()).ToList();

      recs = new List<Record>();
      SerializationHelper.ReadGenericCollection<Record>(reader, "rates", recs);
      _rates = recs.Select(r => r.ToArray()).ToList();

      SerializationHelper.ReadGenericDictionary<string, int>(reader, "auxStateMap", _auxStateDesc);
      SerializationHelper.ReadGenericDictionary<string, int>(reader, "auxRateMap", _auxRateDesc);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      reader.ReadValue("stateL", out _stateL);
    }
    #endregion
  }
}
