/*
 * Tests that a Document saved through each store type (PackageDB, DirectoryDB, XmlDatabase) can be
 * loaded back from its FileName with its entry point and contents. Each test makes its own folder
 * under the temp path, named by a new Guid, and points the static
 * DatabaseManager.DefaultDatabaseDirectory at it before building a Document. Other tests check
 * that a deletion made after a load survives a save, that a failed read adds nothing, and where a
 * relative path is saved.
 */
using System;
using System.IO;
using System.Linq;
using FenleLio.Framework.Data;
using Xunit;

namespace FenleLio.Framework.Business.Tests
{
	public class DocumentStoreTests
	{
		/// <summary>
		/// Runs once for each store type given below.
		/// </summary>
		[Theory]
		[InlineData(typeof(PackageDB))]
		[InlineData(typeof(DirectoryDB))]
		[InlineData(typeof(XmlDatabase))]
		public void ATaxonomySavedToAStoreLoadsBackWithWhatItHeld(Type store)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			DatabaseManager.DefaultDatabaseDirectory = folder;
			string path = Path.Combine(folder, "model");

			var root = new RootTaxon<CompositeTaxon, LeafTaxon>();
			var notes = root.AppendChildTaxonomy("Notes", new TypeRestriction(typeof(INote)), false);
			notes.AppendChildTaxon("Trim", new TextNote("Trim", "naval", "a note", "level at 2 m draft"));
			var doc = new Document(path, store);
			doc.AddInstance(root);
			doc.AddEntryPoint("ProductModel", root);
			doc.Save();
			doc.Dispose();

			// FileName is read after Dispose, so it must still give the saved path then.
			var loaded = (Document)Document.Load(doc.FileName);
			// A document that has just been loaded should report its single database as not dirty.
			Assert.False(loaded.DatabaseManager.Databases.Single().IsDirty);
			var back = (ITaxonomy)loaded.GetEntryPoint("ProductModel");
			var leaf = (ILeafTaxon)((ITaxonomy)back.Find("Notes")).Find("Trim");
			Assert.Equal(root.TaxonID, back.TaxonID);
			Assert.Equal("level at 2 m draft", ((TextNote)leaf.Data).Body);
			// Notes was built with an INote restriction; refusing a TypeRestriction with no type
			// shows the restriction came back from the load.
			Assert.False(((ITaxonomy)back.Find("Notes")).IsAcceptable(new TypeRestriction()));
			loaded.Dispose();
		}

		/// <summary>Saves a document holding only an empty taxonomy as its entry point, in a new folder.</summary>
		static string SaveAnEmptyModel(Type store)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			DatabaseManager.DefaultDatabaseDirectory = folder;
			var root = new RootTaxon<CompositeTaxon, LeafTaxon>();
			var doc = new Document(Path.Combine(folder, "model"), store);
			doc.AddInstance(root);
			doc.AddEntryPoint("ProductModel", root);
			doc.Save();
			doc.Dispose();
			return doc.FileName;
		}

		[Fact]
		public void AnInstanceDeletedByItsMonikerAfterALoadIsGoneOnceSaved()
		{
			// SaveAnEmptyModel also points DefaultDatabaseDirectory at its own new folder.
			string file = SaveAnEmptyModel(typeof(XmlDatabase));
			var loaded = (Document)Document.Load(file);
			IDatabase db = loaded.DatabaseManager.Databases.Single();
			IFenleLioMoniker moniker = db.GetEntryPointMoniker("ProductModel");
			db.DeleteInstanceData(moniker);
			loaded.Save();
			loaded.Dispose();

			var again = (Document)Document.Load(file);
			Assert.False(again.DatabaseManager.Databases.Single().Contains(moniker));
			again.Dispose();
		}

		[Fact]
		public void ReadingAnInstanceThePackageLacksFailsAndAddsNothingToIt()
		{
			string file = SaveAnEmptyModel(typeof(PackageDB));
			var loaded = (Document)Document.Load(file);
			IDatabase db = loaded.DatabaseManager.Databases.Single();
			// The new Guid, with this database's Guid and TextNote, names an instance that was
			// never saved.
			var missing = new FenleLioMoniker(Guid.NewGuid(), db.Guid, typeof(TextNote));
			var error = Assert.Throws<InvalidOperationException>(() => db.RetrieveInstanceData(missing));
			Assert.Equal("This database does not contain the data for the specified object", error.Message);
			loaded.Dispose();

			var again = (Document)Document.Load(file);
			// The failed read must not have written an entry for the missing moniker into the
			// package.
			Assert.False(again.DatabaseManager.Databases.Single().Contains(missing));
			again.Dispose();
		}

		[Fact]
		public void ADocumentNamedByARelativePathIsSavedInThatFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			DatabaseManager.DefaultDatabaseDirectory = folder;
			// Sets the process-wide current directory so the relative path resolves under the new
			// folder.
			Environment.CurrentDirectory = folder;
			var doc = new Document(Path.Combine("sub", "model"), typeof(XmlDatabase));
			doc.Save();
			doc.Dispose();
			Assert.True(File.Exists(Path.Combine(folder, "sub", "model")));
		}
	}
}
