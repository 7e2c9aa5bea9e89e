/*
 * Fills an end-of-game results screen from the score held by UserInfo's instance. It shows a total
 * percentage, a gear tab, a placement tab and one tab per phase, and each tab switches which of
 * three tables is visible. Awake checks the phase tab template, caches the percentage Text of the
 * gear and placement tabs, then calls GetDataFromScore, which writes the percentages and
 * precomputes pass/fail arrays for each phase. Awake then clones the phase tab once per phase, and
 * selecting a phase tab copies that phase's stored results onto one shared set of phase
 * indicators. Start can also send the total score to the server.
 */
using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class handles the player's results at the end of the game.
/// </summary>
public class ResultScreen : MonoBehaviour
{

    /// <summary>
    /// Colors for the total score text: successColor when the total is 80 or more, failColor below
    /// that.
    /// </summary>
    [Header("Score Colors")]
    public Color successColor;
    public Color failColor;

    /// <summary>
    /// When true, Start sends the total score through DatabaseCommunication.
    /// </summary>
    [Header("Database")]
    public bool SendToDatabase;

    /// <summary>
    /// Tabs objects
    /// </summary>
    [Header("Tabs")]
    public GameObject gearTab;
    /// <summary>
    /// gearTab and placementTab each need a Toggle and at least two child Texts, because Awake
    /// reads the second Text as the tab's percentage label.
    /// </summary>
    public GameObject placementTab;
    /// <summary>
    /// Template for the phase tabs: it becomes the first phase's tab and is cloned under the same
    /// parent for the rest. CheckPhaseLineGO requires a Toggle and exactly two child Texts, one for
    /// the phase name and one for its percentage.
    /// </summary>
    public GameObject phaseTab;

    /// <summary>
    /// Tables objects
    /// </summary>
    [Header("Tables")]
    public GameObject gearTable;
    public GameObject placementTable;
    /// <summary>
    /// Only one of the three tables is active at a time; ShowGearTable, ShowPlacementTable and
    /// ShowPhaseTable switch between them.
    /// </summary>
    public GameObject phaseTable;

    /// <summary>
    /// Total score objects
    /// </summary>
	[Space]
    public Text totalScoreIndicator;

    /// <summary>
    /// Gear table objects
    /// </summary>
	[Header("Gear Table Indicator")]
    public GameObject gearLine;

    /// <summary>
    /// Placement table objects
    /// </summary>
	[Header("Placement Table Indicators")]
    public SuccessIndicator avatarPlacement;
    /// <summary>
    /// Set once in GetDataFromScore from the placement entry of the score; each one passes when its
    /// value is above successThreshold.
    /// </summary>
    public SuccessIndicator tableShieldPlacement;
    public SuccessIndicator cielingShieldPlacement;

    /// <summary>
    /// Phase table objects
    /// </summary>
	[Header("Phase Table Indicators")]
    public SuccessIndicator roadmap;
    /// <summary>
    /// One shared set of phase indicators; UpdateScoreBoard rewrites all nine from the stored
    /// arrays whenever a phase tab turns on.
    /// </summary>
    public SuccessIndicator commPrompts;
    public SuccessIndicator rao_lao;
    public SuccessIndicator cran_caud;
    public SuccessIndicator zoom;
    public SuccessIndicator collimation;
    public SuccessIndicator quality;
    public SuccessIndicator sid;
    public SuccessIndicator bedHeight;

    /// <summary>
    /// immidiate information for all types of indicators 
    /// </summary>
    private int numOfPhases;

    /// <summary>
    /// Cached in Awake before GetDataFromScore runs, because that method writes their text.
    /// </summary>
    private Text gearTabPercentage;
    private Text placementTabPercentage;
    private Text[] phaseTabPercentages;
    /// <summary>
    /// Per-phase tab totals, already truncated to whole numbers, used as the phase tab labels.
    /// </summary>
    private float[] phaseTabScores;
    
    /// <summary>
    /// Pass/fail results per phase for each phase indicator, indexed from 0, each with numOfPhases
    /// entries.
    /// </summary>
    private bool[] commScores;
    private bool[] qualityScores;
    private bool[] sidScores;
    private bool[] bedScores;
    private bool[] collScores;
    private bool[] zoomScores;
    private bool[] rmScores;
    private bool[] rao_laoScores;
    private bool[] cran_caudScores;

    /// <summary>
    /// A value passes only when strictly greater than this, so with 0 a score of 0 fails and any
    /// positive value passes.
    /// </summary>
    private int successThreshold;


    private void Start()
    {
        successThreshold = 0;
        if (SendToDatabase)
        {
            //Send information to DB
            DatabaseCommunication db = new DatabaseCommunication();
            // The total is cast to int, so 79.9 is sent as 79.
            StartCoroutine(db.SendScoreToServer((int)(UserInfo.getInstance().GetScore().TotalGameScore)));
        }
    }

