using System;
using System.Collections.Generic;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Sailing yacht canoe body: round bilge, deepest at the draft position, raked stem and
    /// transom, deadrise and flare.
    /// </summary>
    [Serializable]
    public class SailboatAssistant : HullAssistantBase
    {
        public SailboatAssistant() : base("Sailboat Hull Assistant")
        {
        }

        protected override IDictionary<string, object> DefaultParameters()
        {
            // Nine stations and seven rows. No HardChine override, so the bilge is round.
            return new Dictionary<string, object>
            {
                { "LengthOnDeck", 10.0 }, { "BeamOnDeck", 3.2 }, { "BeamAtTransom", 0.75 },
                { "DeckHeightAtStem", 1.2 }, { "DeckHeightAtTransom", 0.9 }, { "TransomHeight", 0.15 },
                { "Draft", 0.5 }, { "StemRake", 20.0 }, { "TransomRake", -10.0 },
                { "SheerHeight", 0.9 }, { "SheerHeightPosition", 0.6 }, { "DeckBeamPosition", 0.55 },
                { "DraftPosition", 0.45 }, { "Deadrise", 15.0 }, { "Flare", 10.0 }, { "BilgeTurn", 0.5 },
                { "ForefootShape", 0.5 }, { "NRows", 7 }, { "NCols", 9 }
            };
        }

        protected override Station StationAt(double u)
        {
            // Fixed fullness 0.5 gives a forward exponent of 2.
            double half = 0.5 * GetDouble("BeamOnDeck", 3.2) * PlanShape(u, GetDouble("BeamAtTransom", 0.75), GetDouble("DeckBeamPosition", 0.55), 0.5);

            double linear = Lerp(GetDouble("DeckHeightAtTransom", 0.9), GetDouble("DeckHeightAtStem", 1.2), u);
            double pos = GetDouble("SheerHeightPosition", 0.6);
            double dip = Math.Max(0, 1 - Math.Pow((u - pos) / Math.Max(pos, 1 - pos), 2));
            // Scales rather than subtracts, so at pos the deck is linear * SheerHeight, e.g. 1.08
            // * 0.9 = 0.972 at u 0.6.
            double deck = linear * (1 - (1 - GetDouble("SheerHeight", 0.9)) * dip);

            // Canoe body: deepest at the draft position, up to the transom height aft and to the
            // waterline at the stem (the forefoot shape sets how sharply).
            double draftPos = Math.Min(0.9, Math.Max(0.1, GetDouble("DraftPosition", 0.45)));
            double draft = GetDouble("Draft", 0.5);
            double keel;
            if (u <= draftPos)
                keel = Lerp(GetDouble("TransomHeight", 0.15), -draft, Math.Sin(u / draftPos * Math.PI / 2));
            else
                keel = -draft * (1 - Math.Pow((u - draftPos) / (1 - draftPos), 1 + 2 * GetDouble("ForefootShape", 0.5)));

            double deadrise = Deg(GetDouble("Deadrise", 15.0));
            double flare = Deg(GetDouble("Flare", 10.0));
            double turn = Math.Min(1, Math.Max(0, GetDouble("BilgeTurn", 0.5)));

            Station s = new Station();
            s.KeelZ = keel;
            s.SheerY = half;
            // The sheer is never below the keel.
            s.SheerZ = Math.Max(keel, deck);
            // Flare moves the bilge point inboard by half the depth times tan(flare), e.g. depth
            // 1.2 at 10 degrees gives 0.106.
            s.ChineY = Math.Max(0.0, half - (s.SheerZ - keel) * 0.5 * Math.Tan(flare));
            // BilgeTurn scales the deadrise rise between 0.5 and 1 times; the result is capped at
            // the sheer.
            s.ChineZ = Math.Min(s.SheerZ, keel + s.ChineY * Math.Tan(deadrise) * (0.5 + 0.5 * turn));
            return s;
        }
    }
}
