using UnityEngine;

/// <summary>
/// This class holds the image's quality, which the scene's controls set.
/// </summary>
public class Pixelator : MonoBehaviour
{
    /// <summary>
    /// The quality multiplier: 1 for full quality, less for low quality.
    /// </summary>
    public static float quality = 1f;

    public static float GetQuality() { return quality; }
}
