/*
 * Runs the game without a window: start points the save folder at a per-test temporary directory,
 * captures console output and boots Program with the story script, and play sends player commands
 * through Program.command and returns only the lines printed during that call. Each test asserts
 * on those printed lines, on positions and facing read back through GameObject.Find, on the
 * dialogue runner's variables, and on the JSON save read from the same directory. newGame and
 * toArchive chain command sequences to reach a state. start must run before play, and a second
 * start in one test reuses the same data directory, so it sees the save written before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Yarn.Unity;

// The engine stand-in holds static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes with the commands a player types, and reads what is printed and saved.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// Console output goes here for the whole test; play reads only what is appended after its
    /// starting offset.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Captured at construction so Dispose can put it back after a test switches to de-DE.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    /// <summary>
    /// xUnit builds one instance per test, so each test gets its own GUID folder and cannot read
    /// another test's save.
    /// </summary>
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "story-tests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The variable is set before Program.start so the game saves there. A debugLevel naming a
    /// scene, such as "Plaza", is expected to save at once and open that scene without the menu.
    /// </summary>
    void start(string debugLevel = null) {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Console.SetOut(output);
        // Story.yarn has to sit beside the test assembly, because it is read from
        // AppContext.BaseDirectory.
        Program.start(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Story.yarn")), debugLevel);
    }

    string[] play(params string[] commands) {
        // The offset is taken before the commands run. If 500 characters were already printed,
        // Substring(500) drops them and only this call's output is split.
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) {
            Program.command(command);
        }
        return lines(output.ToString().Substring(from));
    }

    public void Dispose() { CultureInfo.CurrentCulture = culture; }

    /// <summary>
    /// Output ends in a newline, so splitting leaves a trailing empty string; the hover assertions
    /// expect that "" as their last element.
    /// </summary>
    static string[] lines(string text) { return text.Split(Environment.NewLine); }
    /// <summary>
    /// Matches a substring anywhere in any line, which suits negative checks where the full line is
    /// not known.
    /// </summary>
    static bool shows(string[] printed, string part) { return printed.Any(line => line.Contains(part)); }
    /// <summary>
    /// Reads from disk on every call, so it reflects the latest write. File.ReadAllText throws if
    /// nothing has been saved yet.
    /// </summary>
    SaveData save() { return JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(dataDir, "SaveData.json"))); }
    /// <summary>
    /// Looked up by tag on each access, so it finds whichever instance is live after a scene load.
    /// </summary>
    static GameManager gameManager { get { return GameObject.FindWithTag("GameController").GetComponent<GameManager>(); } }
    static DialogueRunner runner { get { return GameObject.FindWithTag("Dialogue Runner").GetComponent<DialogueRunner>(); } }
    static float x(string name) { return GameObject.Find(name).transform.position.x; }
    /// <summary>
    /// The tests expect 180 after walking toward negative x and 0 after turning back.
    /// </summary>
    static float facing(string name) { return GameObject.Find(name).transform.rotation.y; }
    /// <summary>
    /// Counts every live GameObject with exactly that name, so a copy left behind by a reload shows
    /// up as a count above one.
    /// </summary>
    static int count(string name) { return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == name); }

    void newGame() {
        start();
        // Two seconds covers the fade, and the scene loads by 1.1 seconds.
        play("click New", "wait 2");
    }

    // Talks to the guide, then walks past the welcome and the farewell into the archive.
    void toArchive() {
        newGame();
        // Each "click 30" walks east and each "next" moves one dialogue line on. The waits give
        // each walk time to reach the next trigger or exit.
        play("click Guide", "wait 2", "next", "next", "click 30", "wait 3", "next", "next", "click 30", "wait 4", "next", "click 30", "wait 5");
    }

    [Fact]
    public void introPlaysItsClipsThenTheMenu() {
        start();
        // After a short wait the intro music starts. The title card waits for a next, and 3.1
        // seconds later the logos return to Default and the menu music plays.
        Assert.Contains("[audio] Ambience: play MainMenuIntro", play("wait 0.1"));
        Assert.Contains("[anim] IntroLogos: TitleCard", play("next"));
        string[] end = play("wait 3.1");
        Assert.Contains("[anim] IntroLogos: Default", end);
        Assert.Contains("[audio] Ambience: play MainMenu", end);
        Assert.False(shows(play("next", "wait 4"), "IntroLogos"));
        // New music cuts a fade short and plays at full volume.
        AmbienceModule ambience = GameObject.Find("Ambience").GetComponent<AmbienceModule>();
        // Another track arrives one second into a two-second fade. Waiting past the fade's end
        // proves no stop is printed and the volume is back at 1.
        ambience.fadeOutMusic(2);
        play("wait 1");
        ambience.playMusicInstant("MainMenu");
        Assert.False(shows(play("wait 2"), "Ambience: stop"));
        Assert.Equal(1, ambience.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void newGameFadesThenWritesAFreshSaveAndLoadsTheFirstScene() {
        start();
        Assert.Contains("[anim] Fader: FadeIn", play("click New", "wait 0.9"));
        // At 0.9 seconds the fade is running but nothing has been saved; the save file appears
        // with the scene load by 1.1 seconds.
        Assert.False(File.Exists(Path.Combine(dataDir, "SaveData.json")));
        Assert.Contains("[scene] Plaza", play("wait 0.2"));
        Assert.Equal("Plaza", save().lastSceneName);
        Assert.Equal(new[] { "GaiusFile_Empty" }, save().playerAccessibleDocumentIDs);
        Assert.Equal(0, x("Player"));
        Assert.NotNull(runner);
        // The music stops only after the scene has loaded, by 2.6 seconds after the click.
        Assert.Contains("[audio] Ambience: stop", play("wait 1.5"));
    }

    [Fact]
    public void continueResumesTheSaveOrStartsANewGameWithoutOne() {
        start();
        // The directory is fresh, so with no save Play behaves like New Game.
        Assert.Contains("[scene] Plaza", play("click Play", "wait 2"));
        play("click Guide", "wait 2", "next", "next", "click -3", "wait 3");
        float left = x("Player");
        play("quit");
        // The second start reuses dataDir, so the position, variables and visited nodes checked
        // below have to come back from the saved game.
        start();
        play("click Play", "wait 2");
        Assert.Equal(left, x("Player"));
        Assert.True(runner.variableStorage.GetValue("$metGuide").AsBool);
        Assert.Equal(2, runner.variableStorage.GetValue("$trust").AsNumber);
        Assert.Equal("Marcus", runner.variableStorage.GetValue("$guideName").AsString);
        Assert.Contains("Guide.Talk", runner.dialogue.visitedNodes);
    }

    [Fact]
    public void creditsOpenAndCloseAndExitQuits() {
        start();
        Assert.Contains("[anim] CreditsScreen: FadeIn", play("click Credits"));
        Assert.Contains("[anim] CreditsScreen: FadeOut", play("click Back"));
        Assert.Contains("[quit]", play("click Exit"));
        Assert.True(Engine.quitting);
    }

    [Fact]
    public void everyLevelLoadSetsTheSceneUpAndSpawnsItsSavedCharacters() {
        toArchive();
        string[] printed = lines(output.ToString());
        // Reads all output since start, because toArchive passed through several commands and a
        // scene load.
        Assert.Contains("[camera] PlayerCamera(Clone): background RGBA(0.30, 0.25, 0.20, 1.00)", printed);
        Assert.Contains("[audio] WestExit: one-shot DoorClose", printed);
        Assert.Equal(1, count("Player"));
        Assert.Equal("Archive", runner.variableStorage.GetValue("$currentScene").AsString);
        Assert.Equal(12, x("Guide"));
        Assert.Equal(6, x("Archivist"));
        play("pause");
        // The saved NPC list keeps Guide before Archivist.
        Assert.Equal(new[] { "Guide", "Archivist" }, save().npcData.Select(npc => npc.npcResourceID));
    }

    [Fact]
    public void clickingTheFloorWalksThePlayerThereSlowingNearIt() {
        newGame();
        float camera = Camera.main.transform.position.x, hills = x("Hills");
        Rigidbody2D body = GameObject.Find("Player").GetComponent<Rigidbody2D>();
        play("click -3", "wait 0.1");
        // Far from the target the player moves faster than 2.4 units per second, slows to between
        // 0.1 and 2 near it, and stops within half a unit short of -3.
        Assert.True(body.velocity.x < -2.4f);
        Assert.Equal(180, facing("Player"));
        play("wait 0.6");
        Assert.InRange(body.velocity.x, -2, -0.1f);
        play("wait 3");
        Assert.InRange(x("Player"), -3, -2.5f);
        Assert.Equal(0, body.velocity.x);
        float moved = Camera.main.transform.position.x - camera;
        Assert.InRange(moved, x("Player") - 0.1f, -2);
        // The hills move half as far as the camera, compared to two decimal places.
        Assert.Equal(hills + moved * 0.5f, x("Hills"), 2);
    }

    [Fact]
    public void talkingHoldsThePlayerUntilTheNodeEnds() {
        newGame();
        // The exact array shows that hovering prints these two lines and nothing more.
        Assert.Equal(new[] { "[anim] Guide: Highlight", "[cursor] CursorInteractable", "" }, play("hover Guide"));
        Assert.Equal(new[] { "[anim] Guide: Un-Highlight", "[cursor] CursorDefault", "" }, play("leave Guide"));
        Assert.Contains("[text] DialogueText: Guide: Welcome, stranger. They call me the guide.", play("click Guide", "wait 3"));
        Assert.InRange(x("Guide") - x("Player"), 1.5f, 2);
        float held = x("Player");
        play("click -5", "wait 1");
        // While a line is open, clicking the floor leaves the player where he stands.
        Assert.Equal(held, x("Player"), 2);
        Assert.Contains("[text] DialogueText: ", play("next"));
        play("click -3", "wait 3");
        Assert.InRange(x("Player"), -3, -2.5f);
        // Talked to again up close, the guide follows from where he stands.
        play("click Guide", "wait 1", "next", "next", "click 4", "wait 4");
        Assert.InRange(x("Player") - x("Guide"), 1.2f, 2);
    }

    [Fact]
    public void walkingIntoATriggerRunsItsNode() {
        newGame();
        // The trigger stops the player between x 6 and 6.1 and shows the narrator's line.
        Assert.Contains("[text] DialogueText: Narrator: The plaza hums with morning trade.", play("click 9", "wait 4"));
        Assert.InRange(x("Player"), 6, 6.1f);
        string[] bell = play("next", "next", "click -12", "wait 6");
        Assert.Contains("[anim] Bell: Ring", bell);
        // The bell's command plays its animation and sets $bellRung, yet its dialogue line is
        // never printed.
        Assert.False(shows(bell, "The bell rings"));
        Assert.True(runner.variableStorage.GetValue("$bellRung").AsBool);
        Assert.InRange(x("Player"), -9, -8);
        // The camera stops at the level's left bound: xMin plus half its view, orthographicSize 5 by the aspect.
        Assert.Equal(-12 + 5f * 1920 / 1080, Camera.main.transform.position.x, 3);
    }

    [Fact]
    public void anExitFadesThenLoadsTheNextSceneUnlessItsDialogueRunsInstead() {
        newGame();
        play("click 30", "wait 3", "next", "next");
        // Heading east before talking to the guide brings up this line instead of the exit.
        Assert.Contains("[text] DialogueText: Narrator: You should speak to the man by the fountain first.", play("click 30", "wait 3"));
        string[] exit = play("next", "click 30", "wait 3");
        // On the next attempt no dialogue runs: the door opens and the fade starts, and the scene
        // loads only after 1.5 seconds more.
        Assert.False(shows(exit, "as far as I go"));
        Assert.Contains("[audio] EastExit: one-shot DoorOpen", exit);
        Assert.Contains("[anim] ScreenFader: FadeIn", exit);
        Assert.False(shows(exit, "[scene]"));
        string[] load = play("wait 1.5");
        Assert.Contains("[scene] Archive", load);
        Assert.Contains("[audio] WestExit: one-shot DoorClose", load);
        // Entering the Archive from the west places the player at x -7.
        Assert.Equal(-7, x("Player"));
        string[] stairs = play("click 30", "wait 2", "next", "click 30", "wait 9");
        Assert.Contains("[text] DialogueText: Narrator: The stairs are roped off.", stairs);
        Assert.False(shows(stairs, "[scene]"));
        // The end sound plays at the exit nearest the spawn position.
        gameManager.onTransitionTriggered("Archive", new Vector2(18, 0), new AudioClip("Chime"));
        Assert.Contains("[audio] StairExit: one-shot Chime", play("wait 2.1"));
    }

    [Fact]
    public void theGuidesCommandsMoveAndChangeHim() {
        // The story's decimals have a dot, also where the system writes a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        newGame();
        Assert.Contains("[anim] Guide: Wave", play("click Guide", "wait 2", "next"));
        // The guide's Wave step also swaps the player's documents from the empty file to the full
        // one.
        Assert.Equal(new[] { "GaiusFile_Full" }, gameManager.getPlayerAccessibleDocuments());
        play("next", "click 30", "wait 3.5");
        Assert.InRange(x("Player") - x("Guide"), 1.2f, 2);
        play("next");
        Assert.Equal(180, facing("Player"));
        Assert.Contains("[text] DialogueText: Guide: This is as far as I go. The archive lies east.", play("next", "click 30", "wait 4"));
        Assert.Equal(180, facing("Guide"));
        float guide = x("Guide");
        Assert.Contains("[anim] Guide: LeaveArea", play("next", "wait 1.1"));
        Assert.Equal(0, facing("Guide"));
        // LeaveArea puts the guide on layer 10, the layer a locked BooleanDialogueNPC has in
        // booleanCharactersAndTriggersAnswerOnlyWhileTheirFlagsMatch.
        Assert.Equal(10, GameObject.Find("Guide").layer);
        play("click 30", "wait 1");
        // For the first second after LeaveArea the guide holds his place; three seconds later he
        // stands at x 12.
        Assert.Equal(guide, x("Guide"));
        play("wait 3");
        Assert.Equal(-5.5f, x("Player"));
        Assert.Equal(12, x("Guide"));
    }

    [Fact]
    public void theArchiveCommandsSpawnDespawnAndLeave() {
        toArchive();
        Assert.Contains("[text] DialogueText: Narrator: Dusty shelves line the walls. A clerk looks up.", play("click 30", "wait 2"));
        play("next");
        // The node's spawn command places the clerk at x 2.
        Assert.Equal(2, x("Clerk"));
        // Walking back through the trigger shows nothing, so its node does not play a second time.
        Assert.False(shows(play("click -8", "wait 3", "click 0", "wait 3"), "Dusty shelves"));
        string[] leave = play("click Clerk", "wait 1", "next", "wait 2.1");
        Assert.Null(GameObject.Find("Clerk"));
        Assert.Contains("[scene] Plaza", leave);
        Assert.Equal(0, x("Player"));
        // Back in Plaza the guide is gone, and his saved scene stays Archive.
        Assert.Null(GameObject.Find("Guide"));
        play("pause");
        Assert.Equal("Archive", save().npcData.Single(npc => npc.npcResourceID == "Guide").lastSceneName);
    }

    [Fact]
    public void theEndingShowsTheRangeOfTheAverageDecisionAndStopsThePlayer() {
        toArchive();
        play("click 30", "wait 2", "next");
        string[] end = play("click Archivist", "wait 4", "next", "next", "next", "next");
        Assert.Equal(180, facing("Archivist"));
        // The decisions made on the way average into the Drifter range, which sets both the title
        // and the badge.
        Assert.Contains("[text] EndGameTitle: Drifter", end);
        Assert.Contains("[image] EndGameBadge: DrifterBadge", end);
        float stopped = x("Player");
        play("next", "click -8", "wait 2");
        // After the ending, floor clicks no longer move the player.
        Assert.Equal(stopped, x("Player"), 2);
    }

    [Fact]
    public void endGameAveragesTheDecisions() {
        newGame();
        // Decisions arrive as strings, as a Yarn command passes them; "2" and "1" average to 1.5,
        // which falls in the Paragon range.
        gameManager.addToAlignment("2");
        gameManager.addToAlignment("1");
        gameManager.endGame();
        Assert.Contains("[text] EndGameTitle: Paragon", lines(output.ToString()));
    }

    [Fact]
    public void alignmentRangesHoldTheirBoundsAndTheFirstMatchWins() {
        var database = new AlignmentDatabase();
        database.database = new List<AlignmentRange> {
            new AlignmentRange { alignmentTitle = "Low", lowerBound = -1, upperBound = 0 },
            new AlignmentRange { alignmentTitle = "High", lowerBound = 0, upperBound = 1 } };
        // Both bounds are inclusive. 0 lies in both ranges and the first listed, Low, wins; 1.5
        // lies in none and gives null.
        Assert.Equal("Low", database.getAlignmentRange(-1).alignmentTitle);
        Assert.Equal("Low", database.getAlignmentRange(0).alignmentTitle);
        Assert.Equal("High", database.getAlignmentRange(1).alignmentTitle);
        Assert.Null(database.getAlignmentRange(1.5f));
    }

    [Fact]
    public void pausingWritesTheGameStateWithEachVariableOnce() {
        newGame();
        // Pausing twice would write each variable twice if entries were appended, and ToDictionary
        // below throws on a repeated name.
        play("click Guide", "wait 2", "next", "next", "click -3", "wait 3", "pause", "pause");
        SaveData data = save();
        Assert.Equal("Plaza", data.lastSceneName);
        Assert.Equal(x("Player"), data.lastPosition.x);
        Assert.Equal(new[] { "GaiusFile_Full" }, data.playerAccessibleDocumentIDs);
        Assert.Equal("Guide", Assert.Single(data.npcData).npcResourceID);
        Dictionary<string, VarSaveData> vars = data.dialogueVars.ToDictionary(v => v.name);
        Assert.Equal(Yarn.Value.Type.Bool, vars["$metGuide"].type);
        Assert.Equal(2, vars["$trust"].floatValue);
        Assert.Equal("Marcus", vars["$guideName"].stringValue);
        Assert.Equal(new[] { "Guide.Talk" }, data.dialogueVisitedNodes);
    }

    [Fact]
    public void restartReturnsToTheMenuAndContinueResumesWithOneOfEach() {
        newGame();
        play("click -3", "wait 3");
        float walked = x("Player");
        Assert.Contains("[scene] MainMenu", play("click Restart"));
        // Restart keeps one GameManager and leaves no player in the menu.
        Assert.Equal(1, count("GameManager"));
        Assert.Equal(0, count("Player"));
        play("click Play", "wait 2");
        Assert.Equal(walked, x("Player"));
        Assert.Equal(1, count("GameManager"));
        Assert.Equal(1, count("Player"));
        Assert.Equal(1, count("Guide"));
        // After Continue the guide's welcome node plays again.
        Assert.Contains("[text] DialogueText: Guide: Welcome, stranger. They call me the guide.", play("click Guide", "wait 2"));
    }

    [Fact]
    public void aPassiveSpeakerShowsItsLinesInTurnOverItself() {
        start();
        play("click New", "wait 1.1");
        // By 1.1 seconds exactly one bubble exists, placed at (-9, 2) over its speaker.
        var bubble = (DialogueBubble)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(DialogueBubble)));
        Assert.Equal(-9, bubble.transform.position.x);
        Assert.Equal(2, bubble.transform.position.y);
        string[] cycle = play("wait 8").Where(line => line.Contains("PassiveDialogue")).ToArray();
        Assert.Equal(new[] { "[anim] PassiveDialogue(Clone): Despawn", "[text] PassiveDialogue(Clone): Maps of the old city!",
            "[anim] PassiveDialogue(Clone): Despawn", "[text] PassiveDialogue(Clone): Fresh bread!" }, cycle);
        // Compared with == rather than Assert.Null, so Unity's null comparison reports the
        // destroyed bubble as null.
        Assert.True(bubble == null);
        // Engine.set writes the private field by name; with looping off only one line is shown in
        // the next twelve seconds.
        Engine.set(GameObject.Find("Vendor").GetComponent<PassiveDialogueModule>(), "loopDialogue", false);
        Assert.Equal(1, play("wait 12").Count(line => line.StartsWith("[text] PassiveDialogue")));
    }

    [Fact]
    public void uiElementsPlayTheirHoverAndClickSounds() {
        start();
        Assert.Contains("[audio] Play: one-shot ButtonHover", play("hover Play"));
        Assert.Contains("[audio] Credits: one-shot ButtonClick", play("click Credits"));
        // The Back button has no sound of its own.
        Assert.False(shows(play("click Back"), "[audio] Back"));
    }

    [Fact]
    public void documentsAndSpeakerIconsAreMappedByIDAndAccessStaysUnique() {
        newGame();
        GameManager manager = gameManager;
        Assert.Equal("GaiusFile_Full", manager.getDocumentDict()["GaiusFile_Full"].documentID);
        Assert.Equal(new[] { "Guide", "Archivist" }, manager.getSpeakerIconDict().Keys);
        List<string> access = manager.getPlayerAccessibleDocuments();
        manager.gainAccessToDocument("GaiusFile_Full");
        manager.gainAccessToDocument("GaiusFile_Full");
        manager.revokeAccessToDocument("GaiusFile_Empty");
        // The list returned earlier reflects both calls: the repeated gain adds no second entry,
        // and the revoke removes the empty file.
        Assert.Equal(new[] { "GaiusFile_Full" }, access);
        var documents = (DocumentDatabase)typeof(GameManager).GetField("documentDatabase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
        documents.database.Add(documents.database[0]);
        // Output is cleared so the check below sees only the error from the copy, which builds its
        // tables from a database now holding one document twice.
        output.GetStringBuilder().Clear();
        UnityEngine.Object.Instantiate(manager.gameObject);
        Assert.Contains("[error] ArgumentException", output.ToString());
    }

    [Fact]
    public void booleanCharactersAndTriggersAnswerOnlyWhileTheirFlagsMatch() {
        newGame();
        // Coordinates are strings because Yarn commands pass every argument as a string.
        gameManager.spawnNPC("Archivist", "-3", "0");
        Assert.Equal(10, GameObject.Find("Archivist").layer);
        // While $metGuide is unset the Archivist neither highlights nor talks.
        Assert.False(shows(play("hover Archivist", "click Archivist", "wait 1"), "Archivist"));
        runner.variableStorage.SetValue("$metGuide", new Yarn.Value(true));
        GameObject.Find("Archivist").GetComponent<BooleanDialogueNPC>().updateConditionalState();
        Assert.Equal(8, GameObject.Find("Archivist").layer);
        Assert.Contains("[anim] Archivist: Highlight", play("hover Archivist"));
        play("click 30", "wait 3", "next", "next");
        Assert.False(shows(play("click 30", "wait 3"), "speak to the man"));
        // Once the flag is set, the exit's warning no longer runs and the player walks past x 13.
        Assert.True(x("Player") > 13);
    }

    [Fact]
    public void aVisitedTriggerWithNoNodeNameAlwaysFires() {
        newGame();
        GameObject farewell = GameObject.Find("FarewellTrigger");
        // With an empty visitedConditional the trigger fires whatever has been visited, so a copy
        // placed at x -3 runs as soon as the player walks left.
        Engine.set(farewell.GetComponent<VisitedDialogueTrigger>(), "visitedConditional", "");
        UnityEngine.Object.Instantiate(farewell, new Vector3(-3, 0, 0), Quaternion.identity);
        Assert.Contains("[text] DialogueText: Guide: This is as far as I go. The archive lies east.", play("click -6", "wait 2"));
    }

    [Fact]
    public void debugModeSavesOnTheSpotAndPlays() {
        start("Plaza");
        // In debug mode the save exists straight after start, with no click.
        Assert.True(File.Exists(Path.Combine(dataDir, "SaveData.json")));
        Assert.Equal(0, x("Player"));
        Assert.Contains("[text] DialogueText: Guide: Welcome, stranger. They call me the guide.", play("click Guide", "wait 2"));
    }
}
