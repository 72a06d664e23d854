using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.ProductModel;
using IComponent = FenleLio.ProductModel.IComponent;

namespace Norsavan.ProductModel
{
    /// <summary>Defines a space, which is a region with a certain topology, but which may be the shape of a space in a vessel</summary>
    public class Space : AttributedPersistableBase, ISpace, IEquatable<Space>
    {
        /// <summary>Constructor</summary>
        public Space() : base() { }
        /// <summary>Constructor</summary>
        public Space(IManifoldComponent owningComponent, string name, IRegion region) : base()
        {
            // Fields are set before the null check, but an exception still means no usable object
            // is returned.
            _name = name;
            _region = region;
            _owningComponent = owningComponent;
            if (_owningComponent == null)
            {
                throw new ArgumentNullException("Invalid component owner argument in space constructor.");
            }
        }

        /// <inheritdoc />
        public IManifoldComponent OwningComponent
        {
            get
            {
                return _owningComponent;
            }
            set
            {
                // Ownership may be set only once, from null, to support deserialisation.
                if (_owningComponent != null)
                {
                    throw new InvalidOperationException("Cannot change ownership of this space."); // This instance already has an owner. This set 
                                                                                             // property operation is intended to support serialization only.
                }

                _owningComponent = value;
                if (_owningComponent != null)
                {
                    var brep = (_owningComponent as IComponent).Brep;
                    // The stored index is used only if it lies inside the Brep's region list; -1
                    // means no index was read, and the region is then left as it is.
                    if (brep != null && _regionIndex > -1 && _regionIndex < brep.Regions.Count())
                    {
                        _region = brep.Regions.ElementAt(_regionIndex);
                    }
                }
                RaiseNotifyPersistablePropertyChanged("OwningComponent");
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public IBrep Brep => _region?.Brep;

        /// <inheritdoc />
        [Browsable(false)]
        public IRegion BrepRegion
        {
            get
            {
                try
                {
                    if (HasGeometry)
                        return _region;
                }
                catch
                {
                }

                return null;
            }

            set
            {
                // Any new region invalidates all cached values, so they are recomputed on the next
                // read.
                if (_region != value)
                {
                    _region = value;

                    // Clear the values cached from the previous region
                    _centroid = null;
                    _volume = _totalArea = _arrangeableArea = null;
                }
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public Guid Id => _id;

        /// <inheritdoc />
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaiseNotifyPersistablePropertyChanged("Name");
            }
        }

        /// <inheritdoc />
        public TonnageType Tonnage
        {
            get
            {
                return _tonnageType;
            }
            set
            {
                _tonnageType = value;
                RaiseNotifyPersistablePropertyChanged("TonnageType");
            }
        }
        /// <inheritdoc />
        [TypeConverter(typeof(Point3dConverter))]
        public Point3DVal Centroid
        {
            get
            {
                // If _centroid.HasValue is false, _centroid has not been cached yet and is computed from the region.
                // Without geometry it stays null.  (Ditto for _volume and TotalArea)
                if (!_centroid.HasValue)
                {
                    UpdateProperties();
                }
                // Without geometry and with no stored value, the result is NaN in every
                // coordinate.
                if (!_centroid.HasValue)
                {
                    return new Point3DVal(double.NaN, double.NaN, double.NaN);
                }
                return new Point3DVal(_centroid);
            }
            set
            {
                // Values can be set by hand only on spaces with no region, since with a region
                // they are computed and cached.
                if (HasGeometry)
                {
                    throw new InvalidOperationException("Cannot set the centroid of a space that is associated with geometry."); // We cannot set the value if it exists in the region; the property would not be cachable
                }
                _centroid = value;
                RaiseNotifyPersistablePropertyChanged("Centroid");
            }
        }

        /// <inheritdoc />
        public double Volume
        {
            get
            {
                // Read summary of Centroid
                if (!_volume.HasValue)
                {
                    UpdateProperties();
                }
                if (!_volume.HasValue)
                {
                    return double.NaN;
                }
                return _volume.Value;
            }
            set
            {
                if (HasGeometry)
                {
                    throw new InvalidOperationException("Cannot set the volume of a space that is associated with geometry."); // We cannot set the value if it exists in the region; the property would not be cachable
                }
                _volume = value;
                RaiseNotifyPersistablePropertyChanged("Volume");
            }
        }

        /// <inheritdoc />
        public virtual double ArrangeableArea
        {
            get
            {
                // Read summary of Centroid
                if (!_arrangeableArea.HasValue)
                {
                    UpdateProperties();
                }
                if (!_arrangeableArea.HasValue)
                {
                    return double.NaN;
                }
                return _arrangeableArea.Value;
            }
            set
            {
                if (HasGeometry)
                {
                    throw new InvalidOperationException("Cannot set the arrangeable area of a space that is associated with geometry."); // We cannot set the value if it exists in the region; the property would not be cachable
                }
                _arrangeableArea = value;
                RaiseNotifyPersistablePropertyChanged("ArrangeableArea");
            }
        }

        /// <inheritdoc />
        public double TotalArea
        {
            get
            {
                // Read summary of Centroid
                if (!_totalArea.HasValue)
                {
                    UpdateProperties();
                }
                if (!_totalArea.HasValue)
                {
                    return double.NaN;
                }
                return _totalArea.Value;
            }
            set
            {
                if (HasGeometry)
                {
                    throw new InvalidOperationException("Cannot set the total area of a space that is associated with geometry."); // We cannot set the value if it exists in the region; the property would not be cachable
                }
                _totalArea = value;
                // The name reported here differs from the property name TotalArea.
                RaiseNotifyPersistablePropertyChanged("Total Area");
            }
        }

        private void UpdatePropertiesFromRegion(IRegion region)
        {
            double area;
            IAxis2Placement coordSys;
            Vector2DVal principleXDir, principleYDir;
            // Arrangeable area is set to 0 whenever an area can be computed from the region.
            if (region != null && (region as IAreaProperties).AreaProperties(out area, out coordSys, out principleXDir, out principleYDir))
            {
                _totalArea = area;
                _arrangeableArea = 0.0;
            }

            double volume;
            Vector3DVal principleXDir3, principleYDir3, principleZDir3;
            // The centroid is taken as the origin of the coordinate system returned with the
            // volume.
            if (region != null && (region as IVolumeProperties).VolumeProperties(out volume, out coordSys, out principleXDir3, out principleYDir3, out principleZDir3))
            {
                _volume = volume;
                _centroid = coordSys.Origin;
            }
        }

        private void UpdateProperties()
        {
            UpdatePropertiesFromRegion(BrepRegion);
        }

        /// <inheritdoc />
        public virtual Extent3d Extents
        {
            get
            {
                var defaultExtents = new Extent3d();

                if (_region != null)
                {
                    return _region.Extents;
                }
                else
                {
                    return defaultExtents;
                }
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            var clone = base.Clone() as Space;

            return clone;
        }

        /// <summary>Returns true if the space is associated with a geometry region.</summary>
        public bool HasGeometry { get { return _region != null; } }

        /// <inheritdoc/>
        [SuppressMessageAttribute("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Warning bug investigation item #554. Needs updated code analysis tool.")]
        public bool Equals(Space other)
        {
            if (other == null)
            {
                return false;
            }

            // Spaces are equal when they refer to the same region object, so two spaces without
            // geometry always compare equal. GetHashCode follows this rule.
            if (BrepRegion != other.BrepRegion)
            {
                return false;
            }
            return true;
        }

        /// <inheritdoc/>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Space spaceObj = obj as Space;
            if (spaceObj == null)
            {
                return false;
            }
            else
            {
                return Equals(spaceObj);
            }
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            var region = BrepRegion;
            return region == null ? 0 : region.GetHashCode();
        }

        #region Serialization

        /// <inheritdoc />
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            {
                Guid id;
                if (reader.ReadValue("id", out id))
                {
                    _id = id;
                }
            }
            {
                string name;
                if (reader.ReadValue("name", out name))
                {
                    _name = name;
                }
            }
            {
                double? volume;
                if (reader.ReadValue("volume", out volume))
                {
                    _volume = volume;
                }
            }
            {
                double? totalArea;
                if (reader.ReadValue("totalArea", out totalArea))
                {
                    _totalArea = totalArea;
                }
                double? arrangeableArea;
                if (reader.ReadValue("arrangeableArea", out arrangeableArea))
                {
                    _arrangeableArea = arrangeableArea;
                }
            }
            {
                TonnageType tonnageType;
                if (reader.ReadValue<TonnageType>("tonnage", out tonnageType))
                {
                    _tonnageType = tonnageType;
                }
            }
            // A centroid that cannot be read is skipped, and the cache then stays empty.
            try
            {
                {
                    Point3DVal? centroid;
                    if (reader.ReadValue<Point3DVal>("centroid", out centroid))
                    {
                        _centroid = centroid;
                    }
                }
            }
            catch { }
            {
                int regionIndex;
                // The region is found from this index only when OwningComponent is set later.
                if (reader.ReadValue("regionIndex", out regionIndex))
                {
                    _regionIndex = regionIndex;
                }
            }
        }

        /// <inheritdoc />
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("id", _id);
            writer.WriteValue("name", _name);
            writer.WriteValue<double>("volume", _volume);
            writer.WriteValue<double>("totalArea", _totalArea);
            writer.WriteValue<double>("arrangeableArea", _arrangeableArea);
            writer.WriteValue<Point3DVal>("centroid", _centroid);
            writer.WriteValue<TonnageType>("tonnage", _tonnageType);
            // A region index is written only when a region exists; on reading, its absence keeps
            // _regionIndex at -1.
            if (_region != null)
            {
                writer.WriteValue("regionIndex", _region.Index);
            }
        }
        #endregion // Serialization

