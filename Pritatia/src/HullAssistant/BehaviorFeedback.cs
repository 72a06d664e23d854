using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Display;
using Rhino.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Draws the developable-hull wizard's construction geometry: apex points, master curves,
    /// the sheer curve, extension previews and panel labels.
    /// </summary>
    public class BehaviorFeedback : DisplayConduit
    {
        private readonly List<Tuple<Point3d, string>> labels = new List<Tuple<Point3d, string>>();

        /// <summary>Apex points shown.</summary>
        public List<Point3d> _constructapex = new List<Point3d>();

        /// <summary>Master curves shown.</summary>
        public List<NurbsCurve> _innermastercurve = new List<NurbsCurve>();

        /// <summary>The sheer curve shown, or null.</summary>
        public NurbsCurve _outermastercurve;

        /// <summary>Master curves of the extension preview.</summary>
        public List<Curve> _futuremastercurve = new List<Curve>();

        /// <summary>Extension curves of the preview.</summary>
        public List<Curve> _futureshearcurve = new List<Curve>();

        /// <summary>True draws the extensions dotted (ghosted).</summary>
        public bool _ghosted;

        private readonly Color Color = Color.DarkOrange;

        public void SetPanelLabels(List<Tuple<Point3d, string>> panelLabels)
        {
            labels.Clear();
            if (panelLabels != null)
                labels.AddRange(panelLabels);
        }

        public List<Tuple<Point3d, string>> GetLabels()
        {
            return labels;
        }

        /// <summary>Box around everything shown, invalid when nothing is.</summary>
        public OnBoundingBox BoundingBox
        {
            get
            {
                OnBoundingBox box = new OnBoundingBox();
                foreach (Point3d p in _constructapex)
                    box.Union(new OnBoundingBox(new On3dPoint(p.X, p.Y, p.Z), new On3dPoint(p.X, p.Y, p.Z)));
                List<Curve> curves = new List<Curve>();
                curves.AddRange(_innermastercurve);
                if (_outermastercurve != null)
                    curves.Add(_outermastercurve);
                curves.AddRange(_futuremastercurve);
                curves.AddRange(_futureshearcurve);
                foreach (Curve curve in curves)
                {
                    if (curve == null)
                        continue;
                    Rhino.Geometry.BoundingBox b = curve.GetBoundingBox(true);
                    if (b.IsValid)
                        box.Union(new OnBoundingBox(new On3dPoint(b.Min.X, b.Min.Y, b.Min.Z), new On3dPoint(b.Max.X, b.Max.Y, b.Max.Z)));
                }
                return box;
            }
        }

        protected override void DrawForeground(DrawEventArgs e)
        {
            foreach (Point3d p in _constructapex)
                e.Display.DrawPoint(p, Color);
            foreach (NurbsCurve curve in _innermastercurve)
                if (curve != null)
                    e.Display.DrawCurve(curve, Color, 2);
            if (_outermastercurve != null)
                e.Display.DrawCurve(_outermastercurve, Color, 2);
            foreach (Curve curve in _futuremastercurve)
                if (curve != null)
                    e.Display.DrawCurve(curve, Color, 1);
            foreach (Curve curve in _futureshearcurve)
            {
                if (curve == null)
                    continue;
                if (_ghosted)
                    e.Display.DrawDottedLine(curve.PointAtStart, curve.PointAtEnd, Color);
                else
                    e.Display.DrawCurve(curve, Color, 1);
            }
            foreach (Tuple<Point3d, string> label in labels)
                e.Display.DrawDot(label.Item1, label.Item2);
        }
    }
}
