	partial class ApexPointGetter
	{
		/// <summary>
		/// Chooses the apex the pick moves (0 top, 1 mid, 2 bottom), as the wizard form names it.
		/// </summary>
		public void GetApexPoint(int which)
		{
			SetTarget(which);
		}
	}
