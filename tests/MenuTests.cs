/*
 * Drives the app through scripted command strings and checks the text it prints about the menu:
 * category buttons, the category list, tile paging, gaze focus, dwell selection, lens switching, a
 * network drop while loading and the empty Downloaded category. Each test joins a shared prefix
 * (waits, a lens choice and agreeing to the terms) with its own commands and hands the script to
 * an AppRun's Play. The helpers then slice the printed output by regular expression. Steps cuts it
 * into one chunk per command echo after the terms. Tiles and Texts pull tile names and text values
 * out of the printed trees.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The two prefixes differ only in the InsertCardboard choice; their waits add up to 8 + 6 + 20
    /// = 34 s before a test's own first command runs.
    /// </summary>
    const string TwoLensMenu = "wait 8\nclick InsertCardboard/HaveCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 20\n";
    const string SingleLensMenu = "wait 8\nclick InsertCardboard/NoCardboard\nwait 6\nclick TermsOfServicePanel/OnAgree\nwait 20\n";
    // The 3D category buttons: New content, Downloaded, Coast, City, ...
    const string Downloaded = "CategoryButtonPrefab(Clone)#2/Thumbnail", Coast = "CategoryButtonPrefab(Clone)#3/Thumbnail", City = "CategoryButtonPrefab(Clone)#4/Thumbnail";

    /// <summary>
    /// Returns, in output order, the quoted value of each tree line for an object with this name
    /// whose components are CanvasRenderer and Text, with Text either on or printed as Text(off).
    /// For example, `CategoryTitle [CanvasRenderer, Text(off)] "City"` yields City. The name is
    /// inserted into the pattern as is, so callers pass names without regex characters.
    /// </summary>
    static string[] Texts(string output, string name)
    {
        return Regex.Matches(output, name + @" \[CanvasRenderer, Text(?:\(off\))?\] ""([^""]*)""").Select(m => m.Groups[1].Value).ToArray();
    }

    static string[] Tiles(string output)
    {
        // Keeps only lines indented by exactly two spaces whose first component is MenuObject;
        // lines indented deeper have a space where `\S+` needs a name, so they never match.
        return Regex.Matches(output, @"^  (\S+) \[MenuObject", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>The output after the terms, cut at each line starting with a command's echo ("clicked", "gaze", "key").</summary>
    static string[] Steps(string output)
    {
        // Everything up to the end of the terms click's echo is dropped, so the output of the
        // prefix's own clicks and waits never appears in a chunk.
        const string Agreed = "clicked TermsOfServicePanel/OnAgree\n";
        // The lookahead keeps each echo at the start of its chunk. Chunk 0 is whatever came
        // between the terms echo and the first echo, so steps[1] begins at the test's first click,
        // gaze or key. Tree output has no echo of its own and stays in the chunk of the command
        // before it.
        return Regex.Split(output.Substring(output.IndexOf(Agreed) + Agreed.Length), @"^(?=clicked |gaze |key )", RegexOptions.Multiline);
    }

    [Fact]
    public void CategoryButtonShowsItsScenariosOverItsBackgroundScene()
    {
        using var run = new AppRun();

        // Last() is the chunk opened by the City click; it holds both tree dumps, and the plain
        // `tree` supplies the Scene lines.
        var step = Steps(run.Play(TwoLensMenu + "click " + City + "\nwait 5\ntree MenuItemsGO\ntree")).Last();

        Assert.Equal(new[] { "s201", "s202" }, Tiles(step));
        // Scene lines come out in this order: the menu scene, City's background scene and the
        // persistent DontDestroyOnLoad scene.
        Assert.Equal(new[] { "3DMenu", "BG_City", "DontDestroyOnLoad" }, Regex.Matches(step, @"^Scene (\S+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void CategoryListPagesByTenAndItsButtonsSwitchCategoryOrClose()
    {
        using var run = new AppRun();

        // Chunks follow the clicks. steps[1] is the opened list, [2] is after Right, [3] is after
        // Left, [4] is after picking City, [5] is after reopening and [6] is after Close.
        var steps = Steps(run.Play(SingleLensMenu + "click CategoryListTranstionButton\nwait 2\ntree CategoryListPanel\n" +
            "click CategoryListPanel/RightButton\nwait 1\ntree CategoryListPanel/Buttons\nclick CategoryListPanel/LeftButton\nwait 1\ntree CategoryListPanel/Buttons\n" +
            "click Citylist/Thumbnail\nwait 6\ntree CategoryListPanel/Background\ntree MenuItemsGO\n" +
            "click CategoryListTranstionButton\nwait 2\ntree CategoryListPanel/Background\nclick CategoryListPanel/CloseButton\nwait 1\ntree CategoryListPanel/Background"));

        // The first page holds ten titles and two page dots, and the next page holds the single
        // remaining title. This matches the eleven category buttons counted in the network-drop
        // test.
        Assert.Equal(new[] { "New content", "Downloaded", "Coast", "City", "Forest", "Lake", "Valley", "Island", "Bridge", "Garden" }, Texts(steps[1], "CategoryTitle"));
        Assert.Equal(2, Regex.Matches(steps[1], @"DotPrefab\(Clone\) \[").Count);
        Assert.Equal(new[] { "Desert" }, Texts(steps[2], "CategoryTitle"));
        Assert.Equal(Texts(steps[1], "CategoryTitle"), Texts(steps[3], "CategoryTitle"));
        // The list's background is off after City is picked, on again when the list reopens, and
        // off after Close.
        Assert.Contains("Background [CanvasRenderer, Image(off)]", steps[4]);
        Assert.Equal(new[] { "s201", "s202" }, Tiles(steps[4]));
        Assert.Contains("Background [CanvasRenderer, Image]", steps[5]);
        Assert.Contains("Background [CanvasRenderer, Image(off)]", steps[6]);
    }

    [Fact]
    public void ArrowsPageTheTilesByTwenty()
    {
        using var run = new AppRun();

        var steps = Steps(run.Play(TwoLensMenu + "click " + Coast + "\nwait 6\ntree MenuItemsGO\ngaze RightArrowPrefab(Clone)\nwait 4\ntree MenuItemsGO\n" +
            "gaze LeftArrowPrefab(Clone)\nwait 4\ntree MenuItemsGO"));

        // The format pads i to two digits, so 1 gives s101 and 20 gives s120. The second page then
        // holds only s121.
        var first = Enumerable.Range(1, 20).Select(i => $"s1{i:00}").ToArray();
        Assert.Equal(first, Tiles(steps[1]));
        Assert.Equal(new[] { "s121" }, Tiles(steps[2]));
        // On the last page only the left arrow is printed; back on the first page, only the right
        // one is.
        Assert.Contains("LeftArrowPrefab(Clone) [", steps[2]);
        Assert.DoesNotContain("RightArrowPrefab(Clone) [", steps[2]);
        Assert.Equal(first, Tiles(steps[3]));
        Assert.Contains("RightArrowPrefab(Clone) [", steps[3]);
        Assert.DoesNotContain("LeftArrowPrefab(Clone) [", steps[3]);
    }

    [Fact]
    public void GazeOnATileBringsItCloserWithItsBalloonUntilTheGazeLeaves()
    {
        using var run = new AppRun();

        // The opening `tree s201` comes before any echo, so it lands in chunk 0; each gaze then
        // opens chunks 1 to 3.
        var steps = Steps(run.Play(TwoLensMenu + "tree s201\ngaze s201/Thumbnail\nwait 1\ntree s201\ngaze off\nwait 1\ntree s201\ngaze s201/Thumbnail\nwait 1\ntree s201"));

        // From each chunk this takes the last number inside the parentheses on the s201 line, the
        // value the test treats as z. A chunk without that line gives an empty string.
        var z = steps.Select(s => Regex.Match(s, @"^s201 \[.*, ([-\d.]+)\)$", RegexOptions.Multiline).Groups[1].Value).ToArray();
        // While gazed, z drops by more than 0.3. For example, a tile at 2.0 must end below 1.7. On
        // failure the message prints all four values.
        Assert.True(float.Parse(z[1]) < float.Parse(z[0]) - 0.3f, string.Join(" ", z));
        // Leaving and gazing again return the tile to exactly the same printed values as before.
        Assert.Equal(z[0], z[2]);
        Assert.Equal(z[1], z[3]);
        // The tile's Canvas is on only while the gaze rests on the tile.
        Assert.Contains("Canvas [Canvas(off)]", steps[0]);
        Assert.Contains("Canvas [Canvas]", steps[1]);
        Assert.Contains("Canvas [Canvas(off)]", steps[2]);
    }

    [Fact]
    public void DwellSelectRunsTheActionOnceAfterTheCircleFills()
    {
        using var run = new AppRun();

        var output = run.Play(TwoLensMenu + "gaze " + City + "\nwait 1\ntree MenuItemsGO\nwait 10\ntree MenuItemsGO");

        // The dwell script has a single gaze echo, so the output is split at each MenuItemsGO tree
        // header instead. Chunk 0 is everything before the first tree, [1] is the tree 1 s into
        // the gaze and [2] is the tree ten seconds later.
        var steps = Regex.Split(output, "^(?=MenuItemsGO )", RegexOptions.Multiline);
        // One second in, the full menu is still listed in its usual order, so the action has not
        // fired yet.
        Assert.Equal(new[] { "s201", "s101", "s102", "s202", "s301" }, Tiles(steps[1]).Take(5));
        Assert.DoesNotContain("scene: BG_City", steps[0]);
        Assert.Equal(new[] { "s201", "s202" }, Tiles(steps[2]));
        // A single `scene: BG_City` line in the whole output shows the selection fired once, even
        // though the gaze stays on the button for 11 s.
        Assert.Single(Regex.Matches(output, "scene: BG_City"));
    }

    [Fact]
    public void LensSwitchesBetweenTheSingleAndTwoLensMenuAndIsKept()
    {
        using var run = new AppRun();

        // Back in two-lens view switches to one lens; 30 s after the menu opened the spinner is gone and the switch
        // button switches back.
        var steps = Steps(run.Play(TwoLensMenu + "key Escape\nwait 2\ntree " + City.Replace("/Thumbnail", "") + "\ntree UIButtonCanvas\nprefs\n" +
            "wait 28\ntree LoadingView\nclick SwitchCardboardButton\nwait 2\ntree " + City.Replace("/Thumbnail", "") + "\ntree UIButtonCanvas\nprefs"));
        // The Glasses button, shown once the gaze comes down to the plane from a tile, asks; back closes it and
        // switches, a tile focuses, a second back asks to quit, and after No the switch button gives two working lenses.
        const string Focus = "gaze s202/Thumbnail\nwait 2\ntree s202/Balloon\ngaze off\nwait 1\n";
        // This prefix waits 8 + 22 s, the same 30 s as TwoLensMenu, but it does not click the
        // terms.
        var glasses = run.Play("wait 8\nclick InsertCardboard/HaveCardboard\nwait 22\ngaze s201/Thumbnail\nwait 0.5\ngaze FocusPlane\nwait 0.5\n" +
            "gaze Glasses\nwait 3\ngaze off\ntree Dialog\nkey Escape\nwait 2\nprefs\ntree Dialog\n" + Focus +
            "key Escape\nwait 2\ntree YesNoDialog(Clone)\nclick YesNoDialog(Clone)/NoButton\nwait 2\nclick SwitchCardboardButton\nwait 3\nprefs\n" + Focus);
        // Everything from the first back key on. The Dialog-shown check uses the whole output; the
        // later checks see only what follows the back key.
        var afterBack = glasses.Substring(glasses.IndexOf("key Escape"));

        // steps[1] starts at the first back key: City's title is off, the button canvas is on and
        // the pref is false. steps[2] starts at the switch-button click and shows the reverse.
        Assert.Contains("CategoryTitle [CanvasRenderer, Text(off)] \"City\"", steps[1]);
        Assert.Contains("UIButtonCanvas [Canvas]", steps[1]);
        Assert.Contains("isCardboard=false", steps[1]);
        Assert.DoesNotContain("LoadingGO", steps[1]);
        Assert.Contains("CategoryTitle [CanvasRenderer, Text] \"City\"", steps[2]);
        Assert.Contains("UIButtonCanvas [Canvas(off)]", steps[2]);
        Assert.Contains("isCardboard=true", steps[2]);
        Assert.Contains("Dialog [DialogManager, Canvas]", glasses);
        Assert.Contains("isCardboard=false", afterBack);
        Assert.Contains("Dialog [DialogManager, Canvas(off)]", afterBack);
        // Two Balloon lines follow the back key, one from each run of the Focus script.
        Assert.Equal(2, Regex.Matches(afterBack, @"^Balloon \[SpriteRenderer\] ", RegexOptions.Multiline).Count);
        Assert.Contains("MessageLabel [CanvasRenderer, Text] \"\\nDo you want to exit \\nthe application?\"", afterBack);
        Assert.Contains("isCardboard=true", afterBack);
    }

    [Fact]
    public void RetryAfterTheNetworkDropsWhileTheMenuLoadsBuildsEachCategoryButtonAndTileOnce()
    {
        // The network is cut for 3 s and restored, the dialog's OK button is gazed at for 4 s, and
        // after 10 more seconds the category buttons, tiles and dialog are dumped.
        const string Drop = "network off\nwait 3\nnetwork wifi\ngaze OkDialog(Clone)/OKButton\nwait 4\ngaze off\nwait 10\ntree CategoryManager\ntree MenuItemsGO\ntree OkDialog(Clone)";
        using var logos = new AppRun();
        using var tiles = new AppRun();

        // while the category logos load, then while the tiles' thumbnails load
        var first = logos.Play(TwoLensMenu.Replace("wait 20\n", "wait 9\n") + Drop);
        var second = tiles.Play(TwoLensMenu.Replace("wait 20\n", "wait 11\n") + Drop);

        // Eleven titles means each category button exists once after the retry. The missing
        // OkDialog shows the dialog closed.
        Assert.Equal(11, Texts(first, "CategoryTitle").Length);
        Assert.Contains("not found: OkDialog(Clone)", first);
        Assert.Equal(new[] { "s201", "s101", "s102", "s202", "s301" }, Tiles(second).Take(5));
        // 16 tiles in total, and the first five are in the same order as the full menu in the
        // dwell test.
        Assert.Equal(16, Tiles(second).Length);
    }

    [Fact]
    public void DownloadedCategoryWithNothingDownloadedSaysSo()
    {
        using var run = new AppRun();

        var output = run.Play(TwoLensMenu + "click " + Downloaded + "\nwait 5\ntree NoDataMessage\ntree MenuItemsGO");

        Assert.Contains("m_MessageText [CanvasRenderer, Text] \"No downloaded content.\"", output);
        // Only the output from the MenuItemsGO tree on is scanned, so lines from the message's
        // tree can't count as tiles.
        Assert.Empty(Tiles(output.Substring(output.IndexOf("MenuItemsGO "))));
    }
}
