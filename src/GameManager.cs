/*
 * Persistent coordinator that survives scene loads. Awake indexes documents and speaker icons by
 * ID and sets the cursor, and Start reads the JSON save from persistent storage. startGame makes
 * or reuses the save, creates one persistent Yarn DialogueRunner seeded from saved variables, and
 * loads the saved scene. Each scene load other than the main menu then places the player, applies
 * LevelCore settings and spawns the NPCs recorded for that scene. Yarn commands edit the save,
 * which is written on new game, quit, pause and restart.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

public class GameManager : MonoBehaviour {
	[SerializeField] GameObject playerPrefab;
	[SerializeField] GameObject dialogueRunnerPrefab;

	[SerializeField] DocumentDatabase documentDatabase;
	[SerializeField] SpeakerIconDatabase speakerIconDatabase;
	[SerializeField] AlignmentDatabase alignmentDatabase;
	[SerializeField] string newGameFirstSceneName;
	[SerializeField] Vector2 newGameSpawnPosition;

	[Header("--- Cursor Settings ---")]
	[SerializeField] Texture2D cursorDefaultTexture, cursorInteractableTexture;
	[Tooltip("The location of the actual pointer (tip or clicking point) of the cursor.")]
	[SerializeField] Vector2 cursorPointOffset;

	[SerializeField] bool debugMode;

	/// <summary>
	/// Null until a save file is read or startNewSave runs.
	/// </summary>
	SaveData currentSaveData;

	PlayerScript playerInstance;
	DialogueRunner dialogueRunner;

	/// <summary>
	/// Sound for LevelCore to play once the next scene loads; it is cleared after use so it plays
	/// only once.
	/// </summary>
	AudioClip nextLoadSFX;
	string dataPath;
	Dictionary<string, Document> documentDict;
	Dictionary<string, SpeakerIconSet> speakerIconDict;

    void Awake() {
        DontDestroyOnLoad(gameObject);

        // Subscribed once per instance and removed in OnDestroy, so a duplicate destroyed in the
        // main menu stops reacting to loads.
        SceneManager.sceneLoaded += onSceneLoaded;
		initRuntimeDatabases();

		Cursor.SetCursor(cursorDefaultTexture, cursorPointOffset, CursorMode.Auto);

        dataPath = Path.Combine(Application.persistentDataPath, "SaveData.json");
	}

	void Start() {
		loadSaveData();
	}

    public void startGame(bool newGame) {
        // A missing save forces a new game even when continuing.
        if (currentSaveData == null || newGame) {
            startNewSave();
        }

        // The runner is made before the scene loads because initLevelCore, run from the
        // sceneLoaded callback, uses it.
        createDialogueRunner();

		SceneManager.LoadScene(currentSaveData.lastSceneName);
    }

    void createDialogueRunner() {
        // Only one runner is created; it is kept across scenes and given the saved variables once,
        // when it is created.
        if (!dialogueRunner) {
            dialogueRunner = Instantiate(dialogueRunnerPrefab).GetComponent<DialogueRunner>();
			loadDialogueRunnerVariables();
			DontDestroyOnLoad(dialogueRunner);
        }
    }

    void onSceneLoaded(Scene scene, LoadSceneMode mode) {
		switch (scene.name) {
			case "MainMenu":
				// The first one found, which MainMenuManager took, stays; a newer one goes.
				GameObject[] gameControllers = GameObject.FindGameObjectsWithTag("GameController");
				if (gameControllers.Length > 1 && gameControllers[0] != gameObject) {
					Destroy(gameObject);
				}
				break;
			default:
				initLevelCore();
				break;
		}
	}

	void OnDestroy() {
		SceneManager.sceneLoaded -= onSceneLoaded;
	}

	public void startDialogue(DialogueNPC npc) {
		// A Yarn script supplied by the NPC is added before the node is started.
		if (npc.getScript() != null) {
			dialogueRunner.AddScript(npc.getScript());
		}
		dialogueRunner.StartDialogue(npc.getConversationNode(), false);
	}

	public void startDialogue(DialogueTrigger trigger, bool commandOnly) {
		if (trigger.getScript() != null) {
			dialogueRunner.AddScript(trigger.getScript());
		}
		dialogueRunner.StartDialogue(trigger.getTriggeredNode(), commandOnly);
	}

	public void startDialogue(string node) {	//Method for dialogue with no NPC parameter passed
		dialogueRunner.StartDialogue(node, false);
	}

	public void endDialogue() {
		playerInstance.endDialogue();
	}

	public void onTransitionTriggered(string level, Vector2 spawnPos, AudioClip transitionSFXEnd = null) {
		StartCoroutine(levelTransition(level, spawnPos, transitionSFXEnd));
	}

	/// <summary>
	/// The player gets two seconds for its transition start before the save is pointed at the new
	/// scene and position, which initLevelCore then reads to place the player.
	/// </summary>
	IEnumerator levelTransition(string level, Vector2 spawnPos, AudioClip transitionSFXEnd) {
		nextLoadSFX = transitionSFXEnd;
		playerInstance.onSceneTransitionStart();
		yield return new WaitForSeconds(2.0f);

		currentSaveData.lastPosition = spawnPos;
		currentSaveData.lastSceneName = level;
		SceneManager.LoadScene(level);
	}

	void OnApplicationQuit() {
		saveCurrentSaveData();
	}

	void OnApplicationPause(bool pause) {
		if (pause) {
			saveCurrentSaveData();
		}
	}

	public void restartGame() {
		saveCurrentSaveData();
		// Every object not tagged GameController is destroyed before the menu loads; destroyed
		// runner and player references then compare as null, so the next game creates new ones
		// unless they carry that tag.
		Object[] objects = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject go in objects) {
			if (go.tag != "GameController") {
				Destroy(go);
			}
		}
		SceneManager.LoadScene("MainMenu");
	}

	void loadSaveData() {
		// With no file, currentSaveData stays null, which startGame treats as needing a new save.
		if (File.Exists(dataPath)) {
			string json = File.ReadAllText(dataPath);
			currentSaveData = JsonUtility.FromJson<SaveData>(json);
		}
	}

	void startNewSave() {
		SaveData newSave = new SaveData();
		newSave.lastSceneName = newGameFirstSceneName;
		newSave.lastPosition = newGameSpawnPosition;

		currentSaveData = newSave;

		// Each new save starts with access to one fixed document ID.
		gainAccessToDocument("GaiusFile_Empty");

		saveCurrentSaveData();
	}

	public void saveCurrentSaveData() {
		// Dialogue variables, and the player's place, are copied into the save first so the JSON
		// includes them.
		saveDialogueVariables();
		if (playerInstance) {
			currentSaveData.lastPosition = playerInstance.transform.position;
		}
		
		string json = JsonUtility.ToJson(currentSaveData);
		// StreamWriter replaces the file's contents, and disposing it through using flushes the
		// JSON.
		using (StreamWriter writer = new StreamWriter(dataPath)) {
			writer.Write(json);
		}
	}

	void saveDialogueVariables() {
		if (dialogueRunner) {
			var allDialogVars = (dialogueRunner.variableStorage as VariableStorage).getVariableDict();
			foreach (string varKey in allDialogVars.Keys) {
				VarSaveData newVarData = SaveData.convertYarnValueToSaveData(allDialogVars[varKey]);
				newVarData.name = varKey;

				// Old entries with the same name are dropped by rebuilding the list and the fresh
				// value is appended, so each name appears once. Removing from a copy avoids
				// changing the list while it is being enumerated.
				List<VarSaveData> newList = currentSaveData.dialogueVars.ToList<VarSaveData>();
				foreach (VarSaveData existingData in currentSaveData.dialogueVars.Where((VarSaveData data) => data.name == newVarData.name)) {
					newList.Remove(existingData);
				}
				currentSaveData.dialogueVars = newList;
				currentSaveData.dialogueVars.Add(newVarData);
			}
			currentSaveData.dialogueVisitedNodes = dialogueRunner.dialogue.visitedNodes.ToList<string>();
		}
	}

	void loadDialogueRunnerVariables() {
		if (dialogueRunner) {
            foreach (VarSaveData varData in currentSaveData.dialogueVars) {
				string name = varData.name;
                Yarn.Value value = null;
				// Entries are rebuilt by their type tag; unknown tags fall back to the string
				// field, matching convertYarnValueToSaveData.
				switch (varData.type) {
					case Yarn.Value.Type.Bool:
						value = new Yarn.Value(varData.boolValue);
						break;
					case Yarn.Value.Type.Number:
						value = new Yarn.Value(varData.floatValue);
						break;
					case Yarn.Value.Type.String:
						value = new Yarn.Value(varData.stringValue);
						break;
					default:
						value = new Yarn.Value(varData.stringValue);
						break;
				}
                
				dialogueRunner.variableStorage.SetValue(name, value);
            }
			dialogueRunner.dialogue.visitedNodes = currentSaveData.dialogueVisitedNodes;
		}
	}

	/* DIALOGUE COMMANDS */
	[YarnCommand("setNPCNextLocation")]
	public void setNPCNextLocation(string npcID, string location) {
		// The first record with a matching resource ID is changed, and an unknown ID does nothing;
		// spawnNPCs uses the new scene the next time that scene loads.
		NPCData npc = currentSaveData.npcData.Where(data => data.npcResourceID == npcID).FirstOrDefault();
		if (npc != null) {
			npc.lastSceneName = location;
		}
	}

	[YarnCommand("setNPCNextPosition")]
	public void setNPCNextPosition(string npcID, string posX, string posY) {
		NPCData npc = currentSaveData.npcData.Where(data => data.npcResourceID == npcID).FirstOrDefault();
		if (npc != null) {
			// The dot is the decimal point whatever the system culture; text that is not a number throws.
			npc.lastPosition = new Vector2(float.Parse(posX, CultureInfo.InvariantCulture), float.Parse(posY, CultureInfo.InvariantCulture));
		}
	}

	[YarnCommand("spawnNPC")]
	public void spawnNPC(string npcID, string posX, string posY) {
		// Spawns at once in the current scene without recording the NPC in the save.
		GameObject npcResource = Resources.Load<GameObject>(npcID);
		GameObject newSpawnedNPC = Instantiate(npcResource, new Vector2(float.Parse(posX, CultureInfo.InvariantCulture), float.Parse(posY, CultureInfo.InvariantCulture)), Quaternion.identity);
		newSpawnedNPC.name = npcID;
	}

	[YarnCommand("loadScene")]
	public void transitionToScene(string sceneName, string posX, string posY) {
		// Uses the same two-second transition as triggers, with no end sound.
		onTransitionTriggered(sceneName, new Vector2(float.Parse(posX, CultureInfo.InvariantCulture), float.Parse(posY, CultureInfo.InvariantCulture)));
	}

	[YarnCommand("addToAlignment")]
	public void addToAlignment(string alignment) {
		// Alignment is kept as an integer sum plus a decision count; for example, +1, -1 and +2
		// give 2 over 3 decisions.
		int change = int.Parse(alignment);

		currentSaveData.currentAlignment += change;
		currentSaveData.totalDecisions++;
	}

	[YarnCommand("endGame")]
	public void endGame() {
		// The average, for example 2/3 ≈ 0.67, is matched against the database ranges to pick the
		// title and badge.
		float averageAlignment = (float)currentSaveData.currentAlignment / currentSaveData.totalDecisions;
		AlignmentRange aR = alignmentDatabase.getAlignmentRange(averageAlignment);

		playerInstance.endGame(aR.alignmentTitle, aR.alignmentBadge);
    }

	public void gainAccessToDocument(string newDocumentID) {
		// These guards keep the ID list free of duplicates.
		if (!currentSaveData.playerAccessibleDocumentIDs.Contains(newDocumentID)) {
			currentSaveData.playerAccessibleDocumentIDs.Add(newDocumentID);
		}
	}

	public void revokeAccessToDocument(string documentID) {
		if (currentSaveData.playerAccessibleDocumentIDs.Contains(documentID)) {
			currentSaveData.playerAccessibleDocumentIDs.Remove(documentID);
		}
	}

	public List<string> getPlayerAccessibleDocuments() {
		if (currentSaveData.playerAccessibleDocumentIDs != null) {
			return currentSaveData.playerAccessibleDocumentIDs;
		}
		return new List<string>();
	}

	public PlayerScript getPlayerInstance() {
		return playerInstance;
	}

	public void setInteractableCursor() {
		Cursor.SetCursor(cursorInteractableTexture, cursorPointOffset, CursorMode.Auto);
	}

	public void setDefaultCursor() {
		Cursor.SetCursor(getCursorDefaultTexture(), cursorPointOffset, CursorMode.Auto);
	}

	public Dictionary<string, Document> getDocumentDict() {
		return documentDict;
	}

	public Dictionary<string, SpeakerIconSet> getSpeakerIconDict() {
		return speakerIconDict;
	}

	public Texture2D getCursorDefaultTexture() {
		return cursorDefaultTexture;
	}

	void initLevelCore() {
		// In debug mode, a level scene opened directly, without the menu, gets a fresh save and
		// runner so play can start there.
		if (debugMode && currentSaveData == null) {
			startNewSave();
			createDialogueRunner();
		}

		if (playerInstance == null) {
			playerInstance = Instantiate(playerPrefab).GetComponent<PlayerScript>();
		}

		// Each scene load rebinds the runner's UI to the player's UI and stores the scene name in
		// the Yarn variable $currentScene.
		dialogueRunner.dialogueUI = playerInstance.getUIScriptInstance();
		dialogueRunner.variableStorage.SetValue("$currentScene", new Yarn.Value(SceneManager.GetActiveScene().name));
		if (currentSaveData != null) {
			playerInstance.transform.position = currentSaveData.lastPosition;	//move player to save position
		}

        LevelCore levelCore = GameObject.FindWithTag("Level Core").GetComponent<LevelCore>();

		// The stored transition sound is played at the player's new position and then cleared.
		levelCore.playTransitionEndSFX(playerInstance.transform.position, nextLoadSFX);
		nextLoadSFX = null;

		playerInstance.setLevelBackgroundColor(levelCore.getLevelBackgroundColor());
		playerInstance.setLevelBounds(levelCore.getLevelBounds());
        playerInstance.onSceneTransitionEnd();

        spawnNPCs(levelCore);
	}

    void spawnNPCs(LevelCore levelCore) {
        List<NPCData> curSceneNPCs = levelCore.getIntroducedNPCs();
        foreach (NPCData newData in curSceneNPCs) {
            // Contains compares by resource ID, so a level's introduced NPC is added only the
            // first time and later saved moves are kept.
            if (!currentSaveData.npcData.Contains(newData)) {
				currentSaveData.npcData.Add(newData);
			}
        }

        foreach (NPCData npcData in currentSaveData.npcData) {
            // Only NPCs whose saved scene is the active one spawn, at their saved position, named
            // by resource ID.
            if (npcData.lastSceneName == SceneManager.GetActiveScene().name) {
                GameObject npcResource = Resources.Load<GameObject>(npcData.npcResourceID);
                GameObject newSpawnedNPC = Instantiate(npcResource, npcData.lastPosition, Quaternion.identity);
                newSpawnedNPC.name = npcData.npcResourceID;
            }
        }
    }

	void initRuntimeDatabases() {
		documentDict = new Dictionary<string, Document>();
		foreach (Document doc in documentDatabase.database) {
			// Dictionary.Add throws on a repeated ID, so IDs within each database must be unique.
			documentDict.Add(doc.documentID, doc);
		}

		speakerIconDict = new Dictionary<string, SpeakerIconSet>();
		foreach (SpeakerIconSet set in speakerIconDatabase.database) {
			speakerIconDict.Add(set.iconID, set);
		}
	}
}
