// The start: builds the scenes on the engine stand-in, then plays the game from typed commands, one a
// line, as the player's mouse and the window would. See README for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
    public static void Main(string[] args) {
        // "--debug" takes the next argument as a level name, and the story path is the first
        // argument that is neither the flag nor that name.
        int debug = Array.IndexOf(args, "--debug");
        // For example, with "--debug Plaza my.yarn" debug is 0, so indexes 0 and 1 are skipped and
        // story is "my.yarn". With no arguments story is null and the Story.yarn beside the
        // program is read.
        string story = args.Where((arg, i) => arg != "--debug" && (debug < 0 || i != debug + 1)).FirstOrDefault();
        start(File.ReadAllText(story ?? Path.Combine(AppContext.BaseDirectory, "Story.yarn")), debug >= 0 ? args[debug + 1] : null);
        string line;
        // Reading stops when a command such as quit sets Engine.quitting, or when input ends.
        while (!Engine.quitting && (line = Console.ReadLine()) != null) {
            command(line);
        }
        // The end of input closes the window.
        if (!Engine.quitting) {
            Application.Quit();
        }
    }

    public static void start(string storyText, string debugLevel = null) {
        // Clearing the engine first lets start run more than once in one process without objects,
        // scenes or resources left from an earlier run.
        Engine.reset();
        // GAME_DATA_DIR, when set, replaces the usual save folder under local application data.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PointAndClickStory");
        // CreateDirectory makes the folder when it is missing and does nothing when it exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.build(storyText, debugLevel);
    }

    public static void command(string line) {
        // Empty entries are dropped, so a blank line or a line of spaces gives no words and falls
        // to the null case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.ElementAtOrDefault(1);
        switch (words.FirstOrDefault()) {
            case null:
                break;
            case "wait":
                // Engine.run turns seconds into whole 0.02 s frames, so "wait 1" runs 50 frames.
                Engine.run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "next":
                // A click with no target only holds the mouse down for one frame, which is what a
                // dialogue line waits for before it passes.
                Engine.click(null, Vector3.zero);
                break;
            case "click":
                // A number is a click on the object named Floor at that x, with y 0. Any other
                // word clicks the object of that name at its own position.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float x)) {
                    Engine.click(find("Floor"), new Vector3(x, 0, 0));
                } else if (find(arg) is GameObject target) {
                    Engine.click(target, target.transform.position);
                }
                break;
            case "hover":
                if (find(arg) is GameObject hovered) {
                    Engine.enter(hovered);
                }
                break;
            case "leave":
                if (find(arg) is GameObject left) {
                    Engine.exit(left);
                }
                break;
            case "pause":
                // Every script on an active object gets OnApplicationPause(true).
                Engine.sendAll("OnApplicationPause", true);
                break;
            case "quit":
                Application.Quit();
                break;
            case "look":
                look();
                break;
            default:
                Console.WriteLine($"unknown command: {words[0]}");
                break;
        }
    }

    static GameObject find(string name) {
        // A missing name is searched as "". Only active, live objects are found, so prefabs and
        // inactive objects give null and a message.
        GameObject found = GameObject.Find(name ?? "");
        if (found == null) {
            Console.WriteLine($"nothing named {name}");
        }
        return found;
    }

    static string facing(Transform t) {
        return t.rotation.y == 180 ? "left" : "right";
    }

    static void look() {
        // Builds one line: the scene, then each player, the camera, each NPC and each bubble,
        // separated by " | ".
        string text = $"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}";
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player")) {
            text += $" | player {player.transform.position.x:0.00} {player.transform.position.y:0.00} {facing(player.transform)}";
        }
        if (Camera.main != null) {
            text += $" | camera {Camera.main.transform.position.x:0.00} {Camera.main.transform.position.y:0.00}";
        }
        // NPCs are the untagged objects that carry a DialogueNPC. GetComponent matches subclasses
        // too, so the Archivist's BooleanDialogueNPC is listed.
        foreach (GameObject npc in GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.GetComponent<DialogueNPC>() != null)) {
            text += $" | {npc.name} {npc.transform.position.x:0.00} {facing(npc.transform)} layer {npc.layer}";
        }
        foreach (DialogueBubble bubble in UnityEngine.Object.FindObjectsOfType(typeof(DialogueBubble))) {
            text += $" | bubble {bubble.GetComponent<UnityEngine.UI.Text>().text} at {bubble.transform.position.x:0.00} {bubble.transform.position.y:0.00}";
        }
        Console.WriteLine(text);
    }
}
