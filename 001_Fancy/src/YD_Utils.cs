/*
 * Reads numbers and strings out of a LitJson object by key, and tolerates a null json, a
 * non-object json or a missing key. Each lookup ends in GetValue. The int getter narrows the long
 * getter. The long getter hands doubles, booleans and strings that are not plain integers on to
 * the double getter, which parses strings with the invariant culture.
 */
using System.Globalization;
using LitJson;

/// <summary>
/// 从JsonData中读取值，缺少的键或null返回0或空字符串
/// </summary>
public static class YD_Utils
{
    public static int GetIntFromJsonData(JsonData json, string key)
    {
        // The long is truncated to its low 32 bits, so a value outside int range wraps instead of
        // failing: 4294967297 gives 1.
        return (int)GetLongFromJsonData(json, key);
    }

    public static long GetLongFromJsonData(JsonData json, string key)
    {
        JsonData value = GetValue(json, key);
        if (value == null)
        {
            return 0;
        }
        switch (value.GetJsonType())
        {
            case JsonType.Int:
                return (int)value;
            case JsonType.Long:
                return (long)value;
            case JsonType.String:
                long l;
                // A decimal string such as "12.7" fails this strict integer parse and falls
                // through to the double path, which gives 12.
                if (long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                {
                    return l;
                }
                break;
        }
        // The cast truncates toward zero, so 3.9 gives 3 and -2.9 gives -2. Anything the double
        // getter can't read, such as a boolean, ends as 0.
        return (long)GetDoubleFromJsonData(json, key);
    }

    public static double GetDoubleFromJsonData(JsonData json, string key)
    {
        JsonData value = GetValue(json, key);
        if (value == null)
        {
            return 0;
        }
        switch (value.GetJsonType())
        {
            case JsonType.Int:
                return (int)value;
            case JsonType.Long:
                return (long)value;
            case JsonType.Double:
                return (double)value;
            case JsonType.String:
                double d;
                // The invariant culture makes "1.5" mean one and a half on any machine locale.
                // Failed strings, booleans, arrays and objects fall through to 0.
                if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d;
                }
                break;
        }
        return 0;
    }

    public static string GetStringFromJsonData(JsonData json, string key)
    {
        JsonData value = GetValue(json, key);
        if (value == null)
        {
            return string.Empty;
        }
        // Doubles are formatted with the invariant culture so the separator is a dot. Every other
        // kind relies on JsonData's own ToString.
        if (value.IsDouble)
        {
            return ((double)value).ToString(CultureInfo.InvariantCulture);
        }
        return value.ToString();
    }

    /// <summary>
    /// 键不存在时返回null（LitJson的索引器会抛异常）
    /// </summary>
    static JsonData GetValue(JsonData json, string key)
    {
        // A null json, an array or a scalar gives null, just as a missing key does.
        if (json == null || !json.IsObject || !json.ContainsKey(key))
        {
            return null;
        }
        return json[key];
    }
}
