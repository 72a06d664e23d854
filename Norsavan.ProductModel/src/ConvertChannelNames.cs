/*
 * Normalises channel labels read from Tempest history headers. Each recognised label, with or
 * without a "(t)" suffix, maps to one canonical name, and the thirteen base state channels also
 * get their descriptor GUID from FenleLio.Math.State. Derivative labels are rewritten to the "d/dt
 * of …" form but keep Guid.Empty, and any other label is returned unchanged. The CSV history
 * reader in this document passes the GUID into its state variable descriptors, while the DAT
 * readers keep only the name.
 */
using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Holds a single static helper, so callers use it through the class name without creating an
    /// instance.
    /// </summary>
    internal class ConvertChannelNames
    {
        /// <summary>
        /// Convert a Tempest Channel name into a valid name and guid.
        /// </summary>
        /// <param name="tmp">The Tempest channel name.</param>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="channelName">Name of the channel.</param>
        internal static void ConvertChannelName(string tmp, out Guid guid, out string channelName)
        {
            // Both outputs are set first so every return path leaves them assigned; derivative and
            // unrecognised labels keep Guid.Empty, and channelName is overwritten on every path.
            guid = Guid.Empty;
            channelName = "";

            // Matching is exact, case-sensitive string equality with no trimming, so " t" or "T"
            // match nothing and fall through unchanged; time is accepted only as a bare "t", not
            // as "t(t)".
            if ("t" == tmp)
            {
                guid = FenleLio.Math.State.TimeDescriptorGuid;
                channelName = "t";
                return;
            }
            if ("X(t)" == tmp || "X" == tmp)
            {
                // Example: "X(t)" and "X" both give the name "X" with XDescriptorGuid, so files
                // using either header style map to the same channel.
                guid = FenleLio.Math.State.XDescriptorGuid;
                channelName = "X";
                return;
            }
            if ("Y(t)" == tmp || "Y" == tmp)
            {
                guid = FenleLio.Math.State.YDescriptorGuid;
                channelName = "Y";
                return;
            }
            if ("Z(t)" == tmp || "Z" == tmp)
            {
                guid = FenleLio.Math.State.ZDescriptorGuid;
                channelName = "Z";
                return;
            }
            if ("Phi(t)" == tmp || "Phi" == tmp)
            {
                guid = FenleLio.Math.State.PhiDescriptorGuid;
                channelName = "Phi";
                return;
            }
            if ("Theta(t)" == tmp || "Theta" == tmp)
            {
                guid = FenleLio.Math.State.ThetaDescriptorGuid;
                channelName = "Theta";
                return;
            }
            if ("Psi(t)" == tmp || "Psi" == tmp)
            {
                guid = FenleLio.Math.State.PsiDescriptorGuid;
                channelName = "Psi";
                return;
            }
            // Lower-case u, v, w, p, q and r are separate channels from upper-case X, Y and Z; the
            // case of the label alone decides which branch matches.
            if ("u(t)" == tmp || "u" == tmp)
            {
                guid = FenleLio.Math.State.UDescriptorGuid;
                channelName = "u";
                return;
            }
            if ("v(t)" == tmp || "v" == tmp)
            {
                guid = FenleLio.Math.State.VDescriptorGuid;
                channelName = "v";
                return;
            }
            if ("w(t)" == tmp || "w" == tmp)
            {
                guid = FenleLio.Math.State.WDescriptorGuid;
                channelName = "w";
                return;
            }
            if ("p(t)" == tmp || "p" == tmp)
            {
                guid = FenleLio.Math.State.PDescriptorGuid;
                channelName = "p";
                return;
            }
            if ("q(t)" == tmp || "q" == tmp)
            {
                guid = FenleLio.Math.State.QDescriptorGuid;
                channelName = "q";
                return;
            }
            if ("r(t)" == tmp || "r" == tmp)
            {
                guid = FenleLio.Math.State.RDescriptorGuid;
                channelName = "r";
                return;
            }

            // Time-series derivative combos
            if ("Derivative of t" == tmp)
            {
                // Time lists only the long form here; "d/dt of t" still ends up with this same
                // name because unmatched labels are returned unchanged at the end.
                channelName = "d/dt of t";
                return;
            }
            if ("Derivative of X(t)" == tmp || "d/dt of X" == tmp)
            {
                channelName = "d/dt of X";
                return;
            }
            if ("Derivative of Y(t)" == tmp || "d/dt of Y" == tmp)
            {
                channelName = "d/dt of Y";
                return;
            }
            if ("Derivative of Z(t)" == tmp || "d/dt of Z" == tmp)
            {
                channelName = "d/dt of Z";
                return;
            }
            if ("Derivative of Phi(t)" == tmp || "d/dt of Phi" == tmp)
            {
                channelName = "d/dt of Phi";
                return;
            }
            if ("Derivative of Theta(t)" == tmp || "d/dt of Theta" == tmp)
            {
                channelName = "d/dt of Theta";
                return;
            }
            if ("Derivative of Psi(t)" == tmp || "d/dt of Psi" == tmp)
            {
                channelName = "d/dt of Psi";
                return;
            }
            if ("Derivative of u(t)" == tmp || "d/dt of u" == tmp)
            {
                channelName = "d/dt of u";
                return;
            }
            if ("Derivative of v(t)" == tmp || "d/dt of v" == tmp)
            {
                channelName = "d/dt of v";
                return;
            }
            if ("Derivative of w(t)" == tmp || "d/dt of w" == tmp)
            {
                channelName = "d/dt of w";
                return;
            }
            if ("Derivative of p(t)" == tmp || "d/dt of p" == tmp)
            {
                channelName = "d/dt of p";
                return;
            }
            if ("Derivative of q(t)" == tmp || "d/dt of q" == tmp)
            {
                channelName = "d/dt of q";
                return;
            }
            if ("Derivative of r(t)" == tmp || "d/dt of r" == tmp)
            {
                channelName = "d/dt of r";
                return;
            }
            // ShaftAngle and RPM have derivative forms here but no base entries, so a plain
            // "ShaftAngle" or "RPM" passes through unchanged with Guid.Empty.
            if ("Derivative of ShaftAngle" == tmp || "d/dt of ShaftAngle" == tmp)
            {
                channelName = "d/dt of ShaftAngle";
                return;
            }
            if ("Derivative of RPM" == tmp || "d/dt of RPM" == tmp)
            {
                channelName = "d/dt of RPM";
                return;
            }

            // Any unrecognised label becomes the channel name verbatim; a null label compares
            // unequal to every literal and yields a null name.
            channelName = tmp;
        }
    }
}
