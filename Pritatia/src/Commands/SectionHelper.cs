#define TRACE

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Pritatia.Geometry;
using Layer = Pritatia.HullAssistant.Wizard.Commands.LayersBy;


namespace Pritatia.Commands
{
	/// <summary>
	/// Section definition
	/// </summary>
	public class SectionHelper
	{
		/// <summary>
		/// Indexed by (int)ltype, so the array needs one entry per Layer value; ResetName builds
		/// two, new-build name first, then the existing prefix.
		/// </summary>
		private string[] names;
		private SectionType type;
		private Layer ltype;
		private double angle;
		private string locationText;
		private RMA.OpenNURBS.OnColor color;
		private bool calculate;

		/// <summary>
		/// The names array is copied, so renaming the copy leaves other as it was.
		/// </summary>
		public SectionHelper(SectionHelper other)
		{
			this.type = other.SectionType;
			this.ltype = other.LayerType;
			this.SetName((string[])other.GetNames().Clone());
			this.locationText = other.SectionList;
			this.angle = other.Angle;
			this.color = other.Color;
			this.calculate = other.Calculate;
		}

		public SectionHelper(SectionType stype, Layer ltype, string[] names, string locationText, double angle, RMA.OpenNURBS.OnColor color, bool calculate)
		{
			this.type = stype;
			this.ltype = ltype;
			this.SetName(names);
			this.locationText = locationText;
			// Goes through the Angle setter, so Bow, Stem and Chine store 0.0 whatever angle is
			// passed; the copy constructor writes the field directly.
			this.Angle = angle;
			this.color = color;
			this.calculate = calculate;
		}

		public SectionHelper(SectionType stype)
		{
			this.type = stype;
			this.ltype = Layer.Newbuild;
			this.ResetName();
			this.locationText = "";
			this.angle = 0.0;
			this.color = new RMA.OpenNURBS.OnColor();
			this.calculate = true;
		}

		/// <summary>
		/// Section Type
		/// </summary>
		public SectionType SectionType
		{
			get { return this.type; }
		}

		/// <summary>
		/// Planar type
		/// </summary>
		public PlaneType PlanarType
		{
			get
			{
				switch (type)
				{
					case Pritatia.Geometry.SectionType.Bow:
						return PlaneType.Frame;
					case Pritatia.Geometry.SectionType.Stem:
						return PlaneType.Profile;
					case Pritatia.Geometry.SectionType.Chine:
						return PlaneType.Plan;
					case Pritatia.Geometry.SectionType.Sheer:
						return PlaneType.Profile;
					case Pritatia.Geometry.SectionType.KeelLine:
						return PlaneType.Plan;
					case Pritatia.Geometry.SectionType.WaterLine:
						return PlaneType.Frame;
					default:
						return PlaneType.Frame;
				}
			}
		}		

		/// <summary>
		/// Layer type: newbuild or existing
		/// </summary>
		public Layer LayerType
		{
			get { return this.ltype; }
			set { this.ltype = value; }
		}

		/// <summary>
		/// Section Angle
		/// </summary>
		public double Angle
		{
			get
			{
				// Bow, Stem and Chine always report 0.0, even if the field holds another value.
				switch (type)
				{
					case Pritatia.Geometry.SectionType.Bow:
					case Pritatia.Geometry.SectionType.Stem:
					case Pritatia.Geometry.SectionType.Chine:
						return 0.0;
					default:
						return this.angle;
				}
			}
			set
			{
				switch (type)
				{
					case Pritatia.Geometry.SectionType.Bow:
					case Pritatia.Geometry.SectionType.Stem:
					case Pritatia.Geometry.SectionType.Chine:
						this.angle = 0.0;
						break;
					default:
						this.angle = value;
						break;
				}
			}
		}

		/// <summary>
		/// Section locations
		/// </summary>
		public string SectionList
		{
			get { return this.locationText; }
			set { this.locationText = value; }
		}

		/// <summary>
		/// Section locations
		/// </summary>
		public IList<double> Locations
		{
			get
			{
				// An empty text gives an empty collection, while a text that fails to parse gives
				// null, so callers must tell the two apart. A null text throws here.
				if (this.locationText.Length <= 0)
					return new List<double>();

				IList<double> locations;
				if (StringToLocationList.GetLocations(this.locationText, out locations))
					return locations;

				return null;
			}
		}

		/// <summary>
		/// Color of the section
		/// </summary>
		public RMA.OpenNURBS.OnColor Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		/// <summary>
		/// Name of the section
		/// </summary>
		public string Name
		{
			// Reads the entry for the current layer, so changing LayerType switches which name is
			// read or written.
			get { return this.names[(int)this.ltype]; }
			set { this.names[(int)this.ltype] = value; }
		}

		/// <summary>
		/// Calculate flag (yes or no)
		/// </summary>
		public bool Calculate
		{
			get { return this.calculate; }
			set { this.calculate = value; }
		}

		public string StringSectionType()
		{
			return this.type.ToString();
		}

		public void ResetName()
		{
			// Remove(3) keeps the first three characters of the type name, e.g. "Sheer" gives
			// "She_"; it throws if the name is shorter than three.
			this.names = new string[] { this.SectionType.ToString(), String.Format("{0}_", this.SectionType.ToString().Remove(3)) };
		}

		public void SetName(string[] names)
		{
			this.names = names;
		}

		public string[] GetNames()
		{
			return this.names;
		}

		public string PrefixOrName()
		{
			// Existing-layer sections use the stored string as a prefix rather than a full name.
			if (this.ltype == Layer.Newbuild)
				return "Name";
			else
				return "Prefix";
		}
	}	
}
