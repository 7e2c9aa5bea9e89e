using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class defines an item in the result screen.
/// </summary>
public class ScoreLine : MonoBehaviour {

    /// <summary>
    /// label - display text.
    /// successIindicator - success indicator.
    /// bottomBorder - visual aid.
    /// </summary>
    public Text label;
    /// <summary>
    /// The field name is used as spelled when it is linked in the scene.
    /// </summary>
    public SuccessIndicator successIindicator;
    public GameObject bottomBorder;

    // Use this for initialization
    void Start () {
		
	}
}
