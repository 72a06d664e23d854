using System;

namespace FenleLio.Math
{
	/// <summary>
	/// Used to match (by name or guid) a VariableDescriptor
	/// </summary>
	public class VariableDescriptorPredicate
	{
		private Guid _guid = Guid.Empty;
		private string _name = string.Empty;

		/// <summary>
		/// Public constructor initialized by guid
		/// </summary>
		/// <param name="guid"></param>
		public VariableDescriptorPredicate(Guid guid)
		{
			_guid = guid;
		}

		/// <summary>
		/// Public constructor initialized by name
		/// </summary>
		/// <param name="name"></param>
		public VariableDescriptorPredicate(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Public constructor initialized by guid and name
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="name"></param>
		public VariableDescriptorPredicate(Guid guid, string name)
		{
			_guid = guid;
			_name = name;
		}

		/// <summary>
		/// Returns true if the predicate matches by guid or name and false otherwise.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchByGuidOrName(IVariableDescriptor rhs)
		{
			return MatchByGuid(rhs) || MatchByName(rhs);
		}

		/// <summary>
		/// Returns true if the predicate matches by guid or name and false otherwise.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchByGuidOrName(IVariable rhs)
		{
			// A name-only predicate can still match a descriptor whose guid is Guid.Empty.
			return MatchByGuid(rhs) || MatchByName(rhs);
		}

		/// <summary>
		/// Returns true if the predicate matches by guid and false otherwise.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchByGuid(IVariableDescriptor rhs)
		{
			return (_guid.CompareTo(rhs.Guid) == 0);
		}
		/// <summary>
		/// Returns true if the predicate matches by guid and false otherwise.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchByGuid(IVariable rhs)
		{
			return MatchByGuid(rhs.Descriptor);
		}

		/// <summary>
		/// Returns true if the predicate matches by name and false otherwise.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchByName(IVariableDescriptor rhs)
		{
			// Ordinal-or-culture compare through CompareTo; a null rhs name compares greater, so
			// it is no match unless _name is null, which throws.
			return (_name.CompareTo(rhs.Name) == 0);
		}
		/// <summary>
		/// Returns true if the predicate matches by name and false otherwise.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchByName(IVariable rhs)
		{
			return MatchByName(rhs.Descriptor);
		}

		/// <summary>
		/// Returns true if the predicate matches if the name in question contains
		/// the partial name contained in the predicate.
		/// </summary>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public bool MatchIfContainsName(IVariableDescriptor rhs)
		{
			// An empty predicate name is contained in every name, so this matches every
			// descriptor.
			return rhs.Name.Contains(_name);
		}

		/// <summary>
		/// Guid to match
		/// </summary>
		public Guid MatchGuid
		{
			get { return _guid; }
			set { _guid = value; }
		}
		/// <summary>
		/// Name to match
		/// </summary>
		public string MatchName
		{
			get { return _name; }
			set { _name = value; }
		}
	}
}
