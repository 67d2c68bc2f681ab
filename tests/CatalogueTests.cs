/*
 * Checks the start-up exchange with the content server: a health check followed by the catalogue
 * request for the app's uuid, and the cached catalogue and the bundle downloads it leads to. It
 * also covers percent-encoding of stored login values, the request for a package the server does
 * not know, a streaming URL's query kept intact, and a terms panel that shows only once. Uuid is
 * public and is also read by the viewer-choice tests.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public class CatalogueTests
{
    public const string Uuid = "EvgM_nSpB17sCR7lN72t6g";
    /// <summary>
    /// Picks the one-lens viewer, agrees to the terms and waits, which ends in the download scene.
    /// </summary>
    public const string ToDownload = "wait 8\nclick InsertCardboard/NoCardboard\nwait 3\nclick TermsOfServicePanel/OnAgree\nwait 3";

    /// <summary>The server's requests.log ("METHOD target status" a line), empty when nothing was asked.</summary>
    [Fact]
    public void HealthCheckGoesOnToTheCatalogueAndOfflineAsksNothing()
    {
        using var online = new AppRun();
        online.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 3");
        // The ^ anchor makes the health check the very first request; \S* lets further query
        // parameters follow from=app before the catalogue request on the next line.
        Assert.Matches(@"^GET /api/v4/health_check/\?from=app\S* 200\nGET /api/v4/apps/\?uuid=" + Uuid, online.Requests());

        using var offline = new AppRun();
        // With the network off from launch nothing is logged, yet the menu still opens.
        var output = offline.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 3", "--network", "off");
        Assert.Equal(string.Empty, offline.Requests());
        Assert.Contains("scene: 3DMenu", output);
    }

    [Fact]
    public void CatalogueIsCachedAndDecodedIntoTheCategoryBundles()
    {
        using var run = new AppRun();
        run.Play(ToDownload);

        // The catalogue is cached as <uuid>_apps.json in the cache folder under the data root.
        using var json = JsonDocument.Parse(File.ReadAllText(Path.Combine(run.DataRoot, "cache", Uuid + "_apps.json")));
        var categories = json.RootElement.GetProperty("categories").EnumerateArray().ToList();
        Assert.Equal(new[] { "Coast", "City", "Forest", "Lake", "Valley", "Island", "Bridge", "Garden", "Desert" }, categories.Select(c => c.GetProperty("category_name").GetString()));
        // 30 scenarios across the nine categories.
        Assert.Equal(30, categories.Sum(c => c.GetProperty("scenarios").GetArrayLength()));
        // The two category bundles are fetched one right after the other, in catalogue order.
        Assert.Contains("GET /bundles/cat_coast.unity3d 200\nGET /bundles/cat_city.unity3d 200", run.Requests());
    }

    [Fact]
    public void ContentPreparationChangesToTheDownloadOfTheAppAndCategoryBundles()
    {
        using var run = new AppRun();
        var output = run.Play(ToDownload);

        Assert.Contains("scene: AssetBundleDownload", output);
        // Only the bundle lines of the log are kept, so the health check and catalogue lines do
        // not enter the comparison.
        var bundles = run.Requests().Split('\n').Where(l => l.Contains("/bundles/"));
        Assert.Equal(new[] { "menu_main", "cat_coast", "cat_city" }.Select(b => $"GET /bundles/{b}.unity3d 200"), bundles);
    }

    [Fact]
    public void LoggedInTheCredentialsAreEscapedAndAFailedUpdateCheckGivesTheTilesBack()
    {
        using var run = new AppRun();
        // SeedPrefs takes key, value pairs; the terms timestamp is set beforehand so that no terms
        // panel interrupts the run.
        run.SeedPrefs("LoginEmail", "kim+vr@mail.example", "LoginPassword", "pa+ss#1", "TermsDialogTimestamp", "1717200000");

        // The network drops while the app is paused and comes back after it resumes, so an update
        // check fails; gazing a tile afterwards must still show its canvas.
        var output = run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 22\npause on\nnetwork off\npause off\nwait 2\nnetwork wifi\ngaze s201/Thumbnail\nwait 1\ntree s201");

        // '+' becomes %2B, '@' %40 and '#' %23 under form encoding.
        Assert.Contains("&email=kim%2Bvr%40mail.example&password=pa%2Bss%231&device_id=", run.Requests());
        // Only the dump after the last "tree s201" is checked.
        Assert.Contains("Canvas [Canvas]", output.Split("tree s201").Last());
    }

    [Fact]
    public void AnAppTheServerDoesNotKnowIsAskedForByItsWholeUuidAndItsErrorIsNotCached()
    {
        using var run = new AppRun();
        // --package selects an app whose uuid the content server does not know.
        run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 8", "--package", "com.example.guruvrstaging");

        // The whole uuid goes into the query, together with format=json.
        Assert.Contains("GET /api/v4/apps/?uuid=bDjVcgEP72fLBKGeyu9vQQ&format=json", run.Requests());
        // No .json file is written, so the error reply is not cached.
        Assert.Empty(Directory.GetFiles(Path.Combine(run.DataRoot, "cache"), "*.json"));
    }

    [Fact]
    public void AStreamingUrlKeepsTheSchemeWordAfterItsScheme()
    {
        using var run = new AppRun();
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");
        var served = run.Server.DataDir;
        var data = Path.Combine(run.DataRoot, "served");
        AppRun.CopyDir(served, data);
        var apps = Path.Combine(data, "apps", Uuid + ".json");
        // The query value "https" after the URL's own scheme must survive the app's URL handling,
        // which the HEAD line below checks.
        File.WriteAllText(apps, File.ReadAllText(apps).Replace("videos/market_stalls.mp4", "videos/market_stalls.mp4?from=https"));
        // It logs to run.Server.LogDir, so its requests show up in the log the assert reads.
        using var server = ContentServer.Server.Start(0, data, run.Server.LogDir);

        run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 22\nclick s201/ShowDetail\nwait 2\nclick Streaming/OnDetailButtonClick\nwait 3", "--content-host", "127.0.0.1:" + server.Port);

        Assert.Contains("HEAD /videos/market_stalls.mp4?from=https 200", run.Requests());
    }

    [Fact]
    public void TermsFromTheServerShowOnceAndAgreeSavesTheirTimestamp()
    {
        using var run = new AppRun();
        // First start: the terms come from the server, and agreeing stores their timestamp in
        // prefs and moves on to the download scene.
        var first = run.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 3\ntree TermsOfServicePanel\nclick TermsOfServicePanel/OnAgree\nwait 3\nprefs");

        Assert.Matches(@"Title \[[^\]]*Text\] ""Terms of Service""", first);
        Assert.Contains("TermsDialogTimestamp=1717200000\n", first);
        Assert.Contains("scene: AssetBundleDownload", first);

        // A second start on the same data finds the stored timestamp, skips the panel and opens
        // the menu directly.
        var next = run.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 3\ntree TermsOfServicePanel");
        Assert.DoesNotContain("Terms of Service", next);
        Assert.Contains("scene: 3DMenu", next);
    }
}
