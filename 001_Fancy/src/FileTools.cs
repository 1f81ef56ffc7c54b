/*
 * Thin wrappers over System.IO.File. A read of a missing file returns null rather than throwing,
 * and deleting a missing file does nothing.
 */
using System.IO;

/// <summary>
/// 本地文件读写
/// </summary>
public static class FileTools
{
    /// <summary>
    /// 写入文件，已有的文件被替换
    /// </summary>
    public static void WriteNewFile(string path, string text)
    {
        // The file is created or truncated, then written.
        File.WriteAllText(path, text);
    }

    /// <summary>
    /// 读取文件，文件不存在返回null
    /// </summary>
    public static string ReadFileToString(string path)
    {
        if (!File.Exists(path))
        {
            // Returning null separates a missing file from an empty one, which reads as "".
            return null;
        }
        return File.ReadAllText(path);
    }

    public static void DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
