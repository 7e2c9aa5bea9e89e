using Assets.Scripts;
using SimpleJSON;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StartScene;

// The tests share the singletons and the stand-in's scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The file must sit beside the test assembly; some tests make broken variants of this text by
    /// string replacement.
    /// </summary>
    internal static readonly string TestScenario = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestScenario.json"));

    /// <summary>
    /// Empties the scene and starts a new session on the scenario, or on the default one.
    /// </summary>
    internal static UserInfo Session(string scenario)
    {
        Engine.Clear();
        // GameData's singleton sits in a private static field named instance. Clearing it stops
        // one test's scenario from leaking into the next, and with a null scenario GetInstance
        // must then supply the default one.
        typeof(GameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        if (scenario != null)
        {
            GameData.SetInstanceFromJson(JSON.Parse(scenario));
        }
        // The user singleton is reset after GameData is in place, so no score or placement carries
        // over from an earlier test.
        UserInfo.getInstance().reset();
        return UserInfo.getInstance();
    }

    /// <summary>
    /// Puts a machine and a bed in the scene, with phase 1's answers of the test scenario.
    /// </summary>
    private static MachineControl PhaseOneAnswers(UserInfo user)
    {
        MachineControl machine = new GameObject("Machine", typeof(MachineControl)).GetComponent<MachineControl>();
        user.setMachine(null);
        user.setBed(new GameObject("BedTop", typeof(BedControl)));
        // These are phase 1's answers: a positive raoLao reads as RAO, and a negative one as LAO,
        // as the phase 2 test shows. Plate and bed positions of 100 give the low SID that findSID
        // is checked for.
        machine.raoLao = 30;
        machine.cranCaud = -20;
        machine.platePosition = 100;
        user.bed.bedPosition = 100;
        // Pixelator and Fluoroscopy keep these settings in static members that Session doesn't
        // touch, so they are set again on each call.
        Pixelator.quality = 0.5f;
        Fluoroscopy.zoomed = false;
        Fluoroscopy.xCollimation = 50;
        return machine;
    }

    /// <summary>
    /// Tab 0 is gear, 1 is placement, and 2 and 3 are the scenario's two phases, as the element
    /// descriptions tested below show.
    /// </summary>
    private static float Tab(UserInfo user, int tab, Score.ElementNames element) { return user.GetScore().phaseScores[tab][element]; }

    [Fact]
    public void GearAndPlacementsAreScored()
    {
        UserInfo user = Session(TestScenario);
        Assert.Equal(-1, user.getTableShieldLocation());
        Assert.Equal(-1, user.getCeilingShieldLocation());

        user.UpdateGear(UserInfo.UserGear.LeadApron, true);
        user.UpdateGear(UserInfo.UserGear.GasMask, true);
        user.DoneGear();
        // The worn lead apron scores 50, the thyroid shield left off scores 0 and the worn gas
        // mask scores -1. The tab total is still 50, so the -1 isn't added into it.
        Assert.Equal(50, Tab(user, 0, Score.ElementNames.LeadApron));
        Assert.Equal(0, Tab(user, 0, Score.ElementNames.ThyroidShield));
        Assert.Equal(-1, Tab(user, 0, Score.ElementNames.GasMask));
        Assert.Equal(50, Tab(user, 0, Score.ElementNames.TotalTabScore));

        GameData data = GameData.GetInstance();
        // The avatar is put 0.1 off its correct spot, yet the tab total of 33 expects one of the
        // three placements to score. The table shield, found at location 0, scores 0, and the
        // ceiling shield at (5,5,5) matches no location (-1).
        user.updateAvatarLocation(data.getCorrectAvatarPlacement() + new Vector3(0.1f, 0, 0));
        user.updateTableShieldLoc(new Vector3(0, 1, 0));
        user.updateCeilingShieldLoc(new Vector3(5, 5, 5));
        Assert.Equal(1, user.getAvatarLocation());
        Assert.Equal(0, user.getTableShieldLocation());
        Assert.Equal(-1, user.getCeilingShieldLocation());
        Assert.Equal(33, Tab(user, 1, Score.ElementNames.TotalTabScore));
        Assert.Equal(0, Tab(user, 1, Score.ElementNames.TableShieldPlacement));
    }

    [Fact]
    public void EndingPhasesScoresTheirSettingsAndAveragesTheTabs()
    {
        UserInfo user = Session(TestScenario);
        MachineControl machine = PhaseOneAnswers(user);
        Assert.Equal(UserInfo.SIDPos.Low, user.findSID());
        // Each endPhase scores the current phase into the next phase tab: tab 2 on the first call,
        // tab 3 on the second.
        user.endPhase();
        // Eight elements at 12 and the expected prompt missing: 96.
        Assert.Equal(96, Tab(user, 2, Score.ElementNames.TotalTabScore));
        Assert.Equal(0, Tab(user, 2, Score.ElementNames.CommPrompts));

        // Phase 2 expects LAO 30, and none of phase 1's other settings; no prompt is expected or used.
        machine.raoLao = -30;
        user.endPhase();
        Assert.Equal(12, Tab(user, 3, Score.ElementNames.RAO));
        Assert.Equal(0, Tab(user, 3, Score.ElementNames.Caud));
        Assert.Equal(0, Tab(user, 3, Score.ElementNames.SID));
        Assert.Equal(0, Tab(user, 3, Score.ElementNames.Quality));
        Assert.Equal(0, Tab(user, 3, Score.ElementNames.Zoom));
        Assert.Equal(12, Tab(user, 3, Score.ElementNames.CommPrompts));
        Assert.Equal(0, Tab(user, 3, Score.ElementNames.Roadmap));
        // TotalGameScore is the mean of the four tabs. Gear and placement are 0 because nothing
        // was done for them, phase 1 is 96 and phase 2 is 24 (RAO and prompts at 12 each), so (0 +
        // 0 + 96 + 24) / 4 = 30.
        Assert.Equal((0 + 0 + 96 + 24) / 4f, user.GetScore().TotalGameScore);
    }

    [Fact]
    public void PromptsAndRoadmapsAreScored()
    {
        UserInfo user = Session(TestScenario);
        PhaseOneAnswers(user);
        // An expected prompt scores 12 at once, before endPhase; together with one roadmap it
        // lifts phase 1 to 100.
        user.updatePrompts("Please step back, everyone");
        Assert.Equal(12, Tab(user, 2, Score.ElementNames.CommPrompts));
        user.IncRoadmaps();
        user.endPhase();
        Assert.Equal(100, Tab(user, 2, Score.ElementNames.TotalTabScore));

        // Phase 2 expects no prompt, so the one given scores 0. One roadmap scores 12, and a
        // second one halves that to 6.
        user.updatePrompts("Please shut down the pump");
        Assert.Equal(0, Tab(user, 3, Score.ElementNames.CommPrompts));
        user.IncRoadmaps();
        Assert.Equal(12, Tab(user, 3, Score.ElementNames.Roadmap));
        user.IncRoadmaps();
        Assert.Equal(6, Tab(user, 3, Score.ElementNames.Roadmap));

        // In a fresh session, saying phase 1's prompt twice is expected to leave the prompt score
        // at 0.
        user = Session(TestScenario);
        user.updatePrompts("Please step back from the table");
        user.updatePrompts("Please step back from the table");
        Assert.Equal(0, Tab(user, 2, Score.ElementNames.CommPrompts));
    }

    /// <summary>
    /// The descriptions are the test scenario's own text, and phase 1's prompt keeps its trailing
    /// space.
    /// </summary>
    [Theory]
    [InlineData(0, Score.ElementNames.LeadApron, "LeadApron")]
    [InlineData(1, Score.ElementNames.TableShieldPlacement, "Placing the table shield correctly (out of 3 possible options)")]
    [InlineData(2, Score.ElementNames.CommPrompts, "Communication prompts: 'Please step back from the table' ")]
    [InlineData(3, Score.ElementNames.CommPrompts, "Communication prompts: None")]
    [InlineData(2, Score.ElementNames.RAO, "RAO 30")]
    [InlineData(3, Score.ElementNames.RAO, "LAO 30")]
    [InlineData(2, Score.ElementNames.Caud, "CRAN 20")]
    [InlineData(3, Score.ElementNames.Caud, "CAUD 20")]
    [InlineData(2, Score.ElementNames.BedHeight, "Table high")]
    [InlineData(3, Score.ElementNames.BedHeight, "Table low")]
    [InlineData(2, Score.ElementNames.Zoom, "No Zoom")]
    [InlineData(3, Score.ElementNames.Zoom, "Zoom")]
    [InlineData(2, Score.ElementNames.Collimation, "Collimation image 50%")]
    [InlineData(2, Score.ElementNames.SID, "SID low")]
    [InlineData(3, Score.ElementNames.Quality, "Select high-quality mode")]
    [InlineData(3, Score.ElementNames.Roadmap, "RM")]
    public void ElementsAreDescribedFromTheScenario(int tab, Score.ElementNames element, string description)
    {
        Assert.Equal(description, Session(TestScenario).GetScore().GetElementDesc(tab, element));
    }

    [Fact]
    public void TheDefaultScenarioLoadsAndABrokenOneIsRefused()
    {
        // A null scenario means the default one is loaded, which the three counts below pin down.
        Session(null);
        GameData data = GameData.GetInstance();
        Assert.Equal(4, data.correctPhaseInfo.Length);
        Assert.Equal(3, data.getStaff().Count);
        Assert.Equal(new[] { 120, 100 }, data.possibleSID);

        // Each edit breaks one part of the scenario: a renamed bed key, a gear name outside the
        // known set, and an unknown value before the bed key. Each one must be refused with
        // FormatException.
        Assert.Throws<FormatException>(() => GameData.SetInstanceFromJson(JSON.Parse(TestScenario.Replace("\"bed\": 80", "\"bedd\": 80"))));
        Assert.Throws<FormatException>(() => GameData.SetInstanceFromJson(JSON.Parse(TestScenario.Replace("ThyroidShield", "Snorkel"))));
        Assert.Throws<FormatException>(() => GameData.SetInstanceFromJson(JSON.Parse(TestScenario.Replace("\"High\", \"bed\"", "\"Medium\", \"bed\""))));
        // Truncated JSON already fails in the parser, so any exception type is accepted here.
        Assert.ThrowsAny<Exception>(() => JSON.Parse("{ \"gear\": "));
        // The refused loads must leave the default instance from Session in place.
        Assert.Same(data, GameData.GetInstance());
    }

    /// <summary>
    /// The two marks are built as the indicator's children, and the tests check which one is
    /// active.
    /// </summary>
    private static SuccessIndicator Indicator(Transform parent)
    {
        SuccessIndicator indicator = Make("Indicator", parent, typeof(SuccessIndicator)).GetComponent<SuccessIndicator>();
        indicator.successMark = Make("Success", indicator.transform);
        indicator.failMark = Make("Fail", indicator.transform);
        return indicator;
    }

    /// <summary>
    /// The assertions read the second label by index as the tab's percentage, so the order of these
    /// two labels matters.
    /// </summary>
    private static GameObject ResultTab(Transform parent)
    {
        GameObject tab = Make("Tab", parent, typeof(Toggle));
        Label(tab.transform, "Tab");
        Label(tab.transform, "0%");
        return tab;
    }

    /// <summary>
    /// The result screen as a scene holds it, for a session with the gear right, the avatar placed
    /// right, and phase 1 played right: (100 + 33 + 100 + 0) / 4 = 58.25.
    /// </summary>
    internal static ResultScreen PlayedResultScreen(bool sendToDatabase)
    {
        UserInfo user = Session(TestScenario);
        user.UpdateGear(UserInfo.UserGear.LeadApron, true);
        user.UpdateGear(UserInfo.UserGear.ThyroidShield, true);
        user.DoneGear();
        user.updateAvatarLocation(GameData.GetInstance().getCorrectAvatarPlacement());
        PhaseOneAnswers(user);
        user.updatePrompts("Please step back from the table");
        user.endPhase();

        // The fields the scene editor would fill are set by hand, so this layout must match what
        // ResultScreen reads. The frame run at the end comes before any check of the screen.
        ResultScreen screen = Make("ResultScreen", null, typeof(ResultScreen)).GetComponent<ResultScreen>();
        screen.SendToDatabase = sendToDatabase;
        screen.successColor = new Color(0, 1, 0);
        screen.failColor = new Color(1, 0, 0);
        screen.gearTab = ResultTab(screen.transform);
        screen.placementTab = ResultTab(screen.transform);
        // Only one phase tab is built, inside PhaseTabs, yet the result test later finds texts for
        // two phases there, so the screen is expected to add the tabs itself.
        screen.phaseTab = ResultTab(Make("PhaseTabs", screen.transform).transform);
        screen.gearTable = Make("GearTable", screen.transform);
        screen.placementTable = Make("PlacementTable", screen.transform);
        screen.phaseTable = Make("PhaseTable", screen.transform);
        screen.totalScoreIndicator = Label(screen.transform, "");
        // A single gear line is built. The result test keeps only active lines, so a line that is
        // inactive doesn't count.
        ScoreLine line = Make("GearLine", screen.gearTable.transform, typeof(ScoreLine)).GetComponent<ScoreLine>();
        line.label = Label(line.transform, "");
        line.successIindicator = Indicator(line.transform);
        screen.gearLine = line.gameObject;
        screen.avatarPlacement = Indicator(screen.placementTable.transform);
        screen.tableShieldPlacement = Indicator(screen.placementTable.transform);
        screen.cielingShieldPlacement = Indicator(screen.placementTable.transform);
        Transform phase = screen.phaseTable.transform;
        screen.roadmap = Indicator(phase);
        screen.commPrompts = Indicator(phase);
        screen.rao_lao = Indicator(phase);
        screen.cran_caud = Indicator(phase);
        screen.zoom = Indicator(phase);
        screen.collimation = Indicator(phase);
        screen.quality = Indicator(phase);
        screen.sid = Indicator(phase);
        screen.bedHeight = Indicator(phase);
        Engine.Frame();
        return screen;
    }

    [Fact]
    public void TheResultScreenShowsTheScores()
    {
        ResultScreen screen = PlayedResultScreen(false);
        // The total of 58.25 shows as 58%, and a score that low is expected in the fail colour.
        Assert.Equal("58%", screen.totalScoreIndicator.text);
        Assert.Equal(screen.failColor, screen.totalScoreIndicator.color);
        Assert.Equal("100%", screen.gearTab.GetComponentsInChildren<Text>()[1].text);
        Assert.Equal("33%", screen.placementTab.GetComponentsInChildren<Text>()[1].text);
        Assert.True(screen.gearTable.activeSelf);

        ScoreLine[] lines = screen.gearTable.GetComponentsInChildren<ScoreLine>().Where(l => l.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "Lead Apron", "Thyroid Shield" }, lines.Select(l => l.label.text));
        Assert.All(lines, l => Assert.True(l.successIindicator.successMark.activeSelf));
        Assert.True(screen.avatarPlacement.successMark.activeSelf);
        Assert.True(screen.tableShieldPlacement.failMark.activeSelf);

        Transform tabs = screen.phaseTab.transform.parent;
        Assert.Equal(new[] { "Phase 1", "100%", "Phase 2", "0%" }, tabs.gameObject.GetComponentsInChildren<Text>().Select(t => t.text));
        // Turning a phase tab on should switch to the phase table, hide the gear table and set the
        // indicators to that phase's results.
        tabs.GetChild(0).GetComponent<Toggle>().isOn = true;
        Assert.True(screen.phaseTable.activeSelf);
        Assert.False(screen.gearTable.activeSelf);
        Assert.True(screen.rao_lao.successMark.activeSelf);
        // Phase 2 was never played, so its RAO indicator should flip to the fail mark.
        tabs.GetChild(1).GetComponent<Toggle>().isOn = true;
        Assert.True(screen.rao_lao.failMark.activeSelf);
        Assert.False(screen.rao_lao.successMark.activeSelf);
    }

    [Fact]
    public void TheStaffCarouselTurnsAStepOnASwipe()
    {
        Session(null);
        Build(null);
        Settle();
        Assert.True(Click("Start"));
        Settle();
        Assert.Equal(new[] { "Surgeon", "Nurse", "Techinician" }, Showing());

        Transform surgeon = GameObject.Find("Surgeon_1").transform;
        Vector3 technicianPlace = GameObject.Find("Techinician_3").transform.position;
        // A swipe of -400 should turn the carousel one step, bringing the surgeon to where the
        // third staff member stood. The opposite swipe should bring the surgeon back to (0, 0,
        // -2).
        Swipe(-400);
        Settle();
        Assert.True(Vector3.Distance(technicianPlace, surgeon.position) < 0.01f);
        Swipe(400);
        Settle();
        Assert.True(Vector3.Distance(new Vector3(0, 0, -2), surgeon.position) < 0.01f);
    }

    [Fact]
    public void TheLoadingSpinnerTurns()
    {
        Session(null);
        Transform spinner = new GameObject("Spinner", typeof(Rotator)).transform;
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(360 - 20 * 2 * Time.deltaTime, spinner.eulerAngles.z, 3);
    }

    [Fact]
    public void TheDoneButtonWaitsForBothShields()
    {
        UserInfo user = Session(TestScenario);
        GameObject done = new GameObject("Done", typeof(Button), typeof(ShieldPlacementButtonConstraint));
        ShieldPlacementButtonConstraint constraint = done.GetComponent<ShieldPlacementButtonConstraint>();
        // The warning label is built apart from the button, and the constraint gets it through its
        // field.
        constraint.warningText = Label(null, "");
        Engine.Frame();
        Assert.False(done.GetComponent<Button>().interactable);
        Assert.Equal("Please place the table shield", constraint.warningText.text);

        user.updateTableShieldLoc(GameData.GetInstance().getCorrectTableShieldPlacement());
        Engine.Frame();
        Assert.Equal("Please place the ceiling shield", constraint.warningText.text);

        // The ceiling shield goes to an arbitrary point; once both shields are placed, the button
        // should turn interactive and the warning should hide.
        user.updateCeilingShieldLoc(new Vector3(1, 2, 0));
        Engine.Frame();
        Assert.True(done.GetComponent<Button>().interactable);
        Assert.False(constraint.warningText.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true)]
    [InlineData(RuntimePlatform.LinuxPlayer, false)]
    public void TheScrollbarIsHiddenOnASmallPhone(RuntimePlatform platform, bool hidden)
    {
        Session(null);
        // Application.platform is static and shared by all tests. It is set back to LinuxPlayer
        // before the asserts, so a failing assert can't leave Android set for the next test.
        Application.platform = platform;
        Screen.width = 1080;
        Screen.height = 1920;
        // 1080 by 1920 pixels at 400 dpi is 2.7 by 4.8 inches, which counts as a small phone only
        // in the Android case.
        Screen.dpi = 400;
        new GameObject("ScreenAdjuster", typeof(ScreenAdjuster));
        GameObject scrollbar = new GameObject("Scrollbar", typeof(Image), typeof(Scrollbar), typeof(ScrollbarAdjuster));
        Image handle = Make("Handle", scrollbar.transform, typeof(Image)).GetComponent<Image>();
        Engine.Frame();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal(hidden, !scrollbar.GetComponent<Scrollbar>().interactable);
        // Hidden also means that the bar and its handle become fully transparent.
        Assert.Equal(hidden ? 0 : 1, scrollbar.GetComponent<Image>().color.a);
        Assert.Equal(hidden ? 0 : 1, handle.color.a);
    }
}
