// The start of the app: the engine stand-in gets the scene table and the first scene; the frame
// loop runs while typed commands (stdin, or a script file) drive the pointer, keys and network.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reads its options from the command line and starts Engine with the scene tables declared above
/// it. It then interleaves typed commands with engine frames on the main thread until a quit, the
/// end of input, or an engine quit request.
/// </summary>
public static class Program
{
    /// <summary>
    /// Scene name -> the scripts at the scene's roots: its SceneBase first, then those the code
    /// reaches only through their static Instance.
    /// </summary>
    public static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>
    {
        { "Splash", new[] { typeof(SplashScene) } },
        { "Insert_Cardboard", new[] { typeof(InsertCardboardScene) } },
        { "AssetBundleDownload", new[] { typeof(AssetBundleDownloadScene) } },
        { "SelectChannel", new[] { typeof(SelectChannelScene) } },
        { "3DMenu", new[] { typeof(ThreeDMenuScene), typeof(MenuContext), typeof(CollisionManager), typeof(TrackingManager), typeof(FacebookManager), typeof(VELDAZA.Dialog.DialogManager) } },
        { "Shopping", new Type[0] },
        { "DemoEasySQLiteDynamic", new[] { typeof(DemoEasySQLiteDynamicController) } },
        { "DemoEasySQLiteStatic", new[] { typeof(DemoEasySQLiteStaticController) } },
        { "AndroidSensor", new[] { typeof(AndroidSensor) } },
    };

    // The tile pages' arrow buttons (declared before Content, which holds it).
    static readonly SceneContent ArrowPrefab = new SceneContent
    {
        Objects = { { "", new[] { typeof(ScenarioArrowButton) } } },
        Fields = { { "ObjectHandler.parentGameObject", new string[0] } },     // no children: MenuItemsGO's children with some are tiles
    };

