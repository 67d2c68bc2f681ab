/*
 * Checks the menu around the scenario tiles. It covers the detail panel's texts and buttons for
 * each delivery and download state, the ways to close the panel, and the settings panel with the
 * privacy policy online and offline. It also covers the offline dialog and its retry, the back
 * key, a changed catalogue, and cache cleanup on menu start. Tests either seed the cache folder
 * before Play or serve an edited copy of the data from a second ContentServer. Results are read
 * from tree dumps through AppRun.Texts and from the server log.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuPanelTests
{
    const string ToMenu = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 25\n";
    const string ToSingleLensMenu = "wait 8\nclick InsertCardboard/NoCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 25\n";
    const string Panel = "ScenarioDetailPanel(Clone)";
    static readonly string Served = Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data");
    /// <summary>
    /// Path relative to the data root, used both on the served side and for the edited copy.
    /// </summary>
    static readonly string Catalogue = Path.Combine("apps", "EvgM_nSpB17sCR7lN72t6g.json");

    static string OpenDetails(string tile)
    {
        // Gaze the thumbnail for 2 s, then the detail button for 4 s, to open the panel.
        return $"gaze {tile}/Thumbnail\nwait 2\ngaze {tile}/DetailButton\nwait 4\n";
    }

    static string Cache(AppRun run, string file = "")
    {
        // With the default empty name the result is the cache folder itself.
        return Path.Combine(run.DataRoot, "cache", file);
    }

    [Fact]
    public void DetailsShowTitleDurationSizeThumbnailAndTheButtonsForDeliveryAndDownloadState()
    {
        using var run = new AppRun();
        Directory.CreateDirectory(Cache(run));
        // A video put into the cache beforehand makes s102 count as downloaded without any
        // download.
        File.Copy(Path.Combine(Served, "files", "videos", "lighthouse_top.mp4"), Cache(run, "lighthouse_top.mp4"));

        var output = run.Play(ToMenu + OpenDetails("s102") + "tree DetailTwoLensParent\ntree ScenarioDetailTwoLensCanvas\n"
            + $"click {Panel}/HiddenPanel\n" + OpenDetails("s201") + "tree DetailTwoLensParent");

        // Splits the output at each DetailTwoLensParent dump and cuts each piece at the next click
        // on the panel, so panels[0] is s102's and panels[1] is s201's.
        var panels = output.Split("DetailTwoLensParent at (").Skip(1).Select(p => p.Split($"clicked {Panel}")[0]).ToArray();
        // downloaded, download and streaming: play and delete
        Assert.Equal(new[] { "Lighthouse" }, AppRun.Texts(panels[0], "Title"));
        Assert.Equal(new[] { "00:08" }, AppRun.Texts(panels[0], "Scenario_Duration"));
        // The size is shown with one decimal inside full-width parentheses.
        Assert.Equal(new[] { "（244.0 B）" }, AppRun.Texts(panels[0], "DownloadSizeText"));
        Assert.Equal(new[] { "Play", "Delete" }, AppRun.Texts(panels[0], "ButtonName"));
        Assert.Contains("Thumbnail2 [CanvasRenderer, Image(off)]", panels[0]);   // one thumbnail, no cross-fade
        Assert.Contains("ScenarioDetailTwoLensCanvas [Canvas] at", output);
        // streaming only, no file size
        Assert.Equal(new[] { "Night Market" }, AppRun.Texts(panels[1], "Title"));
        Assert.Empty(AppRun.Texts(panels[1], "DownloadSizeText"));
        Assert.Equal(new[] { "Streaming" }, AppRun.Texts(panels[1], "ButtonName"));
    }

    [Fact]
    public void CloseButtonHiddenPanelAndForceClosePanelCloseDetailsAndGiveTheMenuInputBack()
    {
        using var run = new AppRun();
        const string closed = "tree DetailTwoLensParent\ntree ScenarioDetailTwoLensCanvas\n";

        var output = run.Play(ToMenu + OpenDetails("s102") + $"click {Panel}/CloseButton\nwait 4\n" + closed
            + OpenDetails("s101") + $"click {Panel}/HiddenPanel\nwait 1\n" + closed
            + OpenDetails("s202") + "click MenuContext/ForceClosePanel\nwait 1\n" + closed
            + "gaze s301/Thumbnail\nwait 2\ntree s301/Balloon");

        // Three closings, each a DetailTwoLensParent line followed directly by the canvas turned
        // off.
        Assert.Equal(3, Regex.Matches(output, @"DetailTwoLensParent at \(.*\)\nScenarioDetailTwoLensCanvas \[Canvas\(off\)\]").Count);
        Assert.DoesNotContain("Exception", output);
        // Gazing another tile afterwards shows its balloon canvas, so the menu takes input again.
        Assert.Contains("Canvas [Canvas]\n    BalloonText", output.Split("tree s301/Balloon").Last());

        // one lens: a tap on Close closes the panel, a second time too, and the gaze dot the panel hid comes back
        const string tappedClosed = "tree ScenarioDetailCanvas\ntree MenuController/ProgressCircleGO\n";
        var tapped = run.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 25\n" + OpenDetails("s102") + $"gaze off\nclick {Panel}/CloseButton\nwait 3\n" + tappedClosed
            + OpenDetails("s201") + $"gaze off\nclick {Panel}/CloseButton\nwait 3\n" + tappedClosed);
        // Both taps turn the canvas off and bring back ProgressCircleGO.
        Assert.Equal(2, Regex.Matches(tapped, @"ScenarioDetailCanvas \[Canvas\(off\)\]").Count);
        Assert.Equal(2, Regex.Matches(tapped, @"^ProgressCircleGO at", RegexOptions.Multiline).Count);
    }

    [Fact]
    public void SettingsShowTheVersionOpenThePrivacyPolicyAndClose()
    {
        using var run = new AppRun();

        // --version 2.3 sets the version that the settings title must show.
        var output = run.Play(ToSingleLensMenu + "click SettingMenuPanel\ntree SettingMenuPanel\n"
            + "click SettingMenuPanel/SettingBackground/CloseButton\ntree SettingMenuPanel\n"
            + "click SettingMenuPanel\nclick PrivacyPolicyButton\nwait 2\ntree SettingMenuPanel\ntree OKScrollViewDialog(Clone)",
            "--version", "2.3");

        // trees[1] is the open panel, trees[2] the panel after Close, and trees[3] the panel after
        // opening the privacy policy, up to the scroll dialog.
        var trees = output.Split("SettingMenuPanel [SettingMenuPanel");
        Assert.Equal(new[] { "Version 2.3", "Privacy Policy" }, AppRun.Texts(trees[1], "Title"));
        Assert.DoesNotContain("Background", trees[2]);
        Assert.DoesNotContain("Background", trees[3].Split("OKScrollViewDialog(Clone) [")[0]);
        Assert.Equal(new[] { "Privacy Policy" }, AppRun.Texts(output, "TitleLabel"));
        Assert.StartsWith("Sample VR Tours records which videos", AppRun.Texts(output, "MessageLabel").Single());
    }

    [Fact]
    public void PrivacyPolicyOfflineGivesTheNetworkErrorDialogAndOnlineFetchesTheServersText()
    {
        using var run = new AppRun();
        Directory.CreateDirectory(Cache(run));
        // The catalogue in the cache gives the offline start a menu.
        File.Copy(Path.Combine(Served, Catalogue), Cache(run, "EvgM_nSpB17sCR7lN72t6g_apps.json"));
        // a downloaded scenario, so that the offline menu has a tile and no offline dialog
        File.Copy(Path.Combine(Served, "files", "videos", "lighthouse_top.mp4"), Cache(run, "lighthouse_top.mp4"));
        const string privacy = "click SettingMenuPanel/Show\nclick PrivacyPolicyButton\nwait 2\n";

        // Network off from launch; the first privacy attempt gives the error dialog, then after OK
        // and "network wifi" the second attempt fetches the text.
        var output = run.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 25\n" + privacy + "tree OkDialog(Clone)\n"
            + "click OkDialog(Clone)/OKButton\nwait 1\nnetwork wifi\n" + privacy + "tree OKScrollViewDialog(Clone)", "--network", "off");

        // Only the first OkDialog dump is examined.
        var offline = output.Split("OkDialog(Clone) [OkDialog")[1].Split("clicked OkDialog")[0];
        Assert.Equal(new[] { "\\nCannot connect to network." }, AppRun.Texts(offline, "MessageLabel"));
        Assert.StartsWith("Sample VR Tours records which videos", AppRun.Texts(output.Split("OKScrollViewDialog(Clone) [")[1], "MessageLabel").Single());
        // A single terms GET: the offline attempt sent nothing.
        Assert.Single(Regex.Matches(run.Requests(), "GET /api/v4/apps/terms"));
    }

    [Fact]
    public void OfflineWithoutCatalogueShowsTheOfflineDialogAndRetryOnWifiLoadsTheMenu()
    {
        using var run = new AppRun();

        // No cached catalogue and no network: the offline dialog appears after start-up, then with
        // the network on, gazing OK retries and loads the tiles.
        var output = run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 26\ntree OkDialog(Clone)\n"
            + "network wifi\ngaze OkDialog(Clone)/OKButton\nwait 4\ngaze off\nwait 10\ntree OkDialog(Clone)\ntree MenuItemsGO", "--network", "off");

        Assert.Equal(new[] { "\\nCannot connect to network.\\nPlease check internet connection." }, AppRun.Texts(output, "MessageLabel"));
        Assert.Contains("not found: OkDialog(Clone)", output);
        Assert.Equal(new[] { "Night Market", "Harbor Walk", "Lighthouse", "Rooftop View", "Forest Trail" }, AppRun.Texts(output, "TitleText").Take(5));
    }

    [Fact]
    public void BackKeyClosesTheOpenDialogThenAsksToQuitAndYesQuits()
    {
        using var run = new AppRun();

        // The first Escape closes the privacy dialog and the second opens the quit prompt.
        var output = run.Play(ToSingleLensMenu + "click SettingMenuPanel/Show\nclick PrivacyPolicyButton\nwait 2\n"
            + "key Escape\nwait 1\ntree OKScrollViewDialog(Clone)\nkey Escape\nwait 1\ntree YesNoDialog(Clone)\n"
            + "click YesNoDialog(Clone)/YesButton\nwait 1\ntree MenuItemsGO");

        Assert.Contains("not found: OKScrollViewDialog(Clone)", output);
        Assert.Equal(new[] { "\\nDo you want to exit \\nthe application?" }, AppRun.Texts(output, "MessageLabel"));
        // The output ends at the Yes click because the app quits, so the last tree never runs.
        Assert.EndsWith("clicked YesNoDialog(Clone)/YesButton\n", output);
    }

    [Fact]
    public void AChangedCatalogueIsFetchedCachedAndShownOnTheNextStart()
    {
        using var run = new AppRun();
        var data = Path.Combine(run.DataRoot, "server-data");
        AppRun.CopyDir(Served, data);
        using var server = ContentServer.Server.Start(0, data, Path.Combine(run.DataRoot, "server-log2"));
        var host = "127.0.0.1:" + server.Port;
        run.Play(ToMenu, "--content-host", host);
        // Renaming one title in the served copy gives the second start a changed catalogue.
        var changed = File.ReadAllText(Path.Combine(data, Catalogue)).Replace("\"Harbor Walk\"", "\"Harbor Walk at Dusk\"");
        File.WriteAllText(Path.Combine(data, Catalogue), changed);

        var output = run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 25\ntree MenuItemsGO", "--content-host", host);

        Assert.Contains("Harbor Walk at Dusk", AppRun.Texts(output, "TitleText"));
        // The cache holds exactly the changed file text.
        Assert.Equal(changed, File.ReadAllText(Cache(run, "EvgM_nSpB17sCR7lN72t6g_apps.json")));
    }

    [Fact]
    public void MenuStartDeletesCachedFilesTheServerNoLongerHasAndPartialDownloads()
    {
        using var run = new AppRun();
        Directory.CreateDirectory(Cache(run));
        // One name the server does not have, one partial, and one file the server still has.
        foreach (var file in new[] { "withdrawn.mp4", "trail_end.mp4.!wf", "harbor_intro.mp4" })
        {
            File.WriteAllText(Cache(run, file), "x");
        }

        run.Play(ToMenu);

        Assert.False(File.Exists(Cache(run, "withdrawn.mp4")));
        Assert.False(File.Exists(Cache(run, "trail_end.mp4.!wf")));
        Assert.True(File.Exists(Cache(run, "harbor_intro.mp4")));
        // The server is asked which files exist through POST file_exist.
        Assert.Contains("POST /api/v4/apps/file_exist 200", run.Requests());
    }
}
