using UnityEngine;

/// <summary>
/// This class holds the height of the table top, which the scene's controls set (100 is high).
/// </summary>
public class BedControl : MonoBehaviour
{
    public int bedPosition;

    public int GetBedPosition() { return bedPosition; }
}
