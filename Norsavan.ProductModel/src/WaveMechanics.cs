using System;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provides static methods for useful wave mechanics.
    /// </summary>
    /// <remarks>Most of this can be found in Lin, Oceans.</remarks>
    public static class WaveMechanics
    {
        public static double ComputeFrequencyOfEncounter(
            double frequency, double speed, double heading)
        {
            // The deep water encounter frequency is we = w(1 - w U cos(heading) / g), with heading
            // in radians. For example, w = 0.5, U = 10 and heading 0 give 0.5 * (1 -
            // 0.5*10/9.80665), which is about 0.245.
            return frequency * (1.0 - frequency * speed * Math.Cos(heading) / Gravity.StandardG);
        }

        public static double DopplerFrequency(double waveVelocityInMedium, double sourceFreq,
            Vector3DVal sourceVelocity, Vector3DVal receiverVelocity, Vector3DVal lineOfSight)
        {
            // Inverses sign of source normally because in WAMIT the wave sources are assumed to be stationary.
            double orthoSrcVelocity = Vector3DVal.DotProduct(sourceVelocity, lineOfSight);
            double orthoReceiverVelocity = Vector3DVal.DotProduct(receiverVelocity, lineOfSight);
            // The result is f = f0 (c + vr) / (c + vs). A source moving at minus c along the line
            // of sight makes the denominator zero.
            return sourceFreq * (waveVelocityInMedium + orthoReceiverVelocity) / (waveVelocityInMedium + orthoSrcVelocity);
        }

        /// <summary>
        /// Compute the doppler shift, i.e. the ratio of received to transmitted wavelength. Presumes sources
        /// are stationary, i.e. the frequency of waves oscillation would be the same at a given location if
        /// there were no receiver.
        /// </summary>
        public static double DopplerShift(double waveVelocityInMedium, Vector3DVal sourceVelocity, Vector3DVal receiverVelocity,
            Vector3DVal lineOfSight)
        {
            // Inverses sign of source normally because in WAMIT the wave sources are assumed to be stationary.
            double orthoSrcVelocity = Vector3DVal.DotProduct(sourceVelocity, lineOfSight);
            double orthoReceiverVelocity = Vector3DVal.DotProduct(receiverVelocity, lineOfSight);
            // This is the same ratio as DopplerFrequency minus one, so zero means no shift. For
            // example, c = 10, vr = 1 and vs = 0 give 0.1.
            return ((waveVelocityInMedium + orthoReceiverVelocity) / (waveVelocityInMedium + orthoSrcVelocity)) - 1.0;
        }
    }
}
