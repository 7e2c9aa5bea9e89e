using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class keeps the button on its object interactable only while the constraint holds, and
/// shows the warning only while it fails.
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class ButtonConstraint : MonoBehaviour
{
    public Text warningText;

    /// <summary>
    /// The UserInfo in use.
    /// </summary>
    protected UserInfo user { get { return UserInfo.getInstance(); } }

    /// <returns>True when the constraint holds; otherwise sets the warning's text.</returns>
    public abstract bool CheckConstraint();

    void Update()
    {
        bool holds = CheckConstraint();
        GetComponent<Button>().interactable = holds;
        warningText.gameObject.SetActive(!holds);
    }
}
