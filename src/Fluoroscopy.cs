using UnityEngine;

/// <summary>
/// This class holds the fluoroscopy image's zoom and collimation, which the scene's controls set.
/// </summary>
public class Fluoroscopy : MonoBehaviour
{
    public static bool zoomed;
    /// <summary>
    /// The percent of the image left open.
    /// </summary>
    public static float xCollimation = 100f;

    public static bool GetZoom() { return zoomed; }

    public static float GetXCollimation() { return xCollimation; }
}
