/*
 * Shows refinement zones, boxes and cylinders, in Rhino viewports as translucent shaded solids
 * with outlines and label dots, and adds them to zoom extents. The constructor copies each valid
 * zone into a private list after scaling it about the world origin by the inverse length unit
 * factor. The draw and bounds overrides read only that list, so later changes to the source zones
 * stay unseen until a new conduit is built. Each zone's Behavior flag picks its colors: green fill
 * and selected-object dot color when true, gray fill and locked-object dot color when false.
 */
using System.Collections.Generic;
using System.Drawing;
using Pritatia.Resistance;
using Pritatia.Utilities;
using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Geometry;
using FenleLio.Framework;

namespace Pritatia.Display {
    public class SimericsRefinementZoneConduit : DisplayConduit {
        /// <summary>
        /// Zones already scaled to display units; filled once in the constructor and only read
        /// afterward.
        /// </summary>
        private List<SimericsRefinementZone> zoneList;

        private DisplayMaterial activeMaterial;

        private DisplayMaterial inactiveMaterial;

        public SimericsRefinementZoneConduit(IEnumerable<SimericsRefinementZone> zones) {
            zoneList = new List<SimericsRefinementZone>();
            // The second argument is the material transparency, so both fills stay see-through.
            activeMaterial = new DisplayMaterial(Color.Green, 0.4);
            inactiveMaterial = new DisplayMaterial(Color.Gray, 0.4);
            // A single scale about the origin serves every zone; for example, if the factor is
            // 0.001, a box corner at (2000, 0, 0) is drawn at (2, 0, 0).
            Transform transform = Transform.Scale(new Point3d(0.0, 0.0, 0.0), OrcaManager.Manager().UnitScaleFactor.InverseScale(BaseDimension.Length, 1.0));
            foreach (var item in zones) {
                switch (item.Type) {
                case RefinementZoneType.BoundingBox:
                    if (item.BoundingBox.IsValid) {
                        var boundingBox = item.BoundingBox;
                        // BoundingBox is a struct, so only the local copy is scaled and the
                        // caller's zone stays unchanged; a failed transform drops the zone.
                        if (boundingBox.Transform(transform)) {
                            zoneList.Add(new SimericsRefinementZone(item.Revision, item.Enable, boundingBox.Min, boundingBox.Max, item.Behavior));
                        }
                    }
                    break;
                case RefinementZoneType.Cylinder:
                    if (item.CylinderZone.IsValid) {
                        // The cylinder is rebuilt from a circle on its base plane so the transform
                        // scales plane and radius, while the scalar height is scaled separately
                        // with the same factor.
                        var circle = new Circle(item.CylinderZone.BasePlane, item.CylinderZone.Radius);
                        if (circle.Transform(transform)) {
                            zoneList.Add(new SimericsRefinementZone(item.Revision, item.Enable, circle, OrcaManager.Manager().UnitScaleFactor.InverseScale(BaseDimension.Length, item.CylinderZone.TotalHeight), item.Behavior));
                        }
                    }
                    break;
                }
            }
        }

        protected override void PostDrawObjects(DrawEventArgs e) {
            base.PostDrawObjects(e);
            foreach (SimericsRefinementZone item in zoneList) {
                RefinementZoneType type = item.Type;
                if (type == RefinementZoneType.BoundingBox) {
                    BoundingBox boundingBox = item.BoundingBox;
                    if (boundingBox.IsValid) {
                        // The outline always uses the selected-object color; only the fill depends
                        // on Behavior.
                        e.Display.DrawBox(item.BoundingBox, AppearanceSettings.SelectedObjectColor);
                        e.Display.DrawBrepShaded(boundingBox.ToBrep(), item.Behavior ? activeMaterial : inactiveMaterial);
                    }
                } else if (type == RefinementZoneType.Cylinder) {
                    Cylinder cylinderZone = item.CylinderZone;
                    if (cylinderZone.IsValid) {
                        e.Display.DrawCylinder(item.CylinderZone, AppearanceSettings.SelectedObjectColor);
                        // Both ends are capped so the shaded fill is a closed solid.
                        e.Display.DrawBrepShaded(cylinderZone.ToBrep(true, true), item.Behavior ? activeMaterial : inactiveMaterial);
                    }
                }
            }
        }

        protected override void DrawForeground(DrawEventArgs e) {
            base.DrawForeground(e);
            foreach (SimericsRefinementZone item in zoneList) {
                RefinementZoneType type = item.Type;
                if (type == RefinementZoneType.BoundingBox) {
                    BoundingBox boundingBox = item.BoundingBox;
                    if (boundingBox.IsValid) {
                        // The dot shows the zone's Revision text at the box center.
                        e.Display.DrawDot(boundingBox.Center, item.Revision, item.Behavior ? AppearanceSettings.SelectedObjectColor : AppearanceSettings.LockedObjectColor, System.Drawing.Color.Black);
                    }
                } else if (type == RefinementZoneType.Cylinder) {
                    Cylinder cylinderZone = item.CylinderZone;
                    if (cylinderZone.IsValid) {
                        // The label position comes from the bounding box of the uncapped surface.
                        BoundingBox boundingBox2 = cylinderZone.ToBrep(false, false).GetBoundingBox(accurate: true);
                        e.Display.DrawDot(boundingBox2.Center, item.Revision, item.Behavior ? AppearanceSettings.SelectedObjectColor : AppearanceSettings.LockedObjectColor, System.Drawing.Color.Black);
                    }
                }
            }
        }

        protected override void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs e) {
            base.CalculateBoundingBoxZoomExtents(e);
            // Reusing the normal bounds makes zoom extents frame every listed zone.
            CalculateBoundingBox(e);
        }

        protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) {
            base.CalculateBoundingBox(e);
            foreach (SimericsRefinementZone item in zoneList) {
                switch (item.Type) {
                case RefinementZoneType.BoundingBox:
                    if (item.BoundingBox.IsValid) {
                        e.IncludeBoundingBox(item.BoundingBox);
                    }
                    break;
                case RefinementZoneType.Cylinder:
                    if (item.CylinderZone.IsValid) {
                        // The cylinder's extents come from its revolved surface with an accurate,
                        // tight bounding box.
                        BoundingBox boundingBox = item.CylinderZone.ToRevSurface().GetBoundingBox(accurate: true);
                        e.IncludeBoundingBox(boundingBox);
                    }
                    break;
                }
            }
        }
    }
}
