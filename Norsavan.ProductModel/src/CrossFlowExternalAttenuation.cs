/*
 * Holds a two-axis table of cross-flow drag attenuation values, indexed by drift angle and by
 * section x position, and interpolates in it. ImportData loads an XML file into the two axis lists
 * and a tensor sized from their lengths, then fills the tensor cell by cell, and Evaluate passes a
 * (drift angle, x) pair to the tensor interpolator. Axis 0 is drift angle and axis 1 is x in the
 * axis lists, the tensor, the interpolation argument and serialization alike. Changes inside the
 * tensor are forwarded as this object's own change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    [TypeConverter(typeof(CrossFlowExternalAttenuationConverter))]
    public class CrossFlowExternalAttenuation :
        CrossFlowAttenuationBase, ICrossFlowDragAttenuation
    {
        TensorCollection<ValueControlPoint> _data;
        /// <summary>
        /// Slot 0 holds drift angles, in radians after an import with driftInDegrees, and slot 1
        /// holds section x positions; their lengths set the tensor's shape.
        /// </summary>
        IList<double>[] _tensorValues = new IList<double>[2];

        public CrossFlowExternalAttenuation() { }

        public double Evaluate(double x, ManeuveringState state)
        {
            return Evaluate(x, state.DriftAngle);
        }

        public double Evaluate(double x, double beta)
        {
            // Order matches the axes: beta first, then x.
            IList<double> argument = new List<double> { beta, x };
            return TensorCollectionInterpolator.InterpolateValues(_data, _tensorValues, argument).Value;
        }

        public Extent1d ComputeDriftAngleExtents()
        {
            // Each drift angle is included in turn into an extent seeded with 0.0; the combined
            // attenuation uses the result to decide when the table applies.
            Extent1d result = new(0.0);
            foreach (double db in DriftAngles)
                result.IncludeValue(db);
            return result;
        }

        [Unit(DerivedDimension.AngleOfAttack)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [FenleLio.Framework.DisplayName("Drift Angles")]
        [Category(FenleLio.ProductModel.Language.Strings._Category_EFD)]
        [Description("The list of drift angles covered in the cross flow drag coefficients.")]
        [PropertyOrder(2)]
        public IList<double> DriftAngles => new List<double>(_tensorValues[0]);
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        [FenleLio.Framework.DisplayName("Section X Locations")]
        [Category(FenleLio.ProductModel.Language.Strings._Category_EFD)]
        [Description("The list of Section X Locations covered in the cross flow drag coefficients.")]
        [PropertyOrder(2)]
        public IList<double> SectionXs => new List<double>(_tensorValues[1]);
    
        public void ImportData(string file, bool driftInDegrees = true)
        {
            XmlDocument doc = new();
            doc.Load(file);
            FromXmlDocument(doc, driftInDegrees);
        }
        public bool FromXmlDocument(XmlDocument doc, bool driftInDegrees)
        {
            XmlDocReader.ReadDoubleElement(doc, "FileVersion");
            return FromXmlDocV1(doc, driftInDegrees);
        }

        private bool FromXmlDocV1(XmlDocument doc, bool driftInDegrees)
        {
            // A fresh axis array replaces any earlier import, and the tensor below is rebuilt to
            // the new sizes; for example, 5 angles and 12 sections give a 5 by 12 tensor of
            // default control points.
            _tensorValues = new IList<double>[2];
            if (driftInDegrees)
                _tensorValues[0] = XmlDocReader.ReadDoubleElementList(doc, "DriftAngle").Select(angle => MathUtil.DegreesToRadians(angle)).ToList();
            else
                _tensorValues[0] = XmlDocReader.ReadDoubleElementList(doc, "DriftAngle");
            _tensorValues[1] = XmlDocReader.ReadDoubleElementList(doc, "SectionX");
            _data = new TensorCollection<ValueControlPoint>(new List<int> { _tensorValues[0].Count, _tensorValues[1].Count }, new ValueControlPoint());
            TensorFromXml(doc, "c_attenuation", ref _data);

            // Subscribed on the new tensor so that edits to its cells mark this object as changed.
            _data.PersistableStateChanged += _data_PersistableStateChanged;
            return true;
        }

        void TensorFromXml(XmlDocument doc, string tensorName, ref TensorCollection<ValueControlPoint> tensor)
        {
            // An element such as <Value DriftAngle="2" SectionX="5">0.8</Value> under
            // c_attenuation/TensorCollection sets cell [2, 5] to 0.8. The attributes are indices
            // into the axis lists, not angles or positions, and a missing attribute makes
            // int.Parse throw. Cells with no element keep the default control point.
            XPathNodeIterator iterator = doc.CreateNavigator().Select(string.Format("//{0}/TensorCollection/Value", tensorName));
            while (iterator.MoveNext())
            {
                int idxBeta = int.Parse(iterator.Current.GetAttribute("DriftAngle", ""));
                int idxX = int.Parse(iterator.Current.GetAttribute("SectionX", ""));
                tensor[idxBeta, idxX].Value = iterator.Current.ValueAsDouble;
            }
        }
        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }

        void _data_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericSimpleTypeCollection(writer, "Beta", _tensorValues[0]);
            SerializationHelper.WriteGenericSimpleTypeCollection(writer, "x", _tensorValues[1]);
            writer.WriteSerializableInstance("Attenuation", _data);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Each axis slot stays null if its key is absent; the keys match those written by
            // SerializeCompoundTypeMembers.
            _tensorValues = new IList<double>[2];
            ICollection<double> x = new List<double>();
            if (SerializationHelper.ReadGenericSimpleTypeCollection(reader, "Beta", x))
                _tensorValues[0] = new List<double>(x);
            x = new List<double>();
            if (SerializationHelper.ReadGenericSimpleTypeCollection(reader, "x", x))
                _tensorValues[1] = new List<double>(x);
            if (reader.ReadAndCreateInstance("Attenuation", out IFenleLioSerializable o))
                _data = o as TensorCollection<ValueControlPoint>;
        }
    }
}
