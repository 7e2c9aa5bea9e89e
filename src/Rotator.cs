using UnityEngine;

/// <summary>
/// This class rotates a sprite (animated circle).
/// </summary>
public class Rotator : MonoBehaviour
{
    public float speed = 20f;

    // Update is called once per frame
    void Update()
    {
        // A negative angle turns the sprite clockwise at speed degrees per second, whatever the
        // frame rate.
        transform.Rotate(0, 0, -speed * Time.deltaTime);
    }
}
