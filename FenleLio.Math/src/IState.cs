using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// A collection of state variables to operate over.
    /// 
    /// It has a very special role in blossoming because it is the domain of this realizable set on which
    /// all Blossoms operate upon.  A Blossom's domain is always a state.    From a State's perspective, it 
    /// doesn't care what its variables mean, they could be state variables, input variables, auxilary variables, and so on
    /// but the Blossom object will know what each variable means.  For instance, a collection of 2 state variables and 2
    /// input variables (K and X), could be used for a Differential Equation system like:
    /// 
    /// M D S' = K*(S - S0) where S0 = A0 X
    /// 
    /// But only S and S' would be the state variables; that is a vector of size 2.  X can be viewed (and is, in FenleLio)
    /// as a static state variable added to the state even before anything is completed with the state.    Because Blossoming
    /// only works on polynomial types of expressions, X would be a constant polynomial of degree 0.
    /// 
    /// Likewise, you could add a Force F, to the state and have F equal
    /// 
    /// F = K*(S - S0) and S0(F) = A0 F
    /// 
    /// In this expression F is the input, and S,  S' and F are state variables.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FenleLio.Framework.SortedGlobalizedObjectConverter))]
    public interface IState: IPersistable, IFenleLioSerializable, IImmutable
    {
        /// <summary>
        /// Descriptor of the record of variables in this state.
        /// </summary>
        IRecordDescriptor StateDescriptor { get; }
        /// <summary>
        /// List of all the state variables in the state.
        /// </summary>
        IList<IStateVariable> StateVariables { get; }
        /// <summary>
        /// List of all the varaibles by the global numbering scheme.
        /// </summary>
        IList<IVariable> AllVariables { get; }
        /// <summary>
        /// List of all the state variable values in the state.
        /// </summary>
        /// <note> Does not account for any other variables.</note>
        IList<double> StateVector { get; }
        /// <summary>
        /// List of all the variables updated status and their corresponding variable index.
        /// </summary>
        IList<bool> IsComputed { get; set; }
        /// <summary>
        /// Variable count for the state.
        /// </summary>
        int StateCount { get; }

        /// <summary>
        /// List of all the variables that are not State variables
        /// </summary>
        IList<IVariable> AuxilaryVariables { get; }

        /// <summary>
        /// Gets the variable by finding its particular Guid within the IVariableRecordDescriptor objects.
        /// 
        /// Note that the first time you try to access a variable in this way, it is generated, and thereafter will be in your descriptor
        /// list.
        /// </summary>
        /// <param name="guid">Guid to seek.</param>
        /// <param name="index">gives the variable index if found.</param>
        /// <returns>The variable if found, null otherwise.</returns>
        IVariable FindVariableByGuid(Guid guid, out int index);
        /// <summary>
        /// Gets the variable by finding its particular descriptor name within the IVariableDescriptor objects.
        /// 
        /// Note that the first time you try to access a variable in this way, it is generated, and thereafter will be in your descriptor
        /// list.
        /// </summary>
        /// <param name="name">Full name of the variable descriptor to find</param>
        /// <returns>The variable if found; null otherwise</returns>
        IVariable FindVariableByName(string name);
        /// <summary>
        /// Obtains a variable, 
        /// </summary>
        /// <param name="vd">Descriptor to look up as the variable to find</param>
        /// <param name="create">
        /// If false, the variable is looked up in the list however generations 2 and above
        /// create a variable only once.
        /// 
        /// If true, a new variable is always created.
        /// </param>
        /// <returns>The variable, never null</returns>
        IVariable FindVariable(IVariableDescriptor vd,  bool create);
        /// <summary>
        /// Adds a state variable to the list of state varaibles and to the global list of variables.
        /// Better to use Guid search stuff rather than the numbering as it might get solved later.
        /// </summary>
        /// <param name="stateVariable">state variable to add</param>
        void AddStateVariable(IStateVariable stateVariable);
        /// <summary>
        /// Updates all the state variables' values by new values in array provided.
        /// </summary>
        /// <param name="stateVector">Values for state variables.</param>
        void Update(IList<double> stateVector);

        /// <summary>
        /// This method is used to associate a spatial variable with the state so that it can be computed on the fly by whatever external method
        /// that is providing the state variables.
        /// </summary>
        /// <param name="descriptor">The descriptor that defined the spatial variable.</param>
        /// <param name="cb">The callback to use to compute the value</param>
        /// <returns>An identifier that allows unassociation of state variable with external evaluation calls.</returns>
        int RegisterAuxilaryVariableCallback(IVariableDescriptor descriptor, AuxilaryVariableCallback cb);
        /// <summary>
        /// This method allows unregistration of the callback referenced by the token.
        /// </summary>
        /// <param name="var">Token to release</param>
        void UnregisterAuxilaryVariableCallback(IVariable var);

        /// <summary>
        /// This method allows unregistration of the callback referenced by the token.
        /// </summary>
        /// <param name="vd">The Variable Descriptor</param>
        void UnregisterAuxilaryVariableCallback(IVariableDescriptor vd);
    }
}
