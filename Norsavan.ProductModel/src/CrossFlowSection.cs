/*
 * Stores three coefficient tensors (c_d, c_k, c_z) on a shared grid whose axes are Reynolds
 * number, heel angle and draft, kept in _tensorValues in that order. The Evaluate methods clamp a
 * state with the extents computed from those axes, then interpolate the matching tensor at the
 * clamped point. Data arrives through the axis constructor plus the Set methods, through the XML
 * reader, or through framework deserialization. After an XML load or a deserialize, the tensor
 * change handlers and the extents are rebuilt before evaluation. Edits inside any tensor are
 * passed on as this section's own persistable-state change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// CrossFlowSection is an implementation of the ICrossFlowSection custom to evaluation
    /// with a multi-dimensional domain for heel, draft and Reynolds number.
    /// </summary>
    public class CrossFlowSection : CrossFlowSectionBase
    {
        #region Private Fields
        /// <summary>
        /// The tensor holding drag coefficients on this domain.
        /// </summary>
        private TensorCollection<ValueControlPoint> _cd;
        /// <summary>
        /// The tensor holding the non-dimensional moment coefficients on this domain.
        /// </summary>
        private TensorCollection<ValueControlPoint> _ck;
        /// <summary>
        /// The tensor holding non-dimensional crawl coefficients on this domain.
        /// </summary>
        private TensorCollection<ValueControlPoint> _cz;

        /// <summary>
        /// The values of each tensor dimension.
        /// Reynolds number is index 0, Heel angle is 1, Draft is 2.
        /// </summary>
        private IList<IList<double>> _tensorValues;

        /// <summary>
        /// Number of required tensor value lists.
        /// </summary>
        private const int _nTensorValueLists = 3;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a blank CrossFlowSection for deserialized construction.
        /// </summary>
        public CrossFlowSection() : base()
        {
            // Creates the three empty axis lists so that indexes 0 to 2 already exist when
            // FromXmlDocV1 or deserialization fills them; the tensors stay unset until one of
            // those runs.
            _tensorValues = new List<IList<double>>();

            for (int i = 0; i < _nTensorValueLists; i++)
            {
                _tensorValues.Add(new List<double>());
            }
        }

        /// <summary>
        /// Constructs a CrossFlowSection over some Reynolds number, heel angle and draft domain.
        /// </summary>
        /// <param name="Re">Collection of Reynolds numbers in the state domain</param>
        /// <param name="phi">Collection of heel angles in the state domain</param>
        /// <param name="h">Collection of drafts in the state domain</param>
        public CrossFlowSection(IList<double> Re, IList<double> phi, IList<double> h)
            : base()
        {
            // The axis order here (Reynolds, heel, draft) must match the order of the point list
            // built in the Evaluate methods and of the indexes used by the Set methods.
            _tensorValues = new List<IList<double>>();

            // new List<double>(Re) copies the caller's values, so later changes to the caller's
            // list do not move this grid.
            _tensorValues.Add(new List<double>(Re));
            _tensorValues.Add(new List<double>(phi));
            _tensorValues.Add(new List<double>(h));

            // Extents are built from the axis values before any evaluation. Import passes one
            // value per axis, so each extent then holds just that single ordinate.
            ComputeTensorExtents();

            // Each tensor has one control point per grid node. For example, 2 Reynolds numbers, 3
            // heel angles and 4 drafts give 2×3×4 = 24 points per tensor.
            _cd = new TensorCollection<ValueControlPoint>(new List<int>() { Re.Count, phi.Count, h.Count }, new ValueControlPoint());
            _ck = new TensorCollection<ValueControlPoint>(new List<int>() { Re.Count, phi.Count, h.Count }, new ValueControlPoint());
            _cz = new TensorCollection<ValueControlPoint>(new List<int>() { Re.Count, phi.Count, h.Count }, new ValueControlPoint());

            // An edit to any tensor raises change notification on the section; _ck uses its own
            // handler, but both handlers only raise the notification.
            _ck.PersistableStateChanged += new EventHandler(_zcp_PersistableStateChanged);
            _cd.PersistableStateChanged += new EventHandler(_cd_PersistableStateChanged);
            _cz.PersistableStateChanged += new EventHandler(_cd_PersistableStateChanged);
        }
        #endregion

        #region Public Functions

        public override double EvaluateCd(CrossFlowSectionState state)
        {
            // Clamping first keeps the interpolator inside the range of ordinates that the grid
            // actually covers.
            CrossFlowSectionState operState = ClampState(state);

            // The point list follows the _tensorValues order (Reynolds, heel, draft) so each
            // coordinate lines up with its axis.
            ValueControlPoint cp =
                TensorCollectionInterpolator.InterpolateValues(_cd, _tensorValues, new List<double> {
                    operState.Reynolds, operState.HeelAngle, operState.Draft });

            return cp.Value;
        }
        public override double EvaluateCk(CrossFlowSectionState state)
        {
            // Same clamp-then-interpolate path as EvaluateCd, reading the _ck tensor.
            CrossFlowSectionState operState = ClampState(state);

            ValueControlPoint zcp =
                TensorCollectionInterpolator.InterpolateValues(_ck, _tensorValues, new List<double> {
                    operState.Reynolds, operState.HeelAngle, operState.Draft });

            return zcp.Value;
        }
        public override double EvaluateCz(CrossFlowSectionState state)
        {
            // Same clamp-then-interpolate path as EvaluateCd, reading the _cz tensor.
            CrossFlowSectionState operState = ClampState(state);

            ValueControlPoint zcp =
                TensorCollectionInterpolator.InterpolateValues(_cz, _tensorValues, new List<double> {
                    operState.Reynolds, operState.HeelAngle, operState.Draft });

            return zcp.Value;
        }
        public bool ImportData(string file)
        {
            XmlDocument doc = new XmlDocument();

            // Throws whatever XmlDocument.Load throws for a missing or malformed file; a
            // well-formed file with the wrong structure returns false instead.
            doc.Load(file);

            // Parsing and validation happen in FromXmlDocument; its true or false result is
            // returned unchanged.
            return FromXmlDocument(doc);
        }
        /// <summary>
        /// LOADS a CrossFlowSection from Xml document.
        /// Returns false if deserialization is unsuccesful.
        /// </summary>
        /// <param name="doc">XML data to load section from</param>
        public bool FromXmlDocument(XmlDocument doc)
        {
            // Handlers are attached only after success, because FromXmlDocV1 replaces all three
            // tensors with new instances that have no subscribers yet.
            if (FromXmlDocV1(doc))
            {
                InitEventHandlers();
                // Extents must be rebuilt from the axis values just appended, or clamping would
                // still use the old ranges.
                ComputeTensorExtents();

                return true;
            }

            return false;
        }
        #endregion

        #region XML Serialization
        private bool FromXmlDocV1(XmlDocument doc)
        {
            XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression xpr = navigator.Compile("/*/ReynoldsNumbers/Item");
            XPathNodeIterator iter = navigator.Select(xpr);

            // Every one of the six sections (three axes, three tensors) must have at least one
            // node, or the load stops and returns false.
            if (iter.Count == 0)
            {
                return false;
            }

            while (iter.MoveNext())
            {
                // Values are appended in document order and parsed with the current culture, the
                // same culture ToString uses when writing.
                _tensorValues[0].Add(double.Parse(iter.Current.Value));
            }

            xpr = navigator.Compile("/*/HeelAngles/Item");
            iter = navigator.Select(xpr);

            if (iter.Count == 0)
            {
                return false;
            }

            while (iter.MoveNext())
            {
                _tensorValues[1].Add(double.Parse(iter.Current.Value));
            }

            xpr = navigator.Compile("/*/Drafts/Item");
            iter = navigator.Select(xpr);

            if (iter.Count == 0)
            {
                return false;
            }

            while (iter.MoveNext())
            {
                _tensorValues[2].Add(double.Parse(iter.Current.Value));
            }

            xpr = navigator.Compile("/*/c_d/TensorCollection/Value");
            iter = navigator.Select(xpr);

            if (iter.Count == 0)
            {
                return false;
            }

            // The tensor is sized from the axis lists that were just read, through the
            // ReynoldsNumbers, HeelAngles and Drafts properties over _tensorValues.
            _cd = new TensorCollection<ValueControlPoint>(
                new List<int>() { ReynoldsNumbers.Count, HeelAngles.Count, Drafts.Count }, new ValueControlPoint());

            // Each cell is placed by the index attributes on its Value node. Cells with no node
            // keep the template control point's value.
            TensorFromXml(iter, ref _cd);

            xpr = navigator.Compile("/*/c_k/TensorCollection/Value");
            iter = navigator.Select(xpr);

            if (iter.Count == 0)
            {
                return false;
            }

            _ck = new TensorCollection<ValueControlPoint>(
                new List<int>() { ReynoldsNumbers.Count, HeelAngles.Count, Drafts.Count }, new ValueControlPoint());

            TensorFromXml(iter, ref _ck);

            xpr = navigator.Compile("/*/c_z/TensorCollection/Value");
            iter = navigator.Select(xpr);

            if (iter.Count == 0)
            {
                return false;
            }

            _cz = new TensorCollection<ValueControlPoint>(
                new List<int>() { ReynoldsNumbers.Count, HeelAngles.Count, Drafts.Count }, new ValueControlPoint());

            TensorFromXml(iter, ref _cz);

            return true;
        }
        /// <summary>
        /// The ReI, HeelAngleI and DraftI attributes pick the cell, so the order of the Value
        /// elements in the file does not matter.
        /// </summary>
        private void TensorFromXml(XPathNodeIterator iter, ref TensorCollection<ValueControlPoint> tensor)
        {
            while (iter.MoveNext())
            {
                int reI = int.Parse(iter.Current.GetAttribute("ReI", ""));
                int heelAngleI = int.Parse(iter.Current.GetAttribute("HeelAngleI", ""));
                int draftI = int.Parse(iter.Current.GetAttribute("DraftI", ""));

                tensor[reI, heelAngleI, draftI].Value = double.Parse(iter.Current.Value);
            }
        }

        /// <summary>
        /// Writes the layout that FromXmlDocV1 reads back: the axis lists under ReynoldsNumbers,
        /// HeelAngles and Drafts, then one TensorCollection each under c_d, c_k and c_z.
        /// </summary>
        private XmlDocument ToXmlDocumentV1()
        {
            XmlDocument doc = new XmlDocument();

            doc.CreateXmlDeclaration("1.0", null, null);

            XmlElement root = doc.CreateElement("CrossFlowDragData");

            XmlElement fileVersionElem = doc.CreateElement("FileVersion");
            fileVersionElem.InnerText = "1.0";
            root.AppendChild(fileVersionElem);

            XmlElement reElems = doc.CreateElement("ReynoldsNumbers");
            // draftElems holds the HeelAngles element and velocityElems holds the Drafts element;
            // the order in which they are appended below keeps the axis order.
            XmlElement draftElems = doc.CreateElement("HeelAngles");
            XmlElement velocityElems = doc.CreateElement("Drafts");

            foreach (double re in ReynoldsNumbers)
            {
                XmlElement reItemElem = doc.CreateElement("Item");
                reItemElem.InnerText = re.ToString();
                reElems.AppendChild(reItemElem);
            }
            foreach (double heelAngle in HeelAngles)
            {
                XmlElement heelAngleItemElem = doc.CreateElement("Item");
                heelAngleItemElem.InnerText = heelAngle.ToString();
                draftElems.AppendChild(heelAngleItemElem);
            }
            foreach (double draft in Drafts)
            {
                XmlElement velocityItemElem = doc.CreateElement("Item");
                velocityItemElem.InnerText = draft.ToString();
                velocityElems.AppendChild(velocityItemElem);
            }

            XmlElement cdElem = doc.CreateElement("c_d");
            XmlElement cd = TensorToXml(_cd, ref doc);
            cdElem.AppendChild(cd);

            XmlElement ckElem = doc.CreateElement("c_k");
            XmlElement ck = TensorToXml(_ck, ref doc);
            ckElem.AppendChild(ck);

            XmlElement czElem = doc.CreateElement("c_z");
            XmlElement cz = TensorToXml(_cz, ref doc);
            czElem.AppendChild(cz);

            // Axis elements go in before the tensors. The reader selects by path, so this order
            // matters only for how the file reads.
            root.AppendChild(reElems);
            root.AppendChild(draftElems);
            root.AppendChild(velocityElems);

            root.AppendChild(cdElem);
            root.AppendChild(ckElem);
            root.AppendChild(czElem);

            doc.AppendChild(root);

            return doc;
        }

        public XmlDocument ToXmlDocument()
        {
            return ToXmlDocumentV1();
        }

        private XmlElement TensorToXml(TensorCollection<ValueControlPoint> tensor, ref XmlDocument doc)
        {
            XmlElement retVal = doc.CreateElement("TensorCollection");

            // Every cell is written, with ReI in the outer loop and DraftI in the inner loop. A
            // 2×3×4 grid gives 24 Value elements, from (0,0,0) up to (1,2,3).
            for (int reI = 0; reI < tensor.GetDimensionLength(0); reI++)
            {
                for (int heelAngleI = 0; heelAngleI < tensor.GetDimensionLength(1); heelAngleI++)
                {
                    for (int draftI = 0; draftI < tensor.GetDimensionLength(2); draftI++)
                    {
                        XmlElement item = doc.CreateElement("Value");
                        // Written with the current culture, matching double.Parse on the
                        // read side.
                        item.InnerText = tensor[reI, heelAngleI, draftI].Value.ToString();
                        item.SetAttribute("ReI", reI.ToString());
                        item.SetAttribute("HeelAngleI", heelAngleI.ToString());
                        item.SetAttribute("DraftI", draftI.ToString());
                        retVal.AppendChild(item);
                    }
                }
            }

            return retVal;
        }


        #endregion

        #region Non-interface Specific Functions
        /// <summary>
        /// Computes the system state extents (minimum/maximum values of state
        /// data).  This computation is cheap, but we only need to perform it
        /// when the underlying state is modified.
        /// </summary>
        private void ComputeTensorExtents()
        {
            // Only the first three extents are rebuilt, one per axis, each starting empty and then
            // widened by every ordinate of its axis.
            for (int i = 0; i < _nTensorValueLists; i++)
            {
                _stateExtents[i] = new Extent1d();

                foreach (double value in _tensorValues[i])
                {
                    _stateExtents[i].IncludeValue(value);
                }
            }
        }

        public void SetCd(double Re, double phi, double h, double Cd)
        {
            // IndexOf needs an exact double match with an axis ordinate. Import passes the same
            // re, phi and T it built the axes from, so each lookup finds index 0.
            int reI = _tensorValues[0].IndexOf(Re);
            int hI = _tensorValues[1].IndexOf(phi);
            int zI = _tensorValues[2].IndexOf(h);

            // If any of the three ordinates is missing, the method throws before writing, so the
            // tensor is left unchanged.
            if (reI == -1 || hI == -1 || zI == -1)
            {
                throw new ArgumentException("parameter not found in tensor values");
            }

            _cd[reI, hI, zI].Value = Cd;
        }
        public void SetCk(double Re, double phi, double h, double ck)
        {
            // Same exact-ordinate lookup and check as SetCd, writing into _ck.
            int reI = _tensorValues[0].IndexOf(Re);
            int hI = _tensorValues[1].IndexOf(phi);
            int zI = _tensorValues[2].IndexOf(h);

            if (reI == -1 || hI == -1 || zI == -1)
            {
                throw new ArgumentException("parameter not found in tensor values");
            }

            _ck[reI, hI, zI].Value = ck;
        }
        public void SetCz(double Re, double phi, double h, double cz)
        {
            // Same exact-ordinate lookup and check as SetCd, writing into _cz.
            int reI = _tensorValues[0].IndexOf(Re);
            int hI = _tensorValues[1].IndexOf(phi);
            int zI = _tensorValues[2].IndexOf(h);

            if (reI == -1 || hI == -1 || zI == -1)
            {
                throw new ArgumentException("parameter not found in tensor values");
            }

            _cz[reI, hI, zI].Value = cz;
        }

        /// <summary>
        /// Must call to update the tensor collection cd evaluator when state values are changed.
        /// </summary>
        public void InitializeTensorCollection()
        {
            // New tensors are sized from the current axis counts, and all coefficients held before
            // are dropped. This brings the tensors back in line after an axis setter has changed a
            // count.
            _cd = new TensorCollection<ValueControlPoint>(
                new List<int>() { ReynoldsNumbers.Count, HeelAngles.Count, Drafts.Count }, new ValueControlPoint());
            _ck = new TensorCollection<ValueControlPoint>(
                new List<int>() { ReynoldsNumbers.Count, HeelAngles.Count, Drafts.Count }, new ValueControlPoint());
            _cz = new TensorCollection<ValueControlPoint>(
                new List<int>() { ReynoldsNumbers.Count, HeelAngles.Count, Drafts.Count }, new ValueControlPoint());

            RaiseNotifyPersistableStateChanged();

            // The new tensors need handlers attached, and the extents are refreshed from the
            // current axes.
            InitEventHandlers();
            ComputeTensorExtents();
        }

        private void InitEventHandlers()
        {
            // Called after each point where the tensors are replaced or recreated: XML load,
            // InitializeTensorCollection and PostDeserialize.
            _ck.PersistableStateChanged += _zcp_PersistableStateChanged;
            _cd.PersistableStateChanged += _cd_PersistableStateChanged;
            _cz.PersistableStateChanged += _cd_PersistableStateChanged;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The ordinates of the Reynolds number axis in the domain for this section.
        /// </summary>
        public IList<double> ReynoldsNumbers
        {
            // The getter returns the live list. Changes made to it directly bypass
            // ComputeTensorExtents and do not resize the tensors.
            get { return _tensorValues[0]; }
            set
            {
                // The given list is stored without copying and the extents are recomputed, but the
                // tensors keep their old dimensions until InitializeTensorCollection runs.
                _tensorValues[0] = value;
                ComputeTensorExtents();
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// The orinates of the heel angle axis in the domain for this strip.
        /// </summary>
        public IList<double> HeelAngles
        {
            get { return _tensorValues[1]; }
            set
            {
                // Same rule as ReynoldsNumbers: extents are refreshed here, but the tensor sizes
                // are not.
                _tensorValues[1] = value;
                ComputeTensorExtents();
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// The ordinates of the draft axis in the domain for this strip.
        /// </summary>
        public IList<double> Drafts
        {
            get { return _tensorValues[2]; }
            set
            {
                // Same rule as ReynoldsNumbers: extents are refreshed here, but the tensor sizes
                // are not.
                _tensorValues[2] = value;
                ComputeTensorExtents();
                RaiseNotifyPersistableStateChanged();
            }
        }
        #endregion

        #region Serialization
        public override void PostDeserialize()
        {
            // The base PostDeserialize reallocates _stateExtents as empty extents, so
            // ComputeTensorExtents has to run after it to refill them from the axes.
            base.PostDeserialize();

            InitEventHandlers();
            ComputeTensorExtents();
        }
        /// <summary>
        /// Handles the PersistableStateChanged event on the coefficient control plane.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _cd_PersistableStateChanged(object sender, EventArgs e)
        {
            // Shared by the _cd and _cz tensors; it turns a tensor edit into a change notification
            // on this section.
            RaiseNotifyPersistableStateChanged();
        }

        private void _zcp_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Implementation of SerializeCompoundTypeMembers that adds member to the stream
        /// for persisting a CrossFlowSection.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            //  Obligatory Manditory Invocation
            base.SerializeCompoundTypeMembers(writer);

            // These keys must match the ones read in DeserializeCompoundTypeMembers, and the axis
            // order must stay Reynolds, heel, draft.
            SerializationHelper.WriteGenericSimpleTypeCollection(writer, "ReynoldsNumbers",
                _tensorValues[0]);

            SerializationHelper.WriteGenericSimpleTypeCollection(writer, "HeelAngles",
                _tensorValues[1]);

            SerializationHelper.WriteGenericSimpleTypeCollection(writer, "Drafts",
                _tensorValues[2]);

            // The stored keys differ from the field names: _cd is stored as "DragCoeffs" and _ck
            // as "MomentArms".
            writer.WriteSerializableInstance("DragCoeffs", _cd);
            writer.WriteSerializableInstance("MomentArms", _ck);
            writer.WriteSerializableInstance("c_z", _cz);
        }

        /// <summary>
        /// Implementation of DeserializeCompoundTypeMembers that reads members from the stream
        /// for persisting a CrossFlowSection.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            //  Obligatory Manditory Invocation
            base.DeserializeCompoundTypeMembers(reader);

            // A fresh temporary list is used for each axis, and an axis is replaced only when its
            // read succeeds; otherwise its current values stay.
            ICollection<double> reTemp = new List<double>();

            if (SerializationHelper.ReadGenericSimpleTypeCollection(reader, "ReynoldsNumbers", reTemp))
            {
                // Copies the values into a new List<double>, so the stored axis is a concrete list
                // independent of the temporary.
                _tensorValues[0] = new List<double>(reTemp);
            }

            reTemp = new List<double>();

            if (SerializationHelper.ReadGenericSimpleTypeCollection(reader, "HeelAngles", reTemp))
            {
                _tensorValues[1] = new List<double>(reTemp);
            }

            reTemp = new List<double>();

            if (SerializationHelper.ReadGenericSimpleTypeCollection(reader, "Drafts", reTemp))
            {
                _tensorValues[2] = new List<double>(reTemp);
            }

            IFenleLioSerializable serializableTemp;

            // The "as" cast leaves the field null if the stored instance is not a
            // TensorCollection<ValueControlPoint>. Handlers and extents for these tensors are set
            // later in PostDeserialize.
            if (reader.ReadAndCreateInstance("DragCoeffs", out serializableTemp))
            {
                _cd = serializableTemp as TensorCollection<ValueControlPoint>;
            }

            if (reader.ReadAndCreateInstance("MomentArms", out serializableTemp))
            {
                _ck = serializableTemp as TensorCollection<ValueControlPoint>;
            }

            if (reader.ReadAndCreateInstance("c_z", out serializableTemp))
            {
                _cz = serializableTemp as TensorCollection<ValueControlPoint>;
            }
        }
        #endregion
    }
}
