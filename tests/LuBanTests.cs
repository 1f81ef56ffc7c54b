/*
 * Covers the photo sticker editor in two ways. LuBanTests runs the player with a command script
 * and reads its printed screens and log. StickerRuleTests makes sticker prefabs in-process and
 * calls their methods directly. NewPlayer gives the device a small PNG written into the data
 * folder, or no photo. Screens splits the output at each line holding only Canvas, so screen i is
 * the i-th show. StickerRuleTests keeps every object it makes and destroys them on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Fancy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The photo sticker editor and the NativeCamera screen, run in the player as a user does.</summary>
public class LuBanTests
{
    /// <summary>
    /// Panel is the sticker picker and Sticker the stickers placed on the photo; an [i] suffix
    /// picks the i-th one.
    /// </summary>
    const string Panel = "Canvas/LuBan/StickerPanel", Sticker = "Canvas/LuBan/Photo/sticker(Clone)";

    /// <summary>A player whose device hands back a 2x1 PNG it writes (or "Cancel" without one).</summary>
    static Player NewPlayer(bool photo)
    {
        var p = new Player();
        // CreateDirectory returns the folder, so its full path gives the photo's location in one
        // step.
        p.Env["ANDROID_PHOTO"] = photo ? Path.Combine(Directory.CreateDirectory(p.DataPath).FullName, "photo.png") : "";
        if (photo)
            File.WriteAllBytes(p.Env["ANDROID_PHOTO"], Convert.FromHexString("89504e470d0a1a0a0000000d4948445200000002000000010802"
                + "0000007b40e8dd0000000d49444154789c633891620444000ac502bd295e98d50000000049454e44ae426082"));
        return p;
    }

    /// <summary>What each `show` printed: the text from one Canvas root line to the next.</summary>
    static string[] Screens(string output) => Regex.Split(output, "^Canvas\r?$", RegexOptions.Multiline).Skip(1).ToArray();

    [Fact]
    public void PhotoStickerEditor()
    {
        // With no photo the device answers Cancel, and after Dismiss the picker dialog is still on
        // screen.
        var cancel = NewPlayer(false).Run("LuBanCamera", "call LuBanController.OpenCamera", "call LuBanController.Dismiss", "show");
        Assert.Contains("[camera] openCamera -> Cancel", cancel);
        Assert.Contains("    CameraAction\n      Dialog\n", Screens(cancel)[0]);

        var p = NewPlayer(true);
        // One show after the scene loads, then one show per group button.
        var commands = new List<string> { "call EntryViewController.LoadNativeCameraScene", "show", "call LuBanController.OpenPhotoLibrary" };
        foreach (var grp in new[] { "Title", "Effects", "Decorate", "Text" })
            commands.AddRange(new[] { $"call {Panel}:StickerPanelController.OnStickerGrpBtnClick {Panel}/Grp/{grp}Btn", "show" });
        commands.AddRange(new[] {
            $"click {Panel}/Text/Content/StickerCell(Clone)[2]", $"click {Panel}/Text/Content/StickerCell(Clone)[5]",
            $"drag {Sticker}[0] 100 50", $"click {Sticker}[1]", $"click {Panel}/Text/Content/StickerCell(Clone)[7]",
            "call LuBanController.OnClosePanelBtnClick", $"click {Sticker}[1]", $"drag {Sticker}[1] 100 50",
            $"drag {Sticker}[1]/Scale 100 100", $"call {Sticker}[1]:StickerController.OnReverseBtnClick", "show",
            $"call {Sticker}[0]:StickerController.OnCloseBtnClick", "call LuBanController.OnSaveBtnClick", "show",
            "call DialogAlert.Btn_Close", "call LuBanController.OnShareBtnClick", "show", "call ShareAction.Btn_ShareToWX",
            "call LuBanController.OnShareBtnClick", "call ShareAction.Btn_ShareToQQ",
            "call LuBanController.OnClearBtnClick", "show", "call LuBanController.OnBackBtnClick", "show" });
        // Screens: 0 on arrival, 1 to 4 the groups, 5 after the sticker edits, 6 after saving, 7
        // the share sheet, 8 after clearing, 9 back on Main, ten in all.
        string output = p.Run("Main", commands.ToArray());
        var screens = Screens(output);
        Assert.Equal(10, screens.Length);

        // Picker popped in on arrival through Loading; the photo fitted to the 1080 px width; the panel slid in
        // with four groups.
        Assert.Contains("    CameraAction\n      Dialog\n", screens[0]);
        // Fitting the 2x1 photo to the 1080 width makes it 540 tall.
        Assert.Contains("image rect = (x:0.00, y:690.00, width:1080.00, height:540.00)", output);
        Assert.DoesNotContain("CameraAction", screens[1]);
        Assert.Contains("Photo [] texture=2x1", screens[1]);
        // The panel starts 800 units lower and slides up from y -1760 to -960.
        Assert.Contains("StickerPanel pos=(-540, -1760)", screens[0]);
        Assert.Contains("StickerPanel pos=(-540, -960)", screens[1]);
        // Cell counts in button order are Title 27, Effects 75, Decorate 22 and Text 109, the same
        // as CountInGroup for groups 1, 2, 3 and 0 in StickerPaths.
        Assert.Equal(new[] { 27, 75, 22, 109 }, screens.Skip(1).Take(4).Select(s => Regex.Matches(s, "StickerCell").Count));
        Assert.Contains("TitleBtn [grp2_highlight]", screens[1]);

        // Two added; the first did not move with the panel open; the second, selected, took sticker 8 from the
        // panel, then with the panel closed was moved, scaled and turned by its handle, and flipped.
        Assert.Contains("      sticker(Clone)\n        Image [3]\n      sticker(Clone) pos=(100, 50) rot=33.69\n"
            + "        Image [8] scale=(-1, 1)\n        Close pos=(-150, 150)\n", screens[5]);

        // Deleted the first; saved without the UI: the photo area cropped to the library, then the alert.
        Assert.Contains("hide game object before taking screenshot ---> Bottom", output);
        // Only the moved, turned and flipped sticker remains in the screen after saving. The log
        // shows the Bottom bar was hidden before capture.
        Assert.Contains("      sticker(Clone) pos=(100, 50) rot=33.69\n        Image [8] scale=(-1, 1)\n    Top\n", screens[6]);
        Assert.Contains("Content \"保存成功\"", screens[6]);
        // Single: exactly one file in DCIM, and its path is logged.
        string saved = Directory.GetFiles(Path.Combine(p.DataPath, "DCIM")).Single();
        Assert.Contains("[photos] saved " + saved, output);
        using (var file = File.OpenRead(saved))
        {
            var info = StbImageSharp.ImageInfo.FromStream(file).Value;
            // The saved image is the 1080x540 photo area, not the whole screen.
            Assert.Equal((1080, 540), (info.Width, info.Height));
        }

        // Share sheet, then both targets share the image; clear; back to Main.
        Assert.Contains("    Share\n      Sheet\n", screens[7]);
        // Both share targets send the same ShareImage.jpg from the data folder.
        string image = Path.Combine(p.DataPath, "ShareImage.jpg");
        Assert.Contains("[WeiXin] share image to session: " + image, output);
        Assert.Contains("[QQ] share image: title=666, summary=, imageUrl=" + image, output);
        Assert.DoesNotContain("sticker(Clone)", screens[8]);
        Assert.Contains("UI_Main", screens[9]);
        // Only the expected read-failure error line is allowed; any other error fails the test.
        Assert.DoesNotContain("[Error]", output.Replace("[Error] 读取失败", ""));
    }

    /// <summary>
    /// On a 720x1280 screen a drag of (200, 300) moves the sticker by (300, 450), which is 1.5
    /// times (1080 / 720), so the sticker stays under the finger in canvas units.
    /// </summary>
    [Fact]
    public void StickerFollowsTheFingerOnASmallerScreen()
    {
        var p = NewPlayer(true);
        p.Env["UNITY_SCREEN"] = "720x1280";
        string output = p.Run("Main", "call EntryViewController.LoadNativeCameraScene", "call LuBanController.OpenPhotoLibrary",
            $"click {Panel}/Text/Content/StickerCell(Clone)[2]", "call LuBanController.OnClosePanelBtnClick", $"drag {Sticker} 200 300", "show");
        Assert.Contains("      sticker(Clone) pos=(300, 450)\n", output);
    }

    /// <summary>
    /// Each button on the NativeCamera screen must reach its own device call and then show the 2x1
    /// photo it returns.
    /// </summary>
    [Theory]
    [InlineData("OnLoadAlbumBtnClick", "openPhotoAlbums")]
    [InlineData("OnLoadPhotoBtnClick", "openPhotoLibrary")]
    [InlineData("OnLoadCameraBtnClick", "openCamera")]
    [InlineData("OnShowActionBtnClick", "showActionSheet")]
    public void NativeCameraButtonShowsThePhoto(string button, string native)
    {
        string output = NewPlayer(true).Run("NativeCamera", "call TakePhotoViewController." + button, "show");
        Assert.Contains("[camera] " + native + " -> ", output);
        Assert.Contains("    Photo [] texture=2x1\n", output);
    }
}

/// <summary>The rules under the sticker editor, on stickers made from the prefab in-process.</summary>
[Collection("engine")]
public class StickerRuleTests : IDisposable
{
    /// <summary>
    /// Every object a test makes, so Dispose can destroy them all.
    /// </summary>
    readonly List<GameObject> made = new List<GameObject>();

    StickerController NewSticker()
    {
        // Makes the prefab from Resources, so StickerController's image, handles and hints are
        // wired up as in the app.
        var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LuBan/sticker"));
        made.Add(go);
        return go.GetComponent<StickerController>();
    }

    public void Dispose()
    {
        made.ForEach(UnityEngine.Object.Destroy);
        // Destroy takes effect at the end of a frame, so running one frame finishes it before the
        // next test.
        EngineHost.RunFrame();
    }

    /// <summary>
    /// Group 0 is Text and group 3 Decorate, with 1-based file numbers, so (3, 21) maps to
    /// Decorate/22. Groups 4 and -1 are out of range: null paths and a count of 0.
    /// </summary>
    [Fact]
    public void StickerPaths()
    {
        var stickers = new Stickers();
        Assert.Equal("UI/Stickers/Thumbnail/Text/1", stickers.thumbnailPathAtIndex(new StickerIndex(0, 0)));
        Assert.Equal("UI/Stickers/Decorate/22", stickers.stickerPathAtIndex(new StickerIndex(3, 21)));
        Assert.Null(stickers.stickerPathAtIndex(new StickerIndex(4, 0)));
        Assert.Null(stickers.thumbnailPathAtIndex(new StickerIndex(4, 0)));
        Assert.Equal(new[] { 0, 109, 27, 75, 22, 0 }, new[] { -1, 0, 1, 2, 3, 4 }.Select(stickers.CountInGroup));
    }

    /// <summary>
    /// Scale with one argument keeps the uniform scale between 0.3 and 20. With a second argument
    /// of 2 it resizes the rect instead, giving the root and image the same square between 50 and
    /// 5000.
    /// </summary>
    [Fact]
    public void ScaleLimits()
    {
        var stc = NewSticker();
        stc.Scale(0.5f);
        Assert.Equal(1.5f, stc.transform.localScale.x);
        stc.Scale(100);
        Assert.Equal(Vector3.one * 20, stc.transform.localScale);
        stc.Scale(-100);
        Assert.Equal(Vector3.one * 0.3f, stc.transform.localScale);

        stc.SetStickerImage(Resources.Load<Sprite>("UI/Stickers/Text/1"));
        var root = (RectTransform)stc.transform;
        var image = (RectTransform)stc.image.transform;
        // A 2:1 picture fits to 300x150, so its longer side is 300.
        Assert.Equal(new Vector2(300, 150), image.sizeDelta);
        // A tall picture swapped for another keeps its longer side.
        stc.SetStickerImage(Resources.Load<Sprite>("UI/Stickers/Decorate/5"));
        stc.SetStickerImage(Resources.Load<Sprite>("UI/Stickers/Decorate/22"));
        Assert.Equal(new Vector2(150, 300), image.sizeDelta);
        stc.Scale(100, 2);
        Assert.Equal(new[] { new Vector2(400, 400), new Vector2(400, 400) }, new[] { root.sizeDelta, image.sizeDelta });
        root.sizeDelta = new Vector2(400, 300);
        stc.Scale(10000, 2);
        Assert.Equal(new[] { new Vector2(5000, 5000), new Vector2(5000, 5000) }, new[] { root.sizeDelta, image.sizeDelta });
        root.sizeDelta = new Vector2(400, 300);
        stc.Scale(-1000, 2);
        Assert.Equal(new[] { new Vector2(50, 50), new Vector2(50, 50) }, new[] { root.sizeDelta, image.sizeDelta });
    }

    /// <summary>
    /// While the scale handle is pressed, Rotate with a second argument of 1 is ignored and with 2
    /// is applied. After the next frame the first form works again: 30 + 30 = 60.
    /// </summary>
    [Fact]
    public void TurnByGestureWaitsForScaleHandle()
    {
        // Tracked in `made`, so Dispose removes the canvas too.
        var canvas = new GameObject("Canvas");
        made.Add(canvas);
        canvas.AddComponent<CanvasScaler>();
        var stc = NewSticker();
        stc.selected = true;
        EngineHost.RunFrame();
        stc.scaleHandler.OnPointerDown(new PointerEventData());
        stc.Rotate(30, 1);
        Assert.Equal(0, stc.transform.localEulerAngles.z);
        stc.Rotate(30, 2);
        Assert.Equal(30, stc.transform.localEulerAngles.z);
        EngineHost.RunFrame();
        stc.Rotate(30, 1);
        Assert.Equal(60, stc.transform.localEulerAngles.z, 3);
    }

    /// <summary>
    /// Selecting b unselects a, and hints[2] is shown only on the selected sticker. Unselecting,
    /// removing the selected sticker and Clear each leave no selection. Clear also destroys the
    /// stickers, which compare equal to null once a frame has run.
    /// </summary>
    [Fact]
    public void OnlyOneSelected()
    {
        var list = new StickersContainer();
        StickerController a = NewSticker(), b = NewSticker();
        list.AddSticker(a);
        list.AddSticker(b);
        list.SelectSticker(a);
        list.SelectSticker(b);
        Assert.Same(b, list.selectedSticker);
        Assert.Equal((false, false, true), (a.selected, a.hints[2].activeSelf, b.hints[2].activeSelf));
        list.UnselectSticker(b);
        Assert.Null(list.selectedSticker);

        list.SelectSticker(a);
        list.RemoveSticker(a);
        Assert.Null(list.selectedSticker);
        list.SelectSticker(b);
        list.Clear();
        Assert.Null(list.selectedSticker);
        EngineHost.RunFrame();
        Assert.True(a == null && b == null);
    }
}
