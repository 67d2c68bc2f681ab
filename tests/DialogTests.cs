/*
 * Exercises the dialogs reachable from the menu. These are the back-key quit prompt, the network
 * error dialog whose OK retries, the terms and privacy scroll dialogs, the switch-viewer and
 * switch-to-browser prompts, two dialogs stacked, and the in-scene DialogManager canvas in
 * Japanese. Menu seeds the terms timestamp and returns the script prefix up to the menu, so it
 * must run before Play starts. Open prefab dialogs show up as children in the dumps of
 * TouchToRotate/MainCamera, which is how most checks tell what is open.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class DialogTests
{
    static string Menu(AppRun run, string choice)
    {
        // Seeding prefs is a side effect on run, so it has to happen before Play; the 30 s wait
        // covers start-up through to the menu.
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");
        return "wait 8\nclick InsertCardboard/" + choice + "\nwait 30\n";
    }

    static int Count(string text, string part)
    {
        // Escape turns the part into a literal pattern, so the parentheses in names such as
        // OkDialog(Clone) match as plain text.
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    [Fact]
    public void EachPrefabDialogShowsItsTextsAndEachButtonRunsItsCallbackOnceAndCloses()
    {
        using (var run = new AppRun())
        {
            // One session: the quit prompt dismissed with No, the error dialog confirmed offline
            // and then online, the terms dialog closed, and finally Yes on a second quit prompt.
            var output = run.Play(Menu(run, "NoCardboard") +
                "key Escape\nwait 1\ntree TouchToRotate/MainCamera\nclick YesNoDialog(Clone)/NoButton\nwait 1\ntree TouchToRotate/MainCamera\n" +
                "network off\nclick MenuController/ShowErrorDialog\nwait 2\ntree TouchToRotate/MainCamera\nclick OkDialog(Clone)/OKButton\nwait 3\ntree TouchToRotate/MainCamera\n" +
                "network wifi\nclick OkDialog(Clone)/OKButton\nwait 3\ntree TouchToRotate/MainCamera\n" +
                "click Dialog/ShowTermsDialog\nwait 2\ntree OKScrollViewDialog(Clone)\nclick OKScrollViewDialog(Clone)/OKButton\nwait 1\n" +
                "key Escape\nwait 1\nclick YesNoDialog(Clone)/YesButton\nwait 1\ntree Dialog");

            Assert.Contains("MessageLabel [CanvasRenderer, Text] \"\\nDo you want to exit \\nthe application?\"", output);
            Assert.Contains("ButtonText [CanvasRenderer, Text] \"No\"", output);
            Assert.Contains("MessageLabel [CanvasRenderer, Text] \"\\nCannot connect to network.\\nPlease check internet connection.\"", output);
            // OK retries: offline once more, it comes back once; online, the menu stays
            Assert.Equal(2, Count(output, "OkDialog(Clone) [OkDialog, Canvas]"));
            // An empty camera dump right before the terms click shows that the online OK closed
            // the error dialog.
            Assert.Contains("MainCamera [Camera] at (0, 0, 0)\nclicked Dialog/ShowTermsDialog", output.Replace("\r", ""));
            Assert.Contains("TitleLabel [CanvasRenderer, Text] \"Terms of Service\"", output);
            Assert.Contains("ButtonText [CanvasRenderer, Text] \"AGREE\"", output);
            // An empty camera dump before "network off" shows that No closed the quit prompt.
            Assert.Contains("MainCamera [Camera] at (0, 0, 0)\nnetwork off", output.Replace("\r", ""));
            // Yes quits: nothing after it runs
            Assert.EndsWith("clicked YesNoDialog(Clone)/YesButton", output.Trim());
        }
        using (var run = new AppRun())
        {
            // With two lenses, buttons are pressed by a 4 s gaze; share asks to switch viewer
            // mode, and the privacy policy asks to switch to the browser, where No closes the
            // prompt and Yes opens the text.
            var output = run.Play(Menu(run, "HaveCardboard") +
                "click FacebookManager/ShowFacebookShareButtons\nwait 1\nclick ShareButton/OnClick\nwait 1\ntree YesNoDialog(Clone)/MessageLabel\n" +
                "gaze YesNoDialog(Clone)/YesButton\nwait 4\ngaze off\nwait 1\n" +
                "click SettingMenuPanel/Show\nclick PrivacyPolicyButton/OnPrivacyPolicy\nwait 2\ntree YesNoDialog(Clone)\ngaze YesNoDialog(Clone)/NoButton\nwait 4\ngaze off\ntree YesNoDialog(Clone)\n" +
                "click SettingMenuPanel/Show\nclick PrivacyPolicyButton/OnPrivacyPolicy\nwait 2\ngaze YesNoDialog(Clone)/YesButton\nwait 4\ngaze off\ntree TouchToRotate/MainCamera\n" +
                "click OKScrollViewDialog(Clone)/OKButton\nwait 1\ntree TouchToRotate/MainCamera");

            Assert.Contains("MessageLabel [CanvasRenderer, Text] \"Do you wish to switch to non-VR Viewer mode?\"", output);
            // The dump after gazing No finds no prompt.
            Assert.Contains("not found: YesNoDialog(Clone)", output);
            // The privacy text dialog opens once, after the Yes only.
            Assert.Equal(1, Count(output, "OKScrollViewDialog(Clone) [OkScrollViewDialog, Canvas]"));
            Assert.Contains("TitleLabel [CanvasRenderer, Text] \"Privacy Policy\"", output);
            Assert.Contains("ButtonText [CanvasRenderer, Text] \"Close\"", output);
            Assert.Contains("MessageLabel [CanvasRenderer, Text] \"Would you like to\\nswitch to web browser?\"", output);
            Assert.EndsWith("MainCamera [Camera] at (0, 0, 0)", output.Trim());
            // Exactly one terms GET appears in this run's server log.
            Assert.Equal(1, Count(File.ReadAllText(Path.Combine(run.Server.LogDir, "requests.log")), "GET /api/v4/apps/terms"));
        }
    }

    [Fact]
    public void ASecondDialogStacksOnTheFirstAndClosingItLeavesTheFirst()
    {
        using var run = new AppRun();

        // The quit prompt opens first and the error dialog on top of it; OK online closes only the
        // error dialog, then No closes the quit prompt.
        var output = run.Play(Menu(run, "NoCardboard") +
            "key Escape\nwait 1\nnetwork off\nclick MenuController/ShowErrorDialog\nwait 2\ntree TouchToRotate/MainCamera\n" +
            "network wifi\nclick OkDialog(Clone)/OKButton\nwait 1\ntree TouchToRotate/MainCamera\nclick YesNoDialog(Clone)/NoButton\nwait 1\ntree TouchToRotate/MainCamera").Replace("\r", "");

        // Each match is one camera dump; group 1 collects its indented child lines and is empty
        // when the camera has no children.
        var trees = Regex.Matches(output, @"MainCamera \[Camera\] at \(0, 0, 0\)\n((?:  .*\n?)*)");
        Assert.Equal(3, trees.Count);
        // First dump: the quit prompt with its nested lines, followed by the error dialog, so the
        // dialogs stack in the order they were opened.
        Assert.Matches(@"^  YesNoDialog\(Clone\).*(\n    .*)*\n  OkDialog\(Clone\)", trees[0].Groups[1].Value);
        Assert.StartsWith("  YesNoDialog(Clone)", trees[1].Groups[1].Value);
        Assert.DoesNotContain("OkDialog", trees[1].Groups[1].Value);
        // After No the camera has no children left.
        Assert.Equal("", trees[2].Groups[1].Value);
    }

    [Fact]
    public void TheInSceneDialogShowsTheButtonsOfItsStateAndTheBackKeyCancelsIt()
    {
        using var run = new AppRun();

        // the viewer's side of a synced "SampleButton" selection, made while the view-mode button is gazed at
        var output = run.Play(Menu(run, "HaveCardboard") +
            "click Glasses/HitGlasses\nclick MenuController/SelectedClientButton SampleButton\nwait 1\ntree Dialog\nkey Escape\nwait 1\ntree Dialog",
            "--language", "Japanese").Replace("\r", "");

        // Only the output from the first DialogManager dump onward is searched.
        var shown = output.Substring(output.IndexOf("Dialog [DialogManager, Canvas]"));
        Assert.Matches("OKButton .*\n    ButtonText \\[CanvasRenderer, Text\\] \"OK\"", shown);
        Assert.Matches("CancelButton .*\n    ButtonText \\[CanvasRenderer, Text\\] \"キャンセル\"", shown);
        // In this state the centre OK's label component is off, shown as Text(off) in the dump.
        Assert.Matches("CenterOKButton .*\n    ButtonText \\[CanvasRenderer, Text\\(off\\)\\]", shown);
        Assert.Contains("GlassesText [CanvasRenderer, Text] \"リンク先をブラウザで表示するため、GuruVRアプリを離れます。\"", shown);
        Assert.Contains("CenterOkButtonText [CanvasRenderer, Text] \"OK\"", shown);
        // After Escape the DialogManager canvas is off.
        Assert.Contains("Dialog [DialogManager, Canvas(off)]", output);
    }
}
