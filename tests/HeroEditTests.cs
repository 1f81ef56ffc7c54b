/*
 * Drives the player process through the hero list, hero editor, portrait gestures and share card
 * with text commands, then checks the printed screens and the files left in the player's data
 * folder. The constants and small helpers build command strings, and Cmds flattens them so single
 * commands and multi-step arrays can be mixed in one script. Shows cuts the output into one string
 * per `show`, and List reduces a screen to its name/picture pairs. Several tests run twice on the
 * same Player, so the second run reads what the first saved to disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>From the player: hero list, editor, portrait and share card.</summary>
public class HeroEditTests
{
    /// <summary>
    /// Ed is the editor screen's path under the canvas; Head is the portrait node that the click,
    /// drag and pinch commands aim at.
    /// </summary>
    const string Go = "call UI_Main.Btn_GoHeroEdite", Ed = "Canvas/UI_HeroEditCompile/", Head = Ed + "HeadData/Head";
    const string Add = "call UI_HeroSaveAddItem.Btn_AddItem", Save = "call UI_HeroEditCompile.Btn_Save", Back = "call UI_HeroEditCompile.Btn_back";
    const string Close = "call DialogAlert.Btn_Close", Camera = "call UI_ShowCameraLandScape.Btn_OpenCamera";
    /// <summary>
    /// Calls a method on the i-th cloned row of the saved-hero list, so Item(0, ...) is the row
    /// shown first.
    /// </summary>
    static string Item(int i, string method) => $"call Canvas/UI_HeroEditSave/Content/UI_HeroEditSaveItem(Clone)[{i}]:UI_HeroSaveItem.{method}";
    /// <summary>
    /// Selects template i in the named template list under the editor, TempBig or TempLittle.
    /// </summary>
    static string Temp(string list, int i) => $"call {Ed}{list}/Content/UI_TemplateItem(Clone)[{i}]:UI_TemplateItem.Btn_Select";
    static string Type(string field, string text) => $"type {Ed}Control/{field} {text}";
    /// <summary>
    /// Three commands: open a skill slot's panel from its icon, select item `item` in it, then
    /// confirm. A test may take single entries, as EditSaveResetAndBack does with [0] and [2] to
    /// confirm without selecting.
    /// </summary>
    static string[] Skill(int slot, int item) => new[] { $"call UI_HeroEditCompileControl.Btn_OpenSkillPanel {Ed}Control/Skill{slot}/Icon",
        $"call {Ed}SkillPanel/Content/UI_SkillItem(Clone)[{item}]:UI_SkillItem.Btn_Select", "call UI_SkillPanel.Btn_SelectSure" };
    /// <summary>
    /// Keeps argument order, so arrays expand in place; any argument that is neither a string nor a
    /// string array throws at the cast.
    /// </summary>
    static string[] Cmds(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

    /// <summary>Each `show`'s screen (with the log lines that follow it).</summary>
    static string[] Shows(string output) => output.Split("\nAccountManager\n").Skip(1).ToArray();

    /// <summary>The hero list as name/little picture, in order.</summary>
    static string List(string screen) => string.Join(",", Regex.Matches(screen, @"UI_HeroEditSaveItem\(Clone\)\n\s+Pic \[(\w+)\]\n\s+Name ""(.*)""")
        .Select(m => m.Groups[2].Value + "/" + m.Groups[1].Value));

    /// <summary>
    /// Builds one saved-hero JSON object. Type goes in as a bare number, and scale and pos are
    /// pasted in verbatim, so callers can pass partial or empty vectors.
    /// </summary>
    internal static string HeroJson(string name, string template, int type, string scale = "{\"x\":1,\"y\":1,\"z\":1}", string pos = "{}") =>
        $"{{\"heroName\":\"{name}\",\"heroTitle\":\"武圣\",\"template\":\"{template}\",\"sec\":\"\",\"type\":{type},\"heroPresetName\":\"{name}\"," +
        $"\"heroHead\":{{\"head\":\"\",\"posVec3\":{pos},\"rotVec3\":{{}},\"scaVec3\":{scale}}},\"skill1\":{{}},\"skill2\":{{}},\"skill3\":{{}},\"skill4\":{{}}}}";

    /// <summary>
    /// Gives a player whose camera and album actions receive the photo file written below.
    /// </summary>
    static Player WithPhoto()
    {
        var p = new Player();
        // The folder has to exist before the file is written into it.
        Directory.CreateDirectory(p.DataPath);
        // A 30x20 PNG made here: the device stand-in hands it to the app as the taken or picked photo.
        File.WriteAllBytes(Path.Combine(p.DataPath, "photo.png"), Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAB4AAAAUCAIAAAAVyRqTAAAAH0lEQVR42mM4kWJEI8QwavSo0aNGjxo9avSo0UPRaAAGBjR+2xiaGQAAAABJRU5ErkJggg=="));
        p.Env["ANDROID_PHOTO"] = Path.Combine(p.DataPath, "photo.png");
        return p;
    }

    /// <summary>
    /// Seeds two heroes, then in one run lists them, opens a blank editor, opens the first row,
    /// deletes it only after confirming, and deletes the other one.
    /// </summary>
    [Fact]
    public void ListAddOpenAndDeleteAfterConfirm()
    {
        var p = new Player();
        Directory.CreateDirectory(p.DataPath);
        File.WriteAllText(Path.Combine(p.DataPath, "HeroEditorData.txt"), $"[{HeroJson("李白", "tpl1_b", 1)},{HeroJson("关羽", "tpl3_b", 0)}]");
        // Five shows: s[0] the list, s[1] a new hero, s[2] the first row opened, s[3] the confirm
        // dialog over the list, s[4] the list after one delete.
        var s = Shows(p.Run("Main", Go, "show", Add, "show", Back, Item(0, "Btn_ToHeroEdite"), "show", Back,
            Item(0, "Btn_Del"), "show", "call DialogConfirm.Btn_Sure", "show", Item(1, "Btn_Del"), "call DialogConfirm.Btn_Sure"));
        // The rows come out in the reverse of the file's order, and each row's picture ends in _l
        // while the stored template ends in _b.
        Assert.Equal("关羽/tpl3_l,李白/tpl1_l", List(s[0]));
        Assert.Contains("      Name input \"\"\n", s[1]);
        // A new hero has no template yet, so the template image is empty and hidden at alpha 0.
        Assert.Contains("Template [] alpha=0", s[1]);
        Assert.Contains("      Title input \"武圣\"\n      Name input \"关羽\"", s[2]);
        Assert.Contains("Template [tpl3_b]", s[2]);
        // Nothing is removed until the dialog is confirmed: the list is unchanged while the dialog
        // is open.
        Assert.Contains("Content \"确定删除？\"", s[3]);
        Assert.Equal("关羽/tpl3_l,李白/tpl1_l", List(s[3]));
        Assert.Equal("李白/tpl1_l", List(s[4]));
        // The last hero deleted stays deleted on the next start.
        Assert.Equal("", List(Shows(p.Run("Main", Go, "show"))[0]));
    }

    /// <summary>
    /// Walks through the save checks in order (no template, no name, then a full save), a new hero
    /// kept by saving on the way out, a preset edited then reset, and a fresh hero reset. A second
    /// run then checks what reached disk.
    /// </summary>
    [Fact]
    public void EditSaveResetAndBack()
    {
        var p = new Player();
        // Each Close dismisses the alert left by the save before it. Skill(2, 4)[0] and [2] open
        // slot 2's panel and confirm it with nothing selected.
        var s = Shows(p.Run("Main", Cmds(Go, Add, Save, "show", Close, "call UI_HeroEditCompile.Btn_ShowTemp", Temp("TempBig", 2), Save, "show", Close,
            Type("Name", "关羽"), Type("Title", "武圣"), Skill(1, 4), Skill(2, 4)[0], Skill(2, 4)[2], Save, "show", Close, Back,
            Add, Temp("TempBig", 3), Type("Name", "张飞"), Back, "call DialogHeroEdit.Btn_SaveOut", "show",
            Item(2, "Btn_ToHeroEdite"), Type("Name", "李太白"), Save, Close, "call UI_HeroEditCompile.Btn_Reset", "show", Back, "call DialogHeroEdit.Btn_Out",
            Add, Temp("TempBig", 0), Type("Name", "赵云"), "call UI_HeroEditCompile.Btn_Reset", "show")));
        // With neither template nor name, the template check is the one reported.
        Assert.Contains("Content \"请选择模板再保存！\"", s[0]);
        Assert.Contains("Content \"请写上英雄名后再保存！\"", s[1]);
        // Index 2 of TempBig is the tpl3 template here; its title picture appears with Select
        // below it.
        Assert.Matches(@"Title \[tpl3_t\]\n\s+Select\n", s[1]);
        Assert.Contains("Content \"保存成功！\"", s[2]);
        Assert.Contains("Icon [skill5]", s[2]);
        // With no data file at the start, the two bundled presets are listed after the two heroes
        // made here.
        Assert.Equal("关羽/tpl3_l,张飞/tpl4_l,李白/tpl1_l,貂蝉/tpl2_l", List(s[3]));
        // A preset saved once on a first run resets to its bundled values.
        Assert.Contains("      Title input \"青莲剑仙\"\n      Name input \"李白\"", s[4]);
        // Reset on a hero that was never saved brings back the empty editor.
        Assert.Contains("      Name input \"\"\n", s[5]);
        Assert.Contains("Template [] alpha=0", s[5]);

        // The second run shows the preset's new name kept on disk, because the reset in the first
        // run was left with Btn_Out and not saved.
        s = Shows(p.Run("Main", Go, "show", Item(0, "Btn_ToHeroEdite"), "show"));
        Assert.Equal("关羽/tpl3_l,张飞/tpl4_l,李太白/tpl1_l,貂蝉/tpl2_l", List(s[0]));
        Assert.Contains("      Title input \"武圣\"\n      Name input \"关羽\"", s[1]);
        Assert.Contains("Icon [skill5]", s[1]);
        // Skill2's panel was confirmed with nothing chosen in it.
        Assert.Contains("      Skill2\n        Icon [skill_default]\n", s[1]);
    }

    /// <summary>
    /// Checks that the portrait can't be opened before a template is picked and that the camera
    /// button appears only afterwards. A new photo starts half transparent; drag and pinch then
    /// move, turn, scale and clamp it.
    /// </summary>
    [Fact]
    public void PortraitTakenMovedSavedRestoredAndReplaced()
    {
        var p = WithPhoto();
        var s = Shows(p.Run("Main", Go, Add, $"click {Head}", "show", Close, Temp("TempLittle", 1), Type("Name", "关羽"), $"click {Head}", "show",
            Camera, "show", $"drag {Head} 100 50", "show", $"pinch {Head} 2 30", $"drag {Head} 100 50", "show", $"drag {Head} 5000 5000", "show", Save));
        // Clicking the head before choosing a template gives this alert and no camera button.
        Assert.Contains("Content \"请先选择模板！\"", s[0]);
        Assert.DoesNotContain("CameraBtn", s[0]);
        Assert.Contains("CameraBtn", s[1]);
        // The new photo starts at alpha 0.5 at (-165, 35).
        Assert.Contains("Head [30x20] alpha=0.5 pos=(-165, 35)\n", s[2]);
        Assert.DoesNotContain("CameraBtn", s[2]);
        // The first drag only makes the photo opaque and does not move it.
        Assert.Contains("Head [30x20] pos=(-165, 35)\n", s[3]);
        // The pinch of 2 and 30 sets scale 2 and rotation 30, and the next drag moves the photo by
        // exactly (100, 50). At scale 2 the 30-wide photo is 60 wide, so the later clamp puts x at
        // 540 - 30 = 510.
        Assert.Contains("Head [30x20] pos=(-65, 85) rot=30 scale=(2, 2, 2)\n", s[4]);
        // Kept on screen: the limit is half the 1080-wide space less half the scaled photo.
        Assert.Contains("Head [30x20] pos=(510, 283.75) rot=30 scale=(2, 2, 2)\n", s[5]);
        // Single fails unless exactly one portrait file exists, and Portraits also checks that the
        // saved data names it.
        string first = Portraits(p).Single();

        // Lets time pass before the second save, whose portrait file name must differ from the
        // first one's.
        Thread.Sleep(1000);
        // Reopening the saved hero brings back the clamped place, turn and scale. Picking the
        // photo again and saving writes a new portrait.
        s = Shows(p.Run("Main", Go, Item(0, "Btn_ToHeroEdite"), "show", "call UI_HeroEditCompile.Btn_Head", "call UI_ShowCameraLandScape.Btn_OpenLis", Save));
        Assert.Contains("Head [30x20] pos=(510, 283.75) rot=30 scale=(2, 2, 2)\n", s[0]);
        // Still exactly one file, under another name, so the first portrait file is gone.
        Assert.NotEqual(first, Portraits(p).Single());
    }

    /// <summary>The portrait files in the data folder, each named in HeroEditorData.txt.</summary>
    static string[] Portraits(Player p)
    {
        string data = File.ReadAllText(Path.Combine(p.DataPath, "HeroEditorData.txt"));
        // Only names starting with wz666 and ending in .png count as portraits.
        var files = Directory.GetFiles(p.DataPath, "wz666*.png").Select(Path.GetFileName).ToArray();
        // Every portrait file must appear as a `head` value in the saved data; an unreferenced
        // file fails here.
        Assert.All(files, f => Assert.Contains($"\"head\":\"{f}\"", data));
        return files;
    }

    /// <summary>
    /// Checks that sharing is refused without an edited portrait and without a name. It then checks
    /// the card's contents, the text copied to the clipboard, the overlay's open and close, the
    /// three share targets, saving to the album, and going back.
    /// </summary>
    [Fact]
    public void ShareCardCapturedSharedSavedAndBack()
    {
        var p = WithPhoto();
        // `card` is the portrait copied onto the share card; `tex` is the image file that the
        // share actions send.
        string card = Ed + "UI_HeroEditShare/Head/HeadData(Clone)/Head", tex = Path.Combine(p.DataPath, "ShareTex.png");
        string output = p.Run("Main", Cmds(Go, Add, Temp("TempLittle", 1), "call UI_HeroEditCompile.Btn_share", "show", Close, "call UI_HeroEditCompile.Btn_Head", Camera,
            "call UI_HeroEditCompile.Btn_share", "show", Close, Type("Name", "关羽"), Type("Title", "武圣"), Type("Sec", "过五关"),
            Type("Skill2/Name", "拖刀"), Type("Skill2/Sec", "回马"), Skill(2, 2), Type("Skill3/Name", "默认图"), $"pinch {Head} 2 30",
            "call UI_HeroEditCompile.Btn_share", $"pinch {card} 1.5 45", $"drag {card} 100 100", "show",
            "call UI_HeroEditShare.Btn_ShareTo", "show", "call UI_HeroEditShare.Btn_CancleShare", "show",
            "call UI_HeroEditShare.Btn_ShareToWX", "call UI_HeroEditShare.Btn_ShareToPy", "call UI_HeroEditShare.Btn_ShareToQQ",
            "call UI_HeroEditShare.Btn_SaveToAlbum", "show", "call UI_HeroEditShare.Btn_Back", "show"));
        var s = Shows(output);
        // The portrait check comes first; the name check only shows once a photo is taken.
        Assert.Contains("Content \"请编辑头像后再分享！\"", s[0]);
        Assert.Contains("Content \"请写上英雄名后再分享！\"", s[1]);
        // The card copies title, name, description and each slot's skill icon and name. Slot 2
        // shows skill3 from Skill(2, 2); slot 3 was given a name but no skill, so it keeps
        // skill_default.
        Assert.Contains("Top \"我的第 <color=#DCFF00FF><size=70>3</size></color> 个英雄，快来和我一起开黑吧!\"\n        Title \"武圣\"\n        Name \"关羽\"\n        Sec \"过五关\"\n" +
            "        Skill1\n          Icon [skill_default]\n          Name \"\"\n        Skill2\n          Icon [skill3]\n          Name \"拖刀\"\n" +
            "        Skill3\n          Icon [skill_default]\n          Name \"默认图\"\n        Skill4\n          Icon [skill_default]\n          Name \"\"\n      Head\n        HeadData(Clone)\n", s[2]);
        // The photo keeps the editor's pinch of rotation 30 and scale 2, with alpha 0.5 at (-165,
        // 35).
        Assert.Contains("  Head [30x20] alpha=0.5 pos=(-165, 35) rot=30 scale=(2, 2, 2)\n", s[2]);
        Assert.Contains("Bar pos=(0, -320)", s[2]);
        Assert.True(File.Exists(tex));
        // The copied text has one line per field, and empty skill names and descriptions are still
        // listed.
        Assert.Contains("copyTextToClipboard(我的新英雄:关羽\n技能1名字:\n技能1描述:\n技能2名字:拖刀\n技能2描述:回马\n技能3名字:默认图\n技能3描述:\n技能4名字:\n技能4描述:)", output);
        // Btn_ShareTo puts the Zhezao overlay above the bar; cancelling removes it and the bar is
        // back at (0, -320).
        Assert.Contains("Zhezao\n        Bar\n", s[3]);
        Assert.Contains("Content \"已经复制英雄所有文字描述到剪切板！\"", s[3]);
        Assert.Contains("Bar pos=(0, -320)", s[4]);
        Assert.DoesNotContain("Zhezao", s[4]);
        // Both WeChat targets and QQ send the same ShareTex.png.
        Assert.Contains($"[WeiXin] share image to session: {tex}", output);
        Assert.Contains($"[WeiXin] share image to timeline: {tex}", output);
        Assert.Contains($"imageUrl={tex}", output);
        // Saving to the album writes exactly one jpg into the DCIM folder under the data path.
        Assert.Single(Directory.GetFiles(Path.Combine(p.DataPath, "DCIM"), "WZ666Share*.jpg"));
        Assert.Contains("Content \"保存成功！\"", s[5]);
        // Back leaves the card, and the editor's head is a plain HeadData again.
        Assert.DoesNotContain("Card", s[6]);
        Assert.Contains("    HeadData\n", s[6]);
    }
}
