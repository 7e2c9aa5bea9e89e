using UnityEngine;


/// <summary>
/// This class handles the scenario selection screen.
/// </summary>
public class ScenarioSelectionScreen : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
