using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;
using Assets.Scripts;

/// <summary>
/// This class handles the scenario selection.
/// </summary>
public class ScenarioImporter : MonoBehaviour
{
    /// <summary>
    /// The UIManager components.
    /// </summary>
    public GameObject uiManager;

    /// <summary>
    /// Start Menu Screen objects
    /// </summary>
    [Header("Start Menu Screen")]
    public GameObject blackBackground;
    public GameObject welcomeScreen;
    public Animator animator;
    public Button startButton;
    
    /// <summary>
    /// Scenario selection objects
    /// </summary>
    [Header("Scenario Selection Screen")]
    public GameObject scenarioSelectionScreen;
    public Button scenarioButton;
    public Transform scenariosGrid;
    
    /// <summary>
    /// Staff selection Menu objects
    /// </summary>
    [Header("Avatar Selection Screen")]
    public GameObject avatarSelectionScreen;
    
    /// <summary>
    /// PopUp Screens to use and define in scene
    /// </summary>
    [Header("Pop-Ups")]
    public ErrorPopUp errorPopUp;
    public LoadingPopUp loadingPopup;
    
    /// <summary>
    /// importScenarios - if false then the scenario already held by GameData is used
    /// pathToFileList - the path of the file list of scenarios, used by the Git API to get the file names. Must end with "/"
    /// pathToServer - the path of the server to get the json objects
    /// </summary>
    public string pathToFileList = @"https://api.github.com/repos/example-owner/SeriousGameData/contents/";
    public string pathToServer = @"https://raw.githubusercontent.com/example-owner/SeriousGameData/master/";
    public bool importScenarios = true;
    
    private void Start()
    {
        //set the start button to start the game with the default scenario by default
        if (importScenarios)
        {
            StartCoroutine(GetFileNames());
        }
        else
        {   
            //Scenario imported from GameData then simply start the game
            startButton.onClick.AddListener(() => { StartGame(); });
            welcomeScreen.SetActive(true);
        }
    }

    /// <summary>
    /// Generate the list of scenarios using the Git API, thus we need to filter only the json files
    /// </summary>
    IEnumerator GetFileNames()
    {
        List<string> listOfJsons = new List<string>();
        loadingPopup.StartLoading("Retrieving Scenarios list");
        WWW www = new WWW(pathToFileList);
        while (!www.isDone)
        {
            loadingPopup.SetProgress(www.progress * 0.7f);
            yield return null;
        }
        if (www.error == null)
        {
            string jsons = www.text;
            JSONNode fileList = JSON.Parse(jsons);
            loadingPopup.SetProgress(0.75f);
            yield return null;
            // Only .json entries in the listing become scenarios.
            foreach (KeyValuePair<string, JSONNode> scene in fileList)
            {
                string name = scene.Value["name"].Value;
                if (name.EndsWith(".json"))
                {
                    listOfJsons.Add(name);
                }
            }
            loadingPopup.SetProgress(0.8f);
            yield return null;
            SetScenarios(listOfJsons);
            // The start button opens the selection screen only after the list loads; on failure it
            // falls back to the default scenario.
            startButton.onClick.AddListener(() => { scenarioSelectionScreen.SetActive(true); });
            loadingPopup.SetProgress(1.0f);
            yield return null;
            loadingPopup.FinishLoading();
            welcomeScreen.SetActive(true);
        }
        else
        {
            loadingPopup.FinishLoading();
            // With no list the default scenario is the only choice, so the pop-up gives no option
            // to cancel.
            startButton.onClick.AddListener(() => { errorPopUp.Show("Retrival of scenarios failed.\nDefault scenario will be loaded\n(Endovascular Aneurysm Repair).", () => { StartGame(); welcomeScreen.SetActive(true); }, false); });
            welcomeScreen.SetActive(true);
            Debug.LogWarning("Retrival of scenarios failed: " + www.error);
        }
    }
    