        #region Member variables
        /// <summary>A CENTROID value cache for future access, remains NULL if no geometry exists.</summary>
        protected Nullable<Point3DVal> _centroid = null;

        /// <summary>A VOLUME value cache for future access, remains NULL if no geometry exists.</summary>
        protected Nullable<double> _volume = null;

        /// <summary>A TOTALAREA value cache for future access, remains NULL if no geometry exists.</summary>
        protected Nullable<double> _totalArea = null;

        /// <summary>An ARRANGEABLEAREA value cache for future access, remains NULL if no geometry exists.</summary>
        protected Nullable<double> _arrangeableArea = null;

        /// <summary>
        /// Tonnage classification of this space.
        /// </summary>
        protected TonnageType _tonnageType = TonnageType.None;
        #endregion // Member variables

        #region Serializable fields
        /// <summary>Space region</summary>
        protected IRegion _region = null;

        /// <summary>Space owning component</summary>
        protected IManifoldComponent _owningComponent = null;

        /// <summary>Name of this space</summary>
        protected string _name = String.Empty;

        /// <summary>index if the region in the brep</summary>
        protected int _regionIndex = -1;

        /// <summary>Unique identifier</summary>
        protected Guid _id = Guid.NewGuid();
        #endregion // Serializable fields
    } // class Space
} // namespace
