	/// <summary>
	/// Value type holding two IPoint3d references, set together by its constructor and kept in
	/// private fields.
	/// </summary>
	internal struct PointPair
	{
		private FenleLio.Geometry.IPoint3d first;

		private FenleLio.Geometry.IPoint3d second;

		public PointPair(FenleLio.Geometry.IPoint3d firstPoint, FenleLio.Geometry.IPoint3d secondPoint)
		{
			first = firstPoint;
			second = secondPoint;
		}
	}
