using UnityEngine;

/// <summary>
/// This class moves the main camera.
/// </summary>
public class CameraHandler : MonoBehaviour
{
    public Camera mainCamera;
    /// <summary>
    /// The avatar's point of view.
    /// </summary>
    public Transform avatarView;

    public void MoveToAvatar()
    {
        mainCamera.transform.position = avatarView.position;
        mainCamera.transform.eulerAngles = avatarView.eulerAngles;
    }
}
