using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// by detecting an element that includes the class, it is being altered to delete it's defining lines.
/// for better UI look on a small environment.
/// </summary>
[RequireComponent(typeof(Scrollbar))]
public class ScrollbarAdjuster : MonoBehaviour
{


	// Use this for initialization
	void Start()
	{
		// The Awake in ScreenAdjuster must run before this Start for the value to be set.
		if (ScreenAdjuster.ShouldAdjust())
		{
			AdjustElement();
		}
	}
	
    /// <summary>
    /// Remove background and handle image, hide them by changing the alpha value.
    /// </summary>
	private void AdjustElement()
	{
		GetComponent<Scrollbar>().interactable = false; //this line remove the highlight on selection
		// The scroll bar's own Image is found first; the next one, in its children, is the handle's.
		GetComponentsInChildren<Image>()[1].color = new Color(0,0,0,0); //alpha = 0 <==> transparent
		GetComponent<Image>().color = new Color(0, 0, 0, 0); //alpha = 0 <==> transparent
	}
}
