using Pritatia;

	/// <summary>
	/// The master-curve control point pick under the name the developable-hull wizard uses.
	/// </summary>
	class ControlPointGetter : MasterCurvePointGetter
	{
		public ControlPointGetter(DevHullWizardForm form)
		  : base(form)
		{
		}

		/// <summary>Chooses the control point and the curve (0 inner, 1 outer, 2 shear) the pick moves.</summary>
		public void GetControlPoint(int pointIndex, int curveIndex)
		{
			SetTarget(pointIndex, curveIndex);
		}
	}