    private void Awake()
    {
        // With an invalid phase tab template no tab is wired and no score data is loaded.
        if (!CheckPhaseLineGO())
        {
            Debug.LogError("One of the tabs is illegal, all tabs  should have Toggle component AND exactly two Text components in children");
            return;
        }

        //Gear information
        gearTabPercentage = gearTab.GetComponentsInChildren<Text>()[1];
        Toggle gearToggle = gearTab.GetComponent<Toggle>();
        // The listener ignores the toggle turning off; only the tab that turns on switches the
        // table.
        gearToggle.onValueChanged.AddListener(delegate { if (gearToggle.isOn) { ShowGearTable(); } });

        //Placement information
        placementTabPercentage = placementTab.GetComponentsInChildren<Text>()[1];
        Toggle placementToggle = placementTab.GetComponent<Toggle>();
        placementToggle.onValueChanged.AddListener(delegate { if (placementToggle.isOn) { ShowPlacementTable(); } });


		//Get results from the user's score
        GetDataFromScore(UserInfo.getInstance().GetScore()); 


        //Create tabs
        Text[] textElems;
        // numOfPhases is only known after GetDataFromScore, so this allocation must come after
        // that call.
        phaseTabPercentages = new Text[numOfPhases];
        Transform parent = phaseTab.transform.parent;

        for (int i = 0; i < numOfPhases; i++)
        {
            GameObject tab;
            // Phase 0 reuses the template and later phases are clones in the same parent; with 3
            // phases that is the existing tab plus two clones.
            if (i != 0)
            {
                tab = Instantiate(phaseTab, parent);
            }
            else
            {
                tab = phaseTab;
            }
            textElems = tab.GetComponentsInChildren<Text>();
            textElems[0].text = "Phase " + (i + 1);
            phaseTabPercentages[i] = textElems[1];
            Toggle tabToggle = tab.GetComponent<Toggle>();
            // A fresh copy for each iteration, so each listener keeps its own phase; capturing i
            // directly would give every listener the loop variable's final value.
            int index = i;
            tabToggle.onValueChanged.AddListener(delegate
            {
                if (tabToggle.isOn)
                {
                    UpdateScoreBoard(index);
                    ShowPhaseTable();
                }
            });
            // phaseTabScores holds whole numbers, so a phase total of 72.6 shows as 72%.
            phaseTabPercentages[i].text = "" + phaseTabScores[i] + "%";
        }


        // Turning the gear toggle on runs its listener, so the gear table is the first one shown.
        gearToggle.isOn = true;

    }


    private void ShowGearTable()
    {
        gearTable.SetActive(true);
        placementTable.SetActive(false);
        phaseTable.SetActive(false);
    }
    private void ShowPlacementTable()
    {
        placementTable.SetActive(true);
        gearTable.SetActive(false);
        phaseTable.SetActive(false);
    }
    private void ShowPhaseTable()
    {
        phaseTable.SetActive(true);
        gearTable.SetActive(false);
        placementTable.SetActive(false);
    }

    /// <summary>
    /// Copies phase i's stored results onto the shared indicators; i must be below numOfPhases. The
    /// rao_lao indicator reads the array filled from the RAO element and cran_caud the one filled
    /// from Caud.
    /// </summary>
    private void UpdateScoreBoard(int i)
    {
        commPrompts.SetIndicator(commScores[i]);
        quality.SetIndicator(qualityScores[i]);
        sid.SetIndicator(sidScores[i]);
        bedHeight.SetIndicator(bedScores[i]);
        collimation.SetIndicator(collScores[i]);
        zoom.SetIndicator(zoomScores[i]);
        roadmap.SetIndicator(rmScores[i]);
        rao_lao.SetIndicator(rao_laoScores[i]);
        cran_caud.SetIndicator(cran_caudScores[i]);
    }

    private void GetDataFromScore(Score score)
    {
        float scoreval;
        // Phase results start at index 2 of phaseScores, so phase i is read from phaseScores[i +
        // 2]; with 5 entries there are 3 phases.
        int offset = 2;

        //overall results
        totalScoreIndicator.text = "" + (int)score.TotalGameScore + "%";

        // A total of 80 or more uses successColor; 79.9 shows as 79% in failColor.
        totalScoreIndicator.color = score.TotalGameScore >= 80 ? successColor : failColor;

        //How many phases in this scenario:
        numOfPhases = score.phaseScores.Length - offset;

        /** GearTab values: **/
        score.phaseScores[Score.ProtectiveWearIndex].TryGetValue(Score.ElementNames.TotalTabScore, out scoreval);
        // If TotalTabScore is missing, TryGetValue leaves scoreval at 0 and the tab shows 0%.
        gearTabPercentage.text = "" + (int)scoreval + "%";

        /** PlacementTab values: **/
        score.phaseScores[Score.AvatarAndShieldingIndex].TryGetValue(Score.ElementNames.TotalTabScore, out scoreval);
        placementTabPercentage.text = "" + (int)scoreval + "%";


        /** set arrays for finding values of phaseTabs **/
        phaseTabScores = new float[numOfPhases];

        /** PhaseTab values **/
        for (int i = 0; i < numOfPhases; i++)
        {
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.TotalTabScore, out scoreval);
            phaseTabScores[i] = (int)scoreval;
        }

