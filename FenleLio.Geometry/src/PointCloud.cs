namespace FenleLio.Geometry
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using FenleLio.Framework;
    using FenleLio.Math;

    #endregion using

    /// <summary>
    /// A point cloud in real coordinates.
    /// </summary>
    public class PointCloud : GeometryImpl, IPointCloud
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointCloud"/> class.
        /// </summary>
        public PointCloud()
        {
            // The list is created before the handler is attached, so construction itself raises no
            // state change.
            _pointList = new ObservableList<Point3DVal>();

            // Link up to change notification so that changes to PointList signal a "Persistent changed event".
            _pointList.ObservableCollectionChanged += PointListCollectionChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointCloud"/> class.
        /// </summary>
        /// <param name="pointList">The points to add to the instance.</param>
        public PointCloud(IEnumerable<Point3DVal> pointList)
        {
            // The initial points are copied into a new observable list, and the handler is
            // attached only after they are loaded.
            _pointList = new ObservableList<Point3DVal>(pointList);

            // Link up to change notification so that changes to PointList signal a "Persistent changed event".
            _pointList.ObservableCollectionChanged += PointListCollectionChanged;
        }

        private void PointListCollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            // Any add, remove or replace in the list marks the cloud as changed for persistence.
            RaiseNotifyPersistableStateChanged();
        }

        #endregion Constructors

        #region IGeometry Members

        /// <summary>
        /// Place this geometry according to the axis2Placement.  Theis method modifies the target object!!!
        /// </summary>
        /// <param name="axis2Placement">The Axis 2 placement.</param>
        public override void Place(IAxis2Placement axis2Placement)
        {
            // The new positions are collected before the list is swapped, so _pointList is not
            // modified while it is being enumerated.
            var newList = new List<Point3DVal>();
            foreach (var p in _pointList)
            {
                var point = new Point3d(p);
                newList.Add(((Point3d)point.GetPlacedGeometry(axis2Placement)).Value);
            }

            if (_pointList is not null)
            {
                // The handler is detached from the old list so that it no longer raises state
                // changes for this cloud.
                _pointList.ObservableCollectionChanged -= PointListCollectionChanged;
            }

            // Replacing the whole list leads to one explicit state-change notification below,
            // instead of one per element.
            _pointList = new ObservableList<Point3DVal>(newList);

            // Link up to change notification so that changes to PointList signal a "Persistent changed event".
            _pointList.ObservableCollectionChanged += PointListCollectionChanged;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Transform this geometry according to the Transformation transformation.  This method modifies the target object!
        /// </summary>
        /// <param name="transformation">A Transformation.</param>
        public override void Transform(ITransformation transformation)
        {
            // The points are collected first so that the live list is not mutated while it is
            // being enumerated.
            var newList = new List<Point3DVal>();
            foreach (var p in _pointList)
            {
                var point = new Point3d(p);
                newList.Add(((Point3d)point.GetTransformedGeometry(transformation)).Value);
            }

            if (_pointList is not null)
            {
                // The handler is detached from the list that is about to be dropped.
                _pointList.ObservableCollectionChanged -= PointListCollectionChanged;
            }

            // The new list is wrapped and the handler is reattached. The explicit notification
            // below then reports the whole transform once.
            _pointList = new ObservableList<Point3DVal>(newList);

            // Link up to change notification so that changes to PointList signal a "Persistent changed event".
            _pointList.ObservableCollectionChanged += PointListCollectionChanged;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Gets the new placed geometry according to placement.  The specified object is unchanged.
        /// </summary>
        /// <param name="axis2Placement">The placement.</param>
        /// <returns>IGeometry.</returns>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            // Each point goes through Point3d placement, and the source list is left unchanged.
            var newList = new List<Point3DVal>();
            foreach (var p in _pointList)
            {
                var point = new Point3d(p);
                newList.Add(((Point3d)point.GetPlacedGeometry(axis2Placement)).Value);
            }

            // The copy builds its own list and subscription, so changes to the copy never notify
            // this cloud.
            return new PointCloud(newList);
        }

        /// <summary>
        /// Returns a copy of the target geometry transformed according to the Transformation transformation.  The target object is not modified.
        /// </summary>
        /// <param name="transformation">The transformation.</param>
        /// <returns>IGeometry.</returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            // The source cloud is left unchanged. Only the values in the new list are transformed.
            var newList = new List<Point3DVal>();
            foreach (var p in _pointList)
            {
                var point = new Point3d(p);
                newList.Add(((Point3d)point.GetTransformedGeometry(transformation)).Value);
            }

            return new PointCloud(newList);
        }

        #endregion IGeometry Members

        #region IPointCloud Members

        /// <summary>
        /// Returns the point at the current index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The point at the current index.</returns>
        public Point3DVal this[int index]
        {
            get
            {
                return _pointList[index];
            }
        }

        /// <summary>
        /// Gets the number of points in the point cloud.
        /// </summary>
        public int Count
        {
            get
            {
                return _pointList.Count;
            }
        }

        /// <summary>
        /// Gets the bounds of the point cloud.
        /// </summary>
        public IExtent3d Extents
        {
            get
            {
                // The bounds are recomputed from the current points on every read, so later list
                // changes are reflected.
                var bounds = new Extent3d(_pointList);
                return bounds;
            }
        }

        /// <summary>
        /// Returns a new point cloud that represents a composition of all of the points contained by
        /// the current point cloud that lie within the specified bounds.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <returns>A new point cloud.</returns>
        public IPointCloud Slice(IExtent3d bounds)
        {
            var newList = new List<Point3DVal>();
            foreach (var p in _pointList)
            {
                // Points are tested against the box's own containment rule and keep their original
                // order.
                if (bounds.ContainsPoint(p))
                {
                    newList.Add(p);
                }
            }

            // An empty result is still returned as a cloud with zero points.
            return new PointCloud(newList);
        }

        /// <summary>
        /// Imports a CSV file as a point cloud.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The point cloud</returns>
        public static IPointCloud ImportCSV(string fileName)
        {
            var newList = new List<Point3DVal>();
            // The using block closes the file even when a parse throws partway through.
            using (var source = File.OpenText(fileName)) // open source file for reading
            {
                while (!source.EndOfStream)
                {
                    // The line is non-null because EndOfStream was checked first. Commas, tabs and
                    // spaces all separate fields, and repeated separators collapse because empty
                    // entries are dropped.
                    var splits = source.ReadLine()!.Split(new[] { ',', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // A line with any field count other than three, such as a blank line or a
                    // header, is skipped without an error.
                    if (splits.Length == 3)
                    {
                        // double.Parse uses the invariant culture and throws FormatException on a
                        // non-numeric field, which ends the import.
                        newList.Add(new Point3DVal(double.Parse(splits[0], CultureInfo.InvariantCulture), double.Parse(splits[1], CultureInfo.InvariantCulture), double.Parse(splits[2], CultureInfo.InvariantCulture)));
                    }
                }
            }

            return new PointCloud(newList);
        }

        #endregion IPointCloud Members

        #region DeserializeCompoundTypeMembers and SerializeCompoundTypeMembers

        /// <summary>
        /// Deserializes the compound type members.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            var pointList = new List<Point3DVal>();
            // The existing points are cleared and replaced only when the collection was read.
            // Otherwise the current points are kept.
            if (SerializationHelper.ReadGenericRoundTrippableTypeCollection(reader, "PointList", pointList))
            {
                // Clear and AddRange act on the subscribed list, so the loaded points stay wired
                // to change notification.
                _pointList.Clear();
                _pointList.AddRange(pointList);
            }
        }

        /// <summary>
        /// Serializes the compound type members.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            // The key "PointList" must match the one read in DeserializeCompoundTypeMembers.
            SerializationHelper.WriteGenericRoundTrippableTypeCollection(writer, "PointList", _pointList);
        }

        #endregion DeserializeCompoundTypeMembers and SerializeCompoundTypeMembers

        /// <summary>
        /// This field is replaced in Place and Transform. Every instance must have
        /// PointListCollectionChanged attached to exactly the current list.
        /// </summary>
        private ObservableList<Point3DVal> _pointList;
    }
}
