/*
 * Holds a persistable restriction that tests whether a type, or an object's runtime type, is
 * assignable to a stored type. RestrictionTest chooses whether IsAcceptable returns that result or
 * its inverse. The stored type and the test are persisted as requiredType and testType.
 */
using System;
using FenleLio.Framework.Utilities;

namespace FenleLio.Framework.Business
{
    public class TypeRestriction : PersistableBase, IRestriction
    {
        private Type _type;
        private RestrictionTest _test;

        /// <summary>
        /// The default type object combined with Pass accepts every target.
        /// </summary>
        public TypeRestriction()
            : base()
        {
            _type = typeof(object);
            _test = RestrictionTest.Pass;
        }

        public TypeRestriction(Type type)
            : base()
        {
            _type = type;
            _test = RestrictionTest.Pass;
        }

        public TypeRestriction(Type type, RestrictionTest test)
            : base()
        {
            _type = type;
            _test = test;
        }

        public Type RequiredInterface
        {
            get { return _type; }
            // Only interface types are taken here; any other value is ignored without error,
            // although the constructors store any type.
            set
            {
                if (value != _type && value.IsInterface)
                {
                    _type = value;
                    RaiseNotifyPersistablePropertyChanged("RequiredInterface");
                }
            }
        }

        /// <summary>
        /// A Type argument is tested as itself, and anything else by its runtime type. With
        /// IDisposable stored, both typeof(MemoryStream) and a MemoryStream instance pass, while a
        /// string does not.
        /// </summary>
        public virtual bool Pass(object target)
        {
            Type type = target as Type;
            if (null == type)
                type = target.GetType();
            return this._type.IsAssignableFrom(type);
        }

        public bool Fail(object target)
        {
            return !Pass(target);
        }

        /// <summary>
        /// The Pass setting returns Pass(target); any other setting returns Fail(target), the
        /// inverse.
        /// </summary>
        public virtual bool IsAcceptable(object target)
        {
            if (RestrictionTest.Pass == _test)
                return Pass(target);
            else
                return Fail(target);
        }

        /// <summary>
        /// Gets or sets whether to return the result of the type (available) restriction as-is, or to invert the pass/fail test.
        /// </summary>
        public RestrictionTest RestrictionTest
        {
            get { return _test; }
            set
            {
                if (_test != value)
                {
                    _test = value;
                    RaiseNotifyPersistablePropertyChanged("RestrictionTest");
                }
            }
        }

        /// <summary>
        /// These names must match the ones written by SerializeSimpleTypeMembers.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("requiredType", out _type);
            reader.ReadValue("testType", ref _test);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("requiredType", _type);
            writer.WriteValue("testType", _test);
        }
    }
}
