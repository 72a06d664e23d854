using FenleLio.Math;

namespace Norsavan.ProductModel;

/// <summary>
/// Defines the concept of a local hull section for computation purposes.
/// </summary>
public interface INiiridSection
{
    /// <summary>
    /// Initializes internal coefficient arrays.
    /// </summary>
    /// <returns>True if successful.</returns>
    bool Initialize();

    /// <summary>
    /// Gets the array of X-V coordinates.
    /// </summary>
    double[,,] XV { get; }

    /// <summary>
    /// Gets the number of segments.
    /// </summary>
    int Nsegs { get; }

    /// <summary>
    /// Gets the number of lids.
    /// </summary>
    int Nlids { get; }

    /// <summary>
    /// Gets the beam draught ratio B/(2T).
    /// </summary>
    double Brat { get; }

    /// <summary>
    /// Gets the infinite frequency image source strengths.
    /// </summary>
    double[] Wnn0 { get; }

    /// <summary>
    /// Gets a value indicating whether or not the section is vertically symmetric.
    /// </summary>
    bool IsSymmetric { get; }

    /// <summary>
    /// Gets the Z-coordinate of the waterline at this section.
    /// </summary>
    double Zz { get; }

    /// <summary>
    /// Gets the angles of the segments with the vertical axis.
    /// </summary>
    double[] Beta { get; }

    /// <summary>
    /// Gets the inverse Froude number factors.
    /// </summary>
    double[] Ffr { get; }

    /// <summary>
    /// Sets the radiation properties for the given speed, heading, and frequency index.
    /// </summary>
    /// <param name="mode">The mode to set, 1,2,3 for surge, sway, heave.</param>
    /// <param name="speedIndex">The speed index.</param>
    /// <param name="waveHeadingIndex">The wave heading index.</param>
    /// <param name="freqIndex">The frequency index.</param>
    /// <param name="whyd">A complex array of wavenumber, potential and its normal derivative (size 3xNmult).</param>
    void SetRadiation(MotionType mode, int speedIndex, int waveHeadingIndex, int freqIndex, Complex[] whyd);

    /// <summary>
    /// Sets the infinite frequency radiation properties for the given speed and heading.
    /// </summary>
    /// <param name="mode">The mode to set, 1,2,3 for surge, sway, heave.</param>
    /// <param name="speedIndex">The speed index.</param>
    /// <param name="waveHeadingIndex">The wave heading index.</param>
    /// <param name="whyd">A complex array of wavenumber, potential and its normal derivative (size 3xNmult).</param>
    void SetRadiationInfiniteFrequency(MotionType mode, int speedIndex, int waveHeadingIndex, Complex[] whyd);

    /// <summary>
    /// Gets added mass and damping coefficients for the given modes.
    /// </summary>
    /// <param name="speedIndex">The speed index.</param>
    /// <param name="waveHeadingIndex">The wave heading index.</param>
    /// <param name="freqIndex">The frequency index.</param>
    /// <returns>Matrix of added mass and damping.</returns>
    CMatrix GetRadiationData(int speedIndex, int waveHeadingIndex, int freqIndex);

    /// <summary>
    /// Sets diffraction properties.
    /// </summary>
    /// <param name="mode">The mode to set.</param>
    /// <param name="speedIndex">The speed index.</param>
    /// <param name="waveHeadingIndex">The wave heading index.</param>
    /// <param name="freqIndex">The frequency index.</param>
    /// <param name="wkoch">The diffraction wave number and source array.</param>
    void SetDiffraction(MotionType mode, int speedIndex, int waveHeadingIndex, int freqIndex, Complex[,] wkoch);

    /// <summary>
    /// Sets diffraction properties at infinite frequency.
    /// </summary>
    /// <param name="mode">The mode to set.</param>
    /// <param name="speedIndex">The speed index.</param>
    /// <param name="waveHeadingIndex">The wave heading index.</param>
    /// <param name="wkoch">The diffraction wave number and source array.</param>
    void SetDiffractionInfiniteFrequency(MotionType mode, int speedIndex, int waveHeadingIndex, Complex[,] wkoch);

    /// <summary>
    /// Gets diffraction properties for the given mode, speed, heading, and frequency.
    /// </summary>
    /// <param name="mode">The mode to set.</param>
    /// <param name="speedIndex">The speed index.</param>
    /// <param name="waveHeadingIndex">The wave heading index.</param>
    /// <param name="freqIndex">The frequency index.</param>
    /// <returns>Complex value excitation force/moment.</returns>
    Complex GetDiffractionData(MotionType mode, int speedIndex, int waveHeadingIndex, int freqIndex);

    /// <summary>
    /// Sets a value indicating whether or not the section is computed.
    /// </summary>
    bool IsComputed { set; }

    /// <summary>
    /// Gets the hull angle (in radians) at this strip given the hull depth Z (in m).
    /// </summary>
    double Phi { get; }

    /// <summary>
    /// Gets the hull draft at this strip (in meters).
    /// </summary>
    double Draft { get; }
}
