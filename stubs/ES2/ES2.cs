// Stand-in for Easy Save 2 (global ES2 class): tagged values in JSON files under the data folder. It is not Easy Save.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>Save settings. The game only passes them along; files always go to the default place.</summary>
public class ES2Settings
{
}

/// <summary>Paths are "file?tag=name". The file (relative names resolve in Application.persistentDataPath)
/// is one JSON object mapping each tag to its value; a path without ?tag= means the whole file.</summary>
public static class ES2
{
    static string Split(string path, out string tag)
    {
        int i = path.IndexOf("?tag=", StringComparison.Ordinal);
        tag = i < 0 ? null : path.Substring(i + 5);
        return Path.Combine(Application.persistentDataPath, i < 0 ? path : path.Substring(0, i));
    }

    static JsonObject Read(string file)
    {
        return File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
    }

    static void Write(string file, JsonObject data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, data.ToJsonString());
    }

    /// <summary>Writes or replaces one tag and keeps the file's other tags; without a tag the file holds only this value.</summary>
    public static void Save<T>(T data, string path, ES2Settings settings = null)
    {
        string file = Split(path, out string tag);
        JsonObject all = tag == null ? new JsonObject() : Read(file);
        all[tag ?? ""] = JsonSerializer.SerializeToNode(data);
        Write(file, all);
    }

    /// <summary>Reads a tag's value; throws when the file or the tag is missing.</summary>
    public static T Load<T>(string path, ES2Settings settings = null)
    {
        string file = Split(path, out string tag);
        if (!File.Exists(file)) throw new FileNotFoundException("ES2: no file " + file);
        JsonNode node = Read(file)[tag ?? ""];
        if (node == null) throw new InvalidOperationException("ES2: no tag '" + tag + "' in " + file);
        return node.Deserialize<T>();
    }

    public static T[] LoadArray<T>(string path, ES2Settings settings = null)
    {
        return Load<T[]>(path, settings);
    }

    /// <summary>True when the file exists and, if a tag is given, holds that tag.</summary>
    public static bool Exists(string path, ES2Settings settings = null)
    {
        string file = Split(path, out string tag);
        return File.Exists(file) && (tag == null || Read(file).ContainsKey(tag));
    }

    /// <summary>Removes one tag, or the whole file when no tag is given.</summary>
    public static void Delete(string path, ES2Settings settings = null)
    {
        string file = Split(path, out string tag);
        if (!File.Exists(file)) return;
        if (tag == null) { File.Delete(file); return; }
        JsonObject all = Read(file);
        all.Remove(tag);
        Write(file, all);
    }
}