    /// <summary>
    /// Creates a selection button for each scenario in the list of scenarios - also the example scenario.
    /// Destroy the template button.
    /// </summary>
    /// <param name="scenarios">List of scenarios file names to use.</param>
    public void SetScenarios(List<string> scenarios)
    {
        /* Create the scenario button for the example scenario */
        Button defaultButton = Instantiate(scenarioButton, scenariosGrid);
        // The built-in default is always listed first, ahead of the downloaded scenarios.
        defaultButton.GetComponentInChildren<Text>().text = "Endovascular Aneurysm Repair";
        defaultButton.onClick.AddListener(() => { LoadDefaultScenario(); });
        /* Create the rest of the buttons from the list */
        foreach (string scenario in scenarios)
        {
            Button button = Instantiate(scenarioButton, scenariosGrid);
            // The button label is the file name up to its first dot, so "a.b.json" shows as "a".
            button.GetComponentInChildren<Text>().text = scenario.Substring(0, scenario.IndexOf('.'));
            button.onClick.AddListener(() => { SelectScenario(scenario); });
        }
        /* Destroy the template button we use for creating the other buttons */
        Destroy(scenarioButton.gameObject);
    }
    
    /// <summary>
    /// A wrapper function for the button OnClick function.
    /// </summary>
    /// <param name="scenario">The scenario file name to use.</param>
    private void SelectScenario(string scenario)
    {
        StartCoroutine(GetJson(scenario));
    }

    /// <summary>
    /// A wrapper function for the button OnClick function.
    /// </summary>
    private void LoadDefaultScenario()
    {
        StartGame();
    }
    
    /// <summary>
    /// Download the scenario from the server by its name, process the downloaded text using SimpleJson's and create a GameData with it to use.
    /// </summary>
    /// <param name="scenario">The scenario to use for creating the GameData by,</param>
    IEnumerator GetJson(string scenario)
    {
        Debug.Log("before new www");
        loadingPopup.StartLoading("Retrieving Scenario");
        WWW www = new WWW(pathToServer + scenario);
        while (!www.isDone)
        {
            loadingPopup.SetProgress(www.progress * 0.7f);
            Debug.Log(www.progress);
            yield return null;
        }
        if (www.error == null)
        {
            try
            {
                Debug.Log("after new www, before yield");
                Debug.Log("after yield, before text");
                string scenarioJson = www.text;
                Debug.Log("after text");
                JSONNode scenarioNode = JSON.Parse(scenarioJson);
                Debug.Log("after parse");
                // Parsing errors and invalid scenario content both fall to the catch below.
                GameData.SetInstanceFromJson(scenarioNode);
            }
            catch (System.Exception e)
            {
                loadingPopup.FinishLoading();
                errorPopUp.Show("Processing the scenario failed.\nLoad default scenario (Endovascular Aneurysm Repair)?", () => { StartGame(); welcomeScreen.SetActive(true); }, true);
                Debug.LogWarning("Processing the scenario failed: " + e.Message);
                // Stop here so the game does not start with a scenario that failed to load.
                yield break;
            }
            loadingPopup.SetProgress(0.8f);
            yield return null;
            // Clear the user state so a new scenario starts with no data from the previous one.
            UserInfo.getInstance().reset();
            Debug.Log("Finished reading json");
            loadingPopup.SetProgress(0.9f);
            yield return null;
            loadingPopup.FinishLoading();
            loadingPopup.SetProgress(1.0f);
            yield return null;
            loadingPopup.FinishLoading();
            StartGame();
        }
        else
        {
            loadingPopup.FinishLoading();
            errorPopUp.Show("Retrival of scenario failed.\nLoad default scenario (Endovascular Aneurysm Repair)?", () => { StartGame(); welcomeScreen.SetActive(true); }, true);
            Debug.LogWarning("Retrival of scenario failed: " + www.error);
        }
    }

    /// <summary>
    /// hides the start menu and shows the UI manager.
    /// fixes camera to the avatar.
    /// play the transition animation (swap from main menu to select mode menu.
    /// </summary>
    private void StartGame()
    {
        blackBackground.SetActive(false);
        uiManager.SetActive(true);

        #region Change 1st person - Camera
        // The camera moves before the selection screen is shown and the transition animation
        // plays.
        uiManager.GetComponent<CameraHandler>().MoveToAvatar();
        #endregion

        avatarSelectionScreen.SetActive(true);
        animator.Play("SwapDownStartMenu");
    }
}
