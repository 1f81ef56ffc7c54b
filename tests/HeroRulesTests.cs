/*
 * Runs ResManager and HeroEditManager in-process against a fresh temp folder. The tests sit in the
 * engine collection, which xUnit never runs in parallel with itself, because they share the static
 * Configuration lists. The constructor points both the persistent-data variable and GameDataPath
 * at the folder and empties both hero lists. Dispose empties them again and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The rules under the hero list: ResManager's reading and SaveNewHeroData's place for a hero.</summary>
[Collection("engine")]
public class HeroRulesTests : IDisposable
{
    /// <summary>
    /// A new Guid per test instance gives each test its own HeroEditorData.txt.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "fancy-hero-" + Guid.NewGuid().ToString("N"));

    public HeroRulesTests()
    {
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        // GameDataPath keeps a trailing slash.
        Configuration.GameDataPath = dir + "/";
        Configuration.HeroDataList.Clear();
        Configuration.HeroDataPresetList.Clear();
    }

    public void Dispose()
    {
        Configuration.HeroDataList.Clear();
        Configuration.HeroDataPresetList.Clear();
        Directory.Delete(dir, true);
    }

    static string[] Names() => Configuration.HeroDataList.Select(h => h.heroName).ToArray();

    /// <summary>
    /// Presets come from the bundle whatever the folder holds. The saved file is read with user
    /// heroes first, and missing or zero vector fields are filled in.
    /// </summary>
    [Fact]
    public void PresetsFromTheBundleSavedHeroesWithPresetsLastZeroScaleAsOne()
    {
        ResManager.Instance.ReadHeroEditePreinstallData();
        Assert.Equal(new[] { "李白", "貂蝉" }, Configuration.HeroDataPresetList.Select(h => h.heroPresetName));
        Assert.All(Configuration.HeroDataPresetList, h => Assert.Equal(HeroType.Preset, h.type));
        Assert.Equal("skill8", Configuration.HeroDataPresetList[1].skill4.icon);

        File.WriteAllText(dir + "/HeroEditorData.txt", "[" + string.Join(",", HeroEditTests.HeroJson("P1", "tpl1_b", 1),
            HeroEditTests.HeroJson("U1", "tpl3_b", 0, "{\"x\":0,\"y\":2}", "{\"x\":0,\"y\":5}"), HeroEditTests.HeroJson("P2", "tpl2_b", 1),
            HeroEditTests.HeroJson("U2", "tpl4_b", 0)) + "]");
        ResManager.Instance.ReadHeroEditeData();
        // File order P1, U1, P2, U2 comes out as U1, U2, P1, P2: type 0 before type 1, each group
        // in file order.
        Assert.Equal(new[] { "U1", "U2", "P1", "P2" }, Names());
        var head = Configuration.HeroDataList[0].heroHead;
        // The scale {x:0, y:2} reads as (1, 2, 1): both the zero x and the missing z become 1.
        Assert.Equal((1.0, 2.0, 1.0), (head.scaVec3.x, head.scaVec3.y, head.scaVec3.z));
        // The position {x:0, y:5} keeps its zeros, and an empty rotation reads as z 0.
        Assert.Equal((0.0, 5.0, 0.0), (head.posVec3.x, head.posVec3.y, head.posVec3.z));
        Assert.Equal(0.0, head.rotVec3.z);
    }

    /// <summary>
    /// A new hero goes just before the first preset, re-saving a hero already in the list keeps its
    /// place, and with no preset left a new hero is appended.
    /// </summary>
    [Fact]
    public void NewHeroGoesBeforeTheFirstPresetAndAHeroInTheListStays()
    {
        var manager = new HeroEditManager();
        HeroData Hero(string name, HeroType type) => new HeroData { heroName = name, type = type };
        var u1 = Hero("U1", HeroType.Empty);
        Configuration.HeroDataList.AddRange(new[] { u1, Hero("P1", HeroType.Preset), Hero("U2", HeroType.Empty), Hero("P2", HeroType.Preset) });

        manager.SaveNewHeroData(Hero("N1", HeroType.Empty));
        Assert.Equal(new[] { "U1", "N1", "P1", "U2", "P2" }, Names());
        u1.heroName = "U1b";
        // The same reference is already listed, so only its name changes and no entry is added.
        manager.SaveNewHeroData(u1);
        Assert.Equal(new[] { "U1b", "N1", "P1", "U2", "P2" }, Names());
        string file = File.ReadAllText(dir + "/HeroEditorData.txt");
        // The file is written in list order.
        Assert.True(file.IndexOf("U1b") < file.IndexOf("N1") && file.IndexOf("N1") < file.IndexOf("P1"));

        Configuration.HeroDataList.RemoveAll(h => h.type == HeroType.Preset);
        manager.SaveNewHeroData(Hero("N2", HeroType.Empty));
        Assert.Equal(new[] { "U1b", "N1", "U2", "N2" }, Names());
    }
}
