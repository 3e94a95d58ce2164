/*
 * Saved scene and position of one NPC. Equality and hashing use only the resource ID, so a list
 * Contains check ignores position and scene.
 */
using System;
using UnityEngine;

[Serializable]
public class NPCData {
    public string npcResourceID;
    public Vector2 lastPosition;
    public string lastSceneName;

    public override bool Equals(object obj) {
        if (obj is NPCData) {
            if ((obj as NPCData).npcResourceID == npcResourceID) {
                return true;
            }
            return false;
        }
        return false;
    }

    public override int GetHashCode() {
        return npcResourceID.GetHashCode();
    }
}
