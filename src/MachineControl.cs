using UnityEngine;

/// <summary>
/// This class holds the C-arm's state. The scene's controls set the angles and the plate position
/// among the settings that the scenario allows.
/// </summary>
public class MachineControl : MonoBehaviour
{
    /// <summary>
    /// The RAO/LAO angle: positive for RAO, negative for LAO.
    /// </summary>
    public int raoLao;
    /// <summary>
    /// The CRAN/CAUD angle: positive for CAUD, negative for CRAN.
    /// </summary>
    public int cranCaud;
    public int platePosition;

    /// <summary>
    /// The settings the scenario allows.
    /// </summary>
    public int[] possibleRAO;
    public int[] possibleCaud;
    public int[] possibleSID;

    /// <summary>
    /// Keeps the allowed settings and puts the arm at the first of each.
    /// </summary>
    public void init(int[] possibleRAO, int[] possibleCaud, int[] possibleSID)
    {
        this.possibleRAO = possibleRAO;
        this.possibleCaud = possibleCaud;
        this.possibleSID = possibleSID;
        raoLao = possibleRAO[0];
        cranCaud = possibleCaud[0];
        platePosition = possibleSID[0];
    }

    public int getRAO() { return raoLao > 0 ? raoLao : 0; }

    /// <returns>The LAO angle, negative, or 0 when the arm is at RAO.</returns>
    public int getLAO() { return raoLao < 0 ? raoLao : 0; }

    public int getCaud() { return cranCaud > 0 ? cranCaud : 0; }

    /// <returns>The CRAN angle, negative, or 0 when the arm is at CAUD.</returns>
    public int getCran() { return cranCaud < 0 ? cranCaud : 0; }

    public int GetPlatePosition() { return platePosition; }
}
