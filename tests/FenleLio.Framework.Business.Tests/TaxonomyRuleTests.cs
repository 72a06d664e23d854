/*
 * Checks the taxonomy and restriction rules of the business layer by building small trees,
 * restrictions and qualifiers, then asserting on how they accept, move, refuse and keep items.
 * Taxa are built under a RootTaxon, with notes made through one helper. Restrictions and
 * qualifiers are also written and read back through FenleLioXmlSerializer to show that their state
 * survives saving. A DecomposedList is checked against the ObservableList it wraps after edits to
 * that list.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FenleLio.Framework.Business.Tests
{
	public class TaxonomyRuleTests
	{
		/// <summary>
		/// Builds a note whose only varying part is its body; the other three constructor arguments
		/// are fixed.
		/// </summary>
		private static TextNote Note(string body) => new TextNote("t", "a", "d", body);

		[Fact]
		public void ATaxonMovesBetweenGroupsAndAnImmutableOneStays()
		{
			var root = new RootTaxon<CompositeTaxon, LeafTaxon>();
			var from = root.AppendChildTaxonomy("From", null);
			var to = root.AppendChildTaxonomy("To", null);
			var leaf = from.AppendChildTaxon("Keel", Note("k"));
			var fixedLeaf = from.AppendChildTaxon("Deck", Note("d"), true);

			// RemoveChildTaxon hands back the removed taxon, so its result can be appended
			// straight to the other group; for the taxon added with true as its third argument it
			// returns null and the taxon stays where it was.
			to.AppendChildTaxon(from.RemoveChildTaxon(leaf));

			Assert.Same(to, leaf.Parent);
			Assert.Null(from.Find("Keel"));
			Assert.Null(from.RemoveChildTaxon(fixedLeaf));
			Assert.Same(fixedLeaf, from.Find("Deck"));
			// The leaf is a grandchild of the root here, so the check has to look below the root's
			// own children.
			Assert.True(root.HasDescendent(leaf, false));
		}

		[Fact]
		public void ALeafIsMadeAlongItsPathAndRefusedWhereARestrictionSaysNo()
		{
			var root = new RootTaxon<CompositeTaxon, LeafTaxon>();
			root.AppendChildTaxonomy("Notes", new TypeRestriction(typeof(INote)));

			// The dotted path makes the groups Hull and Lines on the way and puts the leaf Sheer
			// last, under Lines.
			var leaf = root.CreateLeafFromPath("Hull.Lines.Sheer", Note("s"));

			Assert.Equal("Sheer", leaf.Name);
			Assert.Equal("Lines", leaf.Parent.Name);
			Assert.False(((ITaxonomy)root.Find("Notes")).IsAcceptable(new TypeRestriction()));
			Assert.True(((ITaxonomy)root.Find("Notes")).IsAcceptable(Note("n")));
		}

		[Fact]
		public void CompositeRestrictionsFoldLeftToRightAndSurviveSaving()
		{
			var isNote = new TypeRestriction(typeof(INote));
			var isText = new TypeRestriction(typeof(TextNote));
			var isRestriction = new TypeRestriction(typeof(IRestriction));
			var either = new CompositeRestriction();
			either.Concatenate(isNote, LogicalOperator.OR);
			either.Concatenate(isRestriction, LogicalOperator.OR);
			var exclusive = new CompositeRestriction();
			exclusive.Concatenate(isNote, LogicalOperator.OR);
			// For a text note both parts hold, and true XOR true gives false, while either, an OR
			// of two tests, accepts it.
			exclusive.Concatenate(isText, LogicalOperator.XOR);

			Assert.True(either.IsAcceptable(Note("n")));
			Assert.True(either.IsAcceptable(isNote));
			Assert.False(either.IsAcceptable("text"));
			Assert.False(exclusive.IsAcceptable(Note("n")));
			// Fail turns the outcome round: the string now passes and the note, accepted before,
			// is refused, as the read-back copy confirms.
			either.RestrictionTest = RestrictionTest.Fail;
			Assert.True(either.IsAcceptable("text"));

			var serializer = new FenleLioXmlSerializer(typeof(CompositeRestriction));
			var xml = new StringWriter();
			serializer.Serialize(xml, either);
			var back = (CompositeRestriction)serializer.Deserialize(new StringReader(xml.ToString()));
			Assert.True(back.IsAcceptable("text"));
			Assert.False(back.IsAcceptable(Note("n")));
		}

		[Fact]
		public void ADecomposedListShowsItsItemsInTheOrderOfTheListAfterItChanges()
		{
			var items = new ObservableList<string> { "Bow", "Mid", "Stern" };
			var parts = new DecomposedList(null, items, "Parts");
			Assert.Equal(new[] { "Bow", "Mid", "Stern" }, parts.Select(p => p.DisplayName));

			items.Remove("Bow");
			items.Add("Transom");
			// Bow, Mid, Stern becomes Mid, Stern, then Mid, Stern, Transom, and Keel then goes in
			// at index 1.
			items.Insert(1, "Keel");
			Assert.Equal(new[] { "Mid", "Keel", "Stern", "Transom" }, parts.Select(p => p.DisplayName));
		}

		[Fact]
		public void AQualifierTakesOnlyPropertiesOfItsTypeWithValuesOfTheirType()
		{
			var qualifier = new ObjectQualifier(typeof(TextNote));

			Assert.True(qualifier.AddQualifier("Body", "hull"));
			Assert.False(qualifier.AddQualifier("Body", 3));
			Assert.False(qualifier.AddQualifier("Draft", "x"));
			Assert.True(qualifier.IsTypeOf(typeof(TextNote)));
			Assert.Equal("hull", qualifier.GetQualifierValue("Body"));

			var serializer = new FenleLioXmlSerializer(typeof(ObjectQualifier));
			var xml = new StringWriter();
			serializer.Serialize(xml, qualifier);
			var back = (ObjectQualifier)serializer.Deserialize(new StringReader(xml.ToString()));
			// Only Body comes back, so the two refused calls stored nothing.
			Assert.Equal(new[] { "Body" }, back.GetQualiferKeys());
			Assert.Equal("hull", back.GetQualifierValue("Body"));
		}
	}
}
