/*
 * Drives the app through scripted runs and checks the path from the terms panel through the bundle
 * download scene to the 3D menu. It checks that progress reaches 100% before the menu scene loads
 * and that the downloaded bundles land unchanged in the cache. It also checks that an offline
 * start either reuses cached bundles or goes on to the menu without them, that cancelling changes
 * scene only once, and that the menu lists the catalogue's categories and tiles. Each test builds
 * a fresh AppRun, and a later Play on the same run starts the app again over the data the earlier
 * Play left.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BundleAndMenuTests
{
    const string ToTerms = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\n";
    const string ToDownload = ToTerms + "click TermsOfServicePanel/OnAgree\n";
    /// <summary>
    /// Names as the content server holds them under files/bundles with a .unity3d suffix; each must
    /// be fetched once and cached.
    /// </summary>
    static readonly string[] Bundles = { "menu_main", "cat_coast", "cat_city" };

    [Fact]
    public void BundleDownloadReaches100PercentCachesTheBundlesAndOpensTheMenu()
    {
        using var run = new AppRun();

        // The dump 1.8 s after agreeing is meant to catch the progress text, and the last wait
        // gives the scene time to change to the menu.
        var output = run.Play(ToDownload + "wait 1.8\ntree AssetBundleDownloadManager\nwait 6");

        // Order is checked by position in the output: full progress after the download scene
        // starts and before the menu scene; an absent line gives -1 and fails the comparison.
        var full = output.IndexOf("progressText [CanvasRenderer, Text] \"Downloading 100%\"");
        Assert.True(full > output.IndexOf("scene: AssetBundleDownload"), output);
        Assert.True(output.IndexOf("scene: 3DMenu") > full, output);
        var served = Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "files", "bundles");
        // Only the contents of the cached files are compared, not their names, and both sides are
        // sorted so the directory order does not matter.
        var cached = Directory.GetFiles(Path.Combine(run.DataRoot, "cache", "bundles")).Select(File.ReadAllText).OrderBy(s => s);
        Assert.Equal(Bundles.Select(b => File.ReadAllText(Path.Combine(served, b + ".unity3d"))).OrderBy(s => s), cached);
        foreach (var b in Bundles)
        {
            Assert.Contains($"GET /bundles/{b}.unity3d 200", run.Requests());
        }
    }

    [Fact]
    public void OfflineTheMenuOpensFromCachedBundlesOrIsForcedOpenWithoutThem()
    {
        using (var run = new AppRun())
        {
            // The first, online start fills the cache with the catalogue and bundles; the log
            // snapshot lets the second start prove that it asked for nothing.
            run.Play(ToDownload + "wait 6");
            var before = run.Requests();

            // The network goes off after the splash, so this start must take the menu straight
            // from the cache without the download scene.
            var output = run.Play("wait 8\nnetwork off\nclick InsertCardboard/HaveCardboard\nwait 10");

            Assert.DoesNotContain("scene: AssetBundleDownload", output);
            Assert.Contains("scene: 3DMenu", output);
            Assert.Contains("scene: BG_Menu", output);
            // Equal logs mean the offline start added no request line.
            Assert.Equal(before, run.Requests());
        }
        using (var run = new AppRun())
        {
            // the catalogue from an earlier start, no bundles
            Directory.CreateDirectory(Path.Combine(run.DataRoot, "cache"));
            // Only the catalogue goes into the cache, under the <uuid>_apps.json name the app
            // itself writes, so no bundle is cached.
            File.Copy(Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "apps", "EvgM_nSpB17sCR7lN72t6g.json"),
                Path.Combine(run.DataRoot, "cache", "EvgM_nSpB17sCR7lN72t6g_apps.json"));

            // Here the network is off from launch through the command-line flag, not through a
            // script command.
            var output = run.Play(ToTerms + "wait 8", "--network", "off");

            var download = output.IndexOf("scene: AssetBundleDownload");
            // download > 0 also rules out an absent scene line; even with nothing fetchable, the
            // menu must follow the download scene.
            Assert.True(download > 0 && output.IndexOf("scene: 3DMenu") > download, output);
            // Without bundles the BG_Menu scene, which the cached case loads, stays out.
            Assert.DoesNotContain("scene: BG_Menu", output);
            Assert.False(Directory.Exists(Path.Combine(run.DataRoot, "cache", "bundles")));
            Assert.Equal("", run.Requests());
        }
    }

    [Fact]
    public void CancellingTheDownloadOpensTheMenuOnce()
    {
        using var run = new AppRun();

        // Cancel is clicked 0.5 s into the download, while the progress still reads 0%.
        var output = run.Play(ToDownload + "wait 0.5\ntree AssetBundleDownloadManager\nclick AssetBundleDownload/GoCancelButton\nwait 18\ntree CategoryManager");

        // The single dump must show exactly one progress text, at 0%.
        Assert.Equal(new[] { "Downloading 0%" }, AppRun.Texts(output, "progressText"));
        // A single match means that the cancel and the running download do not both load the menu.
        Assert.Single(Regex.Matches(output, "scene: 3DMenu"));
        Assert.Contains("Coast", AppRun.Texts(output, "CategoryTitle"));

        // cancelled while the last bundle still comes in, the download reaching 100% changes no scene again
        using var late = new AppRun();
        // At 1 s the last bundle is still arriving; its completion after the cancel must not load
        // the menu a second time.
        Assert.Single(Regex.Matches(late.Play(ToDownload + "wait 1\nclick AssetBundleDownload/GoCancelButton\nwait 18"), "scene: 3DMenu"));
    }

    [Fact]
    public void ACategoryWithoutALogoGetsItsButtonAndOneWhoseBundleHoldsNoSceneShowsItsTiles()
    {
        using var run = new AppRun();
        var served = Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data");
        var data = Path.Combine(run.DataRoot, "server-data");
        // A private copy of the served data is edited and served by a second ContentServer started
        // on port 0, so the shared data stays untouched.
        AppRun.CopyDir(served, data);
        var catalogue = Path.Combine(data, "apps", "EvgM_nSpB17sCR7lN72t6g.json");
        // Blanking the City thumbnail URL gives one category with no logo.
        File.WriteAllText(catalogue, File.ReadAllText(catalogue).Replace("https://content-host.example/thumbs/cat_city.png", ""));
        // An empty file in place of the Coast bundle makes a bundle with no scene in it.
        File.WriteAllText(Path.Combine(data, "files", "bundles", "cat_coast.unity3d"), "");
        using var server = ContentServer.Server.Start(0, data, Path.Combine(run.DataRoot, "server-log2"));

        // The third category button is Coast, after New content and Downloaded, as the comment on
        // the last assert confirms.
        var output = run.Play(ToDownload + "wait 20\ntree CategoryManager\nclick CategoryButtonPrefab(Clone)#3/Thumbnail\nwait 8\ntree MenuItemsGO",
            "--content-host", "127.0.0.1:" + server.Port);

        Assert.DoesNotContain("Exception", output);
        // Eleven titles are the nine catalogue categories plus New content and Downloaded, so City
        // still gets its button without a logo.
        Assert.Equal(11, Regex.Matches(output, "CategoryTitle ").Count);
        Assert.Contains("\n  s103 [MenuObject", output);   // Coast's, not in New content
    }

    [Fact]
    public void MenuShowsTheCatalogueCategoriesAndTheNewestScenarioTiles()
    {
        using var run = new AppRun();

        var output = run.Play(ToDownload + "wait 20\ntree CategoryManager\ntree MenuController");

        Assert.DoesNotContain("Exception", output);
        // The two built-in categories come first, then the catalogue's categories in the
        // catalogue's order.
        Assert.Equal(new[] { "New content", "Downloaded", "Coast", "City", "Forest", "Lake", "Valley", "Island", "Bridge", "Garden", "Desert" }, AppRun.Texts(output, "CategoryTitle"));
        Assert.Equal(new[] { "Night Market", "Harbor Walk", "Lighthouse", "Rooftop View", "Forest Trail" }, AppRun.Texts(output, "TitleText").Take(5));
        // Sixteen tiles in all, of which the first five are checked by title.
        Assert.Equal(16, AppRun.Texts(output, "TitleText").Length);
    }
}
