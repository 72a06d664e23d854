using System;
using System.Collections.Generic;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Commercial ship hull: round bilge, parallel midbody, keel rise fore and aft, flare and
    /// deadrise blended aft, mid and forward.
    /// </summary>
    [Serializable]
    public class ShipAssistant : HullAssistantBase
    {
        public ShipAssistant() : base("Ship Hull Assistant")
        {
        }

        protected override IDictionary<string, object> DefaultParameters()
        {
            return new Dictionary<string, object>
            {
                { "LengthOnDeck", 120.0 }, { "BeamOnDeck", 20.0 }, { "BeamAtTransom", 0.85 },
                { "BowDepth", 12.0 }, { "TransomDepth", 11.0 }, { "Draft", 7.0 }, { "TransomHeight", 5.0 },
                { "DeckTaperAft", 0.1 }, { "DeckTaperFwd", 0.1 }, { "KeelRisePt", 0.15 },
                { "KeelRiseRateFwd", 1.0 }, { "KeelRiseRateAft", 1.0 }, { "StemRake", 20.0 }, { "TransomRake", 10.0 },
                { "DeadriseMid", 1.0 }, { "DeadriseAft", 5.0 }, { "DeadriseFwd", 10.0 },
                { "SectionTightnessMid", 0.9 }, { "SectionTightnessAft", 0.7 }, { "SectionTightnessFwd", 0.6 },
                { "StationMaxArea", 0.5 }, { "FlareMid", 0.0 }, { "FlareFwd", 15.0 }, { "FlareAft", 5.0 },
                { "SlopeMid", 0.0 }, { "SlopeFwd", 0.0 }, { "SlopeAft", 0.0 },
                { "BowRounding", 0.5 }, { "BowCurvature", 0.5 }, { "ForefootShape", 0.5 }, { "PrismaticControl", 0.6 },
                { "SheerHeight", 0.0 }, { "SheerHeightPosition", 0.5 },
                { "BulbEnabled", false }, { "BulbUseDefaultTipHeight", true }, { "BulbLength", 0.0 }, { "BulbWidth", 0.0 },
                { "BulbHeight", 0.0 }, { "BulbFullnessLo", 0.5 }, { "BulbFullnessHi", 0.5 }, { "BulbCutHeight", 0.0 },
                { "BulbTipHeight", 0.5 }, { "BulbTipWidth", 0.5 }, { "BulbFairing", 0.5 }, { "BulbBottomProfile", 0.5 },
                { "NRows", 9 }, { "NCols", 13 }
            };
        }

        /// <summary>Value blended aft (u = 0), mid (u = 0.5) and forward (u = 1).</summary>
        private double Blend(string aft, string mid, string fwd, double u)
        {
            // A missing key reads as 0. Each half is a straight line: with DeadriseAft 5 and
            // DeadriseMid 1, u = 0.25 gives Lerp(5, 1, 0.5) = 3.
            return u < 0.5 ? Lerp(GetDouble(aft, 0), GetDouble(mid, 0), u / 0.5) : Lerp(GetDouble(mid, 0), GetDouble(fwd, 0), (u - 0.5) / 0.5);
        }

        /// <summary>
        /// The bulbous bow when enabled: a half ellipsoid (length, width, height) on the centreplane
        /// at the forefoot, reaching forward of the stem by most of its length.
        /// </summary>
        protected override void AddExtraSurfaces(List<RMA.OpenNURBS.OnSurface> surfaces, RMA.OpenNURBS.On3dPoint[,] net, bool port, bool both)
        {
            double length = GetDouble("BulbLength", 0), width = GetDouble("BulbWidth", 0), height = GetDouble("BulbHeight", 0);
            if (!GetBool("BulbEnabled", false) || length <= 0 || width <= 0 || height <= 0)
                return;
            // The bulb is anchored at the net point in the last row and first column.
            RMA.OpenNURBS.On3dPoint stemFoot = net[net.GetLength(0) - 1, 0];
            double tip = GetBool("BulbUseDefaultTipHeight", true) ? 0.5 : GetDouble("BulbTipHeight", 0.5);
            // The centre is at least half the height up, so the bulb's lowest point never goes
            // below z = 0. With the default tip 0.5 and Draft 7, the centre is at 3.5 unless the
            // height exceeds 7.
            double cz = Math.Max(0.5 * height, GetDouble("Draft", 7.0) * tip);
            // x runs from x0 to x0 + length, so 70% of the length lies forward of the anchor. For
            // example, a length of 10 spans from 3 aft of it to 7 forward.
            double x0 = stemFoot.x - 0.3 * length;
            const int along = 9, around = 7;
            foreach (double side in new[] { 1.0, -1.0 })
            {
                // Port with "both" unset skips the starboard (+1) pass, and starboard with "both"
                // unset skips the port pass; with "both" set, both sides are built.
                if ((side > 0 && port && !both) || (side < 0 && !port && !both))
                    continue;
                RMA.OpenNURBS.On3dPoint[,] points = new RMA.OpenNURBS.On3dPoint[along, around];
                for (int i = 0; i < along; i++)
                {
                    // Since r = sin(a) is 0 at a = 0 and a = pi, both ends close to a point. The
                    // cosine in x spaces the rows more closely near the ends.
                    double a = Math.PI * i / (along - 1);
                    double r = Math.Sin(a);
                    double x = x0 + 0.5 * length * (1 - Math.Cos(a));
                    for (int k = 0; k < around; k++)
                    {
                        // b runs from -pi/2 (bottom) to pi/2 (top), so cos(b) >= 0 and y is never
                        // negative; the side sign is handled by Surface.
                        double b = Math.PI * k / (around - 1) - Math.PI / 2;
                        points[i, k] = new RMA.OpenNURBS.On3dPoint(x, 0.5 * width * r * Math.Cos(b), cz + 0.5 * height * r * Math.Sin(b));
                    }
                }
                RMA.OpenNURBS.OnNurbsSurface bulb = Surface(points, side, 4);
                bulb.SetUserString("Name", side > 0 ? "Bulb Stbd" : "Bulb Port");
                surfaces.Add(bulb);
            }
        }

        protected override Station StationAt(double u)
        {
            double half = 0.5 * GetDouble("BeamOnDeck", 20.0)
                * PlanShape(u, GetDouble("BeamAtTransom", 0.85), GetDouble("StationMaxArea", 0.5), GetDouble("PrismaticControl", 0.6));
            // The aft term is full at u = 0 and gone from u = 0.3 on. The forward term starts at u
            // = 0.7 and is full at u = 1; DeckTaperFwd 0.1 gives 0.9 of the breadth at the bow.
            double taper = 1.0 - GetDouble("DeckTaperAft", 0) * Math.Pow(Math.Max(0, 1 - u / 0.3), 2) - GetDouble("DeckTaperFwd", 0) * Math.Pow(Math.Max(0, (u - 0.7) / 0.3), 2);
            // The clamp keeps the half-breadth from going negative when the tapers add to more
            // than 1.
            half *= Math.Max(0.0, taper);

            double pos = GetDouble("SheerHeightPosition", 0.5);
            // The sheer hump peaks at pos and falls to zero at the farther end. With pos 0.5, it
            // is SheerHeight at mid and 0 at both ends.
            double depth = Lerp(GetDouble("TransomDepth", 11), GetDouble("BowDepth", 12), u)
                + GetDouble("SheerHeight", 0) * Math.Max(0, 1 - Math.Pow((u - pos) / Math.Max(pos, 1 - pos), 2));

            // Keel: flat amidships, rising to the transom aft and to the forefoot forward.
            double keel = 0.0;
            double aftEnd = 0.25;
            if (u < aftEnd)
                keel = GetDouble("TransomHeight", 5.0) * Math.Pow(1 - u / aftEnd, 1 + GetDouble("KeelRiseRateAft", 1));
            // The 0.01 floor keeps 1 - riseStart from reaching zero in the division below. The
            // default KeelRisePt 0.15 starts the rise at u = 0.85.
            double riseStart = 1.0 - Math.Max(0.01, GetDouble("KeelRisePt", 0.15));
            // If KeelRisePt exceeds 0.75, the two rises overlap, and this forward value replaces
            // the aft one there.
            if (u > riseStart)
                keel = GetDouble("Draft", 7.0) * (1 - GetDouble("ForefootShape", 0.5)) * Math.Pow((u - riseStart) / (1 - riseStart), 1 + GetDouble("KeelRiseRateFwd", 1));

            double deadrise = Deg(Blend("DeadriseAft", "DeadriseMid", "DeadriseFwd", u));
            double flare = Deg(Blend("FlareAft", "FlareMid", "FlareFwd", u));
            double tightness = Math.Min(1, Math.Max(0, Blend("SectionTightnessAft", "SectionTightnessMid", "SectionTightnessFwd", u)));

            Station s = new Station();
            s.KeelZ = keel;
            s.SheerY = half;
            // SheerZ never falls below the keel, so SheerZ - keel is never negative in the chine
            // lines.
            s.SheerZ = Math.Max(keel, depth);
            // The chine sits inboard of the sheer by half the side height times tan(flare), and
            // never crosses the centreplane.
            s.ChineY = Math.Max(0.0, half - (s.SheerZ - keel) * 0.5 * Math.Tan(flare));
            // The chine height is capped at the sheer. Lower tightness adds up to 10% of the side
            // height.
            s.ChineZ = Math.Min(s.SheerZ, keel + s.ChineY * Math.Tan(deadrise) + (1 - tightness) * 0.1 * (s.SheerZ - keel));
            return s;
        }
    }
}
