/*
 * Plays scenarios and checks video playback: downloaded files versus streams, the control bar,
 * end-of-item actions, in-video buttons, pause and headset events, back and home, sharing, a QR
 * code on a viewer and the screensaver. Each run starts past the terms by seeding
 * TermsDialogTimestamp, through Downloaded or SeedPrefs, or by SyncOn writing prefs.json, which
 * also sets SYNC. Downloaded also copies three stub videos into the data root's cache. Each test
 * adds its own commands to Viewer, NoViewer or ToViewer. Player pulls the quoted state line from
 * each MediaPlayerA dump, and many checks compare only its state and time.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PlaybackTests
{
    /// <summary>
    /// Neither prefix clicks the terms. Every run that uses them is first seeded with the terms
    /// timestamp.
    /// </summary>
    const string Viewer = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 22\n";
    const string NoViewer = "wait 8\nclick InsertCardboard/NoCardboard\nwait 22\n";

    /// <summary>A run past the terms whose Harbor Walk (s101) is downloaded, as the downloader leaves it.</summary>
    static AppRun Downloaded()
    {
        var run = new AppRun();
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");
        // Each stub video is copied from the stub server's data under its own name plus .mp4. The
        // first test expects exactly these file: paths.
        var cache = Directory.CreateDirectory(Path.Combine(run.DataRoot, "cache")).FullName;
        foreach (var video in new[] { "harbor_intro", "harbor_pier", "harbor_boats" })
        {
            File.Copy(Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "files", "videos", video + ".mp4"), Path.Combine(cache, video + ".mp4"));
        }
        return run;
    }

    /// <summary>A viewer: smart sync on (SYNC "1"), channel Recv1 picked in SelectChannel; no host is running.</summary>
    const string ToViewer = NoViewer + "click SmartSyncButton/OnClick\nwait 5\ngaze Recv1\ndrag 0 0\nwait 0.5\ngaze OKButton\ndrag 0 0\nwait 0.5\ngaze off\nwait 10\n";

    static void SyncOn(AppRun run)
    {
        // Writes prefs.json whole, setting the SYNC string to "1" alongside the same terms
        // timestamp that Downloaded seeds.
        File.WriteAllText(Path.Combine(run.DataRoot, "prefs.json"), "{\"strings\":{\"SYNC\":\"1\"},\"ints\":{\"TermsDialogTimestamp\":1717200000}}");
    }

    /// <summary>What the video player showed at each `tree MediaPlayerA`: state, position / duration, what is open.</summary>
    static string[] Player(string output)
    {
        return Regex.Matches(output, @"MediaPlayerA \[MediaPlayer\] ""([^""]*)""").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void PlayOpensTheDownloadedFileAndTheTimeRises()
    {
        using var run = Downloaded();

        var output = run.Play(Viewer + "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 2\ntree MediaPlayerA\nwait 1\ntree MediaPlayerA");

        // The file URL is built from the run's own data root, so it matches the cache copy that
        // Downloaded made.
        var file = "file:///" + Path.Combine(run.DataRoot, "cache", "harbor_intro.mp4");
        Assert.Equal(new[] { "playing 00:01 / 00:04 " + file, "playing 00:02 / 00:04 " + file }, Player(output));
        // No video GET reaches the content server, so playback used the cached file.
        Assert.DoesNotContain("GET /videos/", run.Requests());
    }

    [Fact]
    public void StreamingChecksTheUrlFirstThenPlaysIt()
    {
        using var run = new AppRun();
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");

        var output = run.Play(Viewer + "click s201/ShowDetail\nwait 2\nclick Streaming/OnDetailButtonClick\nwait 3\ntree MediaPlayerA");

        // Three seconds after Streaming is clicked, the stream is 2 s into its 5 s length.
        Assert.Equal(new[] { "playing 00:02 / 00:05 http://content-host.example/videos/market_stalls.mp4" }, Player(output));
        var log = run.Requests();
        Assert.True(log.IndexOf("HEAD /videos/market_stalls.mp4 200") < log.IndexOf("GET /videos/market_stalls.mp4 200"), log);
    }

    [Fact]
    public void TheControlBarPausesResumesAndJumps()
    {
        using var run = Downloaded();

        // Pause and Play by gaze: the plane shows the bar, the button fills
        var output = run.Play(Viewer + "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 1\ngaze LowerUI/FocusPlane\nwait 0.2\ngaze LowerUI/Pause\nwait 3\ntree MediaPlayerA\n"
            + "gaze LowerUI/FocusPlane\nwait 0.2\ngaze LowerUI/Play\nwait 2.5\ngaze off\nclick LowerUI/Bwd\nwait 0.1\ntree MediaPlayerA\nclick LowerUI/Fwd\nwait 0.1\ntree MediaPlayerA");

        // Only the part before " /" is compared. Playback pauses at 00:02 and plays again after
        // the Play dwell. Bwd then gives 00:00 and Fwd gives 00:03.
        Assert.Equal(new[] { "paused 00:02", "playing 00:00", "playing 00:03" }, Player(output).Select(s => s.Substring(0, s.IndexOf(" /"))));
    }

    [Fact]
    public void AtItsEndEachItemDoesWhatItsControlSays()
    {
        using var run = new AppRun();
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");

        // Market Stalls: "next"; Lanterns: "menu"
        var output = run.Play(Viewer + "click s201/ShowDetail\nwait 2\nclick Streaming/OnDetailButtonClick\nwait 8\ntree MediaPlayerA\nwait 5\ntree MediaPlayerA\ntree s201/Title");

        var played = Player(output);
        // The pattern allows one second of slack. Market Stalls has ended and its "next" action
        // has moved on to Market Lanterns.
        Assert.Matches("^playing 00:0[01] / 00:03 http://content-host.example/videos/market_lanterns.mp4$", played[0]);
        // Five seconds later Lanterns has ended too. Its "menu" action closes the player, and
        // Night Market is back in the menu.
        Assert.StartsWith("closed", played[1]);
        Assert.Contains("Night Market", AppRun.Texts(output, "TitleText"));

        // Lighthouse Top (8 s): "loop"; Harbor Entrance (4 s): "stop"
        output = run.Play(Viewer + "click s102/ShowDetail\nwait 2\nclick Streaming/OnDetailButtonClick\nwait 12\ntree MediaPlayerA");
        // A looped 8 s item is back at 00:01 to 00:03, not finished.
        Assert.Matches("^playing 00:0[1-3] / 00:08 http://content-host.example/videos/lighthouse_top.mp4$", Player(output).Single());
        using var downloaded = Downloaded();
        output = downloaded.Play(Viewer + "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 9\ntree MediaPlayerA");
        // After 9 s the 4 s item stops at its end and reports finished.
        Assert.StartsWith("finished 00:04 / 00:04 file:///", Player(output).Single());
    }

    [Fact]
    public void AGazedButtonPlaysItsItem()
    {
        using var run = Downloaded();

        var output = run.Play(Viewer + "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 2\ngaze The Pier\nwait 3\ngaze off\ntree MediaPlayerA");

        // The dwell on The Pier replaced the open file with the pier video, and Single requires
        // exactly one dump.
        Assert.Contains("harbor_pier.mp4", Player(output).Single());
    }

    [Fact]
    public void AShoppingButtonOpensTheShoppingMenu()
    {
        using var run = Downloaded();

        // the shopping button has no item to take its title from: the second untitled button
        var output = run.Play(Viewer + "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 2\ntree Guru360SphereVideo/Sphere/#2/Cart\n"
            + "gaze Guru360SphereVideo/Sphere/#2\nwait 2.5\ngaze off\ntree Guru360SphereVideo/Sphere/#2/Cart");

        // The first Cart line is printed before the gaze, with its collider off; after the 2.5 s
        // dwell the collider is on.
        Assert.Equal(new[] { "BoxCollider(off)", "BoxCollider" }, Regex.Matches(output, @"Cart \[ShoppingButton, Renderer, (\w+(\(off\))?)\]").Select(m => m.Groups[1].Value));
        Assert.Contains("Text [OutlineTextMesh, TextMesh] \"Add to Cart\"", output);
    }

    [Fact]
    public void ASiteButtonOpensTheSiteAfterTheConfirmDialog()
    {
        using var run = Downloaded();

        const string Ask = "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 3\ngaze About the harbor\nwait 2\ngaze off\nwait 1\n";

        var output = run.Play(Viewer + Ask + "tree MediaPlayerA\ntree YesNoDialog(Clone)/MessageLabel\ngaze YesNoDialog(Clone)/YesButton\nwait 3\ngaze off");
        // The same steps run again, this time declining with No.
        var declined = run.Play(Viewer + Ask + "gaze YesNoDialog(Clone)/NoButton\nwait 3\ngaze off\nwait 1\ntree YesNoDialog(Clone)");

        // While the confirm dialog is up, playback is paused. OpenURL must come after the
        // question.
        Assert.StartsWith("paused", Player(output).Single());
        var asked = output.IndexOf("MessageLabel [CanvasRenderer, Text] \"Would you like to\\nswitch to web browser?\"");
        Assert.True(asked > 0 && output.IndexOf("OpenURL: https://content-host.example/about/harbor") > asked, output);
        // Declining closes the dialog and opens nothing.
        Assert.Contains("not found: YesNoDialog(Clone)", declined);
        Assert.DoesNotContain("OpenURL", declined);
    }

    [Fact]
    public void PauseAndHeadsetOffPausePlaybackUntilResume()
    {
        using var run = Downloaded();

        var output = run.Play(Viewer + "click s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 2\n"
            + "pause on\nwait 1\npause off\nwait 1\ntree MediaPlayerA\nclick LowerUI/Resume\nwait 1\ntree MediaPlayerA\n"
            + "click VideoManager/OnHMDUnMounted\nwait 1\nclick VideoManager/OnHMDMounted\nwait 1\ntree MediaPlayerA\nclick LowerUI/Resume\nwait 1\ntree MediaPlayerA");

        // Going from "pause on" to "pause off" leaves playback paused at 00:01 until Resume, which
        // gives 00:02. Unmounting and remounting the headset does the same: paused at 00:02, then
        // 00:03 after Resume.
        Assert.Equal(new[] { "paused 00:01", "playing 00:02", "paused 00:02", "playing 00:03" }, Player(output).Select(s => s.Substring(0, s.IndexOf(" /"))));
    }

    [Fact]
    public void BackGoesToThePreviousItemThenToTheMenu()
    {
        using var run = new AppRun();
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");

        // Escape after 7 s goes back to Market Stalls, which is 2 s in after the 3 s wait. A
        // second Escape, 4 s later, closes the player.
        var output = run.Play(NoViewer + "click s201/ShowDetail\nwait 2\nclick Streaming\nwait 7\nkey Escape\nwait 3\ntree MediaPlayerA\nkey Escape\nwait 4\ntree MediaPlayerA");

        var played = Player(output);
        Assert.StartsWith("playing 00:02 / 00:05 http://content-host.example/videos/market_stalls.mp4", played[0]);
        Assert.StartsWith("closed", played[1]);
    }

    [Fact]
    public void HomeRestoresTheMenuAndSendsTheViewedPositions()
    {
        using var run = Downloaded();

        // from the Coast category's page, and back to it
        var output = run.Play(Viewer + "click CategoryButtonPrefab(Clone)#3/Thumbnail\nwait 6\nclick s101/ShowDetail\nwait 2\nclick Play/OnDetailButtonClick\nwait 4.5\nclick LowerUI/Home\nwait 4\ntree MediaPlayerA\ntree s101/Title\ntree s120/Title");

        Assert.StartsWith("closed", Player(output).Single());
        // Titles from the Coast page, s101 and s120, show that the page the scenario was opened
        // from is restored.
        Assert.Equal(new[] { "Harbor Walk", "Shore Walk 20" }, AppRun.Texts(output, "TitleText"));
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("POST /api/v4/trackings/positions 200", run.Requests());
        // The positions POST reached the server, and its log names the content id.
        Assert.Contains("\"content_id\":\"c1011\"", File.ReadAllText(Path.Combine(run.Server.LogDir, "positions.log")));
    }

    [Fact]
    public void AfterPlaybackTheScenarioIsSharedAndThePanelCloses()
    {
        using var run = Downloaded();

        // the panel shown once and closed by the back key, then shown again: one tap shares once
        const string PlayAndHome = "click s101/ShowDetail\nwait 2\nclick Play\nwait 2.5\nclick LowerUI/Home\nwait 4\n";
        // PlayAndHome runs twice. The Escape in between closes the first panel before the second
        // panel is shown, dumped and tapped.
        var output = run.Play(NoViewer + PlayAndHome + "key Escape\nwait 2\n" + PlayAndHome + "tree FacebookManager\nclick FacebookManager/ShareButton\nwait 1\ntree FacebookManager");

        var shown = output.IndexOf("FacebookManager [FacebookManager, Canvas] ");
        var shared = output.IndexOf("Facebook share: https://content-host.example/share/s101");
        Assert.True(shown > 0 && shared > shown, output);
        Assert.Single(Regex.Matches(output, "Facebook share: "));
        // After the share line the panel's canvas prints as off, and Single shows that the tap
        // shared only once.
        Assert.Contains("FacebookManager [FacebookManager, Canvas(off)] ", output.Substring(shared));
    }

    [Fact]
    public void OnAViewerTheEndOfPlaybackShowsTheScenarioLinkAsAQRCode()
    {
        using var run = Downloaded();
        SyncOn(run);

        var output = run.Play(ToViewer + "click s101/ShowDetail\nwait 2\nclick Play\nwait 4.5\nclick LowerUI/Home\nwait 5\ntree QRCodeControllerPrefab(Clone)");

        // The QR controller's dump lists m_Panel at the first level below it.
        Assert.Contains("  m_Panel\n", output.Substring(output.IndexOf("QRCodeControllerPrefab(Clone) [QRCodeController]")));
        // the texture CreateQRCode draws for the scenario's link reads back as that link
        var texture = new UnityEngine.Texture2D(256, 256, UnityEngine.TextureFormat.ARGB32, false);
        // ZXing reads the RGBA32 buffer, with pixels flattened as r, g, b and a bytes in
        // GetPixels32 order at 256 × 256.
        new PQRCodeManager().create("https://content-host.example/share/s101", texture);
        var rgba = texture.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b, c.a }).ToArray();
        var read = new ZXing.BarcodeReaderGeneric().Decode(new ZXing.RGBLuminanceSource(rgba, 256, 256, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32));
        Assert.Equal("https://content-host.example/share/s101", read.Text);
    }

    [Fact]
    public void AViewersScreensaverPlaysItsFileAfterTheIdleTimeUntilStopped()
    {
        // Turns the screensaver on, waits 63 s and dumps its player, then turns it off and dumps
        // it again.
        const string Saver = "click MyNetManager/DOScreenSaver true\nwait 63\ntree ScreenSaverPlayer\nclick MyNetManager/DOScreenSaver false\nwait 1\ntree ScreenSaverPlayer";
        using (var run = Downloaded())     // a viewer lists downloaded scenarios only
        {
            SyncOn(run);
            var persistent = Directory.CreateDirectory(Path.Combine(run.DataRoot, "persistent")).FullName;
            // This screensaver.mp4 in the persistent folder is what the first run plays.
            File.Copy(Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "files", "videos", "lighthouse_top.mp4"), Path.Combine(persistent, "screensaver.mp4"));

            var output = run.Play(ToViewer + Saver);

            var shown = Regex.Matches(output, @"ScreenSaverPlayer \[MediaPlayer\] ""(\w+)").Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "playing", "paused" }, shown);
        }
        // The second run has no screensaver.mp4, so the saver never reaches playing.
        using (var run = Downloaded())
        {
            SyncOn(run);

            var output = run.Play(ToViewer + Saver);

            Assert.DoesNotContain("ScreenSaverPlayer [MediaPlayer] \"playing", output);
        }
    }
}
