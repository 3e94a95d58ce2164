// What a designer would have made in the editor: placeholder art and sound, the databases, the
// prefabs the scripts name, and the three scenes, placed here in code. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

/// <summary>
/// The assets are built once per build call and kept in these fields. Each scene builder reads them
/// every time its scene loads.
/// </summary>
public static class Scenes {
    static TextAsset story;
    static GameObject playerPrefab, dialogueRunnerPrefab;
    static DocumentDatabase documents;
    static SpeakerIconDatabase speakerIcons;
    static AlignmentDatabase alignments;
    static AudioClip hoverSound = new AudioClip("ButtonHover"), clickSound = new AudioClip("ButtonClick");
    static AudioClip doorOpen = new AudioClip("DoorOpen"), doorClose = new AudioClip("DoorClose");

    public static void build(string storyText, string debugLevel) {
        story = new TextAsset(storyText);
        buildAssets();
        // Each builder runs on every load of its scene and places that scene's objects anew.
        var scenes = new Dictionary<string, Action> { { "MainMenu", mainMenu }, { "Plaza", plaza }, { "Archive", archive } };
        foreach (var scene in scenes) {
            Engine.addScene(scene.Key, scene.Value);
        }
        if (debugLevel != null) {
            // A designer trying a level: the GameManager is placed in it, for this first load only.
            Engine.addScene(debugLevel, () => { gameManager(true); scenes[debugLevel](); });
            UnityEngine.SceneManagement.SceneManager.LoadScene(debugLevel);
            Engine.addScene(debugLevel, scenes[debugLevel]);
        } else {
            // On a normal start the main menu's builder places the GameManager, with debugMode
            // false.
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
    }

    /// <summary>
    /// Parenting comes before the position, and the parent setter keeps world coordinates, so x and
    /// y are world values. For example, BubblePoint at (-9, 2) under Vendor at (-9, 0) gets the
    /// local offset (0, 2).
    /// </summary>
    static GameObject obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged") {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Each pair is written by field name through Engine.set, which reaches private serialized
    /// fields and base-class fields. A name that no class in the chain declares throws
    /// MissingFieldException.
    /// </summary>
    static T add<T>(GameObject go, params (string field, object value)[] fields) where T : Component, new() {
        T component = go.AddComponent<T>();
        foreach (var (field, value) in fields) {
            Engine.set(component, field, value);
        }
        return component;
    }

    static void buildAssets() {
        documents = new DocumentDatabase { database = new List<Document> {
            new Document { documentID = "GaiusFile_Empty", title = "Gaius: file (empty)", texture = new Texture2D("GaiusFileEmpty") },
            new Document { documentID = "GaiusFile_Full", title = "Gaius: file", texture = new Texture2D("GaiusFileFull") } } };
        speakerIcons = new SpeakerIconDatabase { database = new List<SpeakerIconSet> { new SpeakerIconSet { iconID = "Guide" }, new SpeakerIconSet { iconID = "Archivist" } } };
        // The three ranges run end to end from -2 to 2, meeting at -0.5 and 0.5.
        alignments = new AlignmentDatabase { database = new List<AlignmentRange> {
            new AlignmentRange { alignmentTitle = "Renegade", alignmentBadge = new Sprite("RenegadeBadge"), lowerBound = -2, upperBound = -0.5f },
            new AlignmentRange { alignmentTitle = "Drifter", alignmentBadge = new Sprite("DrifterBadge"), lowerBound = -0.5f, upperBound = 0.5f },
            new AlignmentRange { alignmentTitle = "Paragon", alignmentBadge = new Sprite("ParagonBadge"), lowerBound = 0.5f, upperBound = 2 } } };

        // The camera, the UI, the player and the dialogue runner are made as ordinary objects
        // first. The loop below then turns them into assets, which only appear in a scene as
        // copies.
        var playerCamera = obj("PlayerCamera", tag: "MainCamera");
        add<Camera>(playerCamera);
        add<CameraScript>(playerCamera, ("followSpeed", 3f));
        var playerUI = obj("PlayerUI");
        add<Canvas>(playerUI);
        add<PlayerUIScript>(playerUI, ("fader", add<Animator>(obj("ScreenFader", parent: playerUI))),
            ("dialogueText", add<Text>(obj("DialogueText", parent: playerUI))),
            ("endGameText", add<Text>(obj("EndGameTitle", parent: playerUI))),
            ("badgeImage", add<Image>(obj("EndGameBadge", parent: playerUI))));
        playerPrefab = obj("Player", tag: "Player");
        // The player prefab holds the camera and the UI as prefab references, not as children.
        add<PlayerScript>(playerPrefab, ("playerCameraPrefab", playerCamera), ("playerUIPrefab", playerUI));
        body(playerPrefab);
        // A child of the player, one unit above its feet.
        obj("CameraFollowPoint", 0, 1, playerPrefab);
        dialogueRunnerPrefab = obj("DialogueRunner", tag: "Dialogue Runner");
        add<DialogueRunner>(dialogueRunnerPrefab, ("variableStorage", add<VariableStorage>(dialogueRunnerPrefab)));
        foreach (GameObject prefab in new[] { playerCamera, playerUI, playerPrefab, dialogueRunnerPrefab }) {
            // Engine.asset takes each object and its children off the live list. Find and scene
            // loads then never see or destroy them, and only their Instantiate copies take part in
            // play.
            Engine.asset(prefab);
        }

        // These resource names are the npcResourceID values that the levels' NPCData use for
        // "Guide" and "Archivist".
        Engine.addResource("Guide", npc<DialogueNPC>("Guide", "Guide.Talk"));
        Engine.addResource("Clerk", npc<DialogueNPC>("Clerk", "Clerk.Talk"));
        // The Archivist's conversation runs only while $metGuide is true.
        Engine.addResource("Archivist", npc<BooleanDialogueNPC>("Archivist", "Archivist.Talk",
            ("runConditionals", new[] { "$metGuide" }), ("runConditionalValues", new[] { true })));
        var bubble = obj("PassiveDialogue");
        add<DialogueBubble>(bubble);
        add<Text>(bubble);
        // Whenever the bubble's animator plays "Despawn", the bubble's despawn method is sent 0.5
        // s later.
        Engine.addAnimationEvent(add<Animator>(bubble), "Despawn", 0.5f, "despawn");
        Engine.addResource("PassiveDialoguePrefab", bubble);
    }

    static void body(GameObject go) {
        add<Rigidbody2D>(go, ("drag", 10f));
        // A box one unit wide and two tall, centred on the object's position.
        add<BoxCollider2D>(go, ("size", new Vector2(1, 2)));
        add<Animator>(go);
    }

    static GameObject npc<T>(string name, string node, params (string field, object value)[] fields) where T : DialogueNPC, new() {
        var go = obj(name);
        body(go);
        var movement = add<HumanoidMovementController>(go);
        // The shared fields come first and the extra ones are appended. Engine.set writes them in
        // order, so an extra field of the same name overrides a shared one.
        add<T>(go, new (string, object)[] { ("conversationNode", node), ("scriptToLoad", story), ("movementController", movement), ("talkRange", 2f) }.Concat(fields).ToArray());
        return go;
    }

    static void gameManager(bool debugMode) {
        // The GameController tag is how the dialogue UI and the Restart button find this object.
        add<GameManager>(obj("GameManager", tag: "GameController"), ("playerPrefab", playerPrefab), ("dialogueRunnerPrefab", dialogueRunnerPrefab),
            ("documentDatabase", documents), ("speakerIconDatabase", speakerIcons), ("alignmentDatabase", alignments),
            ("newGameFirstSceneName", "Plaza"), ("newGameSpawnPosition", new Vector2(0, 0)),
            ("cursorDefaultTexture", new Texture2D("CursorDefault")), ("cursorInteractableTexture", new Texture2D("CursorInteractable")),
            ("cursorPointOffset", new Vector2(0.1f, 0.9f)), ("debugMode", debugMode));
    }

    static void button(string name, UnityEngine.Events.UnityAction onClick, GameObject parent = null) {
        var go = obj(name, parent: parent);
        add<AudioSource>(go);
        // The Back button gets no click sound, only the hover sound.
        add<UISFXModule>(go, ("hoverSFX", hoverSound), ("clickSFX", name == "Back" ? null : clickSound));
        add<Button>(go).onClick.AddListener(onClick);
    }

    static void mainMenu() {
        // The GameManager is placed only in the main menu, or in a debug level on its first load.
        gameManager(false);
        var ambience = obj("Ambience", tag: "AmbianceController");
        add<AudioSource>(ambience);
        add<AmbienceModule>(ambience, ("musicList", new List<MusicByName> {
            new MusicByName { name = "MainMenuIntro", audio = new AudioClip("MainMenuIntro") },
            new MusicByName { name = "MainMenu", audio = new AudioClip("MainMenu") } }));
        var menu = obj("MainMenu");
        add<Animator>(obj("Fader", parent: menu));
        var intro = obj("IntroLogos", parent: menu);
        var introAnimator = add<Animator>(intro);
        add<IntroLogoContainer>(intro);
        // In the StudioLogo clip music starts at 0 s and the sequence ends at 3 s. TitleCard also
        // ends at 3 s.
        Engine.addAnimationEvent(introAnimator, "StudioLogo", 0f, "startMusic");
        Engine.addAnimationEvent(introAnimator, "StudioLogo", 3f, "endThisSequence");
        Engine.addAnimationEvent(introAnimator, "TitleCard", 3f, "endThisSequence");
        var credits = add<Animator>(obj("CreditsScreen"));
        var manager = add<MainMenuManager>(menu, ("introSequenceAnimator", introAnimator),
            ("introAnimationSequence", new List<string> { "StudioLogo", "TitleCard" }), ("creditScreenAnimator", credits));
        button("Play", manager.onButtonPlay);
        button("New", manager.onNewGameButton);
        button("Credits", manager.onButtonCredits);
        // Back is a child of the credits screen, so it is active only while that screen's object
        // is active.
        button("Back", manager.onCreditScreenBackButton, credits.gameObject);
        button("Exit", manager.onButtonExit);
    }

    static void level(Color background, NPCData introduced) {
        // Both levels share these bounds and the one NPC each introduces, which is described by
        // its resource name, its scene and its position.
        add<LevelCore>(obj("LevelCore", tag: "Level Core"), ("backgroundColor", background),
            ("levelBounds", new LevelBounds { xMin = -12, xMax = 24, yMin = -4, yMax = 6 }),
            ("introducedNPCs", new List<NPCData> { introduced }), ("scriptToLoad", story));
        // The floor is centred at x 6 and is 36 wide, so it spans x -12 to 24, matching the level
        // bounds.
        var floor = obj("Floor", 6, -1);
        add<BoxCollider2D>(floor, ("size", new Vector2(36, 1)));
        add<MovementArea>(floor);
        // The GameManager is looked up at click time, not when the button is built.
        button("Restart", () => GameObject.FindWithTag("GameController").GetComponent<GameManager>().restartGame());
    }

    static GameObject trigger<T>(string name, float x, params (string field, object value)[] fields) where T : Component, new() {
        var go = obj(name, x, 0);
        // A trigger box 1 wide and 4 tall at y 0. A player one unit wide overlaps it when their
        // centres are less than one unit apart in x, for example at 18.1 against the exit at 19.
        add<BoxCollider2D>(go, ("isTrigger", true), ("size", new Vector2(1, 4)));
        // Transition triggers, including any subclass, also get their tag and an AudioSource for
        // the door sounds.
        if (typeof(TransitionTrigger).IsAssignableFrom(typeof(T))) {
            go.tag = "TransitionTrigger";
            add<AudioSource>(go);
        }
        add<T>(go, fields);
        return go;
    }

    static (string, object)[] exit(string nextScene, float x) {
        // The next scene, the spawn point there, and the door sounds played as the move starts and
        // ends. Each spawn lies two to four units from the way back: Archive's -7 from its west
        // exit at -10, and the Plaza's 17 from its east exit at 19. The player does not start
        // inside a return exit.
        return new (string, object)[] { ("nextSceneName", nextScene), ("nextSpawnPosition", new Vector2(x, 0)),
            ("transitionSFXStart", doorOpen), ("transitionSFXEnd", doorClose) };
    }

    static void plaza() {
        level(new Color(0.55f, 0.75f, 0.9f), new NPCData { npcResourceID = "Guide", lastSceneName = "Plaza", lastPosition = new Vector2(4, 0) });
        var vendor = obj("Vendor", -9, 0);
        // The vendor's two lines loop as passive bubbles spawned at BubblePoint.
        add<PassiveDialogueModule>(vendor, ("dialogueCycle", new List<string> { "Fresh bread!", "Maps of the old city!" }),
            ("loopDialogue", true), ("loopOffset", 2f), ("dialogueSpawnRate", 3f), ("dialogueLifetime", 2f), ("playOnStart", true),
            ("dialogueSpawnPosition", obj("BubblePoint", -9, 2, vendor).transform));
        add<Parallax>(obj("Hills", 0, 3), ("parallaxSpeed", 0.5f));
        var bell = obj("Bell", -5, 3);
        add<Animator>(bell);
        add<YarnAnimatorReceiver>(bell);
        // The bell's node runs as commandOnly, and the Bell's YarnAnimatorReceiver is there to
        // take its commands.
        trigger<DialogueTrigger>("BellTrigger", -5, ("triggerNode", "Plaza.Bell"), ("commandOnly", true));
        trigger<DialogueTrigger>("WelcomeTrigger", 7, ("triggerNode", "Plaza.Welcome"));
        // The gate line plays only while $metGuide is still false.
        trigger<BooleanDialogueTrigger>("GateTrigger", 12, ("triggerNode", "Plaza.Gate"),
            ("runConditionals", new[] { "$metGuide" }), ("runConditionalValues", new[] { false }));
        // The farewell plays only once the Guide.Talk node has been visited.
        trigger<VisitedDialogueTrigger>("FarewellTrigger", 15, ("triggerNode", "Guide.Farewell"),
            ("visitedConditional", "Guide.Talk"), ("conditionalValue", true));
        trigger<TransitionTrigger>("EastExit", 19, exit("Archive", -7));
    }

    static void archive() {
        level(new Color(0.3f, 0.25f, 0.2f), new NPCData { npcResourceID = "Archivist", lastSceneName = "Archive", lastPosition = new Vector2(6, 0) });
        trigger<TransitionTrigger>("WestExit", -10, exit("Plaza", 17));
        // The shelf node runs only while it has not yet been visited.
        trigger<VisitedDialogueTrigger>("ShelfTrigger", -3, ("triggerNode", "Archive.Shelf"),
            ("visitedConditional", "Archive.Shelf"), ("conditionalValue", false));
        // The stair exit joins the exit fields with dialogue fields. It takes a single
        // runConditional, not the arrays used by the other Boolean triggers, and leads to the
        // Plaza at x 0.
        var stairs = new List<(string, object)>(exit("Plaza", 0)) { ("triggerNode", "Archive.Stairs"), ("runConditional", "$stairsOpen"), ("runConditionalValue", false) };
        trigger<BooleanTransitionDialogueTrigger>("StairExit", 20, stairs.ToArray());
    }
}
