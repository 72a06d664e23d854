/*
 * Runs an interactive Rhino point-picking session that edits a propulsor disk's location, axis
 * direction, diameter, hub diameter and thickness. The constructor copies the model's values into
 * local fields, converting lengths out of metres. GetGeometry then loops on Get(). Each chosen
 * option sets a pending mode. OnDynamicDraw updates that mode's field from the cursor and previews
 * the disk, while typed numbers or "x,y,z" strings set the field directly. The public properties
 * convert the edited fields back to metres for the caller to read after GetGeometry returns.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;

using FenleLio.Framework;

using Norsavan.ProductModel;

namespace Pritatia
{
    public class GetPropulsorGeometry : GetPoint
    {
        /// <summary>
        /// Unknown means no value is being edited: the option list is offered. Each other member
        /// names the single field that cursor or typed input will change.
        /// </summary>
        protected enum Mode
        {
            Unknown = 0,
            Diameter = 1,
            HubDiameter = 2,
            Thickness = 3,
            Origin = 4,
            Direction = 5
        }

        /// <summary>
        /// Diameters are stored as radii: a model diameter of 2.0 becomes m_diameter 1.0 before the
        /// unit conversion. The direction is copied unconverted because it is a direction, not a
        /// length.
        /// </summary>
        public GetPropulsorGeometry(Resistance.ISimericsPropulsorModel propulsor)
        {
            if (propulsor == null)
                throw new ArgumentNullException("Null propulsor argument.");
            _propulsor = propulsor;

            m_diameter = Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthTo(BaseDimension.M, .5 * _propulsor.Diameter);
            m_hubdiameter = Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthTo(BaseDimension.M, .5 * _propulsor.HubDiameter);
            m_origin = new Point3d(
                Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthTo(BaseDimension.M, _propulsor.Placement.Origin.X),
                Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthTo(BaseDimension.M, _propulsor.Placement.Origin.Y),
                Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthTo(BaseDimension.M, _propulsor.Placement.Origin.Z));
            m_thickness = Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthTo(BaseDimension.M, _propulsor.Thickness);
            m_direction = new Vector3d(_propulsor.Placement.XAxis.X, _propulsor.Placement.XAxis.Y, _propulsor.Placement.XAxis.Z);

            // Numbers and strings are accepted so that values can be typed while a mode is
            // pending. AcceptNothing lets Enter end the session with success.
            SetCommandPrompt("Select propulsor geometry option.");
            AcceptNothing(true);
            AcceptString(true);
            AcceptNumber(true, false);
            ClearConstraints();
            PermitConstraintOptions(false);
            ConstrainToConstructionPlane(true);
        }

        /// <summary>
        /// Doubles the stored radius back to a diameter before converting to metres, so a radius of
        /// 1.5 reports as 3.0 in display units.
        /// </summary>
        public double PropulsorDiameter
        {
            get { return Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthFrom(BaseDimension.M, 2 * m_diameter); }
        }

        public double PropulsorHubDiameter
        {
            get { return Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthFrom(BaseDimension.M, 2 * m_hubdiameter); }
        }

        public double PropulsorThickness
        {
            get { return Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthFrom(BaseDimension.M, m_thickness); }
        }

        public FenleLio.Geometry.Vector3d PropulsorOrigin
        {
            get
            {
                return new FenleLio.Geometry.Vector3d(
                    Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthFrom(BaseDimension.M, m_origin.X),
                    Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthFrom(BaseDimension.M, m_origin.Y),
                    Utilities.OrcaManager.Instance.DimensionSetting.ConvertLengthFrom(BaseDimension.M, m_origin.Z));
            }
        }

        /// <summary>
        /// Unitizes the stored direction in place before copying it, so the field itself becomes
        /// unit length after a read.
        /// </summary>
        public FenleLio.Geometry.Vector3d PropulsorAxis
        {
            get
            {
                m_direction.Unitize();
                return new FenleLio.Geometry.Vector3d(m_direction.X, m_direction.Y, m_direction.Z);
            }
        }

        /// <summary>
        /// Options are rebuilt on every pass and only while no mode is pending. A pending mode
        /// therefore leaves only a point pick, number, string, Enter or cancel as possible input.
        /// </summary>
        public Result GetGeometry()
        {
            while (true)
            {
                ClearCommandOptions();
                // Maps the index returned by AddOption to its mode. Key 0 stands for Unknown, and
                // unmatched option indexes are ignored below.
                var optmode = new Dictionary<int, Mode> { { 0, Mode.Unknown } };
                if (m_mode == Mode.Unknown)
                {
                    optmode.Add(AddOption("Location",
                        String.Format(Globalization.CurrentCulture, "{0:F3},{1:F3},{2:F3}", m_origin.X, m_origin.Y, m_origin.Z)), Mode.Origin);
                    optmode.Add(AddOption("Direction",
                        String.Format(Globalization.CurrentCulture, "{0:F3},{1:F3},{2:F3}", m_direction.X, m_direction.Y, m_direction.Z)), Mode.Direction);
                    optmode.Add(AddOption("Diameter",
                        String.Format(Globalization.CurrentCulture, "{0:F3}", 2 * m_diameter)), Mode.Diameter);
                    optmode.Add(AddOption("HubDiameter",
                        String.Format(Globalization.CurrentCulture, "{0:F3}", 2 * m_hubdiameter)), Mode.HubDiameter);
                    optmode.Add(AddOption("Thickness",
                        String.Format(Globalization.CurrentCulture, "{0:F3}", m_thickness)), Mode.Thickness);
                    SetCommandPrompt("Select propulsor geometry option.");
                }

                var gr = Get();
                switch (gr)
                {
                    case GetResult.Cancel:
                        return Result.Cancel;
                    case GetResult.Nothing:
                        return Result.Success;
                    // OnDynamicDraw has already written the cursor-derived value into the pending
                    // field, so a click only needs to close the mode.
                    case GetResult.Point:
                        m_mode = Mode.Unknown;
                        break;
                    case GetResult.Option:
                        if (optmode.ContainsKey(OptionIndex()) == false)
                            continue;
                        m_mode = optmode[OptionIndex()];
                        // In Direction mode the reference point sits at the tip of the current
                        // axis arrow. Every other mode uses the origin.
                        if (m_mode == Mode.Direction)
                            SetBasePoint(m_origin + m_direction, true);
                        else
                            SetBasePoint(m_origin, true);
                        SetCommandPrompt(String.Format(Globalization.CurrentCulture, "Enter the input {0} value", m_mode.ToString()));
                        break;
                    // Typed values outside the pending mode, and values of zero or less, are
                    // ignored and the mode stays open. A typed diameter of 3.0 stores a radius of
                    // 1.5.
                    case GetResult.Number:
                        switch (m_mode)
                        {
                            case Mode.HubDiameter:
                                if (Number() <= 0)
                                    continue;
                                m_hubdiameter = 0.5 * Number();
                                m_mode = Mode.Unknown;
                                break;
                            case Mode.Diameter:
                                if (Number() <= 0)
                                    continue;
                                m_diameter = 0.5 * Number();
                                m_mode = Mode.Unknown;
                                break;
                            case Mode.Thickness:
                                if (Number() <= 0)
                                    continue;
                                m_thickness = Number();
                                m_mode = Mode.Unknown;
                                break;
                            default:
                                continue;
                        }
                        break;
                    // Only Location and Direction take text. Input must split on commas into
                    // exactly three parsable numbers. For example, "0,0,1" as a direction becomes
                    // the unit vector (0,0,1), while "0,0,0" is rejected because a zero axis
                    // cannot be unitized.
                    case GetResult.String:
                        if (m_mode != Mode.Origin && m_mode != Mode.Direction)
                            continue;
                        var items = StringResult().Split(',');
                        if (items == null || items.Length != 3)
                            continue;
                        double x, y, z;
                        if (Double.TryParse(items[0], out x) == false || Double.TryParse(items[1], out y) == false || Double.TryParse(items[2], out z) == false)
                            continue;
                        if (m_mode == Mode.Direction)
                        {
                            var direction = new Vector3d(x, y, z);
                            if (direction.IsZero)
                                continue;
                            direction.Unitize();
                            m_direction = direction;
                            m_mode = Mode.Unknown;
                        }
                        else
                        {
                            m_origin = new Point3d(x, y, z);
                            m_mode = Mode.Unknown;
                        }
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Called for each cursor move. It writes the pending field from e.CurrentPoint, so a later
        /// Point result keeps the last previewed value.
        /// </summary>
        protected override void OnDynamicDraw(GetPointDrawEventArgs e)
        {
            base.OnDynamicDraw(e);
            try
            {
                // Runs at most once. Its breaks skip the rest of the drawing when there is nothing
                // more to show.
                while (true)
                {
                    var name = String.Empty;
                    switch (m_mode)
                    {
                        case Mode.Diameter:
                            // The radius is the cursor's distance to the infinite axis line
                            // through the origin, not to the unit-length segment.
                            m_diameter = (new Line(m_origin, m_direction)).DistanceTo(e.CurrentPoint, false);
                            name = String.Format(Globalization.CurrentCulture, "Diameter = {0:F3}", 2 * m_diameter);
                            break;
                        case Mode.HubDiameter:
                            // The hub radius is capped at the current disk radius, so dragging
                            // outside the disk stops at the rim.
                            m_hubdiameter = Math.Min(m_diameter, (new Line(m_origin, m_direction)).DistanceTo(e.CurrentPoint, false));
                            name = String.Format(Globalization.CurrentCulture, "HubDiameter = {0:F3}", 2 * m_hubdiameter);
                            break;
                        case Mode.Thickness:
                            // The signed distance from the disk plane is clamped so that a cursor
                            // behind the plane gives thickness 0.
                            m_thickness = Math.Max(0, (new Plane(m_origin, m_direction)).DistanceTo(e.CurrentPoint));
                            name = String.Format(Globalization.CurrentCulture, "Thickness = {0:F3}", m_thickness);
                            break;
                        case Mode.Origin:
                            m_origin = e.CurrentPoint;
                            name = String.Format(Globalization.CurrentCulture, "Location = {0:F3},{1:F3},{2:F3}", m_origin.X, m_origin.Y, m_origin.Z);
                            break;
                        case Mode.Direction:
                            // No label is set for Direction, so the text drawn for this mode is
                            // empty.
                            m_direction = e.CurrentPoint - m_origin;
                            m_direction.Unitize();
                            break;
                    }

                    e.Display.DrawPoint(m_origin, PointStyle.Simple, 4, AppearanceSettings.TrackingColor);
                    // The arrow runs from the origin along the axis for the thickness plus the
                    // radius, or the thickness plus 1 while the radius is zero, so it stays
                    // visible.
                    e.Display.DrawArrow(new Line(m_origin, m_direction, FenleLio.Math.Utility.IsZero(m_diameter) ? m_thickness + 1 : m_thickness + m_diameter), AppearanceSettings.SelectedObjectColor);

                    // Both circles lie in a plane whose normal is the reversed axis. The disk
                    // therefore extends from the origin against the direction of the arrow.
                    var c1 = new Circle(new Plane(m_origin, -m_direction), m_origin, m_diameter);
                    var c2 = new Circle(new Plane(m_origin, -m_direction), m_origin, m_hubdiameter);

                    // With no radius, only the origin point and the arrow are drawn.
                    if (FenleLio.Math.Utility.IsZero(m_diameter))
                        break;

                    // With no mode pending and a nonzero thickness, the disk is shown as a shaded
                    // solid instead of outline circles.
                    if ((m_mode == Mode.Unknown) && !FenleLio.Math.Utility.IsZero(m_thickness))
                    {
                        var disk = Brep.CreateFromCylinder(new Cylinder(c1, m_thickness), true, true);
                        var breps = new Brep[] { disk };
                        if (!FenleLio.Math.Utility.IsZero(m_hubdiameter))
                        {
                            var hub = Brep.CreateFromCylinder(new Cylinder(c2, m_thickness), true, true);
                            // Subtracts the hub cylinder from the disk. If the difference yields
                            // null, the shaded solid is not drawn.
                            breps = Brep.CreateBooleanDifference(disk, hub, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                        }

                        if (breps != null)
                        {
                            foreach (var brep in breps)
                                e.Display.DrawBrepShaded(brep, displayMaterial);
                        }
                        break;
                    }

                    e.Display.Draw2dText(name, AppearanceSettings.TrackingColor, e.CurrentPoint, true);
                    e.Display.DrawCircle(c1, AppearanceSettings.FeedbackColor);
                    e.Display.DrawCircle(c2, AppearanceSettings.FeedbackColor);

                    // Moves both circles by the thickness opposite to the axis, so the outlines
                    // show both faces of the disk.
                    c1.Translate(-m_thickness * m_direction);
                    c2.Translate(-m_thickness * m_direction);

                    e.Display.DrawCircle(c1, AppearanceSettings.FeedbackColor);
                    e.Display.DrawCircle(c2, AppearanceSettings.FeedbackColor);
                    break;
                }
            }
            catch
            { }
        }
        
        /// <summary>
        /// Kept only for the constructor. Edited values are returned through the properties, not
        /// written back into the model.
        /// </summary>
        private Resistance.ISimericsPropulsorModel _propulsor = null;
        private Mode m_mode = Mode.Unknown;
        /// <summary>
        /// Radius in display units, not a diameter. The same holds for m_hubdiameter.
        /// </summary>
        private double m_diameter;
        private double m_hubdiameter;
        private double m_thickness;
        private Point3d m_origin;
        /// <summary>
        /// May be non-unit until set from typed input, a drag or a read of PropulsorAxis.
        /// </summary>
        private Vector3d m_direction;
        /// <summary>
        /// Material used only for the shaded disk preview.
        /// </summary>
        private DisplayMaterial displayMaterial = new DisplayMaterial(AppearanceSettings.SelectedObjectColor);
    }
}