        /** Creating and inserting data for the gear Table **/
        List<Score.ElementNames> names = new List<Score.ElementNames>(score.phaseScores[Score.ProtectiveWearIndex].Keys);  //getting all keys of a specific phase - the phases must have the exact same keys (different order is fine)
        foreach (Score.ElementNames name in names)
        {
            /* elements marked -1 and the tab total are not relevant for this table */
            if (score.phaseScores[Score.ProtectiveWearIndex][name] != -1 && name != Score.ElementNames.TotalTabScore)
            {
                // Values of -1 and the tab total get no row; for the rest, a value above 0 shows
                // as passed and 0 or less as failed.
                GameObject line = Instantiate(gearLine, gearTable.transform);
                line.GetComponentInChildren<Text>().text = Score.AddSpaces(name.ToString());
                line.GetComponentInChildren<SuccessIndicator>().SetIndicator(score.phaseScores[Score.ProtectiveWearIndex][name] > 0);
            }
        }
        // The template is hidden only after cloning, so the clones stay active while the template
        // itself shows no row.
        gearLine.SetActive(false);

        /** Creating and inserting data for the placement Table **/
        score.phaseScores[Score.AvatarAndShieldingIndex].TryGetValue(Score.ElementNames.AvatarPlacement, out scoreval);
        // A value of 0, or a missing key, fails, because the test is strictly greater than
        // successThreshold.
        avatarPlacement.SetIndicator(scoreval > successThreshold);


        score.phaseScores[Score.AvatarAndShieldingIndex].TryGetValue(Score.ElementNames.TableShieldPlacement, out scoreval);
        tableShieldPlacement.SetIndicator(scoreval > successThreshold);
        score.phaseScores[Score.AvatarAndShieldingIndex].TryGetValue(Score.ElementNames.CielingShieldPlacement, out scoreval);
        cielingShieldPlacement.SetIndicator(scoreval > successThreshold);

        /** Creating and inserting data for the phase Tables **/
        /**
		 *  making a list for each specific item from phases table as well as setting it's indicator.
		 *  then depending on the chosen tab - the desired successIindicator is set by that list.
		 */
		commScores = new bool[numOfPhases];
        qualityScores = new bool[numOfPhases];
        sidScores = new bool[numOfPhases];
        bedScores = new bool[numOfPhases];
        collScores = new bool[numOfPhases];
        zoomScores = new bool[numOfPhases];
        rmScores = new bool[numOfPhases];
        rao_laoScores = new bool[numOfPhases];
        cran_caudScores = new bool[numOfPhases];
        // Each phase's values become booleans here, so UpdateScoreBoard only has to look them up.
        for (int i = 0; i < numOfPhases; i++)
        {
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.CommPrompts,out scoreval);
            commScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.Quality, out scoreval);
            qualityScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.SID, out scoreval);
            sidScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.BedHeight, out scoreval);
            bedScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.Collimation, out scoreval);
            collScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.Zoom, out scoreval);
            zoomScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.Roadmap, out scoreval);
            rmScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.RAO, out scoreval);
            rao_laoScores[i] = scoreval > successThreshold;
            score.phaseScores[i + offset].TryGetValue(Score.ElementNames.Caud, out scoreval);
            cran_caudScores[i] = scoreval > successThreshold;
        }

    }

    /// <summary>
    /// Check if the tabs are legal
    /// </summary>
    /// <returns>true if all tabs are legal</returns>
    private bool CheckPhaseLineGO()
    {
        // Every problem is logged before returning, not just the first one.
        bool isLegal = true;
        //check for Toggle
        if (phaseTab.GetComponent<Toggle>() == null)
        {
            Debug.LogError("phaseLine should have a Toggle component!");
            isLegal = false;
        }
        //check for Text
        Text[] texts = phaseTab.GetComponentsInChildren<Text>();
        // Exactly two Texts are needed because Awake writes the phase name into the first and the
        // percentage into the second.
        if (texts == null || texts.Length != 2)
        {
            Debug.LogError("phaseLine should have exactly 2 Text components in children");
            isLegal = false;
        }
        return isLegal;
    }
}
