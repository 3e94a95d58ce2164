/*
 * Holds the whole save state that GameManager writes with JsonUtility: scene and position,
 * document IDs, NPC records, Yarn variables, visited nodes and alignment totals. Yarn values are
 * flattened into VarSaveData, which keeps one field per type plus a type tag saying which field is
 * live.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
	CLASS: SaveData
	DESC: Runtime conversion of the previous save file data into the game, and serializable storage of the game's save state
*/
[Serializable]
public class SaveData {
	public string lastSceneName;
	public Vector2 lastPosition;

	public List<string> playerAccessibleDocumentIDs;
	public List<NPCData> npcData;
    public List<VarSaveData> dialogueVars;
    public List<string> dialogueVisitedNodes;

	public int currentAlignment;
	public int totalDecisions;

	/// <summary>
	/// Lists start empty rather than null, so a new save can be added to and serialized right away.
	/// </summary>
	public SaveData() {
		playerAccessibleDocumentIDs = new List<string>();
		npcData = new List<NPCData>();
        dialogueVars = new List<VarSaveData>();
        dialogueVisitedNodes = new List<string>();
		currentAlignment = 0;
		totalDecisions = 0;
    }

    /// <summary>
    /// Only the field matching the value's type is filled, and any other type falls back to its
    /// string form; the type tag is copied so loading can rebuild the value.
    /// </summary>
    public static VarSaveData convertYarnValueToSaveData(Yarn.Value value) {
        VarSaveData newVarData = new VarSaveData();
        switch (value.type) {
            case Yarn.Value.Type.Bool:
                newVarData.boolValue = value.AsBool;
                break;
            case Yarn.Value.Type.Number:
                newVarData.floatValue = value.AsNumber;
                break;
            case Yarn.Value.Type.String:
                newVarData.stringValue = value.AsString;
                break;
            default:
                newVarData.stringValue = value.AsString;
                break;
        }
        newVarData.type = value.type;
        return newVarData;
    }
}

[Serializable]
public struct VarSaveData {
    public string name;
    public bool boolValue;
    public string stringValue;
    public float floatValue;
    public Yarn.Value.Type type;

    public VarSaveData(string name, bool boolValue = false, string stringValue = "", float floatValue = 0.0f, Yarn.Value.Type type = Yarn.Value.Type.String) {
        this.name = name;
        this.boolValue = boolValue;
        this.stringValue = stringValue;
        this.floatValue = floatValue;
        this.type = type;
    }
}
