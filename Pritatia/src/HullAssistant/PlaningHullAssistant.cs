using System;
using System.Collections.Generic;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Hard-chine planing hull: deck and chine beams and heights at transom and stem, deadrise
    /// aft and amidships, bottom rocker and a raked stem.
    /// </summary>
    [Serializable]
    public class PlaningHullAssistant : HullAssistantBase
    {
        public PlaningHullAssistant() : this("Planing Hull Assistant")
        {
        }

        /// <summary>
        /// Lets subclasses supply their own description.
        /// </summary>
        protected PlaningHullAssistant(string description) : base(description)
        {
        }

        protected override IDictionary<string, object> DefaultParameters()
        {
            return new Dictionary<string, object>
            {
                { "LengthOnDeck", 10.0 }, { "BeamOnDeck", 2.75 }, { "DeckBeamAtTransom", 0.95 }, { "ChineBeamAtTransom", 0.8 },
                { "DeckHeightAtStem", 1.0 }, { "DeckHeightAtTransom", 0.8 }, { "ChineHeightAtStem", 0.6 },
                { "TransomHeight", -0.3 }, { "ChineWidth", 0.1 }, { "StemRake", 40.0 }, { "TransomRake", 0.0 },
                { "SheerHeight", 0.9 }, { "SheerHeightPosition", 0.43 }, { "DeckBeamPosition", 0.4 },
                { "BottomRocker", 0.0 }, { "TransomDeadrise", 12.0 }, { "MidDeadrise", 12.0 },
                { "BowRounding", 0.7 }, { "BowFullness", 0.8 }, { "BowTwist", 1.0 }, { "ForefootShape", 0.7 },
                { "RefHeight", 0.0 }, { "NumCols", 7 }, { "AltChine", 2 }
            };
        }

        protected override bool HardChine { get { return true; } }

        protected override Station StationAt(double u)
        {
            double fullness = GetDouble("BowFullness", 0.8);
            // At the transom with defaults: 0.5 * 2.75 * 0.95 = 1.306.
            double deckHalf = 0.5 * GetDouble("BeamOnDeck", 2.75) * PlanShape(u, GetDouble("DeckBeamAtTransom", 0.95), GetDouble("DeckBeamPosition", 0.4), fullness);
            double chineRatio = GetDouble("ChineBeamAtTransom", 0.8);
            // The chine ratio runs from ChineBeamAtTransom to 1 - 0.3 * (1 - BowRounding), 0.91 by
            // default. The chine still closes to 0 at the stem because deckHalf does.
            double chineHalf = deckHalf * Lerp(chineRatio, 1.0 - 0.3 * (1 - GetDouble("BowRounding", 0.7)), u);

            double linear = Lerp(GetDouble("DeckHeightAtTransom", 0.8), GetDouble("DeckHeightAtStem", 1.0), u);
            double pos = GetDouble("SheerHeightPosition", 0.43);
            double dip = Math.Max(0, 1 - Math.Pow((u - pos) / Math.Max(pos, 1 - pos), 2));
            // Lowers the deck by (1 - SheerHeight) of its height at pos. Abs keeps the dip
            // downward even for a negative height. Example at u 0.43: 0.886 - 0.0886 = 0.797.
            double deck = linear - Math.Abs(linear) * (1 - GetDouble("SheerHeight", 0.9)) * dip;

            // Keel: the transom height aft, the rocker amidships, rising forward to the chine
            // height at the stem with the forefoot shape as exponent.
            double keelAft = GetDouble("TransomHeight", -0.3);
            // Positive rocker lowers the keel most amidships and leaves both ends unchanged.
            double keel = keelAft - GetDouble("BottomRocker", 0) * Math.Sin(Math.PI * u);
            double stem = GetDouble("ChineHeightAtStem", 0.6);
            if (u > 0.5)
                keel = Lerp(keel, stem, Math.Pow((u - 0.5) / 0.5, 1 + 3 * GetDouble("ForefootShape", 0.7)));

            double deadrise = Deg(u < 0.5 ? Lerp(GetDouble("TransomDeadrise", 12), GetDouble("MidDeadrise", 12), u / 0.5)
                : GetDouble("MidDeadrise", 12) + 30.0 * GetDouble("BowTwist", 1.0) * Math.Pow((u - 0.5) / 0.5, 2));

            Station s = new Station();
            s.KeelZ = keel;
            s.SheerY = deckHalf;
            s.SheerZ = Math.Max(keel, deck);
            // ChineWidth widens the chine aft and fades out at the stem. The result stays within
            // [0, deck half-breadth].
            s.ChineY = Math.Max(0.0, Math.Min(deckHalf, chineHalf + GetDouble("ChineWidth", 0.1) * (1 - u)));
            double chineFromDeadrise = keel + s.ChineY * Math.Tan(deadrise);
            // Built from the transom height without rocker and from chineHalf without ChineWidth,
            // blended by u squared toward the stem chine height.
            double chineTarget = Lerp(keelAft + chineHalf * Math.Tan(deadrise), stem, u * u);
            // AltChine 2 takes the higher of the two heights; any other value uses deadrise alone.
            // The result is capped at the sheer.
            s.ChineZ = Math.Min(s.SheerZ, Math.Max(chineFromDeadrise, GetInt("AltChine", 2) == 2 ? chineTarget : chineFromDeadrise));
            return s;
        }
    }
}
