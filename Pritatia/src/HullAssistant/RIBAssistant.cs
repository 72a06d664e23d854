using System;
using System.Collections.Generic;
using Pritatia.HullAssistant.RIB;
using RMA.OpenNURBS;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Rigid inflatable boat: a planing hull with an inflatable tube along the sheer, tapering
    /// toward both ends.
    /// </summary>
    [Serializable]
    public class RIBAssistant : PlaningHullAssistant
    {
        public RIBAssistant() : base("RIB Hull Assistant")
        {
        }

        protected override IDictionary<string, object> DefaultParameters()
        {
            // Starts from the planing defaults; the tube values exist only here.
            IDictionary<string, object> values = base.DefaultParameters();
            values["LengthOnDeck"] = 6.0;
            values["BeamOnDeck"] = 2.0;
            values["DeckHeightAtStem"] = 0.8;
            values["DeckHeightAtTransom"] = 0.6;
            values["ChineHeightAtStem"] = 0.5;
            values["TransomHeight"] = -0.25;
            values["StemRake"] = 35.0;
            values["TubeRadius"] = 0.25;
            values["TubeEndRadiusFactor"] = 0.8;
            return values;
        }

        protected override void AddExtraSurfaces(List<OnSurface> surfaces, On3dPoint[,] net, bool port, bool both)
        {
            double radius = GetDouble("TubeRadius", 0.25);
            // A radius of zero or less builds no tube.
            if (radius <= 0)
                return;
            double endFactor = GetDouble("TubeEndRadiusFactor", 0.8);
            // Tubes follow the same side choice as the hull halves.
            if (!port || both)
                surfaces.Add(RIBTube.Build(net, radius, endFactor, 1.0));
            if (port || both)
                surfaces.Add(RIBTube.Build(net, radius, endFactor, -1.0));
        }
    }
}
