/*
 * Turns the whole staff ring, this object's parent, around a RotateAround point by one staff slot
 * per swipe, animated over rotationTime frames, and keeps it facing a LookAt point. RotateRight
 * and RotateLeft only start a turn when none is running, by setting timeElapsed to plus or minus
 * 25. Update then rotates one slice each frame and counts timeElapsed back to 0. The staff name is
 * hidden when a turn starts and shown again on each idle frame. Touch swipes and mouse drags are
 * both read in Update; a leftward swipe calls RotateRight and a rightward one RotateLeft.
 */
using UnityEngine;
using Assets.Scripts;

/// <summary>
/// This class rotate the avatars in the select mode menu.
/// </summary>
public class RotateStaff : MonoBehaviour
{

    public bool detectSwipeOnlyAfterRelease = true;
    /// <summary>
    /// Minimum touch travel in pixels, along the larger axis, for a swipe to count.
    /// </summary>
    public float SWIPE_THRESHOLD = 200f;
    public float rotationSpeed = 40f;
    private Vector2 fingerDown;
    private Vector2 fingerUp;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    /// <summary>
    /// Length of a turn in frames; the sign of timeElapsed gives the direction and its size the
    /// frames left.
    /// </summary>
    private static int rotationTime = 25;

    private Transform rotate_around;
    private Transform look_at;

    /// <summary>
    /// Staff count read once in Start; one full turn moves 360 / totalStaffCount degrees.
    /// </summary>
    private int totalStaffCount;

    /// <summary>
    /// Rotate the avatars smoothly.
    /// </summary>
    int timeElapsed;

    // Use this for initialization
    void Start()
    {
        timeElapsed = 0;
        // Both points are found by name under this object's grandparent.
        rotate_around = transform.parent.parent.Find("RotateAround");
        look_at = transform.parent.parent.Find("LookAt");
        totalStaffCount = GameData.GetInstance().getStaff().Count;
    }

    public bool RotateRight()
    {
        // Returns false and does nothing while a turn is still running, so swipes during an
        // animation are dropped.
        if (timeElapsed == 0)
        {
            timeElapsed = rotationTime;
            transform.Find("NamePosition").GetComponent<StaffName>().hideName();
            return true;
        }
        return false;
    }

    // Rotate the whole staff's parent left
    public bool RotateLeft()
    {
        if (timeElapsed == 0)
        {
            timeElapsed = 0 - rotationTime;
            transform.Find("NamePosition").GetComponent<StaffName>().hideName();
            return true;
        }
        return false;
    }

    void Update()
    {

        // Rotate the avatars smoothly.
        if (timeElapsed > 0)
        {
            // Each frame turns one twenty-fifth of a slot: with 6 staff that is 60 / 25 = 2.4
            // degrees per frame and 60 degrees for the whole turn. Because the step is per frame,
            // the turn's speed depends on the frame rate.
            transform.parent.RotateAround(rotate_around.position, Vector3.up, ((360f / totalStaffCount) * (1 / (float)rotationTime)));
            transform.parent.LookAt(look_at);
            timeElapsed--;
        }
        else if (timeElapsed < 0)
        {
            transform.parent.RotateAround(rotate_around.position, Vector3.up, ((360f / totalStaffCount) * (-1 / (float)rotationTime)));
            transform.parent.LookAt(look_at);
            timeElapsed++;
        }
        else if (timeElapsed == 0)
        {
            // Runs on every idle frame, so the label is placed over the staff member again while
            // nothing moves.
            transform.Find("NamePosition").GetComponent<StaffName>().showName();
        }


        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                // fingerUp keeps the touch start and fingerDown later gets the release point, so
                // the swipe is measured from start to end.
                fingerUp = touch.position;
                fingerDown = touch.position;
            }

            //Detects Swipe once the finger is released
            if (touch.phase == TouchPhase.Ended)
            {
                fingerDown = touch.position;
                checkSwipe();
            }
        }


        // Mouse swipe checking
        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            // Only the direction is kept: a normalized y between -0.5 and 0.5 means within 30
            // degrees of horizontal, whatever the drag length. A click without movement leaves x
            // at 0 and rotates nothing.
            currentSwipe.Normalize();

            // Swipe left (rotate right)
            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                Debug.Log("left swipe");
                RotateRight();
            }

            // Swipe right (rotate left)
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                Debug.Log("right swipe");
                RotateLeft();
            }
        }
    }


    /// <summary>
    /// The larger axis decides. From (100,100) to (400,150) the horizontal travel is 300, above 200
    /// and above 50, so it is a right swipe and RotateLeft runs. Equal travel on both axes matches
    /// neither branch.
    /// </summary>
    void checkSwipe()
    {
        //Check if Vertical swipe
        if (verticalMove() > SWIPE_THRESHOLD && verticalMove() > horizontalMove())
        {
            if (fingerDown.y - fingerUp.y > 0)//up swipe
            {
                OnSwipeUp();
            }
            else if (fingerDown.y - fingerUp.y < 0)//Down swipe
            {
                OnSwipeDown();
            }
            // Moving the start point to the release point makes any later distance count from
            // here.
            fingerUp = fingerDown;
        }

        //Check if Horizontal swipe
        else if (horizontalMove() > SWIPE_THRESHOLD && horizontalMove() > verticalMove())
        {
            if (fingerDown.x - fingerUp.x > 0)//Right swipe
            {
                OnSwipeRight();
            }
            else if (fingerDown.x - fingerUp.x < 0)//Left swipe
            {
                OnSwipeLeft();
            }
            fingerUp = fingerDown;
        }
    }

    float verticalMove()
    {
        return Mathf.Abs(fingerDown.y - fingerUp.y);
    }

    float horizontalMove()
    {
        return Mathf.Abs(fingerDown.x - fingerUp.x);
    }

    /// <summary>
    /// Vertical swipes are only logged and do not rotate the staff.
    /// </summary>
    void OnSwipeUp()
    {
        Debug.Log("Swipe UP");
    }
    void OnSwipeDown()
    {
        Debug.Log("Swipe Down");
    }
    void OnSwipeLeft()
    {
        Debug.Log("Swipe Left");
        RotateRight();
    }
    void OnSwipeRight()
    {
        Debug.Log("Swipe Right");
        RotateLeft();
    }
}
