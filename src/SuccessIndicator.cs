using UnityEngine;

/// <summary>
/// This class shows a success mark or a fail mark in the result screen.
/// </summary>
public class SuccessIndicator : MonoBehaviour
{
    public GameObject successMark;
    public GameObject failMark;

    public void SetIndicator(bool success)
    {
        successMark.SetActive(success);
        failMark.SetActive(!success);
    }
}
