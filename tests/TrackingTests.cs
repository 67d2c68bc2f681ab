/*
 * Plays a device to its menu and inspects three results: the ids dumped from prefs, the tracking
 * SQLite database in the persistent folder, and the request logs that the content stub writes.
 * Rows are inserted straight into the database through Sql. A restart with the network off must
 * keep them, and a restart online must send and delete them. Helpers read the stub's logs, parse
 * the dumped ids, and rewrite one string preference in prefs.json between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class TrackingTests
{
    const string ToTheMenu = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 22\n";
    /// <summary>
    /// This script skips the terms panel, which the first run has already agreed to.
    /// </summary>
    const string Restart = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 22\n";

    static string Db(AppRun run) { return Path.Combine(run.DataRoot, "persistent", "Tracking2.sqlite"); }

    static string[] Log(AppRun run, string name)
    {
        var log = Path.Combine(run.Server.LogDir, name);
        // A log the stub never wrote reads as no lines, so an offline run can assert emptiness
        // instead of failing on a missing file.
        return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
    }

    static Dictionary<string, string> Ids(string output)
    {
        // Keys are user, device and session; ToDictionary throws on a repeated key, so a dump that
        // lists any id twice fails the test.
        return Regex.Matches(output, @"^(user|device|session)_uuid=(.*)$", RegexOptions.Multiline).ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
    }

    static void SetPref(AppRun run, string key, string value)
    {
        var file = Path.Combine(run.DataRoot, "prefs.json");
        var prefs = JsonNode.Parse(File.ReadAllText(file));
        // Only the strings section changes, and every other preference is written back as it was
        // parsed.
        prefs["strings"][key] = value;
        File.WriteAllText(file, prefs.ToJsonString());
    }

    [Fact]
    public void SessionIdIsKeptFor30MinutesAndRenewedAfterThemOrByAPreviewCode()
    {
        using var run = new AppRun();
        var first = Ids(run.Play(ToTheMenu + "prefs"));
        Assert.Equal(3, first.Count);
        // Each id is eight digits, a hyphen, and 36 characters of hex digits and hyphens.
        Assert.All(first.Values, id => Assert.Matches("^[0-9]{8}-[0-9a-f-]{36}$", id));

        // Backdating the session's creation time by 29 minutes keeps all three ids, while 31
        // minutes renews only the session.
        SetPref(run, "create_time_session_uuid", DateTime.Now.AddMinutes(-29).ToString());
        Assert.Equal(first, Ids(run.Play(Restart + "prefs")));

        SetPref(run, "create_time_session_uuid", DateTime.Now.AddMinutes(-31).ToString());
        var late = Ids(run.Play(Restart + "prefs"));
        Assert.Equal((first["user"], first["device"]), (late["user"], late["device"]));
        Assert.NotEqual(first["session"], late["session"]);

        // Entering the preview code PRV01 on the cardboard screen and then restarting also renews
        // the session, while the user and device ids stay the same.
        var preview = Ids(run.Play("wait 8\nclick InsertCardboard/ShowCodeDialog\ntype CodeInputField PRV01\nclick InsertCardboard/enterCode\nwait 2\n" + Restart + "prefs"));
        Assert.Equal((first["user"], first["device"]), (preview["user"], preview["device"]));
        Assert.NotEqual(late["session"], preview["session"]);
    }

    [Fact]
    public void TheMenuSendsEachStoredViewLogOnceAndDeletesItButSendsNothingOffline()
    {
        using var run = new AppRun();
        run.Play(ToTheMenu);
        // c0 has no timestamp: it is read and sent as 0, sent first, and deleted once; c3 shares c2's.
        foreach (var (content, time) in new[] { ("c1", "1760000000"), ("c2", "1760000005"), ("c0", null), ("c3", "1760000005") })
        {
            Sql.Run(Db(run), "INSERT INTO LogVer2 (user_id, session_id, content_id, tracked_timestamp, tracked_type, format) VALUES (?, ?, ?, ?, ?, ?)",
                "u1", "s1", content, time, "videoview", "json");
        }

        // With the network off, nothing reaches the stub and all four rows remain.
        run.Play(Restart, "--network", "off");
        Assert.Empty(Log(run, "trackings.log"));
        Assert.Equal(4, Sql.Run(Db(run), "SELECT id FROM LogVer2").Count);

        run.Play(Restart);
        var sent = Log(run, "trackings.log");
        Assert.Equal(4, sent.Length);
        // Index 0 is c0, then the timestamps rise, and the tie between c2 and c3 keeps their
        // insert order.
        Assert.Contains("&tracked_timestamp=0&tracked_type=videoview&", sent[0]);
        Assert.Contains("user_id=u1&session_id=s1&tracked_timestamp=1760000000&tracked_type=videoview&", sent[1]);
        Assert.Contains("&content_id=c1&", sent[1]);
        Assert.Contains("&content_id=c2&", sent[2]);
        Assert.Contains("&content_id=c3&", sent[3]);
        Assert.Empty(Sql.Run(Db(run), "SELECT id FROM LogVer2"));
    }

    [Fact]
    public void StoredGazePositionsArePostedWhenTheMenuOpensAndKeptOffline()
    {
        using var run = new AppRun();
        run.Play(ToTheMenu);
        foreach (var (positions, time) in new[] { ("0.5:10:-5", "1760000000"), ("1:12.5:-4", "1760000001") })
        {
            Sql.Run(Db(run), "INSERT INTO PositionsTrackingTable (user_id, session_id, content_id, scenario_id, play_mode, positions, tracked_timestamp, format) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                "u1", "s1", "c2011", "s201", "2", positions, time, "json");
        }

        run.Play(Restart, "--network", "off");
        Assert.Empty(Log(run, "positions.log"));
        Assert.Equal(2, Sql.Run(Db(run), "SELECT id FROM PositionsTrackingTable").Count);

        run.Play(Restart);
        // Both rows go out together in one post, whereas view logs are sent as one line per row.
        var posted = Assert.Single(Log(run, "positions.log"));
        Assert.Contains("\"user_id\":\"u1\",\"session_id\":\"s1\",\"content_id\":\"c2011\",\"scenario_id\":\"s201\",\"play_mode\":2,\"positions\":\"0.5:10:-5\",\"tracked_timestamp\":1760000000", posted);
        Assert.Contains("\"positions\":\"1:12.5:-4\"", posted);
        Assert.Empty(Sql.Run(Db(run), "SELECT id FROM PositionsTrackingTable"));
    }

    [Fact]
    public void AStreamedScenarioWritesAViewRowAtItsNextItemAndAtTheMenuAndItsGazeEveryHalfSecond()
    {
        using var run = new AppRun();
        // Seeding the terms timestamp lets the script reach the menu without agreeing to the
        // terms.
        run.SeedPrefs("TermsDialogTimestamp", "1717200000");

        // Market Stalls (5 s) goes on to Lanterns (3 s), which goes back to the menu; one lens, the view dragged 45° round
        run.Play("wait 8\nclick InsertCardboard/NoCardboard\nwait 22\nclick s201/ShowDetail\nwait 2\nclick Streaming\nwait 1\ndrag 480 0\nwait 14");

        var views = Sql.Run(Db(run), "SELECT content_id, scenario_id, play_time, next_content_id, tracked_type FROM LogVer2 ORDER BY id");
        // Each view row holds the seconds played and the next content id, which is 0 after
        // Lanterns because it returns to the menu.
        Assert.Equal(new[] { "c2011 s201 5.0 c2012 videoview", "c2012 s201 3.0 0 videoview" }, views.Select(r => string.Join(" ", r)));
        // Takes the first two fields of every positions entry for c2011.
        var gaze = Regex.Matches(string.Concat(Log(run, "positions.log")), "\"content_id\":\"c2011\",[^}]*\"positions\":\"([0-9.]+:[-0-9.]+):");
        // The first field rises by 0.5 each time and the angle already reads 45 after the drag,
        // ending at the 5 s length of Market Stalls.
        Assert.Equal(new[] { "3.5:45", "4:45", "4.5:45", "5:45" }, gaze.Select(m => m.Groups[1].Value));
    }

    /// <summary>The tracking database read and written through the native SQLite, values bound as parameters.</summary>
    internal static class Sql
    {
        [DllImport("sqlite3")] static extern int sqlite3_open(string file, out IntPtr db);
        [DllImport("sqlite3")] static extern int sqlite3_close(IntPtr db);
        [DllImport("sqlite3")] static extern int sqlite3_prepare_v2(IntPtr db, string sql, int bytes, out IntPtr stmt, IntPtr tail);
        [DllImport("sqlite3")] static extern int sqlite3_bind_text(IntPtr stmt, int index, string value, int bytes, IntPtr destructor);
        [DllImport("sqlite3")] static extern int sqlite3_step(IntPtr stmt);
        [DllImport("sqlite3")] static extern int sqlite3_column_count(IntPtr stmt);
        [DllImport("sqlite3")] static extern IntPtr sqlite3_column_text(IntPtr stmt, int column);
        [DllImport("sqlite3")] static extern int sqlite3_finalize(IntPtr stmt);

        /// <summary>
        /// Opens the file on every call, binds each value as text to parameters 1 to n, and
        /// collects every row as strings before closing; a failed open or prepare fails the test.
        /// </summary>
        public static List<string[]> Run(string file, string sql, params string[] values)
        {
            var rows = new List<string[]>();
            Assert.Equal(0, sqlite3_open(file, out var db));
            Assert.Equal(0, sqlite3_prepare_v2(db, sql, -1, out var stmt, IntPtr.Zero));
            for (int i = 0; i < values.Length; i++)
            {
                // A length of -1 reads the string up to its terminator, and the -1 destructor,
                // SQLITE_TRANSIENT, makes SQLite copy the text at once.
                sqlite3_bind_text(stmt, i + 1, values[i], -1, new IntPtr(-1));
            }
            // 100 is SQLITE_ROW; any other result, whether done or an error, ends the loop.
            while (sqlite3_step(stmt) == 100)
            {
                // Each column is read as UTF-8 text, and a NULL column gives a null string.
                rows.Add(Enumerable.Range(0, sqlite3_column_count(stmt)).Select(c => Marshal.PtrToStringUTF8(sqlite3_column_text(stmt, c))).ToArray());
            }
            sqlite3_finalize(stmt);
            sqlite3_close(db);
            return rows;
        }
    }
}
