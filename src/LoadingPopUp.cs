using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class shows a message and the progress while something loads; its spinner turns with a Rotator.
/// </summary>
public class LoadingPopUp : MonoBehaviour
{
    public Text message;
    public Text progress;

    public void StartLoading(string text)
    {
        message.text = text;
        SetProgress(0);
        gameObject.SetActive(true);
    }

    /// <param name="value">From 0 to 1.</param>
    public void SetProgress(float value)
    {
        progress.text = (int)(value * 100) + "%";
    }

    public void FinishLoading()
    {
        gameObject.SetActive(false);
    }
}
