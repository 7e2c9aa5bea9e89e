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
		// This uses the first Image found, so the order of objects in the hierarchy decides which
		// one is hidden.
		GetComponentInChildren<Image>().color = new Color(0,0,0,0); //alpha = 0 <==> transparent
		GetComponent<Image>().color = new Color(0, 0, 0, 0); //alpha = 0 <==> transparent
	}
}
