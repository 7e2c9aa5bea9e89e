using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// This class shows an error message with an OK button and, when it may be cancelled, a Cancel button.
/// </summary>
public class ErrorPopUp : MonoBehaviour
{
    public Text message;
    public Button okButton;
    public Button cancelButton;

    /// <summary>
    /// Shows the pop-up. OK hides it and runs the action; Cancel only hides it.
    /// </summary>
    public void Show(string text, UnityAction action, bool canCancel)
    {
        message.text = text;
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(() => { gameObject.SetActive(false); action(); });
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(() => { gameObject.SetActive(false); });
        cancelButton.gameObject.SetActive(canCancel);
        gameObject.SetActive(true);
    }
}