    /// <summary>
    /// What the jobs need of scenes and prefabs beyond blank placeholders: objects that the code reaches by name and by
    /// path, scripts that sit together on one object, and the entries of lists that the scene or prefab fills.
    /// </summary>
    public static readonly Dictionary<string, SceneContent> Content = new Dictionary<string, SceneContent>
    {
        { "Insert_Cardboard", new SceneContent
            {
                Objects = { { "CodeDialog/ErrorText", new Type[0] } },
                Fields = { { "InsertCardboard.Texts", new[] { "CardboardText", "InsertText", "Button_NoText", "Button_YesText", "Placeholder", "InfoText", "CancelButtonText" } } },
            } },
        { "SelectChannel", new SceneContent
            {
                Objects =
                {
                    { "SelectChannelScene", new[] { typeof(SelectChannelScene) } },
                    { "SelectChannelScene/ChannelPanel/Panel/Send1", new[] { typeof(ChannelButtonController), typeof(UnityEngine.UI.Button) } },
                    { "SelectChannelScene/ChannelPanel/Panel/Recv1", new[] { typeof(ChannelButtonController), typeof(UnityEngine.UI.Button) } },
                    { "SelectChannelScene/ChannelPanel/OKButton", new[] { typeof(ChannelDialogButton) } },
                    { "SelectChannelScene/ChannelPanel/ClearButton", new[] { typeof(ChannelDialogButton) } },
                    { "SelectChannelScene/MainCamera", new[] { typeof(Camera), typeof(SelectChannelRaycaster) } },
                },
                Fields = { { "ChannelDialogButton.selectedGO", new string[0] } },
            } },
        { "3DMenu", new SceneContent
            {
                Objects =
                {
                    { "MenuController", new[] { typeof(MenuController), typeof(DownloadContents), typeof(MainCameraCollision), typeof(ProgressCircleforMenu), typeof(BGAnimation) } },
                    { "CategoryManager", new[] { typeof(CategoryManager), typeof(MakeCategoryButton) } },
                    { "NetworkDiscovery", new[] { typeof(MyNetDiscovery) } },
                    { "Dialog", new[] { typeof(VELDAZA.Dialog.DialogManager) } },
                    { "TrackingFSM", new[] { typeof(TrackingUploadFsm) } },          // player/SceneMachines.cs
                    { "ADButton", new[] { typeof(ADButton) } },
                    { "ADButton/Text", new[] { typeof(MeshRenderer) } },
                    { "Bookmark/Item1", new[] { typeof(BookMarkItem) } },
                    { "Bookmark/Item2", new[] { typeof(BookMarkItem) } },
                    { "Bookmark/Item3", new[] { typeof(BookMarkItem) } },
                    { "Bookmark2/Item1", new Type[0] },
                    { "Bookmark2/Item2", new Type[0] },
                },
                Fields =
                {
                    { "MyNetManager.discovery", new[] { "/NetworkDiscovery" } },
                    { "NetworkManager.playerPrefab", new[] { "SyncPlayer" } },
                    { "MenuContext.m_MainCamera", new[] { "/TouchToRotate/MainCamera" } },
                    { "ThreeDMenuScene.jsonManager", new string[0] },       // unused; the scene's copy would end the boot's singleton
                    { "CategoryManager.jsonManager", new string[0] },
                    { "MainCameraCollision.buttonSync", new string[0] },     // ButtonSync registers itself when it starts
                    { "ProgressCircleforMenu.buttonSync", new string[0] },
                    { "VideoManager.MediaPlayerPrefab", new[] { "Guru360SphereVideo" } },
                    { "MenuContext.m_BGThumbnails", new[] { "BGThumbnail1", "BGThumbnail2" } },
                    { "DialogManager.DialogButtons", new[] { "OKButton", "CancelButton", "CenterOKButton" } },   // in ButtonEnabledDictionary's order
                    { "DialogManager.Description", new[] { "Description" } },
                    { "FacebookManager.FacebookButtons", new[] { "ShareButton", "CancelButton" } },
                    { "FacebookButton.m_Button", new[] { "" } },
                    { "MenuContext.VRButtonPrefab", new[] { "VRButton" } },
                    { "ThreeDMenuScene.VRDebugInfo", new string[0] },
                    { "MenuContext.m_ScenarioDetailController", new[] { "ScenarioDetailCanvas/DetailParent" } },
                    { "ThreeDMenuScene.DetailController", new string[0] },
                    { "ScenarioDetailController.DetailPanelPrefab", new[] { "ScenarioDetailPanel" } },
                    { "SettingMenuPanel.BackgroundGO", new[] { "SettingBackground" } },     // not "Background": the viewer finds an item by its parent's name
                    { "SettingMenuPanel.Items", new[] { "SettingBackground/Version", "SettingBackground/PrivacyPolicy" } },
                    { "SettingMenuPanel.CloseButton", new[] { "SettingBackground/Close" } },
                    { "MakeCategoryButton.CategoryButtonPrefab", new[] { "CategoryButtonPrefab" } },
                    { "CategoryListPanel.CategoryButtonPrefab2", new[] { "CategoryListButtonPrefab" } },
                    { "CategoryListPanel.ButtonParent", new[] { "Buttons" } },      // not "ButtonParent": the viewer finds a detail button by its parent's name
                    { "CategoryListPanel.CloseButton", new[] { "CloseButton" } },
                    { "CategoryListPanel.RightButton", new[] { "RightButton" } },
                    { "CategoryListPanel.LeftButton", new[] { "LeftButton" } },
                    { "MenuController.RightArrowPrefab", new[] { "RightArrowPrefab" } },
                    { "MenuController.LeftArrowPrefab", new[] { "LeftArrowPrefab" } },
                },
                Values =
                {
                    { "ADButton:ADButton.url", "https://ad.example/sample" },
                    { "ADButton:ADButton.hitType", "SampleButton" },
                    { "FacebookManager/CancelButton:FacebookButton.Type", "Cancel" },
                    { "CategoryManager/CategoryListPanel/LeftButton:CategoryListUIButton.m_ButtonType", "Left" },
                    { "CategoryManager/CategoryListPanel/CloseButton:CategoryListUIButton.m_ButtonType", "Close" },
                },
            } },
        { "ScenarioDetailPanel", new SceneContent
            {
                Objects =
                {
                    { "", new[] { typeof(ScenarioDetailPanel) } },
                    { "ButtonParent/Play", new[] { typeof(ScenarioDetailButton) } },
                    { "ButtonParent/Delete", new[] { typeof(ScenarioDetailButton) } },
                    { "ButtonParent/Download", new[] { typeof(ScenarioDetailButton) } },
                    { "ButtonParent/Streaming", new[] { typeof(ScenarioDetailButton) } },
                    { "CloseButton", new[] { typeof(ScenarioDetailButton) } },
                },
                Fields =
                {
                    { "ScenarioDetailPanel.ButtonGOs", new[] { "ButtonParent/Play", "ButtonParent/Delete", "ButtonParent/Download", "ButtonParent/Streaming", "CloseButton" } },
                    { "ScenarioDetailPanel.m_controller", new string[0] },    // these four are set in Awake
                    { "ScenarioDetailPanel.DetailCanvas", new string[0] },
                    { "ScenarioDetailPanel.DetailTwoCanvas", new string[0] },
                    { "ScenarioDetailPanel.FadeSphere", new string[0] },
                },
                Values =
                {
                    { "ButtonParent/Play:ScenarioDetailButton.Type", "Play" },
                    { "ButtonParent/Delete:ScenarioDetailButton.Type", "Delete" },
                    { "ButtonParent/Delete:active", "false" },
                    { "ButtonParent/Download:ScenarioDetailButton.Type", "Download" },
                    { "ButtonParent/Streaming:ScenarioDetailButton.Type", "Streaming" },
                    { "CloseButton:ScenarioDetailButton.Type", "Close" },
                },
            } },
        { "Prefabs/DRARITRO_Notice", new SceneContent { Objects = { { "", new[] { typeof(NoticeForDRARITRO) } }, { "Toggle", new[] { typeof(UnityEngine.UI.Toggle) } } } } },
        { "Shopping", new SceneContent { Objects = { { "Shopping/Cart", new[] { typeof(ShoppingButton) } }, { "Shopping/Facebook", new[] { typeof(ShoppingButton) } }, { "Shopping/Heart", new[] { typeof(ShoppingButton) } } } } },
        { "CategoryButtonPrefab", new SceneContent
            {
                Objects = { { "", new[] { typeof(CategoryButton) } } },
                Fields = { { "CategoryButton.CategoryThumbnail", new[] { "Thumbnail" } } },
            } },
        { "CategoryListButtonPrefab", new SceneContent
            {
                Objects = { { "", new[] { typeof(CategoryListButton) } } },
                Fields = { { "CategoryButton.CategoryThumbnail", new[] { "Thumbnail" } } },
            } },
        { "RightArrowPrefab", ArrowPrefab },
        { "LeftArrowPrefab", ArrowPrefab },
        { "VRButton", new SceneContent
            {
                Objects =
                {
                    { "", new[] { typeof(VRButton) } },
                    { "Cart", new[] { typeof(ShoppingButton) } },
                    { "Heart", new[] { typeof(ShoppingButton) } },
                    { "Facebook", new[] { typeof(ShoppingButton) } },
                },
                Fields = { { "VRButton.CartButton", new[] { "Cart" } }, { "VRButton.HeartButton", new[] { "Heart" } }, { "VRButton.FaceBookButton", new[] { "Facebook" } } },
                Values = { { ":tag", "VRButton" } },
            } },
        { "SyncPlayer", new SceneContent
            {
                Objects = { { "", new[] { typeof(UnityEngine.Networking.NetworkIdentity), typeof(ObjectSync), typeof(MotionSync) } } },
                Values = { { ":MotionSync.turningRate", "10" } },
            } },
        { "Guru360SphereVideo", new SceneContent
            {
                Objects = { { "Sphere", new[] { typeof(GetGazeInput), typeof(MakeVRButton) } }, { "Sphere/ProgressCircleCtrl", new[] { typeof(ProgressCircle) } } },
                Fields = { { "MainCameraCollision.buttonSync", new string[0] }, { "MakeVRButton.videoManager", new string[0] } },     // set when they start
            } },
        { "Prefabs/ScenarioThumbnail", new SceneContent
            {
                Objects = { { "", new[] { typeof(MenuObject) } }, { "Thumbnail", new[] { typeof(MenuObjectHandler), typeof(FadeMaterials) } } },
                Fields =
                {
                    { "ObjectHandler.parentGameObject", new[] { "/" } },    // the tile: the viewer finds a handler by the tile's name
                    { "MenuObject.balloon", new[] { "Balloon" } },
                    { "MenuObject.balloonText", new[] { "Balloon/Canvas/BalloonText" } },
                    { "MenuObject.m_MenuObjectHandlers", new[] { "Thumbnail", "MenuObjectDownloadProgressIndicator/CancelButton", "DetailButton" } },
                    { "MenuObjectDownloadProgressIndicator.circleMaterials", new[] { "CircleIndicator", "Circleframe" } },
                },
            } },
    };

