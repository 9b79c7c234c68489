// Plays Unity's part for the game: loads scene 0, then scene 1, and reads commands from standard
// input, one a line: click Component.Method, type TEXT, key K, wait SECONDS, kill NAME [KILLER], show.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each simulated frame lasts 0.02 seconds, so one second of game time takes 50 steps.
    /// </summary>
    public const float frameTime = 0.02f;

    public static void Main(string[] args)
    {
        // The argument after --prefs names the prefs file. Without the flag, playerprefs.json is
        // used.
        int prefs = Array.IndexOf(args, "--prefs");
        Launch(prefs >= 0 ? args[prefs + 1] : "playerprefs.json");
        string line;
        // Commands are read until standard input ends.
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    public static void Launch(string prefsFile)
    {
        Engine.Start(Scenes.Build, prefsFile);
        // Scene 0 is loaded first, so the RemoteManager and AdsManager it creates, which keep
        // themselves across loads, are already there when scene 1 is built.
        SceneManager.LoadScene(0);
        Engine.Step(frameTime);
        SceneManager.LoadScene(1);
        Engine.Step(frameTime);
        Engine.Step(frameTime);
    }

    public static void Do(string line)
    {
        // Splitting into at most two parts keeps every later space inside rest, so "type Bo Cy"
        // sets the name to "Bo Cy".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                string[] target = rest.Split('.');
                // The type is looked up by name in GameManager's assembly.
                Type type = typeof(GameManager).Assembly.GetType(target[0]);
                // Uses the first scene object carrying that component. First throws when no object
                // has one.
                Component component = Engine.sceneObjects.Select(o => o.GetComponent(type)).First(c => c != null);
                // The method is invoked with no arguments, so it must be public and take no
                // parameters.
                type.GetMethod(target[1]).Invoke(component, null);
                break;
            case "type":
                GameManager.gameManager.playerNameInputField.text = rest;
                break;
            case "key":
                Engine.Press(Enum.Parse<KeyCode>(rest));
                break;
            case "wait":
                // Seconds are turned into whole frames with MathF.Round. "wait 1" runs 50 steps,
                // "wait 0.03" rounds 1.5 to 2, and "wait 0.01" rounds 0.5 to 0 and runs none.
                for (int i = (int)MathF.Round(float.Parse(rest, CultureInfo.InvariantCulture) / frameTime); i > 0; i--)
                {
                    Engine.Step(frameTime);
                }
                // Returns so that the single step at the end is not added on top.
                return;
            case "kill":
                GameObject[] characters = rest.Split(' ').Select(GameObject.Find).ToArray();
                // If any name finds no object, the whole command stops before anyone dies and no
                // frame is stepped.
                if (characters.Contains(null))
                {
                    Console.WriteLine("no character named in: " + line);
                    return;
                }
                // The first name is the victim and an optional second name is the killer. With one
                // name, Die receives a null killer.
                characters[0].GetComponent<BaseController>().Die(characters.Length > 1 ? characters[1].transform : null);
                break;
            case "show":
                foreach (GameObject root in Engine.sceneObjects.Where(o => o.transform.parent == null))
                {
                    Show(root.transform, "");
                }
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // The click, type, key and kill commands each end with one frame step.
        Engine.Step(frameTime);
    }

    static void Show(Transform transform, string indent)
    {
        GameObject gameObject = transform.gameObject;
        // An inactive object is skipped together with its whole subtree.
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Text is taken from the first of Text, TMP_Text and InputField that the object has. Empty
        // text prints the name alone.
        string text = gameObject.GetComponent<Text>()?.text ?? gameObject.GetComponent<TMP_Text>()?.text ?? gameObject.GetComponent<InputField>()?.text;
        Console.WriteLine(indent + gameObject.name + (string.IsNullOrEmpty(text) ? "" : ": " + text));
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each level adds two spaces, so a root's grandchild prints after four spaces.
            Show(transform.GetChild(i), indent + "  ");
        }
    }
}
