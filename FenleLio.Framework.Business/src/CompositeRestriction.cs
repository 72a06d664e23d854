/*
 * Combines several IRestriction instances into one restriction that can itself be serialized and
 * raises change notices. Concatenate appends entries and SetCanonical resets the list to one
 * entry; each entry pairs a restriction with the logical operator that joins it to everything
 * before it. Pass folds the entries left to right with no operator precedence. IsAcceptable
 * returns Pass or its negation, depending on RestrictionTest. Serialization writes the test mode
 * as a simple value and the entries as a collection, each entry storing its operator and a nested
 * restriction instance.
 */
using System.Collections.Generic;

namespace FenleLio.Framework.Business
{
    public class CompositeRestriction : PersistableBase, IRestriction
    {
        private RestrictionTest _test;
        private List<LogicalRestriction> _logicalRestrictions;

        public CompositeRestriction()
            : base()
        {
            _test = RestrictionTest.Pass;
            _logicalRestrictions = new List<LogicalRestriction>();
        }

        public void SetCanonical(IRestriction restriction, RestrictionTest test)
        {
            _logicalRestrictions.Clear();
            RestrictionTest = test;
            Concatenate(restriction, LogicalOperator.OR);
        }

        public void Concatenate(IRestriction restriction, LogicalOperator op)
        {
            // Whatever operator a caller passes for the first entry is discarded, so
            // Concatenate(r, AND) on an empty composite stores r with OR.
            if (_logicalRestrictions.Count == 0)
                op = LogicalOperator.OR;

            LogicalRestriction newLR = new LogicalRestriction();
            newLR.Restriction = restriction;
            newLR.Operator = op;

            _logicalRestrictions.Add(newLR);

            return;
        }

        public bool Pass(object target)
        {
            bool result = false;

            // With no entries Pass returns true, so an empty composite accepts everything in Pass
            // mode and rejects everything in Fail mode.
            if (_logicalRestrictions.Count == 0)
                return true;

            // Operators apply strictly left to right: entries [A OR, B AND, C XOR] give ((A && B)
            // != C). Because || and && short-circuit, a later restriction's IsAcceptable is not
            // called once the running result is already true before an OR, or already false before
            // an AND.
            for (int i = 0; i < _logicalRestrictions.Count; ++i)
            {
                IRestriction current = _logicalRestrictions[i].Restriction;

                switch (_logicalRestrictions[i].Operator)
                {
                    // The running result starts false, so the first entry (always OR) starts the
                    // result from that restriction alone.
                    case LogicalOperator.OR:
                        result = result || current.IsAcceptable(target);
                        break;
                    case LogicalOperator.AND:
                        result = result && current.IsAcceptable(target);
                        break;
                    case LogicalOperator.XOR:
                        // On bools, != is exclusive OR: for example, a running true with an
                        // accepting restriction gives false.
                        result = result != current.IsAcceptable(target);
                        break;
                    case LogicalOperator.NXOR:
                        // Equality is the complement of XOR: for example, a running false with a
                        // rejecting restriction gives true.
                        result = ((result == current.IsAcceptable(target)) ? true : false);
                        break;
                    default:
                        continue;
                }
            }

            return result;
        }

        public bool Fail(object test)
        {
            return !Pass(test);
        }

        public bool IsAcceptable(object target)
        {
            // Any RestrictionTest value other than Pass selects the negated result.
            if (_test == RestrictionTest.Pass)
                return Pass(target);
            else
                return Fail(target);
        }

        public RestrictionTest RestrictionTest
        {
            get { return _test; }
            // Notifies only when the value actually changes; SetCanonical goes through this
            // setter, so it notifies only when the test mode differs.
            set { if (_test != value) { _test = value; RaiseNotifyPersistablePropertyChanged("RestrictionTest"); } }
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue<RestrictionTest>("restrictionTest", ref _test);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // Cleared first so the entries read replace any already present instead of being
            // appended after them.
            _logicalRestrictions.Clear();
            reader.ReadGenericCollection<LogicalRestriction>("LogicalRestrictions", "LogicalRestriction", _logicalRestrictions);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("restrictionTest", _test.ToString());
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteGenericCollection<LogicalRestriction>("LogicalRestrictions", "LogicalRestriction", _logicalRestrictions);
        }

        /// <summary>
        /// Because this is a struct, an entry taken from the list is a copy. Changing its fields or
        /// calling its SetCanonical alters only that copy, which is why Concatenate builds a new
        /// entry and adds it.
        /// </summary>
        protected struct LogicalRestriction : IFenleLioSerializable
        {
            public IRestriction Restriction;
            public LogicalOperator Operator;

            public void SetCanonical(IRestriction restriction, LogicalOperator op)
            {
                Restriction = restriction;
                Operator = op;
            }

            #region IFenleLioSerializable Members

            public void PreDeserialize()
            { return; }

            public void PostDeserialize()
            { return; }

            public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                reader.ReadValue<LogicalOperator>("operator", ref Operator);
            }

            public void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
            {
                IFenleLioSerializable tempRestriction;

                reader.ReadAndCreateInstance("Restriction", out tempRestriction);

                // If the created instance is not an IRestriction, the as cast leaves Restriction
                // null.
                Restriction = tempRestriction as IRestriction;
            }

            public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                writer.WriteValue<LogicalOperator>("operator", Operator);
            }

            public void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
            {
                writer.WriteSerializableInstance("Restriction", Restriction);
            }

            #endregion
        }
    }
}
