// Plays the engine's part for a run without Unity: builds the objects that the start scene holds,
// with the fields a scene would set, plays frames, and passes on what the trainee does, a line of
// standard input at a time: a button's label clicks that button, "left" and "right" swipe the staff
// carousel with the mouse. After each line it prints the texts that are showing.
// Usage: dotnet run --project example [-- http://127.0.0.1:PORT/]
using Assets.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class StartScene
{
    public static void Main(string[] args)
    {
        Build(args.Length > 0 ? args[0] : null);
        Settle();
        Print();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line == "left" || line == "right")
            {
                Swipe(line == "left" ? -400 : 400);
            }
            else if (!Click(line))
            {
                Console.WriteLine("(no button '" + line + "' to click)");
            }
            Settle();
            Print();
        }
    }

    /// <summary>
    /// Builds the start scene. With a server root (ending in "/") the scenarios are imported from it;
    /// without one the default scenario is used.
    /// </summary>
    public static ScenarioImporter Build(string server)
    {
        Transform canvas = Make("Canvas", null).transform;
        Make("ScreenAdjuster", canvas, typeof(ScreenAdjuster));

        GameObject startMenu = Make("StartMenu", canvas, typeof(Animator), typeof(ScenarioImporter));
        ScenarioImporter importer = startMenu.GetComponent<ScenarioImporter>();
        importer.importScenarios = server != null;
        if (server != null)
        {
            importer.pathToFileList = server + "contents/";
            importer.pathToServer = server;
            DatabaseCommunication.serverUrl = server + "score";
        }
        importer.animator = startMenu.GetComponent<Animator>();
        importer.blackBackground = Make("BlackBackground", startMenu.transform);
        Label(importer.blackBackground.transform, "Radiation safety in fluoroscopy");
        importer.welcomeScreen = Make("WelcomeScreen", importer.blackBackground.transform);
        Label(importer.welcomeScreen.transform, "Welcome");
        importer.startButton = MakeButton(importer.welcomeScreen.transform, "Start");
        importer.welcomeScreen.SetActive(false);

        importer.scenarioSelectionScreen = Make("ScenarioSelectionScreen", importer.blackBackground.transform, typeof(ScenarioSelectionScreen));
        importer.scenariosGrid = Make("Grid", importer.scenarioSelectionScreen.transform).transform;
        importer.scenarioButton = MakeButton(importer.scenariosGrid, "Scenario");
        GameObject scrollbar = Make("Scrollbar", importer.scenarioSelectionScreen.transform, typeof(Image), typeof(Scrollbar), typeof(ScrollbarAdjuster));
        Make("Handle", scrollbar.transform, typeof(Image));
        importer.scenarioSelectionScreen.SetActive(false);

        importer.errorPopUp = Make("ErrorPopUp", canvas, typeof(ErrorPopUp)).GetComponent<ErrorPopUp>();
        importer.errorPopUp.message = Label(importer.errorPopUp.transform, "");
        importer.errorPopUp.okButton = MakeButton(importer.errorPopUp.transform, "OK");
        importer.errorPopUp.cancelButton = MakeButton(importer.errorPopUp.transform, "Cancel");
        importer.errorPopUp.gameObject.SetActive(false);

        importer.loadingPopup = Make("LoadingPopUp", canvas, typeof(LoadingPopUp)).GetComponent<LoadingPopUp>();
        importer.loadingPopup.message = Label(importer.loadingPopup.transform, "");
        importer.loadingPopup.progress = Label(importer.loadingPopup.transform, "");
        Make("Spinner", importer.loadingPopup.transform, typeof(Image), typeof(Rotator));
        importer.loadingPopup.gameObject.SetActive(false);

        CameraHandler cameraHandler = Make("UIManager", canvas, typeof(CameraHandler)).GetComponent<CameraHandler>();
        cameraHandler.mainCamera = Make("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        cameraHandler.avatarView = Make("AvatarView", null).transform;
        cameraHandler.avatarView.position = new Vector3(-0.8f, 1.7f, 0.4f);
        importer.uiManager = cameraHandler.gameObject;
        importer.uiManager.SetActive(false);

        importer.avatarSelectionScreen = Make("AvatarSelectionScreen", null);
        Transform carousel = importer.avatarSelectionScreen.transform;
        Make("RotateAround", carousel);
        Make("LookAt", carousel).transform.position = new Vector3(0, 0, -10);
        Make("Spawn", carousel);
        Make("StaffSelectionCamera", carousel, typeof(Camera)).transform.position = new Vector3(0, 1, -6);
        List<Tuple<UserInfo.UserAvatar, String>> staff = GameData.GetInstance().getStaff();
        for (int i = 0; i < staff.Count; i++)
        {
            // Each member stands on a circle around "RotateAround"; its name label is cut at the "_".
            double angle = 2 * Math.PI * i / staff.Count;
            GameObject member = Make(staff[i].Item1 + "_" + (i + 1), carousel);
            member.transform.position = new Vector3(2 * (float)Math.Sin(angle), 0, -2 * (float)Math.Cos(angle));
            GameObject model = Make("Model", member.transform, typeof(RotateStaff));
            Make("NamePosition", model.transform, typeof(StaffName)).transform.position = member.transform.position + Vector3.up * 2;
            Label(Make("Canvas", member.transform).transform, "").name = "CharacterName";
        }
        importer.avatarSelectionScreen.SetActive(false);
        return importer;
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent;
        return go;
    }

    public static Text Label(Transform parent, string text)
    {
        Text label = Make("Text", parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    public static Button MakeButton(Transform parent, string label)
    {
        Button button = Make(label, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        Label(button.transform, label);
        return button;
    }

    /// <summary>
    /// Clicks the button with that label, while it shows and is interactable.
    /// </summary>
    public static bool Click(string label)
    {
        Button button = Engine.Active<Button>().FirstOrDefault(b => b.interactable && b.GetComponentInChildren<Text>().text == label);
        button?.onClick.Invoke();
        return button != null;
    }

    /// <summary>
    /// A mouse drag across the screen, dx pixels sideways.
    /// </summary>
    public static void Swipe(float dx)
    {
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.mouseButtonDown = true;
        Engine.Frame();
        Input.mousePosition += new Vector3(dx, 0, 0);
        Input.mouseButtonUp = true;
        Engine.Frame();
    }

    /// <summary>
    /// Plays frames until the downloads are done and movement has settled.
    /// </summary>
    public static void Settle()
    {
        for (int frames = 0; frames < 30 || Engine.Busy; frames++)
        {
            Engine.Frame();
            if (Engine.Busy)
            {
                Thread.Sleep(5);
            }
        }
    }

    public static IEnumerable<string> Showing() { return Engine.Active<Text>().Select(t => t.text).Where(t => t != ""); }

    /// <summary>
    /// Prints the texts that are showing, a name label with where it stands on the screen.
    /// </summary>
    private static void Print()
    {
        foreach (Text t in Engine.Active<Text>().Where(t => t.text != ""))
        {
            Vector3 p = t.transform.position;
            Console.WriteLine(t.text + (p.z > 0 ? " at (" + (int)p.x + ", " + (int)p.y + ")" : ""));
        }
        Console.WriteLine("--");
    }
}
