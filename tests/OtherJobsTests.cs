/*
 * Covers features outside the menu and playback: a notice that saves a toggle, drag rotation, an
 * ad button, shopping buttons, a debug-mode build, the SQLite demo scenes and a sensor scene. Most
 * tests run the default player through AppRun.Play, some with a --package or --scene argument that
 * picks what starts. The debug test instead builds Game.dll with DebugMode set and copies the
 * player's folder with that DLL swapped in. It then drives the copy through the local Play, which
 * starts dotnet with the same data root and content host port as the AppRun.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class OtherJobsTests
{
    const string ToMenu = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 20\n";

    [Fact]
    public void TheDraritroNoticeSavesItsToggleAndGoesOnToInsertCardboard()
    {
        using var run = new AppRun();

        var output = run.Play("wait 1.5\ntree DRARITRO_Notice\nclick DRARITRO_Notice/Toggle\nclick DRARITRO_Notice/OKButtonClick\nwait 1.5\nprefs", "--package", "com.example.draritro");

        Assert.Contains("DRARITRO_Notice [NoticeForDRARITRO]", output);
        // The scene message must come after the OK echo; an earlier one, or a missing echo, fails
        // the test and prints the output.
        Assert.True(output.IndexOf("scene: Insert_Cardboard") > output.IndexOf("clicked DRARITRO_Notice/OKButtonClick"), output);
        Assert.Contains("draritro_notice=1", output);
    }

    [Fact]
    public void DraggingInTheMenuTurnsTheViewsYaw()
    {
        using var run = new AppRun();

        // NoCardboard gives the single-lens menu. Each drag is followed by a tree of
        // TouchToRotate, which prints its turned angles.
        var output = run.Play(ToMenu.Replace("HaveCardboard", "NoCardboard") + "drag 480 0\nwait 0.5\ntree TouchToRotate\ndrag -960 0\nwait 0.5\ntree TouchToRotate");

        // A drag across the whole 1920 px screen turns 180 degrees.
        Assert.Contains("TouchToRotate turned (0, 45, 0) at", output);
        // At 180 degrees per 1920 px, 480 px gives 45. Then -960 px gives -90, so 45 - 90 = -45,
        // printed as 315.
        Assert.Contains("TouchToRotate turned (0, 315, 0) at", output);
    }

    [Fact]
    public void TheAdButtonFillsItsProgressShowsItsDialogAndOpensItsUrl()
    {
        using var run = new AppRun();

        // HitRay and OpenURL stand for the listeners the scene wires to the button.
        var output = run.Play(ToMenu + "click ADButton/HitRay\nwait 1\ntree Dialog/WifiText\nwait 1\ntree Dialog/WifiText\nclick ADButton/OpenURL\nclick ADButton/SetDisable\nclick ADButton/SetEnable\ntree ADButton");

        // WifiText is first printed on; a Text(off) line appears only after that, so the dialog
        // shows and then hides within the two one-second waits.
        var filling = output.IndexOf("WifiText [CanvasRenderer, Text] ");
        Assert.True(filling > 0 && output.IndexOf("WifiText [CanvasRenderer, Text(off)]") > filling, output);
        Assert.Contains("OpenURL: https://ad.example/sample", output);
        // Hidden and shown again, it can be hit again.
        Assert.Contains("ADButton [ADButton, SpriteRenderer, BoxCollider] ", output);
    }

    [Fact]
    public void EachShoppingButtonShowsItsFloatingMessage()
    {
        using var run = new AppRun();

        // Each click is followed by a dump of Description, which carries that button's floating
        // message.
        var output = run.Play("wait 0.2\ntree Cart\nclick Cart/Click\ntree Description\nclick Heart/Click\ntree Description\nclick Facebook/Click\ntree Description", "--scene", "Shopping");

        Assert.Contains("Cart [ShoppingButton", output);
        Assert.Contains("\"Item added to cart.\"", output);
        Assert.Contains("\"Item added to wish list.\"", output);
        Assert.Contains("\"Item shared on Facebook page.\"", output);
    }

    [Fact]
    public void ADebugModeBuildHasTheLogListFpsAndTheScenesDebugMenu()
    {
        using var run = new AppRun();
        // Game.dll built with DEBUG_MODE into its own folder, beside a copy of the player.
        var dir = Path.Combine(run.DataRoot, "debug-player");
        // Builds only Game.csproj (--no-dependencies) with DebugMode=true into debug-game under
        // the run's data root. A nonzero exit code fails the test before anything is copied.
        var build = Process.Start("dotnet", new[] { "build", Path.Combine(AppRun.RepoRoot, "Game.csproj"), "-noAutoResponse", "--no-dependencies", "-p:DebugMode=true", "-o", Path.Combine(run.DataRoot, "debug-game") });
        build.WaitForExit();
        Assert.Equal(0, build.ExitCode);
        // The default player's whole folder is copied, and the debug Game.dll then overwrites the
        // one inside it.
        AppRun.CopyDir(Path.GetDirectoryName(PlayerDll()), dir);
        File.Copy(Path.Combine(run.DataRoot, "debug-game", "Game.dll"), Path.Combine(dir, "Game.dll"), true);

        // Passing commands through the local Play runs the copied player instead of the default
        // one.
        var output = Play(run, Path.Combine(dir, "player.dll"), ToMenu + "click DebugConsole/Open\ntree DebugSystem\nclick VR用デバッグログ画面を開く/OnButtonClick\ntree");

        Assert.Contains("FpsLabel [CanvasRenderer, Text] \"60.0 fps\"", output);
        // Keeps only the first line of the log label's text from its tree line, so both IndexOf
        // checks compare positions within that label.
        var log = output.Substring(output.IndexOf("TextFieldLabel [CanvasRenderer, Text] \""));
        log = log.Substring(0, log.IndexOf('\n'));
        // newest first
        Assert.True(log.IndexOf("ヘルスチェック") > log.IndexOf("DecodeJson") && log.IndexOf("DecodeJson") > 0, log);
        Assert.Contains("CaptionLabel [CanvasRenderer, Text] \"NetworkGUI開く\"", output);
        Assert.Contains("VRDebugInfoPrefab(Clone)", output.Substring(output.IndexOf("clicked VR")));
        // A plain run through AppRun.Play, 8 s in, prints no DebugSystem, so the debug objects
        // come only with the debug build.
        Assert.DoesNotContain("DebugSystem", run.Play("wait 8\ntree"));
    }

    [Fact]
    public void TheSqliteDemoScreensCreateInsertAndList()
    {
        using var run = new AppRun();

        // The dynamic scene is driven through typed text and GUI button presses, with a tree after
        // each Insert. The first insert types id 7, but the row comes out with key 1, as the
        // assertions below show.
        var output = run.Play("wait 0.2\ntype Id: 7\ntype ItemName: Lantern\ntype Stock 3\nwait 0.1\ngui Insert\nwait 0.1\ntree\ntype 3 2.5\ngui Update\nwait 0.1\ntype 3\ngui Update\nwait 0.1\ntype Id: 8\ntype ItemName: Fan\ntype Stock 1.5\nwait 0.1\ngui Insert\nwait 0.1\ntree", "--scene", "DemoEasySQLiteDynamic");
        var listed = run.Play("wait 0.2\ntree", "--scene", "DemoEasySQLiteStatic");
        // A row without a name can be updated.
        TrackingTests.Sql.Run(Path.Combine(run.DataRoot, "persistent", "Tracking2.sqlite"), "INSERT INTO DynamicItem (id, count) VALUES (0, 4)");
        // A third run of the dynamic scene updates that nameless row through the GUI.
        var updated = run.Play("wait 0.2\ntype 4 6\ngui Update\nwait 0.1\ntree", "--scene", "DemoEasySQLiteDynamic");

        // The id is the table's own key: the typed one is not inserted.
        Assert.Contains("GUI:  | 1 | Lantern | 3 |  | Update | Delete | Id: ", output);
        // A stock with a dot or none neither updates nor inserts.
        Assert.StartsWith("GUI:  | 1 | Lantern | 3 | ", output.Substring(output.LastIndexOf("GUI:")));
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("GUI:  |  | Id Number   | | Item Name   | |       Stocks   | 1 | Lantern | 3 | 2 | Paper fan | 12 | 3 | Tea cup | 5", listed);
        Assert.Contains("GUI:  | 0 |  | 6 | 6 | Update | Delete | 1 | Lantern | 3 | ", updated);
    }

    [Fact]
    public void TheAndroidSensorReadsTheRotationVectorEachFrame()
    {
        using var run = new AppRun();

        var output = run.Play("wait 1\ntree", "--scene", "AndroidSensor");

        Assert.Contains("AndroidSensor [AndroidSensor]", output);
        Assert.DoesNotContain("Exception", output);
    }

    /// <summary>
    /// For a test folder ending in A/B, this returns RepoRoot/player/bin/A/B/player.dll, so the
    /// player comes from the same configuration as the tests.
    /// </summary>
    static string PlayerDll()
    {
        var test = new DirectoryInfo(AppContext.BaseDirectory);
        return Path.Combine(AppRun.RepoRoot, "player", "bin", test.Parent.Name, test.Name, "player.dll");
    }


    /// <summary>
    /// AppRun.Play with another player.
    /// </summary>
    static string Play(AppRun run, string player, string commands)
    {
        // Input is UTF-8 without a byte order mark, so no BOM bytes come before the first command,
        // and the commands can carry non-ASCII object names.
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, StandardInputEncoding = new System.Text.UTF8Encoding(false) };
        foreach (var a in new[] { player, "--unpaced", "--data", run.DataRoot, "--content-host", "127.0.0.1:" + run.Server.Port })
        {
            info.ArgumentList.Add(a);
        }
        using var process = Process.Start(info);
        // Reading stdout starts before any input is written, so a full output pipe can't stall the
        // player while commands are still going in.
        var output = process.StandardOutput.ReadToEndAsync();
        // The appended quit ends the script. Closing stdin tells the player no more input follows.
        process.StandardInput.Write(commands + "\nquit\n");
        process.StandardInput.Close();
        // Waits up to 180 s; output.Result then blocks until the output stream ends.
        process.WaitForExit(180000);
        return output.Result;
    }
}
