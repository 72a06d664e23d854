using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Searches and tests on taxonomy trees.
	/// </summary>
	public static class TaxonomyHelper
	{
		/// <summary>
		/// True when the taxon is a taxonomy with at least one child.
		/// </summary>
		public static bool HasChild( ITaxon taxon )
		{
			ITaxonomy taxonomy = taxon as ITaxonomy;
			return taxonomy != null && taxonomy.Count > 0;
		}

		/// <summary>
		/// Finds the taxon of the given name below start, nearest level first (direct children
		/// before deeper ones). A non-empty dataTypeName also requires a leaf whose data type has
		/// that name or full name. Returns null when nothing matches.
		/// </summary>
		public static ITaxon FindInTree( ITaxon start, string name, string dataTypeName )
		{
			ITaxonomy taxonomy = start as ITaxonomy;
			if ( taxonomy == null )
				return null;

			Queue<ITaxonomy> level = new Queue<ITaxonomy>();
			level.Enqueue( taxonomy );
			while ( level.Count > 0 )
			{
				foreach ( ITaxon child in level.Dequeue() )
				{
					if ( child.Name == name && IsDataOfTypeName( child, dataTypeName ) )
						return child;

					ITaxonomy childTaxonomy = child as ITaxonomy;
					if ( childTaxonomy != null )
						level.Enqueue( childTaxonomy );
				}
			}
			return null;
		}

		/// <summary>
		/// The data of the leaf of the given name below start, found as FindInTree finds it; null
		/// when there is no such leaf or it holds no data.
		/// </summary>
		public static IPersistable FindDataInTree( ITaxon start, string name )
		{
			ILeafTaxon leaf = FindInTree( start, name, null ) as ILeafTaxon;
			return ( leaf != null && leaf.HasDataObject ) ? leaf.Data : null;
		}

		/// <summary>
		/// Every leaf below the taxonomy (depth first) whose data is of the given type: exactly that
		/// type when exactType is true, else that type or one derived from or implementing it.
		/// </summary>
		public static ILeafTaxon[] FindAllLeafTaxonsOfType( ITaxonomy taxonomy, Type dataType, bool exactType )
		{
			List<ILeafTaxon> result = new List<ILeafTaxon>();
			if ( taxonomy != null )
			{
				foreach ( ILeafTaxon leaf in taxonomy.GetLeafDescendents() )
				{
					object data = leaf.HasDataObject ? leaf.Data : null;
					if ( data == null )
						continue;
					if ( exactType ? data.GetType() == dataType : dataType.IsInstanceOfType( data ) )
						result.Add( leaf );
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// The taxons below the taxonomy, depth first, each parent before its children: direct
		/// children only unless recursive; sub-taxonomies left out unless includeTaxonomies.
		/// </summary>
		public static IEnumerable<ITaxon> WalkTaxonomy( ITaxonomy taxonomy, bool recursive = true, bool includeTaxonomies = true )
		{
			if ( taxonomy == null )
				yield break;

			foreach ( ITaxon child in taxonomy )
			{
				ITaxonomy childTaxonomy = child as ITaxonomy;
				if ( childTaxonomy == null || includeTaxonomies )
					yield return child;

				if ( childTaxonomy != null && recursive )
				{
					foreach ( ITaxon descendent in WalkTaxonomy( childTaxonomy, true, includeTaxonomies ) )
						yield return descendent;
				}
			}
		}

		/// <summary>
		/// Appends to parent a copy of the source taxonomy of the same name and restriction, with
		/// copies of its sub-taxonomies and leaves, each leaf holding a clone of the source data.
		/// With keepImmutability the copies are immutable where the originals are; each leaf is
		/// cloned as AppendClonedLeaf clones it. Returns the copy.
		/// </summary>
		public static ITaxonomy AppendClonedTaxonomy( ITaxonomy parent, ITaxonomy source, bool keepImmutability, IDocument document )
		{
			ITaxonomy copy = parent.AppendChildTaxonomy( source.Name, source.Restriction, keepImmutability && source.IsImmutable() );

			foreach ( ITaxon child in source )
			{
				ITaxonomy childTaxonomy = child as ITaxonomy;
				if ( childTaxonomy != null )
				{
					AppendClonedTaxonomy( copy, childTaxonomy, keepImmutability, document );
					continue;
				}

				ILeafTaxon leaf = child as ILeafTaxon;
				if ( leaf == null )
					continue;

				AppendClonedLeaf( copy, leaf, keepImmutability, document );
			}
			return copy;
		}

		/// <summary>
		/// Appends to parent a leaf of the source leaf's name holding a clone of its data, which is
		/// added to the document first when referenceable, so it has a moniker there as the source
		/// data has. With keepImmutability the leaf is immutable where the source is.
		/// </summary>
		public static void AppendClonedLeaf( ITaxonomy parent, ILeafTaxon leaf, bool keepImmutability, IDocument document )
		{
			IPersistable data = ( leaf.HasDataObject && leaf.Data != null ) ? leaf.Data.Clone() as IPersistable : null;
			if ( data is IReferenceable )
				document.AddInstance( ( IReferenceable )data );
			parent.AppendChildTaxon( leaf.Name, data, keepImmutability && leaf.IsImmutable() );
		}

		/// <summary>
		/// The taxon reached from start by the qualified name, child names joined with the root's
		/// full name separator (e.g. "Simulations" or "Simulations.Run 1"); null when a name on
		/// the path is missing.
		/// </summary>
		public static ITaxon FindQualifiedLeafTaxon( ITaxonomy start, string qualifiedName )
		{
			if ( start == null || string.IsNullOrEmpty( qualifiedName ) )
				return null;

			IRootTaxon root = ( start as IRootTaxon ) ?? start.Root;
			char separator = root != null ? root.FullnameSeparator : '.';

			ITaxon current = start;
			foreach ( string name in qualifiedName.Split( separator ) )
			{
				ITaxonomy taxonomy = current as ITaxonomy;
				if ( taxonomy == null )
					return null;

				current = null;
				foreach ( ITaxon child in taxonomy )
				{
					if ( child.Name == name )
					{
						current = child;
						break;
					}
				}
				if ( current == null )
					return null;
			}
			return current;
		}

		private static bool IsDataOfTypeName( ITaxon taxon, string dataTypeName )
		{
			if ( string.IsNullOrEmpty( dataTypeName ) )
				return true;

			ILeafTaxon leaf = taxon as ILeafTaxon;
			if ( leaf == null || leaf.Data == null )
				return false;

			Type dataType = leaf.Data.GetType();
			return dataType.Name == dataTypeName || dataType.FullName == dataTypeName;
		}
	}
}
