/*
 * Stores named text saves as name.json files under Application.persistentDataPath. Init creates
 * the folder so that Save can write, and Load gives null when no file exists.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 本地存档 保存在Application.persistentDataPath下
/// </summary>
public static class GamePersist
{
    public static void Init()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".json");
    }

    public static string Load(string name)
    {
        string path = GetPath(name);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public static void Save(string name, string text)
    {
        File.WriteAllText(GetPath(name), text);
    }
}
