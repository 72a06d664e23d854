using System;

using FenleLio.Framework;
using FenleLio.Geometry.Properties;

namespace FenleLio.Geometry
{
#if IGEOMETRY_REPEAT // Repeat of IGeometry.cs, which declares the full interface; built once from there.
    #region IGeometry
    /// <summary>
    /// Geometry that can be placed, transformed and identified by ID.
    /// </summary>
    public interface IGeometry : IAttributedPersistable, IGeometryID
    {
        void Place(IAxis2Placement axis2Placement);
        void Transform(ITransformation transformation);
        IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement);
        IGeometry GetTransformedGeometry(ITransformation transformation);
    }
    #endregion IGeometry
#endif

    /// <summary>
    /// Base for geometry; owns the optional geometry ID and the change notification.
    /// </summary>
    public abstract class GeometryImpl : AttributedPersistableBase, IGeometry
    {
        [NoAutoInitialize]
        GeomIDImpl _geomID;

        public GeometryImpl()
        {
            _geomID = new GeomIDImpl(this);
        }
        /// <summary>
        /// noGeomTrack true means no GeomIDImpl is created and the ID stays Guid.Empty.
        /// </summary>
        public GeometryImpl(bool noGeomTrack)
        {
            if (!noGeomTrack)
                _geomID = new GeomIDImpl(this);
        }

        private static System.Resources.ResourceManager _stringManager;
        protected static System.Resources.ResourceManager StringManager
        {
            get
            {
                // Created on first use; the check is not locked, so concurrent first calls may
                // each build a manager.
                if (_stringManager == null)
                    _stringManager =
                        new System.Resources.ResourceManager(typeof(Resources));
                return _stringManager;
            }
        }

        public virtual bool CanTransform(ITransformation transformation)
        {
            return false;
        }

        #region IGeometry Members

        public abstract void Place(IAxis2Placement axis2Placement);

        public abstract void Transform(ITransformation transformation);

        public abstract IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement);

        public abstract IGeometry GetTransformedGeometry(ITransformation transformation);

        [System.ComponentModel.Browsable(false)]
        public virtual bool IsValidGeometry
        {
            get { return true; }
        }

        #endregion

        public event EventHandler GeometryChanged;

        #region IGeometryID Members

        public virtual Guid GeomID
        {
            get
            {
                if (_geomID == null)
                    return Guid.Empty;
                return _geomID.GeomID;
            }
        }

        #endregion

        #region IFenleLioSerializable

        public override void SerializeCompoundTypeMembers(
            Framework.IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The ID is written and read only when it exists, so tracked and untracked objects
            // give different serialized forms.
            if (_geomID != null)
                writer.WriteSerializableInstance("GeomID", _geomID, false);
        }

        public override void DeserializeCompoundTypeMembers(
            Framework.IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            if (_geomID != null)
                reader.ReadSerializableInstance("GeomID", _geomID);
        }

        #endregion

        public override object Clone()
        {
            object clone = base.Clone();
            GeometryImpl gclone = clone as GeometryImpl;
            // The cloned ID helper is told it has a new owner.
            if (gclone != null && gclone._geomID != null)
                gclone._geomID.OnOwnerClone();
            return clone;
        }

        /// <summary>
        /// Raises GeometryChanged, then the persistable-state change.
        /// </summary>
        protected virtual void OnGeometryChanged()
        {
            if (GeometryChanged != null)
                GeometryChanged(this, System.EventArgs.Empty);
            RaiseNotifyPersistableStateChanged();
        }
    }
}
