/*
 * Small file helpers. The writer hides every failure, while the reader lets its exceptions reach
 * the caller.
 */
namespace DRANOVAN.Scanner.Elements.Code.Helpers;

using System;
using System.IO;

public static class FileService
{
    /// <summary>
    /// Creates the parent directory when the path names one (a bare file name gives an empty
    /// directory name) and replaces any existing file. Exceptions are swallowed, so callers cannot
    /// detect a failed write.
    /// </summary>
    public static void CreateSimpleTextFile(string path, string text)
    {
        try
        {
            if (Path.GetDirectoryName(path) != string.Empty && !Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            using (StreamWriter sw = File.CreateText(path))
            {
                sw.Write(text);
            }
        }
        catch(Exception)
        {
            return;
        }
    }

    /// <summary>
    /// Returns the raw file text without parsing it.
    /// </summary>
    public static string ReadJSONFile(string path)
    {
        string content;

        using (StreamReader sr = new StreamReader(path))
        {
            content = sr.ReadToEnd();
        }

        return content;
    }
}
