using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BootTests
{
    static readonly string[] Singletons =
    {
        "TransitionViewer", "SceneChanger", "TimeKeeper", "LoadingView", "HttpConnector",
        "ResourceLoader", "GlobalCardboard", "JSONManager", "DialogController",
    };

    static int Count(string output, string pattern)
    {
        return Regex.Matches(output, pattern, RegexOptions.Multiline).Count;
    }

    [Fact]
    public void BootMakesEachSingletonOnceAndClearsTheSessionPrefs()
    {
        using var run = new AppRun();
        run.SeedPrefs("PREVIEWUPDATE", "true", "Select_Sync_Channel", "Send1", "Code", "kept");

        var output = run.Play("wait 0.5\ntree\nprefs");

        foreach (var name in Singletons)
        {
            // Exactly one indented tree line per name whose component list holds a component of
            // that same name. A second copy made during boot would make the count 2.
            Assert.Equal(1, Count(output, $@"^\s+{name} \[[^\]]*\b{name}\b"));
        }
        // PREVIEWUPDATE was seeded "true" and must come back empty, while Code keeps its seeded
        // value.
        Assert.Contains("PREVIEWUPDATE=\n", output);
        Assert.Contains("Code=kept\n", output);
        // Select_Sync_Channel must be gone from the prefs, not just emptied.
        Assert.DoesNotContain("Select_Sync_Channel", output);
    }

    [Fact]
    public void SplashShowsTheVersionAsksPermissionsInTurnAndFadesToTheViewerQuestion()
    {
        using var run = new AppRun();

        var output = run.Play("wait 1\ntree\nwait 7\ntree", "--version", "2.5", "--language", "Japanese");

        Assert.Matches(@"VersionGO \[[^\]]*Text[^\]]*\] ""v2\.5""", output);
        var storage = output.IndexOf("Permission requested: WRITE_EXTERNAL_STORAGE");
        var location = output.IndexOf("Permission requested: ACCESS_FINE_LOCATION");
        // Storage must be asked for first. Location comes only after it.
        Assert.True(storage >= 0 && location > storage, output);
        var insert = output.IndexOf("scene: Insert_Cardboard");
        Assert.True(insert > 0, output);
        // Searched only after the scene change, so lines from the splash tree cannot match.
        Assert.Matches(@"\n\s+InsertCardboard \[[^\]]*InsertCardboard", output.Substring(insert));
        Assert.Contains("CardboardText [CanvasRenderer, Text] \"Google Cardboard などの VR ケースをお持ちですか？\"", output);
    }
}
