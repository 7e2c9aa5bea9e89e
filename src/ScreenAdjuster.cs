using UnityEngine;

/// <summary>
/// This class decides if the application needs to be scrolled on small devices.
/// </summary>
public class ScreenAdjuster : MonoBehaviour
{

	/// <summary>
	/// The target inch amount of device to use for scrolling, above this device, we will not need to include scrolling element.
	/// </summary>
	[SerializeField]
	private float inchThreshold = 7.5f;

	/// <summary>
	/// This is static, so the value from the last Awake is the one that all scrollbars read.
	/// </summary>
	static bool shouldAdjust;

	void Awake()
	{
		//Check only for mobiles and the Windows editor
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The diagonal is found by Pythagoras; 1920x1080 at 300 dpi gives about 2203 / 300 =
			// 7.3 inches, which is under the threshold.
			float x = Screen.width * Screen.width;
			float y = Screen.height * Screen.height;
			
            //Check if the device is too small (smaller than the inch threshold)
            shouldAdjust = Mathf.Sqrt(x + y) / Screen.dpi < inchThreshold;
		}
		else
		{
			shouldAdjust = false;
		}
	}

	/// <summary>
	/// is the target device small or not 
	/// </summary>
	/// <returns>if the elemnet should be adjusted to a smaller inch device</returns>
	public static bool ShouldAdjust()
	{
		return shouldAdjust;
	}
}
