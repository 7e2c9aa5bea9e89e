/*
 * Drives the start menu's scenario flow end to end against a local HTTP server that ScenarioServer
 * runs over a temporary folder. The constructor seeds that folder and starts the server on a free
 * loopback port, and Dispose stops the server and removes the folder. Each test opens a session,
 * builds the menu, waits with Settle and clicks buttons by their label. The server's log writer is
 * shared, so a test can read back what was posted.
 */
using Assets.Scripts;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static StartScene;

/// <summary>
/// The start menu against the server stand-in, serving a folder of the tests' own on a free
/// loopback port.
/// </summary>
public class StartMenuTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder and a file
    /// deleted in one test cannot affect another.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter log = new StringWriter();
    private readonly HttpListener server;
    private readonly string root;

    public StartMenuTests()
    {
        File.WriteAllText(Path.Combine(folder, "Test Scenario.json"), GameTests.TestScenario);
        // The JSON is cut off, so the file can be fetched but not parsed, which leads to the
        // processing error.
        File.WriteAllText(Path.Combine(folder, "Broken.json"), "{ \"gear\": ");
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a scenario");
        // Binding to port 0 lets the OS pick an unused port, and the probe is stopped so the
        // server can bind that number.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = ScenarioServer.Start(port, folder, log);
        root = "http://127.0.0.1:" + port + "/";
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(folder, true);
    }

    private ScenarioImporter StartMenu()
    {
        GameTests.Session(null);
        ScenarioImporter importer = Build(root);
        Settle();
        return importer;
    }

    [Fact]
    public void PickingAListedScenarioStartsIt()
    {
        ScenarioImporter importer = StartMenu();
        Assert.False(importer.scenarioSelectionScreen.activeSelf);
        Assert.True(Click("Start"));
        Assert.True(importer.scenarioSelectionScreen.activeSelf);
        // The first name is expected ahead of the folder's two JSON scenarios, which are listed
        // without their extension, and notes.txt must not appear, as the child count of three
        // confirms.
        Assert.Equal(new[] { "Endovascular Aneurysm Repair", "Broken", "Test Scenario" },
            importer.scenariosGrid.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        Assert.Equal(3, importer.scenariosGrid.childCount);

        Assert.True(Click("Test Scenario"));
        Settle();
        Assert.Equal(4, GameData.GetInstance().getStaff().Count);
        Assert.True(importer.avatarSelectionScreen.activeSelf);
        Assert.False(importer.blackBackground.activeSelf);
        Assert.Equal(GameObject.Find("AvatarView").transform.position, GameObject.Find("Main Camera").transform.position);
        Assert.True(importer.animator.GetCurrentAnimatorStateInfo(0).IsName("SwapDownStartMenu"));
    }

    [Fact]
    public void AScenarioThatFailsShowsTheErrorAndKeepsTheOneInUse()
    {
        ScenarioImporter importer = StartMenu();
        GameData inUse = GameData.GetInstance();
        Click("Start");
        Click("Broken");
        Settle();
        Assert.StartsWith("Processing the scenario failed.", importer.errorPopUp.message.text);
        Assert.True(importer.errorPopUp.cancelButton.gameObject.activeSelf);
        Assert.True(Click("Cancel"));
        Assert.False(importer.errorPopUp.gameObject.activeSelf);

        // The file is deleted after the list was fetched, so its button is still there but
        // downloading it fails.
        File.Delete(Path.Combine(folder, "Test Scenario.json"));
        Click("Test Scenario");
        Settle();
        Assert.StartsWith("Retrival of scenario failed.", importer.errorPopUp.message.text);
        Assert.True(importer.errorPopUp.cancelButton.gameObject.activeSelf);
        // Neither failure replaced the GameData instance in use.
        Assert.Same(inUse, GameData.GetInstance());
    }

    [Fact]
    public void AListingThatFailsOffersTheDefaultScenario()
    {
        GameTests.Session(null);
        ScenarioImporter importer = Build(root);
        // This is set before Settle, so the listing request goes to a path the server does not
        // serve.
        importer.pathToFileList = root + "missing/";
        Settle();
        Assert.True(Click("Start"));
        Assert.StartsWith("Retrival of scenarios failed.", importer.errorPopUp.message.text);
        // Without a cancel button, OK is the only choice, and it loads the default scenario with
        // its four phases.
        Assert.False(importer.errorPopUp.cancelButton.gameObject.activeSelf);
        Assert.True(Click("OK"));
        Assert.True(importer.avatarSelectionScreen.activeSelf);
        Assert.True(importer.welcomeScreen.activeSelf);
        Assert.Equal(4, GameData.GetInstance().correctPhaseInfo.Length);
    }

    [Fact]
    public void TheResultScreenPostsTheScore()
    {
        // This sends the score post to the test server, so its body ends up in the log.
        DatabaseCommunication.serverUrl = root + "score";
        GameTests.PlayedResultScreen(true);
        Settle();
        Assert.Equal("score: 58", log.ToString().Trim());
    }
}
