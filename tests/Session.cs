using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh, with the scripts' static fields at their first values, and drives it
/// with the example's commands.
/// </summary>
static class Session
{
    public static StringWriter log;

    static readonly Dictionary<FieldInfo, object> firstValues = typeof(GameManager).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes())
        .Where(t => !t.IsDefined(typeof(CompilerGeneratedAttribute)) && !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    /// <summary>
    /// Gives each static field its first value again, and each collection or generator a new one.
    /// </summary>
    public static void Launch(string prefsFile = null)
    {
        foreach ((FieldInfo field, object value) in firstValues)
        {
            field.SetValue(null, value == null || value is string || value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType()));
        }
        Console.SetOut(log = new StringWriter());
        Program.Launch(prefsFile);
    }

    public static string PrefsFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Do(line);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    public static string Text(string name) => Find(name).GetComponent<Text>()?.text ?? Find(name).GetComponent<TMP_Text>().text;

    public static string PreviewMesh() => Find("PreviewCharacter").transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().sharedMesh.name;

    /// <summary>
    /// Shows the end-game menu, pays with Continue and runs the reloaded scene's first frame.
    /// </summary>
    public static void Continue()
    {
        Do("wait 0.2", "click UIManager.ContinueButton", "wait 0.02");
    }

    public static void StartMatch(string button = "GameManager.StartGame")
    {
        Do("type Max", "click " + button, "wait 3.5");
    }

    /// <summary>
    /// Knocks out AI characters, by the player while it stands, until `left` characters stand.
    /// </summary>
    public static void KnockOut(int left = 1)
    {
        for (int i = 0; i < 5 && GameManager.characterList.Count > left; i++)
        {
            Transform killer = GameManager.characterList.FirstOrDefault(t => t.name == "Max") ?? GameManager.characterList.Last();
            Do($"kill {GameManager.characterList.First(t => t.name != "Max").name} {killer.name}");
        }
    }

    public static void LoseTo(int left)
    {
        KnockOut(left);
        Do($"kill Max {GameManager.characterList.First(t => t.name != "Max").name}");
    }
}
