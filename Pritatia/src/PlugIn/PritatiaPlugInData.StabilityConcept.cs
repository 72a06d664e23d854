/*
 * Collects the studies stored under the product model's "Studies" node, picks out the stability
 * study, and refreshes its design or non-design concepts from the plug-in's current data. Each
 * refresh sets the offset section data and the mirror flag, and rebuilds the body planes from the
 * points of interest. When Rhino objects are given, it also syncs the concept's displacer
 * components with that selection. Any exception during the update makes it return null.
 */
using System;
using System.Collections.Generic;

using RMA.Rhino;
using RMA.OpenNURBS;
using FenleLio.ProductModel;
using FenleLio.Framework;
using Pritatia.Geometry;
using Pritatia.Stability;
using Norsavan.ProductModel;
using Pritatia.Utilities;


namespace Pritatia.PlugIn
{
	partial class PritatiaPlugInData
	{
		/// <summary>
		/// Builds a new list on each read by walking all leaf taxa under the "Studies" node; a
		/// missing node yields an empty list.
		/// </summary>
		public IList<IStudy> Studies
		{
			get
			{
				IList<IStudy> result = new List<IStudy>();
				IRootTaxon root = OrcaManager.Instance.GetEntryPoint("ProductModel") as IRootTaxon;

				//	The root was established by InitializeCommand.
				ITaxonomy t0 = root.Find("Studies") as ITaxonomy;
				if (t0 != null)
					foreach (ILeafTaxon t1 in t0.GetLeafDescendents())
						if (t1.Data is IStudy)
						{
							IStudy s = t1.GetBoundData() as IStudy;
							result.Add(s);
						}
				return result;
			}
		}

		public IStabilityStudy StabilityStudy
		{
			get {
				// Returns the first stability study in taxonomy order, or null when there is none.
				foreach (IStudy study in Studies)
					if (study is IStabilityStudy)
						return study as IStabilityStudy;
				return null;
			}
		}

		public IStabilityConcept UpdateStabilityConcept(bool isDesign)
		{
			// Passes mirror 0 and no selection, so the mirror setting and the displacers stay as
			// they are; only section data and body planes are refreshed.
			return this.UpdateStabilityConcept(isDesign, null, 0);
		}

		public IStabilityConcept UpdateStabilityConcept(bool isDesign,
			IList<IRhinoObject> selectedObjs, bool mirror)
		{
			// true maps to 1 and false maps to -1, so this overload always sets the mirror flag.
			return this.UpdateStabilityConcept(isDesign, selectedObjs, mirror ? 1 : -1);
		}

		//	mirror: 0 leaves the mirror setting unchanged, a positive value mirrors,
		//	a negative value does not.
		IStabilityConcept UpdateStabilityConcept(bool isDesign,
			IList<IRhinoObject> selectedObjs, int mirror)
		{
			try
			{
				//	Find the appropriate concept.
				IStabilityConcept concept = null;
				// If there is no stability study, this line throws, and the catch below turns that
				// into a null result.
				ITaxonomy conceptTaxonomy = this.StabilityStudy.ConceptTaxonomy;
				if (conceptTaxonomy == null)
					return null;

				// Every leaf whose concept matches isDesign is updated; if several match, the last
				// one is returned.
				foreach (ILeafTaxon leafTaxon in conceptTaxonomy.GetLeafDescendents())
				{
					if (!(leafTaxon.Data is IStabilityConcept))
						continue;
					IStabilityConcept stabilityConcept = leafTaxon.GetBoundData() as IStabilityConcept;
					if (stabilityConcept.IsDesign != isDesign)
						continue;

					concept = stabilityConcept;
					concept.GMData = this.SectionList.Transform(SectionType.OffsetSection);
					if (mirror != 0)
						concept.Mirror = mirror > 0;

					// Body planes are rebuilt from scratch each time, so planes for removed points
					// of interest do not remain.
					concept.BodyPlanes.Clear();
					foreach (IPointOfInterest bodyPlaneData in this.PointsOfInterest)
					{
						BodyPlane newBodyPlane = new BodyPlane(bodyPlaneData.Name,
							OrcaManager.Instance.GetPoint(bodyPlaneData.BodyLocation),
							bodyPlaneData.Calculate, bodyPlaneData.IsDownflood);
						concept.BodyPlanes.Add(newBodyPlane);
					}

					// Without a selection, the displacer components are left unchanged.
					if (selectedObjs == null)
						continue;

					//	Remove any duplicate displacers.
					IComponentTaxonomy componentTaxonomy = concept.ComponentTaxonomy as IComponentTaxonomy;
					// Maps each displacer's object id to its taxon; after the selection loop it
					// holds only the displacers that were not selected.
					IDictionary<Guid, ILeafTaxon> displacerTaxonMap = new Dictionary<Guid, ILeafTaxon>();
					foreach (IComponentTaxon componentTaxon in concept.Components)
					{
						if (!(componentTaxon is ILeafTaxon &&
							(componentTaxon as ILeafTaxon).Data is IDisplacer))
							continue;
						IOrcaComponent orca = (componentTaxon as ILeafTaxon).GetBoundData()
							as IOrcaComponent;
						if (displacerTaxonMap.ContainsKey(orca.OnGuid) && componentTaxonomy != null)
							componentTaxonomy.RemoveChildTaxon(componentTaxonomy, componentTaxon);
						else
							displacerTaxonMap.Add(orca.OnGuid, componentTaxon as ILeafTaxon);
					}

					//	Add any given objects
					foreach (IRhinoObject selectedObj in selectedObjs)
					{
						Guid id = selectedObj.ModelObjectId();
						if (displacerTaxonMap.ContainsKey(id))
						{
							IDisplacer displacer = displacerTaxonMap[id].GetBoundData() as IDisplacer;
							if (displacer != null && mirror != 0)
								displacer.Mirror = mirror > 0;
							displacerTaxonMap.Remove(id);
						}
						else
						{
							// A new displacer takes the concept's mirror setting unless a mirror
							// value overrides it.
							IDisplacer displacer = new Displacer(id);
							displacer.Mirror = concept.Mirror;
							if (mirror != 0)
								displacer.Mirror = mirror > 0;
							concept.ComponentTaxonomy.AppendChildTaxon("Displacer", displacer as IPersistable);
						}
					}

					//	If any are left over, remove them.
					foreach (ILeafTaxon displacerTaxon in displacerTaxonMap.Values)
					{
						if (componentTaxonomy != null)
							componentTaxonomy.RemoveChildTaxon(componentTaxonomy, displacerTaxon);
					}
				}
				return concept;
			}
			catch
			{
				return null;
			}
		}
	}
}
