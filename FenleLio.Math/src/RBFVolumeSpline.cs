/*
 * Inherits all of RBFLinearSpline unchanged, so it behaves as φ(r) = r.
 */
using System;

namespace FenleLio.Math
{
    public class RBFVolumeSpline : RBFLinearSpline
    {
    
    }
}
