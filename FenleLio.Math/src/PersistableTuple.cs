using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// The two member generic tuple
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
	public class PersistableTuple<T1, T2> : PersistableBase
    {
        #region Protected fields
        protected T1 _item1 = default;
        protected T2 _item2 = default;
        #endregion

        #region ctors
        /// <summary>
        /// Goes through the property setters, so even default members take part in event
        /// subscription and change notification.
        /// </summary>
        public PersistableTuple() : this(default, default) { }
        public PersistableTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
        public PersistableTuple(PersistableTuple<T1, T2> other) : this(other.Item1, other.Item2)
        {
            Item1 = other.Item1;
            Item2 = other.Item2;
        }
        #endregion

        #region Public properties
        public T1 Item1
        {
            get => _item1;
            set
            {
                // The old member is unsubscribed before being replaced, so a discarded
                // IPersistable no longer raises changes on this tuple.
                UnsubscribeEvents(_item1);
                _item1 = value;
                // Subscribing the new member forwards its state changes to this tuple's own
                // PersistableStateChanged.
                SubscribeEvents(_item1);
                RaiseNotifyPersistablePropertyChanged("Item1");
            }
        }

        #region Helper methods
        /// <summary>
        /// This helps manage the interior IPersistable items
        /// </summary>
        /// <param name="item"></param>
        protected void UnsubscribeEvents(object item)
        {
            if (item is IPersistable persItem)
            {
                // Removing a freshly created delegate still detaches the handler because delegates
                // to the same method on the same target compare equal.
                persItem.PersistableStateChanged -= new EventHandler(persItem_PersistableStateChanged);
            }
        }

        /// <summary>
        /// This helps manage the interior IPersistable items
        /// </summary>
        /// <param name="item"></param>
        protected void SubscribeEvents(object item)
        {
            if (item is IPersistable persItem)
            {
                persItem.PersistableStateChanged += new EventHandler(persItem_PersistableStateChanged);
            }
        }

        /// <summary>
        /// Any change inside a persistable member is reported as a change of the whole tuple.
        /// </summary>
        private void persItem_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        public T2 Item2
        {
            get => _item2;
            set
            {
                UnsubscribeEvents(_item2);
                _item2 = value;
                SubscribeEvents(_item2);
                RaiseNotifyPersistablePropertyChanged("Item2");
            }
        }
        #endregion

        #region Helper methods.
        protected void CheckItemForPersistence(object obj, string name)
        {
            // A null member always passes, and nothing is written for it by the serialize helpers.
            if (obj != null)
            {
                // Test if it is persistable
                if (!RoundTrip.CanRoundTrip(obj.GetType()) && !(obj is IFenleLioSerializable))
                {
                    // Could be a collection, test for that
                    Type t = obj.GetType();
                    // A collection passes if its element type round-trips, if the collection type
                    // is itself serializable, or if every element is serializable.
                    if (ReflectionHelper.DoesObjectImplementsGenericInterface(t, typeof(ICollection<>)))
                    {
                        if (RoundTrip.CanRoundTrip(SerializationHelper.GetListType(t))
                           || typeof(IFenleLioSerializable).IsAssignableFrom(t)) // Method can serialize this
                            return;

                        // Test each item for serialization -- homogeneous assumed
                        bool bCanSerialize = true;
                        // An empty collection leaves bCanSerialize true, so it passes the check.
                        foreach (object o in (IEnumerable)obj)
                        {
                            if (!(o is IFenleLioSerializable))
                            {
                                bCanSerialize = false;
                                break;
                            }
                        }
                        if (bCanSerialize) return;
                    }
                    // Serializing stops here before any output is written for this level, since
                    // the checks run ahead of the base call.
                    throw new InvalidOperationException(name + " is not persistable");
                }
            }
        }

        protected void SerializeSimpleTypeMemberHelper<T>(IFenleLioSimpleTypeWriter writer, string name, T obj)
        {
            // Serializable members are skipped in the simple pass because the compound pass writes
            // them; writing them here as well would store them twice.
            if (obj != null && !(obj is IFenleLioSerializable))  // Don't double write
            {
                // If the type isn't the same as what we believe the type is, then we're writing a type and then the value
                Type type = obj.GetType();
                if (RoundTrip.CanRoundTrip(type))
                {
                    // The concrete type is written only when it differs from the declared type, so
                    // the reader can build the derived type.
                    if (typeof(T) != type)
                        writer.WriteValue(name + "Type", type);
                    writer.WriteValue(name, obj);
                }
                else if (ReflectionHelper.DoesObjectImplementsGenericInterface(type, typeof(ICollection<>)))
                {
                    // For a collection only the type is written; its items go out in the compound
                    // pass.
                    writer.WriteValue(name + "Type", type);
                }
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // All members are checked first, so an unsupported member throws before the base
            // members are written.
            CheckItemForPersistence(_item1, "_item1");
            CheckItemForPersistence(_item2, "_item2");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class

            // If it is a struct and roundtrippable, then write out the value with its name, for instance:
            // writer.WriteValue<double>("MyConstant", 1.2);
            // If it is a reference type and it is roundtrippable, then also simple type write the value
            // If it is a reference type and it is a collection, then write the type which can be used
            // to create an instance if needed, for instance:
            // type = typeof(List<double>)
            SerializeSimpleTypeMemberHelper<T1>(writer, "item1", _item1);
            SerializeSimpleTypeMemberHelper<T2>(writer, "item2", _item2);
        }

        protected void SerializeCompoundTypeMemberHelper<T>(IFenleLioCompoundTypeWriter writer, string name, T obj)
        {
            // If it is serializable then use the serialize method
            // If it is a reference type and it is roundtrippable, then create a derived instance and write it
            // If it is a reference type and it is a collection, then get its enumerator
            // and enumerate all the instances -- they must be serializable, or
            // they must be all derived from the same base type which is serializable.
            if (obj is IFenleLioSerializable serializableObject)
            {
                // Serializable members are written whole and take precedence over the collection
                // branches below.
                writer.WriteSerializableInstance(name, serializableObject);
            }
            else if (SerializationHelper.GetListType(obj) is Type listType)
            {
                // A collection of serializable items is copied into a list so the generic
                // collection writer can take it.
                if (typeof(IFenleLioSerializable).IsAssignableFrom(listType))
                {
                    List<IFenleLioSerializable> hundredsAndHundredsOfItems = new List<IFenleLioSerializable>();
                    foreach (IFenleLioSerializable item in (obj as IEnumerable))
                        hundredsAndHundredsOfItems.Add(item);
                    SerializationHelper.WriteGenericCollection(writer, name + "Values", hundredsAndHundredsOfItems);
                }
                else if (RoundTrip.CanRoundTrip(listType))
                {
                    List<object> objlist = new List<object>();
                    foreach (object item in (obj as IEnumerable))
                        objlist.Add(item);
                    // Round-trippable items are written as a list of values under name + "Values",
                    // each tagged "Val".
                    writer.WriteGenericRoundTrippableTypeCollection(name + "Values", "Val", objlist);
                }
                // Else not possible to write -- don't blow up
            }
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item1, "_item1");
            CheckItemForPersistence(_item2, "_item2");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class

            SerializeCompoundTypeMemberHelper<T1>(writer, "Item1", _item1);
            SerializeCompoundTypeMemberHelper<T2>(writer, "Item2", _item2);
        }

        protected bool DeserializeSimpleTypeMemberHelper<T>(IFenleLioSimpleTypeReader reader, string name, ref T obj)
        {
            // A stored type name means the concrete type was written; the value is then read as
            // that type or, failing that, created with its default.
            if (reader.ReadValue(name + "Type", out Type type) && type != null)
            {
                if (!reader.ReadValue(name, type, out object newInstance))
                {
                    SerializationHelper.CreateDefaultInstance(ref newInstance, type);
                }
                // A value whose type does not fit T is dropped and the member is left untouched.
                if (newInstance != null && typeof(T).IsAssignableFrom(newInstance.GetType()))
                {
                    obj = (T)newInstance;
                    return true;
                }
                return false;
            }
            else if (reader.ReadValue(name, out T value)) // typeof(T).IsValueType -- read the simple type's value and deserialize it
            {
                obj = value;
                return true;
            }
            return false;
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item1
            T1 instance1 = default;
            // The member is set only when a value was read, so missing keys keep the current
            // value.
            if (DeserializeSimpleTypeMemberHelper(reader, "item1", ref instance1))
                Item1 = instance1;

            // Now Item2
            T2 instance2 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item2", ref instance2))
                Item2 = instance2;
        }

        protected bool DeserializeCompoundTypeMemberHelper<T>(IFenleLioCompoundTypeReader reader, string name, ref T obj)
        {
            IFenleLioSerializable ser = null;
            // A member written as a serializable instance is recreated here and returned as the
            // new value.
            if (reader.ReadAndCreateInstance(name, out ser))
            {
                obj = (T)ser;
                return true;
            }
            else if (SerializationHelper.GetListType(obj) is Type listType)
            {
                if (typeof(IFenleLioSerializable).IsAssignableFrom(listType))
                {
                    List<IFenleLioSerializable> listOItems = new List<IFenleLioSerializable>();
                    SerializationHelper.ReadGenericCollection(reader, name + "Values", listOItems);
                    foreach (IFenleLioSerializable item in listOItems)
                        obj.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, obj, new object[] { item });
                }
                else if (RoundTrip.CanRoundTrip(listType))
                {
                    // The generic reader method is resolved by name at run time because the item
                    // type is only known from the collection.
                    reader.GetType().GetMethod(
                       "ReadGenericRoundTrippableTypeCollection").MakeGenericMethod(
                         new Type[] { listType })
                         .Invoke(reader, new object[] { name + "Values", "Val", obj });
                }
            }
            // After an in-place fill the method returns false, so the setter is not called and no
            // change notification is raised for the collection.
            return false;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item1
            T1 instance1 = _item1;
            if (DeserializeCompoundTypeMemberHelper<T1>(reader, "Item1", ref instance1))
                Item1 = instance1;

            // Now Item2
            T2 instance2 = _item2;
            if (DeserializeCompoundTypeMemberHelper<T2>(reader, "Item2", ref instance2))
                Item2 = instance2;
        }
        #endregion
    }

    /// <summary>
    /// A three item generic tuple -- used for BoxCox collections, but could
    /// also be used for triangles in geometry (3 points), a set of euler angles, etc.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    public class PersistableTuple<T1, T2, T3> : PersistableTuple<T1, T2>
    {
        #region Protected fields
        protected T3 _item3;
        #endregion

        #region ctors
        /// <summary>
        /// Runs after the base constructor, so Item1 and Item2 are set before Item3.
        /// </summary>
        public PersistableTuple() { Item3 = default; }

        public PersistableTuple(T1 item1, T2 item2, T3 item3) : base(item1, item2) { Item3 = item3; }

        public PersistableTuple(PersistableTuple<T1, T2, T3> other) : base(other.Item1, other.Item2) { Item3 = other.Item3; }
        #endregion

        #region Public properties
        public T3 Item3
        {
            get => _item3;
            set
            {
                UnsubscribeEvents(_item3);
                _item3 = value;
                SubscribeEvents(_item3);
                RaiseNotifyPersistablePropertyChanged("Item3");
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // The derived check runs before the base call, so the highest member is validated
            // first and a failure stops the whole write.
            CheckItemForPersistence(_item3, "_item3");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class
            SerializeSimpleTypeMemberHelper<T3>(writer, "item3", _item3);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item3, "_item3");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class
            SerializeCompoundTypeMemberHelper<T3>(writer, "Item3", _item3);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item3
            T3 instance3 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item3", ref instance3))
                Item3 = instance3;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item3
            T3 instance3 = Item3;
            if (DeserializeCompoundTypeMemberHelper<T3>(reader, "Item3", ref instance3))
                Item3 = instance3;
        }
        #endregion
    }


    /// <summary>
    /// A four item generic tuple -- used for BoxCox collections, but could
    /// also be used for triangles in geometry (3 points), a set of euler angles, etc.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    public class PersistableTuple<T1, T2, T3, T4> : PersistableTuple<T1, T2, T3>
    {
        #region Protected fields
        protected T4 _item4;
        #endregion

        #region ctors
        public PersistableTuple() { Item4 = default; }

        public PersistableTuple(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3)
        {
            Item4 = item4;
        }

        /// <summary>
        /// Goes through the three-member copy constructor, which copies Item1 to Item3.
        /// </summary>
        public PersistableTuple(PersistableTuple<T1, T2, T3, T4> other) : base(other)
        {
            Item4 = other.Item4;
        }
        #endregion

        #region Public properties
        public T4 Item4
        {
            get => _item4;
            set
            {
                UnsubscribeEvents(_item4);
                _item4 = value;
                SubscribeEvents(_item4);
                RaiseNotifyPersistablePropertyChanged("Item4");
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            CheckItemForPersistence(_item4, "_item4");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class
            SerializeSimpleTypeMemberHelper<T4>(writer, "item4", _item4);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item4, "_item4");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class
            SerializeCompoundTypeMemberHelper<T4>(writer, "Item4", _item4);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item4
            T4 instance4 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item4", ref instance4))
                Item4 = instance4;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item4
            T4 instance4 = Item4;
            if (DeserializeCompoundTypeMemberHelper<T4>(reader, "Item4", ref instance4))
                Item4 = instance4;
        }
        #endregion
    }

    /// <summary>
    /// A five item generic tuple -- used for BoxCox collections, but could
    /// also be used for triangles in geometry (3 points), a set of euler angles, etc.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <typeparam name="T5"></typeparam>
    public class PersistableTuple<T1, T2, T3, T4, T5> : PersistableTuple<T1, T2, T3, T4>
    {
        #region Protected fields
        protected T5 _item5;
        #endregion

        #region ctors
        public PersistableTuple() { Item5 = default; }

        public PersistableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) :
           base(item1, item2, item3, item4) { Item5 = item5; }

        public PersistableTuple(PersistableTuple<T1, T2, T3, T4, T5> other) : base(other)
        {
            Item5 = other.Item5;
        }
        #endregion

        #region Public properties
        public T5 Item5
        {
            get => _item5;
            set
            {
                UnsubscribeEvents(_item5);
                _item5 = value;
                SubscribeEvents(_item5);
                RaiseNotifyPersistablePropertyChanged("Item5");
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            CheckItemForPersistence(_item5, "_item5");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class
            SerializeSimpleTypeMemberHelper<T5>(writer, "item5", _item5);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item5, "_item5");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class
            SerializeCompoundTypeMemberHelper<T5>(writer, "Item5", _item5);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item5
            T5 instance5 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item5", ref instance5))
                Item5 = instance5;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item5
            T5 instance5 = Item5;
            if (DeserializeCompoundTypeMemberHelper<T5>(reader, "Item5", ref instance5))
                Item5 = instance5;
        }
        #endregion
    }

    /// <summary>
    /// A six item generic tuple -- used for BoxCox collections, but could
    /// also be used for triangles in geometry (3 points), a set of euler angles, etc.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <typeparam name="T5"></typeparam>
    /// <typeparam name="T6"></typeparam>
    public class PersistableTuple<T1, T2, T3, T4, T5, T6> : PersistableTuple<T1, T2, T3, T4, T5>
    {
        #region Protected fields
        protected T6 _item6;
        #endregion

        #region ctors
        public PersistableTuple() { Item6 = default; }

        public PersistableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6) :
           base(item1, item2, item3, item4, item5) { Item6 = item6; }

        public PersistableTuple(PersistableTuple<T1, T2, T3, T4, T5, T6> other) : base(other)
        {
            Item6 = other.Item6;
        }
        #endregion

        #region Public properties
        public T6 Item6
        {
            get => _item6;
            set
            {
                UnsubscribeEvents(_item6);
                _item6 = value;
                SubscribeEvents(_item6);
                RaiseNotifyPersistablePropertyChanged("Item6");
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            CheckItemForPersistence(_item6, "_item6");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class
            SerializeSimpleTypeMemberHelper<T6>(writer, "item6", _item6);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item6, "_item6");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class
            SerializeCompoundTypeMemberHelper<T6>(writer, "Item6", _item6);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item6
            T6 instance6 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item6", ref instance6))
                Item6 = instance6;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item6
            T6 instance6 = Item6;
            if (DeserializeCompoundTypeMemberHelper<T6>(reader, "Item6", ref instance6))
                Item6 = instance6;
        }
        #endregion
    }

    /// <summary>
    /// A seven item generic tuple -- used for BoxCox collections, but could
    /// also be used for triangles in geometry (3 points), a set of euler angles, etc.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <typeparam name="T5"></typeparam>
    /// <typeparam name="T6"></typeparam>
    /// <typeparam name="T7"></typeparam>
    public class PersistableTuple<T1, T2, T3, T4, T5, T6, T7> : PersistableTuple<T1, T2, T3, T4, T5, T6>
    {
        #region Protected fields
        protected T7 _item7;
        #endregion

        #region ctors
        public PersistableTuple() { Item7 = default; }

        public PersistableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7) :
           base(item1, item2, item3, item4, item5, item6) { Item7 = item7; }

        public PersistableTuple(PersistableTuple<T1, T2, T3, T4, T5, T6, T7> other) : base(other)
        {
            Item7 = other.Item7;
        }
        #endregion

        #region Public properties
        public T7 Item7
        {
            get => _item7;
            set
            {
                UnsubscribeEvents(_item7);
                _item7 = value;
                SubscribeEvents(_item7);
                RaiseNotifyPersistablePropertyChanged("Item7");
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            CheckItemForPersistence(_item7, "_item7");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class
            SerializeSimpleTypeMemberHelper<T7>(writer, "item7", _item7);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item7, "_item7");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class
            SerializeCompoundTypeMemberHelper<T7>(writer, "Item7", _item7);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item7
            T7 instance7 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item7", ref instance7))
                Item7 = instance7;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item7
            T7 instance7 = Item7;
            if (DeserializeCompoundTypeMemberHelper<T7>(reader, "Item7", ref instance7))
                Item7 = instance7;
        }
        #endregion
    }

    /// <summary>
    /// An eight item generic tuple -- used for BoxCox collections, but could
    /// also be used for triangles in geometry (3 points), a set of euler angles, etc.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <typeparam name="T5"></typeparam>
    /// <typeparam name="T6"></typeparam>
    /// <typeparam name="T7"></typeparam>
    /// <typeparam name="T8"></typeparam>
    public class PersistableTuple<T1, T2, T3, T4, T5, T6, T7, T8> : PersistableTuple<T1, T2, T3, T4, T5, T6, T7>
    {
        #region Protected fields
        protected T8 _item8;
        #endregion

        #region ctors
        public PersistableTuple()
        {
            _item8 = default;
        }
        public PersistableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7, T8 item8) :
           base(item1, item2, item3, item4, item5, item6, item7) { Item8 = item8; }

        public PersistableTuple(PersistableTuple<T1, T2, T3, T4, T5, T6, T7, T8> other) : base(other)
        {
            // Copies through the property, so events of a persistable Item8 are forwarded by the copy.
            Item8 = other.Item8;
        }
        #endregion

        #region Public properties
        public T8 Item8
        {
            get => _item8;
            set
            {
                UnsubscribeEvents(_item8);
                _item8 = value;
                SubscribeEvents(_item8);
                RaiseNotifyPersistablePropertyChanged("Item8");
            }
        }
        #endregion

        #region Serialization support
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            CheckItemForPersistence(_item8, "_item8");

            base.SerializeSimpleTypeMembers(writer);

            // Now serialized the members of this class
            SerializeSimpleTypeMemberHelper<T8>(writer, "item8", _item8);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            CheckItemForPersistence(_item8, "_item8");

            base.SerializeCompoundTypeMembers(writer);

            // Now serialized the members of this class
            SerializeCompoundTypeMemberHelper<T8>(writer, "Item8", _item8);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // First Item8
            T8 instance8 = default;
            if (DeserializeSimpleTypeMemberHelper(reader, "item8", ref instance8))
                Item8 = instance8;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // First Item8
            T8 instance8 = Item8;
            if (DeserializeCompoundTypeMemberHelper<T8>(reader, "Item8", ref instance8))
                Item8 = instance8;
        }
        #endregion
    }
}
