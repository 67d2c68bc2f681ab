/*
 * Covers the viewer-choice screen. Choosing a viewer saves it to prefs and goes on to fetch the
 * catalogue. The code dialog is tried with valid, wrong, empty and offline codes, the sync codes
 * switch smart sync, and the timing of the loading spinner is checked. Code returns the script
 * that opens the code dialog, types a code into it and submits it.
 */
using System.Linq;
using Xunit;

public class InsertCardboardTests
{
    static string Code(string code)
    {
        return $"click InsertCardboard/ShowCodeDialog\ntype CodeInputField {code}\nclick InsertCardboard/enterCode\nwait 2\n";
    }

    [Fact]
    public void ViewerChoiceIsSavedAndStartsContentPreparation()
    {
        // Each pair is a button and the prefs value it must store; each pass uses a new AppRun.
        foreach (var (button, isCardboard) in new[] { ("HaveCardboard", "true"), ("NoCardboard", "false") })
        {
            using var run = new AppRun();
            var output = run.Play($"wait 8\nclick InsertCardboard/{button}\nwait 6\nprefs");

            Assert.Contains($"isCardboard={isCardboard}\n", output);
            Assert.Contains("GET /api/v4/apps/?uuid=" + CatalogueTests.Uuid, run.Requests());
        }
    }

    [Fact]
    public void CodeDialogSavesAValidCodeRejectsAWrongOneClearsAnEmptyOneAndNeedsTheServer()
    {
        using var run = new AppRun();
        // One session: a valid code, a wrong code, a resubmit of the now empty field, then the
        // valid code again with the network off.
        var output = run.Play("wait 8\n" + Code("PRV01") + "prefs\n"
            + Code("WRONG") + "tree CodeDialog\n"
            + "click InsertCardboard/enterCode\nwait 2\nprefs\n"
            + "network off\n" + Code("PRV01") + "tree CodeDialog");

        Assert.Contains("Code=PRV01\nPREVIEWUPDATE=true\n", output);
        Assert.Matches("\nCodeDialog .*\n(  .*\n)*  ErrorText \\[CanvasRenderer, Text\\] \"This code is not correct.\"\n", output);
        // Submitting the empty field leaves Code empty while PREVIEWUPDATE stays true.
        Assert.Contains("Code=\nPREVIEWUPDATE=true\n", output);
        Assert.Contains("  ErrorText [CanvasRenderer, Text] \"Cannot connect to server.\"", output);
    }

    [Fact]
    public void SyncCodesTurnSmartSyncOnAndOff()
    {
        using var run = new AppRun();
        var output = run.Play("wait 8\n" + Code("SYNC1") + "prefs\n" + Code("SYNC0") + "prefs");

        Assert.Contains("SYNC=1\n", output);
        // SYNC0 also clears Select_Sync_Channel.
        Assert.Contains("SYNC=0\nSelect_Sync_Channel=\n", output);
    }

    [Fact]
    public void SpinnerShowsAfterTheFadeAndHidesOnceTheNextSceneRuns()
    {
        using var run = new AppRun();
        var output = run.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 0.7\ntree LoadingIndicator\nwait 0.2\ntree LoadingIndicator\n"
            + "wait 2\nclick TermsOfServicePanel/OnAgree\nwait 25\ntree LoadingIndicator");

        // Each LoadingIndicator dump counts as shown when its line after the header is the
        // LoadingGO child; expected off at 0.7 s, on at 0.9 s, and off again once the next scene
        // runs.
        var shown = output.Split("LoadingIndicator [LoadingIndicator] at ").Skip(1).Select(s => s.Split('\n')[1].StartsWith("  LoadingGO"));
        Assert.Equal(new[] { false, true, false }, shown);
        Assert.Contains("scene: AssetBundleDownload", output);
    }
}
