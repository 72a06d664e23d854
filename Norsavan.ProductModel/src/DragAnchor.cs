using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;
using System.Linq;
using FenleLio.Geometry;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A Drag Embedment Anchor for holding things down.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class DragAnchor : ComponentBase, IAnchor
    {
        /// <summary>
        /// Local, interior fluke area parameter for the properties.
        /// </summary>
        private double _flukeArea;
        /// <summary>
        /// Local width parameter that has a serialization member.
        /// </summary>
        [NoAutoInitialize]
        private double _width;
        /// <summary>
        /// Local height parameter that has a serialization member.
        /// </summary>
        [NoAutoInitialize]
        private double _height;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DragAnchor() : base() { }
        /// <summary>
        /// Basic constructor specifying just the fluke area as parameters (higher capacity - higher mass).
        /// Parameter must be between 5 and 30 units.
        /// </summary>
        /// <param name="flukeArea">The fluke area of the anchor.</param>
        public DragAnchor(double flukeArea)
        {
            // The width and height regressions throw when the fluke area is outside 5–30, so this
            // constructor throws as well.
            _flukeArea = flukeArea;
            _width = LengthA();
            _height = LengthB();

            // Mass is left at zero here. The displaced volume or weight is set later.
            _massMatrix.Mass = 0;
            CreateMesh();
        }
        /// <summary>
        /// Basic constructor specifying the fluke area and weight (or set the displaced volume later).
        /// </summary>
        /// <param name="flukeArea">The fluke area of the anchor.</param>
        /// <param name="weight">The weight of the anchor; make consistent with the unit data model.</param>
        public DragAnchor(double flukeArea, double weight)
        {
            _flukeArea = flukeArea;
            _width = LengthA();
            _height = LengthB();

            _massMatrix.Mass = weight;
            CreateMesh();
        }
        /// <summary>
        /// Hide the brep for while the mesh will be used.
        /// </summary>
        [Browsable(false)]
        public override FenleLio.Geometry.Topology.IBrep Brep
        {
            get
            {
                return base.Brep;
            }
        }

        #region Properties

        /// <summary>
        /// Returns the angle that the fluke angle should make with respect to the line if in a taut line situation.  This is assumed to be 90 degrees.
        /// </summary>
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Fluke Angle To Line")]
        [Category("Anchor Parameters")]
        [System.ComponentModel.Description("The angle the anchor line makes to the flukes when set in a taut line situation..")]
        [PropertyOrder(14)]
        public double FlukeAngleToLine
        {
            get{ return MathUtil.DegreesToRadians(90);   }
        }
        /// <summary>
        /// Returns the estimated pullout capacity of the drag anchor.
        /// </summary>
        [Unit(DerivedDimension.Force)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Pull Out Capacity")]
        [Category("Anchor Parameters")]
        [System.ComponentModel.Description("The pull out capacity of the anchor based on a regression of fluke areas.")]
        [PropertyOrder(15)]
        public double PullOutCapacity
        {
            // This linear regression goes negative for fluke areas below about 2.2. For example,
            // 10 gives 72*10 - 160 = 560.
            get { return 72 * _flukeArea - 160; }
        }

        /// <summary>
        /// Just for the UI is the width of the anchor.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Width")]
        [Category("Anchor Parameters")]
        [System.ComponentModel.Description("The width of the anchor based on a regression of fluke areas.")]
        [PropertyOrder(1)]
        public double Width
        {
            get { return _width; }
        }
        /// <summary>
        /// Just for the UI is the height of the anchor.
        /// </summary>
        [Unit(BaseDimension.Length)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Height")]
        [Category("Anchor Parameters")]
        [System.ComponentModel.Description("The height of the anchor based on a regression of fluke areas.")]
        [PropertyOrder(2)]
        public double Height
        {
            get { return _height; }
        }
        /// <summary>
        /// Gets or sets the fluke area of the anchor in square <see cref="IUnit"/>'s.
        /// </summary>
        [Unit(DerivedDimension.Area)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Fluke Area")]
        [Category("Anchor Parameters")]
        [System.ComponentModel.Description("The fluke area of the anchor.")]
        [PropertyOrder(3)]
        [RefreshProperties(RefreshProperties.All)]
        public double FlukeArea
        {
            get { return _flukeArea; }
            set 
            {
                // The new area is stored before the range check in LengthA. An out-of-range value
                // throws and the previous area is restored, so the width and height stay consistent.
                var previousArea = _flukeArea;
                _flukeArea = value; 
                try
                {
                    _width = LengthA();
                    _height = LengthB();
                }
                catch (ArgumentException)
                {
                    _flukeArea = previousArea;
                    throw;
                }
                CreateMesh();
                RaiseNotifyPersistablePropertyChanged("FlukeArea");
            }
        }
        #endregion

        #region Private Methods
        private void CreateMesh()
        {
            Mesh mesh = new Mesh();

            // Create a nice three dimensional mesh, but don't bother with something more sophisticated.  Just
            // create this like a flat triangular prism with heixagon ends oriented along the x-axis.
            // or worse it's just a cone, but eh.
            var lengthA = LengthA();
            var lengthB = LengthB();
            var lengthC = LengthC();

            mesh.AddVertex(new Point3DVal(0, 0 ,0 )); // Tip of the anchor
            mesh.AddVertex(new Point3DVal(0, lengthA/2, 0)); // Semi top
            mesh.AddVertex(new Point3DVal(lengthB/3, lengthA/2 - lengthC, 0)); // Flat top
            mesh.AddVertex(new Point3DVal(lengthB/3, -lengthA/2 + lengthC, 0)); // Flat bottom
            mesh.AddVertex(new Point3DVal(0, -lengthA/2, 0)); // Semi bottom
            mesh.AddVertex(new Point3DVal(-2*lengthB/3, -lengthA/2 + lengthC, 0)); // End bottom
            mesh.AddVertex(new Point3DVal(-2*lengthB/3, lengthA/2 - lengthC, 0)); // End top
            // Round surface facing 
            mesh.AddFaceList(new List<int>(new int[]{0,1,2}));
            mesh.AddFaceList(new List<int>(new int[]{0,2,3}));
            mesh.AddFaceList(new List<int>(new int[]{0,3,4}));
            mesh.AddFaceList(new List<int>(new int[]{0,4,5}));
            mesh.AddFaceList(new List<int>(new int[]{0,5,6}));
            mesh.AddFaceList(new List<int>(new int[]{0,6,1}));

            // The existing brep is destroyed and rebuilt from the mesh before the geometry-change
            // notification is raised.
            _brep.Destroy();
            _brep.CreateFaceFromSurface(mesh);
            OnGeometryChanged();
        }
        /// <summary>
        /// Returns the length of the anchor in units consistent with the simulation - note the reference regression is in English units.
        /// </summary>
        /// <returns></returns>
        private double LengthA()
        {
            if (_flukeArea < 5 || _flukeArea > 30) throw new ArgumentException("Fluke area outside range of regression for Length A.");
            // For example, a fluke area of 10 gives -0.46 + 3.222 + 1.6673 ≈ 4.43.
            return -0.0046*Math.Pow(_flukeArea,2) + 0.3222 * _flukeArea + 1.6673;
        }
        /// <summary>
        /// Returns the width of the anchor in units consistent with the simulation - note the reference regression is in English units.
        /// </summary>
        /// <returns></returns>
        private double LengthB()
        {
            if (_flukeArea < 5 || _flukeArea > 30) throw new ArgumentException("Fluke area outside range of regression for Length B.");
            // For example, a fluke area of 10 gives -0.31 + 2.078 + 0.9891 ≈ 2.76.
            return -0.0031 * Math.Pow(_flukeArea, 2) + 0.2078 * _flukeArea + 0.9891;
        }
        /// <summary>
        /// Created to satisfy (sort of) the mesh that was used in the linear hydrodynamics.
        /// </summary>
        /// <returns></returns>
        private double LengthC()
        {
            // For example, a fluke area of 10 gives (4.43 - 2.76) / 2 ≈ 0.84.
            return (LengthA() - LengthB()) / 2;
        }
        #endregion

        #region Overrides and Protected Overrides

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double areaVal;
            // A missing value leaves the field unchanged. The derived sizes and the mesh are
            // rebuilt in PostDeserialize.
            if (reader.ReadValue("flukeArea", out areaVal))
                _flukeArea = areaVal;
        }
        /// <summary>
        /// Does a normal post deserialize but also initializes from the load serial data.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // The width and height are recomputed after deserialization because only the fluke
            // area is serialized.
            _width = LengthA();
            _height = LengthB();
            CreateMesh();
        }
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("flukeArea", _flukeArea);
        }
        #endregion
    }

    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class SuctionPiling : ComponentBase, IAnchor
    {

    }
}
