using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using Pritatia.PlugIn;
using RMA.Rhino;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The study holding the weight and cost items of the model under their names, with the
    /// totals (weight, centre of gravity, material and labour cost) of the items.
    /// </summary>
    public class WeightCostStudy : Study<IRequirement, IEnvironment, IConcept, IScenario<IConcept>, ISimulation>, IWeightCostStudy
    {
        private Dictionary<OrcaWeightCostComponent, string> components = new Dictionary<OrcaWeightCostComponent, string>();

        /// <summary>An empty study (for reading from a file).</summary>
        public WeightCostStudy()
        {
        }

        /// <summary>A new study of the model (titled when <paramref name="initialize"/>).</summary>
        public WeightCostStudy(bool initialize)
            : this()
        {
            if (initialize)
            {
                Title = "Weight And Cost Study";
                Description = "The weight and cost items of the model.";
                CreationDate = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #region Items

        public bool AddComponent(string name, IOrcaWeightCostComponent component, bool update)
        {
            OrcaWeightCostComponent item = component as OrcaWeightCostComponent;
            if (item == null)
                return false;
            components[item] = string.IsNullOrEmpty(name) ? "Orca Component" : name;
            RaiseNotifyPersistablePropertyChanged("Components");
            if (update && Pritatia.Utilities.OrcaManager.Singleton != null && Pritatia.Utilities.OrcaManager.Singleton.Document != null)
                Pritatia.Utilities.OrcaManager.Singleton.Update(this);
            return true;
        }

        public bool AddModelItem(string name, IOrcaWeightCostComponent component, bool update) { return AddComponent(name, component, update); }

        public void RemoveComponent(IOrcaWeightCostComponent component)
        {
            OrcaWeightCostComponent item = component as OrcaWeightCostComponent;
            if (item != null && components.Remove(item))
                RaiseNotifyPersistablePropertyChanged("Components");
        }

        public IDictionary<IOrcaWeightCostComponent, string> GetComponentNames()
        {
            Dictionary<IOrcaWeightCostComponent, string> names = new Dictionary<IOrcaWeightCostComponent, string>();
            foreach (KeyValuePair<OrcaWeightCostComponent, string> entry in components)
                names.Add(entry.Key, entry.Value);
            return names;
        }

        public void RenameComponent(IOrcaWeightCostComponent component, string name)
        {
            OrcaWeightCostComponent item = component as OrcaWeightCostComponent;
            if (item != null && components.ContainsKey(item))
            {
                components[item] = name;
                RaiseNotifyPersistablePropertyChanged("Components");
            }
        }

        /// <summary>
        /// The items whose model objects are in the active document, with those objects (only the
        /// enabled items when <paramref name="enabledOnly"/>).
        /// </summary>
        public IDictionary<IOrcaWeightCostComponent, IRhinoObject> GetWeightCostComponentsWithItemAssociations(bool enabledOnly)
        {
            Dictionary<IOrcaWeightCostComponent, IRhinoObject> items = new Dictionary<IOrcaWeightCostComponent, IRhinoObject>();
            foreach (OrcaWeightCostComponent component in components.Keys)
            {
                if (enabledOnly && !component.IsEnabled())
                    continue;
                MRhinoObject rhinoObject = component.LookupObject();
                if (rhinoObject != null)
                    items.Add(component, rhinoObject);
            }
            return items;
        }

        /// <summary>
        /// Total weight (N) and centre of gravity (m) of the items in the document, with their
        /// total material and labour costs; returns the centre of gravity, or null when the items
        /// weigh nothing.
        /// </summary>
        public IPoint3d GetWeightTotalCenterG(bool enabledOnly, ref double totalWeight, ref IPoint3d centerOfGravity, ref double materialCost, ref double laborCost)
        {
            double gravity = Pritatia.Utilities.OrcaManager.Singleton.GravitationalConstant;
            double weight = 0.0, mx = 0.0, my = 0.0, mz = 0.0, material = 0.0, labor = 0.0;
            foreach (IOrcaWeightCostComponent component in GetWeightCostComponentsWithItemAssociations(enabledOnly).Keys)
            {
                double mass = 0.0, itemMaterial = 0.0, itemLabor = 0.0, quantity = 0.0;
                IPoint3d center = null;
                component.GetData(ref mass, ref center, ref itemMaterial, ref itemLabor, ref quantity);
                double w = mass * gravity;
                weight += w;
                if (center != null)
                {
                    mx += w * center.X;
                    my += w * center.Y;
                    mz += w * center.Z;
                }
                material += itemMaterial;
                labor += itemLabor;
            }
            totalWeight = weight;
            materialCost = material;
            laborCost = labor;
            if (FenleLio.Framework.MathUtil.IsZero(weight))
            {
                centerOfGravity = new Point3d(0.0, 0.0, 0.0);
                return null;
            }
            centerOfGravity = new Point3d(mx / weight, my / weight, mz / weight);
            return centerOfGravity;
        }

        #endregion

        #region Lookup from model objects

        /// <summary>The item of the model object with the id in the model's study, or null.</summary>
        public static IOrcaWeightCostComponent FindComponent(Guid objectId)
        {
            WeightCostStudy study = ActiveStudy();
            if (study == null || objectId == Guid.Empty)
                return null;
            foreach (OrcaWeightCostComponent component in study.components.Keys)
                if (component.RhinoObjectId() == objectId)
                    return component;
            return null;
        }

        /// <summary>The item of a model object, or null.</summary>
        public static IOrcaWeightCostComponent FindComponent(IRhinoObject rhinoObject)
        {
            return rhinoObject == null ? null : FindComponent(rhinoObject.ModelObjectId());
        }

        public static IOrcaWeightCostComponent GetWeightCostComponent(IRhinoObject rhinoObject) { return FindComponent(rhinoObject); }

        /// <summary>
        /// The item named by a model object's "OrcaComponent" link (its moniker), which may belong to
        /// another object when the object was copied; else the item of the object; or null.
        /// </summary>
        public static IOrcaWeightCostComponent GetOrcaWeightCostComponentFromRhinoBlockInstance(IRhinoObject rhinoObject)
        {
            if (rhinoObject == null)
                return null;
            string link = null;
            if (rhinoObject.Attributes() != null)
                rhinoObject.Attributes().GetUserString("OrcaComponent", ref link);
            WeightCostStudy study = ActiveStudy();
            if (study != null && !string.IsNullOrEmpty(link))
            {
                foreach (OrcaWeightCostComponent component in study.components.Keys)
                {
                    string moniker = component.GetMoniker().MonikerAsString();
                    if (!string.IsNullOrEmpty(moniker) && moniker == link)
                        return component;
                }
            }
            return FindComponent(rhinoObject);
        }

        private static WeightCostStudy ActiveStudy()
        {
            PritatiaPlugInData data = PritatiaPlugInData.Singleton;
            return data == null ? null : data.WeightCostStudy as WeightCostStudy;
        }

        #endregion

        #region Persistence

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteGenericDictionary("components", "component", components);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            components = new Dictionary<OrcaWeightCostComponent, string>();
            reader.ReadGenericDictionary("components", "component", components);
        }

        #endregion
    }
}
