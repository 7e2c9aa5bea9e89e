using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is responsible for name hovering above avatars.
/// </summary>
public class StaffName : MonoBehaviour {
    private Camera camera;
    private Text nameLabel;
    private Transform spawn;
    public bool alwaysShowNames;
    public Font m_Font;
    private Vector3 last_location;

    // Use this for initialization
    void Start() {
		// If no camera has this name, camera stays null and placing the label will fail.
		foreach (Camera cam in Camera.allCameras)
		{
			if(cam.name=="StaffSelectionCamera")
			{
				camera=cam;
			}
		}
	  // The label is found by its path in the hierarchy: the avatar root, then Canvas, then
	  // CharacterName.
	  nameLabel= transform.parent.parent.Find("Canvas").Find("CharacterName").GetComponent<Text>();
	  nameLabel.text = transform.parent.parent.name;
        // The name is cut at the first underscore after index 0, so "Nurse_2" shows as "Nurse".
        if (nameLabel.text.IndexOf('_') > 0)
        {
            nameLabel.text = nameLabel.text.Substring(0, nameLabel.text.IndexOf('_'));
        }
		if(transform.parent.parent.parent.Find("Spawn")!=null)
			spawn = transform.parent.parent.parent.Find("Spawn");
		else{
			Debug.LogWarning("cannot find spawn location");
		}

		if(!alwaysShowNames)
			nameLabel.gameObject.SetActive(false);

        //Remember this staff member's starting position
        last_location = this.transform.position;
	}
    
    /* The name labels are "stuck" on the Canvas, theirs position needs to be configured */

    /// <summary>
    /// UI
    /// Making the label visible, and setting it's position to be above the staff.
    /// </summary>
    public void showName()
    {
        // The label lives on a screen-space canvas, so the world position is changed into screen
        // pixels.
        Vector3 labelPos = camera.WorldToScreenPoint(this.transform.position);
        nameLabel.transform.position = labelPos;
        nameLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// UI
    /// Making the label invisible.
    /// </summary>
    public void hideName()
    {
        if (!alwaysShowNames)
        {
            nameLabel.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {
        if (alwaysShowNames)
        {
            // When names are always shown, the label is moved every frame so it follows the avatar
            // as it rotates.
            Vector3 labelPos = camera.WorldToScreenPoint(this.transform.position);
            nameLabel.transform.position = labelPos;
        }
	}
}
