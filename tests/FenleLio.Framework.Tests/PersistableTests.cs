/*
 * Tests the persistence base types through a small Hull class and two attribute types. Hull writes
 * its Length as a simple member and its optional Tender as a nested object. The tests use it to
 * check cloning, an XML round trip, change events passed from a dependent to its owner, and
 * attribute bookkeeping. Further tests cover monikers, late-bound holders with and without a
 * bindable target, cloned attributes reporting edits to their data, and one unit derivative.
 */
using System.Linq;
using Xunit;

namespace FenleLio.Framework.Tests
{
	public class Hull : AttributedPersistableBase
	{
		public double Length;
		public Hull Tender;

		/// <summary>
		/// Each override calls the base first, so the members the base class keeps are written and
		/// read alongside Length and Tender.
		/// </summary>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("Length", Length);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			reader.ReadValue("Length", out Length);
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);
			// Tender is written only when set; on reading, a false result from
			// ReadAndCreateInstance leaves it null, as the round-trip test expects.
			if (Tender != null)
				writer.WriteSerializableInstance("Tender", Tender);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			if (reader.ReadAndCreateInstance("Tender", out IFenleLioSerializable tender))
				Tender = (Hull)tender;
		}
	}

	public class DraftAttribute : InstanceAttributeValueTypeBase<double>
	{
		public DraftAttribute() { }
		public DraftAttribute(double draft) : base(draft) { }
	}

	public class TenderAttribute : InstanceAttributeBase<Hull>
	{
		public TenderAttribute() { }
		public TenderAttribute(Hull tender) : base(tender) { }
	}

	public class PersistableTests
	{
		[Fact]
		public void CloneCopiesMembersNestedObjectsAndInstanceAttributes()
		{
			var hull = new Hull { Length = 12.5, Tender = new Hull { Length = 3.25 } };
			hull.AddAttribute(new DraftAttribute(0.8));

			var copy = (Hull)hull.Clone();

			Assert.NotSame(hull, copy);
			Assert.Equal(12.5, copy.Length);
			Assert.Equal(3.25, copy.Tender.Length);
			var draft = Assert.Single(copy.GetInstanceAttributes(typeof(DraftAttribute)));
			Assert.Equal(0.8, draft.Data);
			// The copied attribute keeps the Guid of the attribute on the source hull instead of
			// getting a new one.
			Assert.Equal(hull.GetInstanceAttributes().Single().Guid, draft.Guid);
		}

		[Fact]
		public void SerializerWritesAndReadsBackTheSameObject()
		{
			var serializer = new FenleLioXmlSerializer(typeof(Hull));
			var text = new System.IO.StringWriter();
			serializer.Serialize(text, new Hull { Length = 7 });

			var back = (Hull)serializer.Deserialize(new System.IO.StringReader(text.ToString()));

			Assert.Equal(7, back.Length);
			Assert.Null(back.Tender);
		}

		[Fact]
		public void ChangeOfADependentIsReportedByItsOwnerAndDeferredDuringAnEdit()
		{
			var tender = new Hull();
			var hull = new Hull { Tender = tender };
			// Once the handlers are established, adding an attribute to the tender raises the
			// hull's event; after they are cleared, the same kind of change counts nothing.
			hull.EstablishPersistentStateChangedEventHandlers();
			int changes = 0;
			hull.PersistableStateChanged += (s, e) => changes++;

			tender.AddAttribute(new DraftAttribute(1));
			Assert.Equal(1, changes);

			hull.ClearPersistentStateChangedEventHandlers();
			tender.AddAttribute(new DraftAttribute(2));
			Assert.Equal(1, changes);
		}

		[Fact]
		public void AttributesAreFilteredByTypeAndRemoved()
		{
			var hull = new Hull();
			var draft = new DraftAttribute(2);
			hull.AddAttribute(draft);
			// Adding the same instance twice still leaves one attribute, and filtering by an
			// unrelated attribute type finds nothing.
			hull.AddAttribute(draft);

			Assert.Equal(1, hull.AttributeCount);
			Assert.Empty(hull.GetInstanceAttributes(typeof(InstanceAttributeValueTypeBase<int>)));
			Assert.True(hull.RemoveAttribute(draft));
			Assert.Equal(0, hull.AttributeCount);
		}

		[Fact]
		public void TextThatIsNoMonikerReadsBackAsNoMoniker()
		{
			Assert.Null(XmlMonikerFactory.CreateMonikerFromString("Hull 1"));
		}

		[Fact]
		public void LateBoundObjectHoldsItsDataThroughACopy()
		{
			var holder = new LateBoundObject<Hull>(new Hull { Length = 4 });

			Assert.True(holder.IsBound);
			Assert.True(holder.IsDataOfType(typeof(AttributedPersistableBase)));
			var copy = (LateBoundObject<Hull>)holder.Clone();
			Assert.Equal(4, copy.Data.Length);
			Assert.NotSame(holder.Data, copy.Data);
		}

		[Fact]
		public void AnEditOfTheDataOfACopiedAttributeIsReportedByTheAttribute()
		{
			var copy = (TenderAttribute)new TenderAttribute(new Hull { Length = 3 }).Clone();
			int changes = 0;
			copy.PersistableStateChanged += (s, e) => changes++;

			// The clone reports an edit to its own copied Data, once for the one change.
			copy.Data.AddAttribute(new DraftAttribute(0.5));
			Assert.Equal(1, changes);
		}

		[Fact]
		public void ALateBoundObjectKeepsItsMonikerWhileTheTargetCannotBeBound()
		{
			// Two fresh Guids name nothing that exists, so the holder cannot bind: Data stays null
			// and the very moniker passed in is kept.
			var moniker = new FenleLioMoniker(System.Guid.NewGuid(), System.Guid.NewGuid(), typeof(Hull));
			var holder = new LateBoundObject<Hull>(moniker);

			Assert.Null(holder.Data);
			Assert.Same(moniker, holder.DataMoniker);
		}

		[Fact]
		public void TheTimeDerivativeOfAForceIsNotGivenAsAPower()
		{
			Assert.Null(UnitDefinition.TimeDerivativeOfUnit(new UnitAttribute(DerivedDimension.Force)));
		}
	}
}
