namespace Pritatia.Resistance
{
    /// <summary>A condition a propulsor is simulated at: ship speed (m/s) and rate of turn (rpm).</summary>
    public class SimericsSimulationProfile
    {
        public SimericsSimulationProfile(double speed, double rpm)
        {
            Speed = speed;
            Rpm = rpm;
        }

        public double Speed { get; private set; }

        public double Rpm { get; private set; }

        public override string ToString()
        {
            return string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3} m/s at {1:F1} rpm", Speed, Rpm);
        }
    }
}
