/*
 * Asserts that YD_Utils's JSON readers convert between ints, longs, doubles and numeric strings
 * and fall back to 0 or "", and that FileTools reads and rewrites a temp text file.
 */
using System;
using System.IO;
using LitJson;
using Xunit;

public class AppRulesTests
{
    /// <summary>YD_Utils reads a number from any JSON form, and 0 or "" for a missing key or null.</summary>
    [Fact]
    public void JsonValuesInAnyFormMissingOrNull()
    {
        var json = JsonMapper.ToObject("{\"i\":3,\"l\":5000000000,\"d\":2.5,\"s\":\"12\",\"n\":null}");
        Assert.Equal(3, YD_Utils.GetIntFromJsonData(json, "i"));
        // 5000000000 is beyond int range, so it is read with the long reader.
        Assert.Equal(5000000000L, YD_Utils.GetLongFromJsonData(json, "l"));
        // 2.5 read as an int must give 2.
        Assert.Equal(2, YD_Utils.GetIntFromJsonData(json, "d"));
        Assert.Equal(12, YD_Utils.GetIntFromJsonData(json, "s"));
        Assert.Equal(2.5, YD_Utils.GetDoubleFromJsonData(json, "d"));
        Assert.Equal("2.5", YD_Utils.GetStringFromJsonData(json, "d"));
        Assert.Equal("3", YD_Utils.GetStringFromJsonData(json, "i"));
        Assert.Equal(0, YD_Utils.GetIntFromJsonData(json, "x"));
        Assert.Equal(0, YD_Utils.GetDoubleFromJsonData(json, "n"));
        Assert.Equal("", YD_Utils.GetStringFromJsonData(json, "x"));
        Assert.Equal("", YD_Utils.GetStringFromJsonData(json, "n"));
    }

    /// <summary>FileTools gives null for a missing file and replaces a file it writes again.</summary>
    [Fact]
    public void FileMissingGivesNullAndWriteReplaces()
    {
        // A fresh GUID in the name makes sure no file exists before the first read.
        string path = Path.Combine(Path.GetTempPath(), "fancy-rules-" + Guid.NewGuid().ToString("N") + ".txt");
        Assert.Null(FileTools.ReadFileToString(path));
        FileTools.WriteNewFile(path, "first page");
        // The second text is shorter, so any tail of "first page" left in the file would fail the
        // equality below.
        FileTools.WriteNewFile(path, "new");
        Assert.Equal("new", FileTools.ReadFileToString(path));
        File.Delete(path);
    }
}