    /// <summary>
    /// Printed to standard output for -h or --help, and to standard error, with exit code 2, for an
    /// unknown option. SCRIPT is a file of commands read in place of standard input.
    /// </summary>
    public const string Usage =
        "usage: player [--data DIR] [--unpaced] [--package NAME] [--scene NAME] [--version V] [--language English|Japanese]\n" +
        "              [--content-host HOST:PORT] [--network wifi|carrier|off] [--free-space BYTES] [SCRIPT]";

    /// <summary>
    /// Returns 0 after a help request or a normal end, and 2 for an unknown option. A missing or
    /// unparsable option value throws here, since nothing in Main catches it. Engine.Start runs
    /// only after every argument has been read.
    /// </summary>
    public static int Main(string[] args)
    {
        // Defaults that the options below may replace. DataRoot is made absolute against the
        // current directory, while StreamingAssets sits next to the program's own files.
        var options = new EngineOptions
        {
            DataRoot = Path.GetFullPath("player-data"),
            StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets"),
            Identifier = "com.example.guruvr",
            Version = "1.0",
            ProductName = "VR Player",
            FirstScene = "Splash",
            Scenes = Scenes,
            Content = Content,
        };
        // Null means commands come from standard input. Any argument that is not an option is
        // taken as the script path, and a later one replaces an earlier one.
        string script = null;
        // An option that takes a value reads it with args[++i]. The loop's own i++ then steps past
        // that value, so the value is never seen as a script path or an option.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": options.DataRoot = Path.GetFullPath(args[++i]); break;
                case "--unpaced": options.Paced = false; break;
                case "--package": options.Identifier = args[++i]; break;
                case "--scene": options.FirstScene = args[++i]; break;
                case "--version": options.Version = args[++i]; break;
                // Case-insensitive: "japanese" and "Japanese" both give SystemLanguage.Japanese.
                case "--language": options.Language = Enum.Parse<SystemLanguage>(args[++i], true); break;
                // Both content host names are sent to the same HOST:PORT given once on the command
                // line.
                case "--content-host":
                    options.HostMap["api.content-host.example"] = args[++i];
                    // args[i] is the value already read by the ++i on the line above, not the
                    // option name.
                    options.HostMap["content-host.example"] = args[i];
                    break;
                case "--network": options.Reachability = ParseNetwork(args[++i]); break;
                case "--free-space": options.FreeSpace = long.Parse(args[++i], CultureInfo.InvariantCulture); break;
                // Returns before the engine starts, so no scene is loaded.
                case "-h": case "--help": Console.WriteLine(Usage); return 0;
                default:
                    // Anything else starting with "-" is unknown, which includes "-x" and a
                    // mistyped "--scen".
                    if (args[i].StartsWith("-")) { Console.Error.WriteLine(Usage); return 2; }
                    script = args[i];
                    break;
            }
        }

        // A script file and standard input are read the same way, one command per line.
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        // The reader thread adds lines and the main loop takes them in the same order. Engine
        // calls stay on the main thread.
        var commands = new BlockingCollection<string>();
        // Marked as a background thread, so a reader still blocked in ReadLine does not keep the
        // process alive once Main returns.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                commands.Add(line);
            }
            // Marks the end of input. Once the queue is also empty, IsCompleted turns true, and
            // TakeBlocking's Take throws instead of waiting forever.
            commands.CompleteAdding();
        }) { IsBackground = true };

        // Subscribed before Engine.Start, so any scene change that Start itself makes is printed
        // as well.
        Engine.SceneChanged += name => Console.WriteLine("scene: " + name);
        Engine.Start(options);
        // Lines may queue up from now on, but they run only inside the loop below, after the
        // engine has started.
        reader.Start();

        // Each pass runs either one command or one frame. Paced: TryTake does not wait, so queued
        // commands run back to back and a frame runs only when none is waiting. Unpaced:
        // TakeBlocking waits for the next command, so this loop never calls Engine.Frame, and time
        // moves only through commands such as "wait".
        while (!Engine.QuitRequested)
        {
            string line;
            // Example, paced, with the queue holding "click A" and "wait 1": pass one clicks, pass
            // two runs the wait, and pass three finds the queue empty and calls Engine.Frame.
            if (options.Paced ? commands.TryTake(out line) : TakeBlocking(commands, out line))
            {
                // Trimmed so that indented script lines and "# comments" preceded by spaces are
                // still recognised. A false result comes only from "quit".
                if (!Execute(line.Trim()))
                {
                    break;
                }
            }
            else if (commands.IsCompleted)
            {
                // Reached only when the reader has finished and every queued line has run. A
                // script without "quit" therefore ends here.
                break;
            }
            else
            {
                Engine.Frame();
            }
        }
        // The same exit code whether the loop ended by quit, by end of input or by
        // Engine.QuitRequested.
        return 0;
    }

    /// <summary>
    /// Blocks until a line arrives. Take throws InvalidOperationException once CompleteAdding has
    /// been called and the queue is empty, and that case is reported as false, meaning no more
    /// input.
    /// </summary>
    static bool TakeBlocking(BlockingCollection<string> commands, out string line)
    {
        line = null;
        try
        {
            line = commands.Take();
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    /// <summary>
    /// Matches the exact lowercase words only. Any other word throws ArgumentException: Execute
    /// catches it and prints an error, while Main does not.
    /// </summary>
    static NetworkReachability ParseNetwork(string name)
    {
        switch (name)
        {
            case "wifi": return NetworkReachability.ReachableViaLocalAreaNetwork;
            case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
            case "off": return NetworkReachability.NotReachable;
            default: throw new ArgumentException("network wifi|carrier|off");
        }
    }

    /// <summary>
    /// Runs one typed command; false ends the player.
    /// </summary>
    public static bool Execute(string line)
    {
        // Blank lines and lines starting with "#" are no-ops that keep the player running.
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        // At most two pieces: the command word and everything after the first space. The line was
        // trimmed and is not empty here, so parts[0] always exists.
        var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Trimmed so that extra spaces between the command and its argument are dropped. A command
        // with no argument gets an empty string.
        var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        try
        {
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Seconds are parsed with the invariant culture, so "0.5" reads the same under
                    // any system locale. An empty argument throws FormatException, which is caught
                    // below.
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "tree":
                    // With no argument, null is passed rather than an empty path.
                    Console.Write(SceneDump.Tree(arg.Length > 0 ? arg : null));
                    break;
                case "prefs":
                    Console.Write(PlayerPrefs.Dump());
                    break;
                case "click":
                    Click(arg);
                    Console.WriteLine("clicked " + arg);
                    break;
                case "gaze":
                    // "off" clears the gaze target. Any other argument must be an existing path,
                    // otherwise Find throws and the gaze stays as it was.
                    Physics.GazeTarget = arg == "off" ? null : Find(arg);
                    Console.WriteLine("gaze " + arg);
                    break;
                case "type":
                    // Split only once, so the typed text may itself contain spaces. "type Name
                    // Some text" targets Name with "Some text", and "type Name" types an empty
                    // string.
                    var typed = arg.Split(' ', 2);
                    if (SceneDump.FindPath(typed[0]) == null) GUI.InjectText(typed[0], typed.Length > 1 ? typed[1] : string.Empty);   // an IMGUI field after that label
                    else PointerInjector.Type(Find(typed[0]), typed.Length > 1 ? typed[1] : string.Empty);
                    Console.WriteLine("typed " + typed[0]);
                    break;
                case "key":
                    // Case-insensitive KeyCode name, so "key escape" injects KeyCode.Escape. An
                    // unknown name throws ArgumentException, which is caught below.
                    Input.InjectKey(Enum.Parse<KeyCode>(arg, true));
                    Console.WriteLine("key " + arg);
                    break;
                case "drag":
                    // Expects two numbers separated by single spaces. Fewer throws
                    // IndexOutOfRangeException, which is caught below, and any extra values are
                    // ignored.
                    var d = arg.Split(' ');
                    Input.InjectDrag(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
                    Console.WriteLine("drag " + arg);
                    break;
                case "gui":
                    GUI.InjectButton(arg);
                    Console.WriteLine("gui " + arg);
                    break;
                case "network":
                    Application.SetReachability(ParseNetwork(arg));
                    Console.WriteLine("network " + arg);
                    break;
                case "pause":
                    // Only "on" and "off" are accepted. For anything else the throw expression
                    // fires before CallPause, so the pause state does not change.
                    Application.CallPause(arg == "on" ? true : arg == "off" ? false : throw new ArgumentException("pause on|off"));
                    Console.WriteLine("pause " + arg);
                    break;
                default:
                    // An unknown command is reported and the player keeps running.
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("error: " + e.Message);
        }
        // After an error a script keeps going with its next line.
        return true;
    }

    /// <summary>
    /// Clicks the object at the path. A path ending in a method of a component of the object before
    /// it (`InsertCardboard/HaveCardboard [argument]`) calls that method, as a button's onClick set in
    /// the scene does.
    /// </summary>
    static void Click(string arg)
    {
        // Separates the path from an optional single argument for the method form.
        var parts = arg.Split(' ', 2);
        var go = SceneDump.FindPath(parts[0]);
        // An existing object with no argument gets a pointer click through PointerInjector. An
        // existing path followed by an argument falls through to the method form below.
        if (go != null && parts.Length == 1)
        {
            PointerInjector.Click(go);
            return;
        }
        // The last path segment is taken as the method name. Example:
        // "InsertCardboard/HaveCardboard true" finds InsertCardboard and sends it HaveCardboard
        // with the bool true.
        var slash = parts[0].LastIndexOf('/');
        // A single name that matches no object cannot be split into object and method, so it is
        // reported as not found.
        if (slash < 0)
        {
            throw new ArgumentException("not found: " + arg);
        }
        // The part before the last slash must be an existing object, otherwise Find throws
        // ArgumentException.
        var target = Find(parts[0].Substring(0, slash));
        if (parts.Length == 1)
        {
            target.SendMessage(parts[0].Substring(slash + 1));
        }
        else
        {
            // The argument text is turned into a typed value first, so the receiving method gets a
            // bool, int or float where the text allows it.
            target.SendMessage(parts[0].Substring(slash + 1), ParseValue(parts[1]));
        }
    }

    /// <summary>
    /// Tries the types in a fixed order, and the first match wins: "True" gives bool true, "3"
    /// gives int 3, "2.5" and "1e3" give float 2.5 and 1000, and "abc" stays a string.
    /// </summary>
    static object ParseValue(string text)
    {
        bool b;
        int i;
        float f;
        if (bool.TryParse(text, out b)) return b;
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        return text;
    }

    /// <summary>
    /// Like SceneDump.FindPath, but a missing object throws ArgumentException, which Execute prints
    /// as "error: not found: path".
    /// </summary>
    static GameObject Find(string path)
    {
        var go = SceneDump.FindPath(path);
        if (go == null)
        {
            throw new ArgumentException("not found: " + path);
        }
        return go;
    }
}
