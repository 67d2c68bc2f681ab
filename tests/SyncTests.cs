using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Smart sync between two players on this machine: a host (a Send channel) and a viewer (a Recv channel), each
/// with its own data root, paced to real time so that their messages meet.
/// </summary>
public class SyncTests : IClassFixture<SyncTests.Session>
{
    const string ToChannels = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 16\nclick SmartSyncButton\nwait 3\ngaze YesButton\nwait 5\ngaze off\nwait 2\n";

    /// <summary>From the start to the menu with the channel chosen in SelectChannel.</summary>
    static string Join(string channel)
    {
        return ToChannels + $"gaze {channel}\ndrag 0 0\nwait 1\nclick OKButton/OnClick\n";
    }

    /// <summary>A device with smart sync on (code SYNC1), the terms agreed, and the Lighthouse video downloaded.</summary>
    static AppRun Device(bool downloaded = true)
    {
        var run = new AppRun();
        File.WriteAllText(Path.Combine(run.DataRoot, "prefs.json"), "{\"strings\":{\"SYNC\":\"1\"},\"ints\":{\"TermsDialogTimestamp\":1717200000}}");
        if (downloaded)
        {
            Directory.CreateDirectory(Path.Combine(run.DataRoot, "cache"));
            File.Copy(Path.Combine(AppRun.RepoRoot, "stubs", "ContentServer", "data", "files", "videos", "lighthouse_top.mp4"), Path.Combine(run.DataRoot, "cache", "lighthouse_top.mp4"));
        }
        return run;
    }

    /// <summary>Starts a paced player on the device; the task gives what it printed.</summary>
    static Task<string> Start(AppRun run, string commands)
    {
        var test = new DirectoryInfo(System.AppContext.BaseDirectory);
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in new[] { Path.Combine(AppRun.RepoRoot, "player", "bin", test.Parent.Name, test.Name, "player.dll"), "--data", run.DataRoot, "--content-host", "127.0.0.1:" + run.Server.Port })
        {
            info.ArgumentList.Add(a);
        }
        var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(commands + "quit\n");
        process.StandardInput.Close();
        return Task.Run(() =>
        {
            if (!process.WaitForExit(300000))
            {
                process.Kill(true);
            }
            return output.Result + error.Result;
        });
    }

    /// <summary>The host starts first; the viewer follows a few seconds later.</summary>
    static (string host, string viewer) Pair(AppRun host, string hostCommands, AppRun viewer, string viewerCommands)
    {
        var h = Start(host, Join("Send1") + hostCommands);
        Thread.Sleep(5000);
        var v = Start(viewer, Join("Recv1") + viewerCommands);
        return (h.Result, v.Result);
    }

    /// <summary>One session: the viewer joins, the host drags the view, then quits through its quit dialog.</summary>
    public sealed class Session : System.IDisposable
    {
        readonly AppRun hostRun = Device(), viewerRun = Device();
        public readonly string Host, Viewer;

        public Session()
        {
            (Host, Viewer) = Pair(hostRun, "wait 25\ntree SyncPlayer(Clone)\nwait 5\ndrag 400 0\nwait 15\nkey Escape\nwait 2\nclick YesButton\nwait 5\n",
                viewerRun, "wait 20\ntree SyncPlayer(Clone)\nwait 15\ntree TouchToRotate/MainCamera\nwait 30\ntree MenuController\n");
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
        Assert.Contains("MainCamera at (0, 0, 0) rotation (0, 37.5, 0)", session.Viewer);
    }

    [Fact]
    public void WhenTheHostQuitsTheViewerQuitsToo()
    {
        Assert.Contains("clicked YesButton", session.Host);
        Assert.DoesNotContain("MenuController [", session.Viewer);
    }
}
