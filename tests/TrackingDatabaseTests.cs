/*
 * Takes a device to the menu twice, checking that the template tracking database is copied into
 * the persistent folder on the first run and left alone on the second.
 */
using System.IO;
using Xunit;

public class TrackingDatabaseTests
{
    const string ToTheMenu = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 22";

    [Fact]
    public void TheMenuCopiesTheTemplateDatabaseOnceAndKeepsItOnTheNextStart()
    {
        using var run = new AppRun();
        var template = File.ReadAllBytes(Path.Combine(AppRun.RepoRoot, "StreamingAssets", "Tracking2.sqlite"));
        var db = Path.Combine(run.DataRoot, "persistent", "Tracking2.sqlite");

        var first = run.Play(ToTheMenu);

        Assert.Contains("scene: 3DMenu", first);
        Assert.Equal(template, File.ReadAllBytes(db));
        Assert.False(File.Exists(Path.Combine(run.DataRoot, "streaming", "Tracking2.sqlite")));

        // A mark in the SQLite header's application_id (offset 68), which the app never writes:
        // a fresh copy from the template would not have it.
        var marked = File.ReadAllBytes(db);
        // Byte 71 is the last byte of the big-endian four-byte application_id, so writing 7 into
        // it changes the id.
        marked[71] = 7;
        File.WriteAllBytes(db, marked);

        var second = run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 22");

        Assert.Contains("scene: 3DMenu", second);
        Assert.Equal(7, File.ReadAllBytes(db)[71]);
        // No temporary copy file is left behind in the persistent folder.
        Assert.False(File.Exists(Path.Combine(run.DataRoot, "persistent", "copyTracking.sqlite")));
    }
}
