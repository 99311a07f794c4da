/*
 * Reads, creates and replaces JSON settings files named "<settingsName>_settings.config". Each
 * method first builds the path under Paths.SettingsDirD and falls back to Paths.SettingsDirC when
 * the root of the first path does not exist. Reading goes through FileService.ReadJSONFile and
 * writing through FileService.CreateSimpleTextFile. Every method catches all exceptions and
 * returns a value, so callers never see an error.
 */
namespace DRANOVAN.Scanner.Elements.Code.Helpers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using static Constants;

public static class ConfigFileService
{
    /// <summary>
    /// Returns the file's contents when it exists; otherwise it writes defaultSettings as indented
    /// JSON and returns them. For example, "scan" resolves to "scan_settings.config". A failed
    /// write is swallowed inside CreateSimpleTextFile, so the defaults are still returned.
    /// </summary>
    public static T TryReadConfig<T>(string settingsName, T defaultSettings)
    {
        try
        {
            var path = Path.Combine(Paths.SettingsDirD, settingsName + "_settings.config");

            if (!Directory.Exists(Path.GetPathRoot(path)))
                path = Path.Combine(Paths.SettingsDirC, settingsName + "_settings.config");

            // A read or parse error thrown here lands in the catch below and yields
            // defaultSettings.
            if (File.Exists(path))
            {
                return JsonConvert.DeserializeObject<T>(FileService.ReadJSONFile(path));
            }
            else
            {
                var jObject = JToken.Parse(JsonConvert.SerializeObject(defaultSettings));
                var formattedJson = jObject.ToString(Newtonsoft.Json.Formatting.Indented);
                FileService.CreateSimpleTextFile(path, formattedJson);

                return defaultSettings;
            }
        }
        catch (Exception)
        {
            return defaultSettings;
        }
    }

    /// <summary>
    /// Unlike TryReadConfig, it never writes a file. It returns default(T), which is null for
    /// reference types, when the file is missing or unreadable.
    /// </summary>
    public static T LoadConfig<T>(string settingsName)
    {
        try
        {
            var path = Path.Combine(Paths.SettingsDirD, settingsName + "_settings.config");

            if (!Directory.Exists(Path.GetPathRoot(path)))
                path = Path.Combine(Paths.SettingsDirC, settingsName + "_settings.config");

            if (File.Exists(path))
            {
                return JsonConvert.DeserializeObject<T>(FileService.ReadJSONFile(path));
            }
            else
            {
                return default(T);
            }
        }
        catch (Exception)
        {
            return default(T);
        }
    }

    /// <summary>
    /// Returns newConfig whether or not the write succeeded, so the result does not show that
    /// anything was saved.
    /// </summary>
    public static T OverwriteConfig<T>(string settingsName, T newConfig)
    {
        try
        {
            var path = Path.Combine(Paths.SettingsDirD, settingsName + "_settings.config");

            if (!Directory.Exists(Path.GetPathRoot(path)))
                path = Path.Combine(Paths.SettingsDirC, settingsName + "_settings.config");

            // The settings are serialized before the old file is deleted, so a failure keeps it.
            var jObject = JToken.Parse(JsonConvert.SerializeObject(newConfig));
            var formattedJson = jObject.ToString(Newtonsoft.Json.Formatting.Indented);

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            FileService.CreateSimpleTextFile(path, formattedJson);

            return newConfig;
        }
        catch (Exception)
        {
            return newConfig;
        }
    }
}
