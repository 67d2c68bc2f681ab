/*
 * Runs two paced player processes against the shared content stub and asserts on the text they
 * print. The host joins channel Send1 and the viewer joins Recv1, each driven by a script written
 * to its standard input. The Session fixture runs one host-viewer pair once for the whole class
 * and keeps both outputs, so four facts only inspect those strings, while the other facts start
 * their own devices. Device prepares a data root, Start launches a player and gathers its output,
 * and Pair staggers the host before the viewer so that the viewer finds a host that is already
 * broadcasting.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Smart sync between two players on this machine: a host (a Send channel) and a viewer (a Recv channel), each
/// with its own data root, paced to real time so that their messages meet.
/// </summary>
[Collection("Sync")]
public class SyncTests : IClassFixture<SyncTests.Session>
{
    /// <summary>
    /// Shared opening script: it takes the cardboard path, opens the smart sync channel screen and
    /// confirms with YesButton; the waits give each screen time to load.
    /// </summary>
    const string ToChannels = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 26\nclick SmartSyncButton\nwait 3\ngaze YesButton\nwait 5\ngaze off\nwait 2\n";

    /// <summary>From the start to the menu with the channel chosen in SelectChannel.</summary>
    static string Join(string channel)
    {
        // Appends the channel and then OKButton to the opening script, each gaze followed by a
        // zero-length drag.
        return ToChannels + $"gaze {channel}\ndrag 0 0\nwait 1\ngaze OKButton\ndrag 0 0\nwait 1\ngaze off\n";
    }

    /// <summary>A device with smart sync on (code SYNC1), the terms agreed, and the Lighthouse video downloaded.</summary>
    static AppRun Device(bool downloaded = true)
    {
        var run = new AppRun();
        // Seeds the preferences with SYNC set to 1 and a TermsDialogTimestamp value, so the
        // scripts never click through the terms panel.
        File.WriteAllText(Path.Combine(run.DataRoot, "prefs.json"), "{\"strings\":{\"SYNC\":\"1\"},\"ints\":{\"TermsDialogTimestamp\":1717200000}}");
        // Passing false leaves the cache empty, which the sync-warning test relies on.
        if (downloaded)
        {
            Directory.CreateDirectory(Path.Combine(run.DataRoot, "cache"));
            // Copies the video from the content stub into the device cache, so that the device
            // already holds the content.
            File.Copy(Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "files", "videos", "lighthouse_top.mp4"), Path.Combine(run.DataRoot, "cache", "lighthouse_top.mp4"));
        }
        return run;
    }

    /// <summary>Starts a paced player on the device; the task gives what it printed.</summary>
    static Task<string> Start(AppRun run, string commands)
    {
        // The last two folder names of the test's output directory are reused under player/bin to
        // locate the matching player build.
        var test = new DirectoryInfo(System.AppContext.BaseDirectory);
        // The script goes in through standard input, and both output streams are redirected so
        // their text can be returned.
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in new[] { Path.Combine(AppRun.RepoRoot, "player", "bin", test.Parent.Name, test.Name, "player.dll"), "--data", run.DataRoot, "--content-host", "127.0.0.1:" + run.Server.Port })
        {
            info.ArgumentList.Add(a);
        }
        var process = Process.Start(info);
        // Both streams are drained asynchronously before any wait, so a full pipe cannot stall the
        // player.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        // A trailing quit ends the player after the script, and closing the input marks the end of
        // the commands.
        process.StandardInput.Write(commands + "quit\n");
        process.StandardInput.Close();
        return Task.Run(() =>
        {
            // Waits at most 300000 ms; a player still running by then is killed together with its
            // child processes, and whatever it printed is still returned.
            if (!process.WaitForExit(300000))
            {
                process.Kill(true);
            }
            return output.Result + error.Result;
        });
    }

    /// <summary>The host starts first; the viewer follows a few seconds later.</summary>
    static (string host, string viewer) Pair(AppRun host, string hostCommands, AppRun viewer, string viewerCommands, int delay = 5000)
    {
        // The host starts without being awaited and gets a head start of delay ms, 5000 by
        // default; reading both Results then blocks until both processes exit.
        var h = Start(host, Join("Send1") + hostCommands);
        Thread.Sleep(delay);
        var v = Start(viewer, Join("Recv1") + viewerCommands);
        return (h.Result, v.Result);
    }

    /// <summary>One session: the viewer joins, the host drags the view and looks at a tile, then quits through its quit dialog.</summary>
    public sealed class Session : System.IDisposable
    {
        /// <summary>
        /// Each device has its own data root, and both are disposed together with the session.
        /// </summary>
        readonly AppRun hostRun = Device(), viewerRun = Device();
        public readonly string Host, Viewer;

        /// <summary>
        /// The viewer dumps SyncPlayer and the s102 balloon after joining, then the camera and the
        /// balloon again after the host's drag and gaze, and finally MenuController once the host
        /// has quit.
        /// </summary>
        public Session()
        {
            (Host, Viewer) = Pair(hostRun, "wait 25\ntree SyncPlayer(Clone)\nwait 5\ndrag 400 0\ngaze s102/Thumbnail\nwait 15\nkey Escape\nwait 2\nclick YesButton\nwait 5\n",
                viewerRun, "wait 20\ntree SyncPlayer(Clone)\ntree s102/Balloon\nwait 15\ntree TouchToRotate/MainCamera\ntree s102/Balloon\nwait 30\ntree MenuController\n");
        }

        public void Dispose()
        {
            hostRun.Dispose();
            viewerRun.Dispose();
        }
    }

    readonly Session session;

    public SyncTests(Session session)
    {
        this.session = session;
    }

    [Fact]
    public void TheHostBroadcastsAndListensAndTheViewerFindsItAndConnects()
    {
        // The host must log the discovery broadcast, the listening server and the viewer's
        // connection, and the viewer the matching discovery and connection; both must show
        // SyncPlayer(Clone) with the listed components.
        Assert.Contains("UNET discovery: broadcasting on port 47777 with key 13", session.Host);
        Assert.Contains("UNET server: listening on 127.0.0.1:", session.Host);
        Assert.Contains("UNET server: client 1 connected from 127.0.0.1", session.Host);
        Assert.Contains("UNET discovery: listening on port 47777 for key 13", session.Viewer);
        Assert.Contains("UNET client: connected to 127.0.0.1:", session.Viewer);
        Assert.Contains("SyncPlayer(Clone) [NetworkIdentity, ObjectSync, MotionSync]", session.Host);
        Assert.Contains("SyncPlayer(Clone) [NetworkIdentity, ObjectSync, MotionSync]", session.Viewer);
    }

    [Fact]
    public void TheViewersCameraFollowsTheHostsDrag()
    {
        // The host's drag of 400 px reaches the viewer as a 37.5 turn about the vertical axis;
        // this is the same ratio as the 480 px drag that gives 45 in the tracking tests.
        Assert.Contains("MainCamera [Camera] turned (0, 37.5, 0) at (0, 0, 0)", session.Viewer);
    }

    [Fact]
    public void TheTileTheHostLooksAtIsFocusedOnTheViewer()
    {
        // Each match is a Balloon line with the Canvas line right under it, and group 1 holds the
        // Canvas's (off) mark or is empty; the expected pair means the canvas is off before the
        // host's gaze and on after it.
        var canvases = Regex.Matches(session.Viewer, @"Balloon \[SpriteRenderer(?:\(off\))?\][^\n]*\n  Canvas \[Canvas(\(off\))?\]").Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "(off)", "" }, canvases);
    }

    [Fact]
    public void WhenTheHostQuitsTheViewerQuitsToo()
    {
        Assert.Contains("clicked YesButton", session.Host);
        // The viewer's last command dumps MenuController, so the absence of its line means the
        // viewer had left the menu when the host quit.
        Assert.DoesNotContain("MenuController [", session.Viewer);
    }

    [Fact]
    public void AChannelAndOkSaveTheChannelAndClearEmptiesIt()
    {
        using var run = Device();

        // Joins Send1 and dumps prefs, then reopens the channel screen, selects Recv1, presses
        // Clear and OK, and dumps prefs again.
        var output = run.Play(Join("Send1") + "wait 8\nprefs\nclick SmartSyncButton\nwait 5\n" +
            "gaze Recv1\ndrag 0 0\nwait 1\nclick ClearButton/OnClick\nclick OKButton/OnClick\nwait 8\nprefs");

        // The output is split at the Clear click: the first prefs dump shows the saved channel and
        // the second shows none.
        var second = output.IndexOf("clicked ClearButton/OnClick");
        Assert.Contains("Select_Sync_Channel=Send1", output.Substring(0, second));
        Assert.DoesNotContain("Select_Sync_Channel", output.Substring(second));
        // Splitting on the scene line yields one more piece than there are matches, hence the
        // minus one.
        Assert.Equal(3, output.Split("scene: 3DMenu").Length - 1);
    }

    [Fact]
    public void TheViewerOpensThePanelOpenOnTheHostWhenItJoins()
    {
        using AppRun host = Device(), viewer = Device();

        // The host opens the category list right after joining; the viewer starts 10000 ms later
        // and dumps the panel once it has joined.
        var (_, v) = Pair(host, "wait 3\nclick CategoryListTranstionButton\nwait 30\n", viewer, "wait 15\ntree CategoryListPanel\n", 10000);

        Assert.Contains("UNET client: connected", v);
        Assert.Contains("Title [CanvasRenderer, Text] \"Categories\"", v);
    }

    [Fact]
    public void TheViewerOpensAndClosesThePrivacyDialogWithTheHost()
    {
        using AppRun host = Device(), viewer = Device();

        // the host, in one lens, taps Settings, Privacy Policy, then the dialog's OK
        var h = Start(host, "wait 8\nclick InsertCardboard/NoCardboard\nwait 26\nclick SmartSyncButton\nwait 10\ngaze Send1\ndrag 0 0\nwait 1\ngaze OKButton\ndrag 0 0\nwait 1\ngaze off\n"
            + "wait 25\nclick SettingMenuPanel\nwait 1\nclick PrivacyPolicyButton\nwait 15\nclick OKScrollViewDialog(Clone)/OKButton\nwait 15\n");
        // The host takes the NoCardboard path and waits 10 on the channel screen, so it is started
        // here instead of through Pair, and the viewer follows 5000 ms later.
        Thread.Sleep(5000);
        var v = Start(viewer, Join("Recv1") + "wait 30\ntree OKScrollViewDialog(Clone)/TitleLabel\nwait 15\ntree OKScrollViewDialog(Clone)\n").Result;
        h.Wait();

        var opened = v.IndexOf("TitleLabel [CanvasRenderer, Text] \"Privacy Policy\"");
        // The dialog's title must appear first and a not found for the dialog must come later,
        // which shows the viewer closed it with the host; the whole output serves as the failure
        // message.
        Assert.True(opened > 0 && v.IndexOf("not found: OKScrollViewDialog(Clone)", opened) > opened, v);
    }

    [Fact]
    public void TheViewerPlaysPausesAndSeeksWithTheHost()
    {
        using AppRun host = Device(), viewer = Device();

        var (_, v) = Pair(host, "wait 25\ngaze s102/Thumbnail\nwait 2\ngaze s102/DetailButton\nwait 4\ngaze off\nwait 1\nclick ScenarioDetailPanel(Clone)/ButtonParent/Play\n" +
            "wait 4\nclick LowerUI/Pause\nwait 4\nclick LowerUI/Play\nwait 0.2\nclick LowerUI/Bwd\nwait 6\n", viewer, "wait 29\ntree MediaPlayerA\nwait 4\ntree MediaPlayerA\nwait 4\ntree MediaPlayerA\n");

        // Captures the state word and the position's seconds from each MediaPlayerA dump of the
        // eight-second clip.
        var states = Regex.Matches(v, @"MediaPlayerA \[MediaPlayer\] ""(\w+) 00:(\d\d) / 00:08 file:").Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value))).ToArray();
        Assert.Equal(new[] { "playing", "paused", "playing" }, states.Select(s => s.Item1));
        // After Bwd the third position must be lower than the paused one, so the backward seek
        // reached the viewer.
        Assert.True(states[2].Item2 < states[1].Item2, v);
    }

    [Fact]
    public void AViewerThatLosesTheHostCleansUpAndRejoinsWhenTheHostIsBack()
    {
        using AppRun host = Device(), viewer = Device();

        // The viewer starts first and keeps waiting; one host joins, drags and exits, and then a
        // second host run on the same device joins again while the viewer is still running.
        var v = Start(viewer, Join("Recv1") + "wait 28\ntree TouchToRotate/MainCamera\nwait 25\ntree TouchToRotate/MainCamera\ntree SyncPlayer(Clone)\nwait 50\ntree SyncPlayer(Clone)\n");
        // Wait holds back the second host run until the first has exited.
        Start(host, Join("Send1") + "wait 20\ndrag 400 0\nwait 20\n").Wait();
        var again = Start(host, Join("Send1") + "wait 40\n");
        var output = v.Result;
        again.Wait();

        // Everything after the disconnect must lack the turned camera and the SyncPlayer, and a
        // later connection must bring a SyncPlayer back.
        var lost = output.IndexOf("UNET client: disconnected");
        Assert.True(lost > output.IndexOf("MainCamera [Camera] turned (0, 37.5, 0) at (0, 0, 0)"), output);
        Assert.DoesNotContain("turned (0, 37.5, 0)", output.Substring(lost));
        Assert.Contains("not found: SyncPlayer(Clone)", output.Substring(lost));
        Assert.True(output.LastIndexOf("UNET client: connected") > lost, output);
        Assert.Contains("SyncPlayer(Clone) [", output.Substring(output.LastIndexOf("UNET client: connected")));
    }

    [Fact]
    public void AViewerWithoutTheHostsContentGetsTheSyncWarningAndAStandaloneMenu()
    {
        using AppRun host = Device(), viewer = Device(false);

        // The viewer has no cached video, so it gets the warning dialog, confirms it, and then
        // dumps the menu and its prefs.
        var (_, v) = Pair(host, "wait 30\n", viewer, "wait 8\ntree OkDialog(Clone)\nclick OkDialog(Clone)/OKButton\nwait 10\ntree MenuItemsGO\nprefs\n");

        Assert.Contains("To use the smart sync function, you need to download all the content.", v);
        // An empty channel value, closed by the newline, shows that the channel was cleared.
        Assert.Contains("Select_Sync_Channel=\n", v);
        // All five tiles being present means the viewer loaded the menu on its own.
        foreach (var tile in new[] { "s101", "s102", "s201", "s202", "s301" })
        {
            Assert.Contains(tile + " [MenuObject", v);
        }
    }
}

/// <summary>Paced players keep to real time: the sync tests run alone, after the others.</summary>
[CollectionDefinition("Sync", DisableParallelization = true)]
public class SyncCollection
{
}
