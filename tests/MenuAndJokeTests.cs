/*
 * Runs the Logo, Main, Joke and NativeCamera scenes in a player process, most of them with a local
 * server kept up by WithServer. It checks printed screens, log lines and files in the data folder.
 * Joke runs are split on the JokeManager line printed after each show. MenuAndJokeInProcessTests
 * instead captures Console output in-process to check BNetDebug's level prefixes.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using SolreTor.Net;
using Xunit;

public class MenuAndJokeTests
{
    /// <summary>
    /// Prefix for the joke rows; callers append [i]:Component.Method.
    /// </summary>
    const string Item = "call UI_Joke/List/Content/JokeItem(Clone)";

    /// <summary>
    /// The finally block kills the server even when the run, or an assertion inside `run`, throws.
    /// </summary>
    static string WithServer(Player player, Func<string> run)
    {
        var server = player.StartServer();
        try { return run(); }
        finally { server.Kill(); }
    }

    /// <summary>The splash gets a token from the server, then Main opens and gets its own.</summary>
    [Fact]
    public void LogoGetsTokenAndOpensMain()
    {
        var p = new Player();
        string output = WithServer(p, () => p.Run("Logo", "show"));
        // Exactly two token lines: one from the splash and one from Main after it opens.
        Assert.Equal(2, Regex.Matches(output, "^Token received$", RegexOptions.Multiline).Count);
        Assert.Contains("\nCanvas\n  UI_Main\n", output);
    }

    /// <summary>Main: guide once, share icon once, saved heroes, quit on yes, banner, and the three menu buttons.</summary>
    [Fact]
    public void MainMenuFirstRunAndNextStart()
    {
        var p = new Player();
        Directory.CreateDirectory(p.DataPath);
        // One user hero whose vectors are all empty objects, for Main's saved-hero list.
        File.WriteAllText(Path.Combine(p.DataPath, "HeroEditorData.txt"), "[{\"heroName\":\"关羽\",\"template\":\"tpl3_b\",\"type\":0,"
            + "\"heroHead\":{\"posVec3\":{},\"rotVec3\":{},\"scaVec3\":{}},\"skill1\":{},\"skill2\":{},\"skill3\":{},\"skill4\":{}}]");
        string icon = Path.Combine(p.DataPath, "Icon.png");
        string first = "", next = "";
        WithServer(p, () =>
        {
            // First run: three guide steps, then Escape asks to quit, and confirming makes Quit
            // the last log line.
            first = p.Run("Main", "show", "call UI_Guide.Btn_NextGuide 1", "show", "call UI_Guide.Btn_NextGuide 2", "show",
                "call UI_Guide.Btn_NextGuide 3", "key Escape", "show", "call DialogConfirm.Btn_Sure");
            // The first run wrote the icon as a PNG, whose first byte is 0x89. Overwriting it with
            // text lets the second run show that the icon is not written again.
            Assert.Equal(0x89, File.ReadAllBytes(icon)[0]);
            File.WriteAllText(icon, "kept");
            return next = p.Run("Main", "show", "call UI_Main.Btn_GoHeroEdite", "show", "call UI_HeroEditSave.Btn_Back",
                "call UI_Main.Btn_GoJoke", "show", "call UI_Joke.Btn_Back", "call EntryViewController.LoadNativeCameraScene", "show");
        });
        Assert.Contains("[ads] banner request for YOUR_ANDROID_AD_UNIT_ID", first);
        Assert.Matches("guide1\n[\\s\\S]*guide2\n[\\s\\S]*guide3\n[\\s\\S]*Content \"确定要退出游戏吗？\"\n[\\s\\S]*\\[app\\] Quit\n$", first);
        Assert.Equal("kept", File.ReadAllText(icon));
        // The guide shows only on the first run.
        Assert.DoesNotContain("UI_Guide", next);
        Assert.Contains("Pic [tpl3_l]\n        Name \"关羽\"", next);
        Assert.Matches("\nUI_Joke\n[\\s\\S]*\n0\n[\\s\\S]*\n  LuBan\n", next);
    }

    /// <summary>Joke feed: page 1 and 2 from the server, page 1 again from the cache, big picture, share, the back key saves the newest page.</summary>
    [Fact]
    public void JokeFeedPagesShareBigPictureAndBack()
    {
        // The big picture closes when clicked. The drags scroll the feed to another page and back,
        // and Escape saves the newest page and returns to Main.
        var p = new Player();
        string output = WithServer(p, () => p.Run("Main", "call UI_Main.Btn_GoJoke",
            Item + "[0]:UI_JokeItem.Btn_ShowBigPic", "drag UI_Joke/BigPic 0 200", "show", "click UI_Joke/BigPic",
            "drag UI_Joke/List 0 -400", Item + "[2]:UI_JokeItem.Btn_ShowBigPic", "show",
            "drag UI_Joke/List 0 2700", Item + "[1]:UI_JokeItem.Btn_Share", "call UI_JokeShare.Btn_ShareToQQ", "show",
            "key Escape", "show"));
        // Four parts: the text before the first show, then one per show.
        var shows = output.Split("\nJokeManager\n");
        Assert.Equal(4, shows.Length);
        Assert.Contains("Head [16x16]\n        Name \"段子手小王\"", shows[1]);
        Assert.Contains("\n  BigPic\n    Pic [40x30]", shows[1]);
        Assert.Contains("Name \"开心果\"\n        Time \"2017-05-20 15:16:38\"\n        Sec \"朋友问我减肥效果怎么样，我说挺好的，体重没减，决心倒是越来越大了。\"\n      JokeItem", shows[1]);
        Assert.DoesNotContain("BigPic", shows[2]);
        Assert.Contains("Head []\n        Name \"老张\"\n        Time \"2017-05-17 00:33:14\"", shows[2]);
        Assert.Contains("[QQ] share web page: title=减肥, summary=朋友问我减肥效果怎么样，我说挺好的，体重没减，决心倒是越来越大了。, imageUrl=, appName=666, targetUrl=http://www.jokes.example:666/share/2", output);
        Assert.Contains("Sec \"闹钟响了三次，我按掉了三次。第四次它没响，因为我已经迟到了。\"", shows[3]);
        Assert.DoesNotContain("\n  Share\n", shows[3]);
        // Only two current_page responses, for pages 1 and 2, so page 1 came back from the cache.
        Assert.Equal(2, Regex.Matches(output, "\\{\"current_page\":").Count);
        Assert.EndsWith("  EntryViewController\n  AdmobManager\n", output);
        // The saved feed file holds page 2, the newest page loaded.
        Assert.Contains("\"current_page\":2,", File.ReadAllText(Path.Combine(p.DataPath, "JokeData.txt")));
    }

    /// <summary>Paging rules: notices on the first and last page, refresh as a pull down; the next visit starts from the saved page without the server.</summary>
    [Fact]
    public void JokePagingFirstLastAndCachedPage()
    {
        // The first run hits the last page, then the first page with nothing newer. The second run
        // starts from the page saved on Back.
        var p = new Player();
        string first = "", next = "";
        WithServer(p, () =>
        {
            first = p.Run("Main", "call UI_Main.Btn_GoJoke", "drag UI_Joke/List 0 2700", "show",
                "drag UI_Joke/List 0 -2800", "call UI_Joke.Btn_Update", "drag UI_Joke/List 0 -400", "show", "call UI_Joke.Btn_Back");
            return next = p.Run("Main", "call UI_Main.Btn_GoJoke", "show");
        });
        var shows = first.Split("\nJokeManager\n");
        Assert.Contains("DialogFloating(Clone)\n    Content \"没有更多段子了，点击刷新试一下吧！\"", shows[1]);
        Assert.Contains("DialogFloating(Clone)\n    Content \"没有最新段子！\"", shows[2]);
        Assert.Contains("Sec \"外卖小哥打电话说到了，我下楼找了半天，他说：不好意思，我到的是你隔壁小区。\"", shows[2]);
        // Three server responses in the first run; the second run makes none and still shows that
        // page.
        Assert.Equal(3, Regex.Matches(first, "\\{\"current_page\":").Count);
        Assert.DoesNotContain("{\"current_page\":", next);
        Assert.Contains("Sec \"外卖小哥打电话说到了，我下楼找了半天，他说：不好意思，我到的是你隔壁小区。\"", next);
    }

    /// <summary>Paging rule: without a token the server refuses the page, the app logs the error and shows no jokes.</summary>
    [Fact]
    public void JokeRefusedWithoutToken()
    {
        var p = new Player();
        // Starting in Joke skips Logo and Main, where the token is fetched.
        string output = WithServer(p, () => p.Run("Joke", "show"));
        Assert.Contains("[Error] 服务器错误\n", output);
        // No Sec line with any text appears.
        Assert.DoesNotMatch("Sec \"[^\"]", output);
    }

    /// <summary>ShareManager reaches the QQ and WeChat share stand-ins with ShareAndroidUtils' arguments.</summary>
    [Fact]
    public void ShareManagerSharesWebPages()
    {
        // The quoted summary keeps its inner space. The WeChat target works both by name
        // (WeChatSession, for session) and by number (1, for timeline).
        string output = new Player().Run("NativeCamera", "call ShareManager.ShareWebToQQ 标题 \"一段 简介\" http://x.example/a",
            "call ShareManager.ShareWebToWX WeChatSession 标题 简介 http://x.example/b", "call ShareManager.ShareWebToWX 1 标题 简介 http://x.example/c");
        Assert.Contains("[QQ] share web page: title=标题, summary=一段 简介, imageUrl=, appName=Fancy, targetUrl=http://x.example/a\n"
            + "[WeiXin] share web page to session: title=标题, description=简介, url=http://x.example/b, image=\n"
            + "[WeiXin] share web page to timeline: title=标题, description=简介, url=http://x.example/c, image=\n", output);
    }
}

/// <summary>
/// In the engine collection because the test swaps the process-wide Console output.
/// </summary>
[Collection("engine")]
public class MenuAndJokeInProcessTests
{
    /// <summary>Each BNetDebug level prints one prefixed line with its level mark.</summary>
    [Fact]
    public void BNetDebugPrefixesEachLevel()
    {
        // The old writer is restored in finally, so a throwing log call can't leave Console
        // redirected for later tests.
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            BNetDebug.Log("a");
            BNetDebug.LogWarning("b");
            BNetDebug.LogError("c");
        }
        finally { Console.SetOut(old); }
        // Windows line endings are turned into \n so the one expected string fits every platform.
        Assert.Equal("BNet>>>>>>>>>>>>>>>>>> a\n[Warning] BNet>>>>>>>>>>>>>>>>>> b\n[Error] BNet>>>>>>>>>>>>>>>>>> c\n", writer.ToString().Replace("\r\n", "\n"));
    }
}
