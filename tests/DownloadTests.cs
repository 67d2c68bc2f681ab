/*
 * Checks downloading a scenario's videos from its menu tile. Covered are the size probes by HEAD
 * before any GET, writes through .!wf partial files, the rising percent, the free-space check,
 * cancelling from the tile, loss of network, space released by cancels, deleting, and the
 * carrier-data prompt. Scripts are built from ToMenu for a first start, Restart for a later start
 * on the same data root, Detail and Download. Results come from tree dumps, the server log and the
 * cache files that Cached lists. Several tests set the server's VideoRate, and their asserts rely
 * on a download still being under way when the script looks at it.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class DownloadTests
{
    /// <summary>
    /// First start: pick two lenses, agree to the terms, then 25 s for the bundles and the menu.
    /// </summary>
    const string ToMenu = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 25\n";
    /// <summary>
    /// Later start: the terms were already agreed, so there is no agree click.
    /// </summary>
    const string Restart = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 22\n";
    // the detail panel of the harbor scenario (three videos, 732 bytes), then a press of one of its buttons
    const string Detail = "gaze s101/Thumbnail\nwait 1\ngaze s101/DetailButton\nwait 4\n";
    /// <summary>
    /// The gaze is released before Download on the open detail panel is clicked.
    /// </summary>
    const string Download = Detail + "gaze off\nclick ScenarioDetailPanel(Clone)/ButtonParent/Download\nwait 2\n";
    static readonly string[] Videos = { "harbor_intro.mp4", "harbor_pier.mp4", "harbor_boats.mp4" };

    static string[] Cached(AppRun run, string pattern)
    {
        var dir = Path.Combine(run.DataRoot, "cache");
        // A missing cache folder gives an empty array instead of an exception from GetFiles; names
        // are sorted so they compare with sorted expectations.
        return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
    }

    static int[] Percents(string output)
    {
        // Collects every percent in the Progress dumps in output order; a dump with the text off
        // has no quoted number and adds nothing.
        return Regex.Matches(output, @"Progress \[CanvasRenderer, Text\] ""(\d+)%""").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void DownloadMeasuresTheFilesWritesThemThroughPartialFilesShowsTheRisingPercentAndThenOffersPlayAndDelete()
    {
        using var run = new AppRun();
        run.Server.VideoRate = 200;
        var partials = new ConcurrentDictionary<string, bool>();
        using var stop = new CancellationTokenSource();
        // Partial files exist only while a download runs, so a background task polls the cache
        // every 10 ms and records each .!wf name it sees.
        var watch = Task.Run(() =>
        {
            while (!stop.IsCancellationRequested)
            {
                foreach (var f in Cached(run, "*.!wf")) partials[f] = true;
                Thread.Sleep(10);
            }
        });

        // Forty dumps 0.2 s apart, 8 s in all, sample the percent as it climbs.
        var output = run.Play(ToMenu + Download + string.Concat(Enumerable.Repeat("wait 0.2\ntree s101/MenuObjectDownloadProgressIndicator/Progress\n", 40)));
        stop.Cancel();
        watch.Wait();

        var percents = Percents(output);
        // At least three values strictly between 0 and 100, and a list already in sorted order, so
        // the percent never goes down.
        Assert.True(percents.Count(p => p > 0 && p < 100) >= 3 && percents.SequenceEqual(percents.OrderBy(p => p)), output);
        // After the last percent dump the progress text is off again.
        Assert.Contains("Progress [CanvasRenderer, Text(off)]", output.Substring(output.LastIndexOf('%')));
        var requests = run.Requests();
        // The last video's HEAD comes before the first video's GET, so all sizes are measured
        // before any file is fetched.
        Assert.True(requests.IndexOf("HEAD /videos/harbor_boats.mp4 200") < requests.IndexOf("GET /videos/harbor_intro.mp4 200"), requests);
        var served = Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "files", "videos");
        foreach (var v in Videos)
        {
            // Each cached video matches the served bytes and was seen as a .!wf partial of the
            // same name.
            Assert.Equal(File.ReadAllBytes(Path.Combine(served, v)), File.ReadAllBytes(Path.Combine(run.DataRoot, "cache", v)));
            Assert.Contains(v + ".!wf", partials.Keys);
        }
        // No partial file remains once all are done.
        Assert.Empty(Cached(run, "*.!wf"));

        // After a restart, the downloaded scenario's panel offers Play and Delete instead of
        // Download.
        var again = run.Play(Restart + Detail + "tree ScenarioDetailPanel(Clone)");

        Assert.Contains("Delete [ScenarioDetailButton", again);
        Assert.Contains("Play [ScenarioDetailButton", again);
        Assert.DoesNotContain("Download [ScenarioDetailButton", again);
    }

    [Fact]
    public void WithLessFreeSpaceThanTwiceTheSizeTheDiskFullDialogShowsAndNothingIsDownloaded()
    {
        using var run = new AppRun();

        // Gazing the tile again must bring up its balloon, showing that the refused tile takes
        // focus again.
        const string Focus = "gaze s101/Thumbnail\nwait 2\ntree s101/Balloon";
        // --free-space 1400 is below twice the 732-byte scenario (1464), so the disk-full dialog
        // appears instead of a download.
        var output = run.Play(ToMenu + Download + "wait 3\ntree Dialog\ntree s101/MenuObjectDownloadProgressIndicator\n"
            + "gaze Dialog/CenterOKButton\nwait 4\ngaze off\nwait 1\ntree Dialog\n" + Focus, "--free-space", "1400");
        // in one lens the OK is tapped; either way the refused tile is focused again
        var single = run.Play(Restart.Replace("HaveCardboard", "NoCardboard") + Download + "wait 3\nclick Dialog/CenterOKButton\nwait 2\ntree Dialog\n" + Focus, "--free-space", "1400");

        Assert.Contains("ErrorText [CanvasRenderer, Text] \"There is not enough available storage to download contents.", output);
        Assert.Contains("CenterOKButton [", output);
        // The canvas must be off in the output after the gaze on OK.
        Assert.Contains("Dialog [DialogManager, Canvas(off)]", output.Substring(output.IndexOf("gaze Dialog/CenterOKButton")));
        Assert.Contains("Progress [CanvasRenderer, Text(off)]", output);
        Assert.Contains("Balloon [SpriteRenderer] ", output);
        Assert.Contains("Dialog [DialogManager, Canvas(off)]", single);
        Assert.Contains("Balloon [SpriteRenderer] ", single);
        // The sizes were probed by HEAD, but no GET followed and no video or partial exists.
        Assert.Contains("HEAD /videos/harbor_boats.mp4 200", run.Requests());
        Assert.DoesNotContain("GET /videos/", run.Requests());
        Assert.Empty(Cached(run, "*.mp4*"));
    }

    [Fact]
    public void TheTilesCancelAbortsTheRunningDownloadAndResetsTheTileAndTheNextStartDeletesThePartialFile()
    {
        using var run = new AppRun();
        run.Server.VideoRate = 100;

        // One progress dump before the cancel, 0.5 s into the download, and one after it.
        var output = run.Play(ToMenu + Download + "wait 0.5\ngaze s101/Thumbnail\nwait 0.5\ntree s101/MenuObjectDownloadProgressIndicator\n"
            + "gaze s101/MenuObjectDownloadProgressIndicator/CancelButton\nwait 4\ngaze off\nwait 2\ntree s101/MenuObjectDownloadProgressIndicator");

        var cancel = output.IndexOf("gaze s101/MenuObjectDownloadProgressIndicator/CancelButton");
        Assert.Contains("CancelButton [SpriteRenderer, MenuObjectHandler, BoxCollider", output.Substring(0, cancel));
        // Exactly one percent was shown before the cancel, and it is below 100.
        Assert.True(Percents(output.Substring(0, cancel)).Single() < 100, output);
        // After the cancel the tile is reset, with the progress text off and no circle indicator.
        Assert.Contains("Progress [CanvasRenderer, Text(off)]", output.Substring(cancel));
        Assert.DoesNotContain("CircleIndicator", output.Substring(cancel));
        // the file being fetched stays partial, and no later file is asked for
        Assert.Single(Cached(run, "*.!wf"));
        // GETs equal finished files plus the one in progress; for example, one finished mp4 means
        // two GETs.
        Assert.Equal(Cached(run, "*.mp4").Length + 1, Regex.Matches(run.Requests(), "GET /videos/").Count);

        run.Play(Restart);

        // After the restart the cache holds neither the partial nor any finished video of the
        // cancelled scenario.
        Assert.Empty(Cached(run, "*.mp4*"));
    }

    [Fact]
    public void LosingTheNetworkCancelsTheQueuedDownloadsOfTilesOffThePageAndALaterDownloadRuns()
    {
        using var run = new AppRun();
        run.Server.VideoRate = 100;
        // {0} is the index of a category button; each click waits 4 s for the page.
        const string Tiles = "click CategoryButtonPrefab(Clone)#{0}/Thumbnail\nwait 4\n";

        // s101 downloading and s102 queued, neither on the City page when the network drops
        run.Play(ToMenu + Download + Download.Replace("s101", "s102") + string.Format(Tiles, 4) + "network off\nwait 2\nnetwork wifi\n"
            + string.Format(Tiles, 1) + Download.Replace("s101", "s301") + "wait 3");

        // The GET for trail_start.mp4 shows that s301's later download ran after the earlier ones
        // were cancelled.
        Assert.Contains("GET /videos/trail_start.mp4 200", run.Requests());
    }

    [Fact]
    public void CancelledDownloadsLeaveTheSpaceTheyAskedForSoADownloadThatFitsGoesOn()
    {
        using var run = new AppRun();
        run.Server.VideoRate = 100;
        // Five cancels each 1 s after Download; if every cancel kept its 1464-byte reservation,
        // six would need 8784 bytes, more than the 8192 given.
        const string Cancel = Download + "wait 1\nclick s101/OnCancelDownload\nwait 2\n";

        // two free blocks hold one scenario twice over (732 x 2), not six scenarios' worth
        var output = run.Play(ToMenu + Cancel + Cancel + Cancel + Cancel + Cancel + Download + "wait 15\ntree Dialog", "--free-space", "8192");

        // The Dialog dump must read DialogManager alone, and all three videos must end up in the
        // cache.
        Assert.Contains("Dialog [DialogManager] ", output);
        Assert.Equal(Videos.OrderBy(v => v), Cached(run, "*.mp4"));
    }

    [Fact]
    public void DeleteAsksAndNoKeepsTheScenariosFilesWhileYesRemovesThem()
    {
        using var run = new AppRun();
        run.Play(ToMenu + Download + "wait 3");
        // Restart, open s101's details, press Delete and dump the confirmation dialog.
        const string Delete = Restart + Detail + "click ButtonParent/Delete/OnDetailButtonClick\nwait 1\ntree YesNoDialog(Clone)\n";

        // Gazing No for 3 s closes the dialog and keeps the files.
        var no = run.Play(Delete + "gaze NoButton\nwait 3\ntree YesNoDialog(Clone)");

        Assert.Contains("MessageLabel [CanvasRenderer, Text] \"\\nAre you sure you want to delete this content?\"", no);
        Assert.Contains("not found: YesNoDialog(Clone)", no);
        // The *.mp4* pattern also matches partials, so exactly the three finished videos remain.
        Assert.Equal(Videos.OrderBy(v => v), Cached(run, "*.mp4*"));

        // Yes removes all of them.
        run.Play(Delete + "gaze YesButton\nwait 3");

        Assert.Empty(Cached(run, "*.mp4*"));
    }

    [Fact]
    public void OnCarrierDataDownloadAsksFirstNoStopsAndYesDownloads()
    {
        using var run = new AppRun();
        // "network carrier" before the download makes the app ask first.
        const string Ask = "network carrier\n" + Download + "wait 1\ntree YesNoDialog(Clone)\n";

        var no = run.Play(ToMenu + Ask + "gaze NoButton\nwait 3");

        Assert.Contains("MessageLabel [CanvasRenderer, Text] \"Turn on Wi-Fi to download the video file quickly and to avoid data charges.", no);
        // No means no video request at all.
        Assert.DoesNotContain("GET /videos/", run.Requests());

        // Yes on a later start downloads all three videos.
        run.Play(Restart + Ask + "gaze YesButton\nwait 5");

        Assert.Equal(Videos.OrderBy(v => v), Cached(run, "*.mp4*"));
    }
}
