/*
 * Holds per-scene data for a level: background colour, camera bounds and introduced NPCs, each
 * read through a getter. It also adds an optional Yarn script to the runner in Start.
 * playTransitionEndSFX plays the arrival sound at the TransitionTrigger nearest the player.
 * LevelBounds is a plain rectangle in world units that CameraScript clamps to.
 */
using UnityEngine;
using System.Collections.Generic;
using Yarn.Unity;

public class LevelCore : MonoBehaviour {
  [SerializeField] Color backgroundColor;
  [SerializeField] LevelBounds levelBounds;
  [SerializeField] List<NPCData> introducedNPCs;
  [Header("Optional")]
  public TextAsset scriptToLoad;

  private void Start() {
    if (scriptToLoad != null)
    {
      GameObject.FindWithTag("Dialogue Runner").GetComponent<DialogueRunner>().AddScript(scriptToLoad);
    }
  }

  public Color getLevelBackgroundColor() {
    return backgroundColor;
  }

  public LevelBounds getLevelBounds() {
    return levelBounds;
  }

  public void playTransitionEndSFX(Vector3 playerPos, AudioClip sfx) {
    float minDist = Mathf.Infinity;
    TransitionTrigger closestTrigger = null;

    GameObject[] triggers = GameObject.FindGameObjectsWithTag("TransitionTrigger");
    foreach (GameObject trigger in triggers) {
      // Vector2.Distance ignores z. Because the comparison is strict, a tie keeps the trigger
      // found first. If no object has the tag, no sound plays.
      float currentDist = Vector2.Distance(trigger.transform.position, playerPos);
      if (currentDist < minDist) {
        minDist = currentDist;
        closestTrigger = trigger.GetComponent<TransitionTrigger>();
      }
    }

    if (closestTrigger != null) {
      closestTrigger.playSFX(sfx);
    }
  }

  public List<NPCData> getIntroducedNPCs() {
    return introducedNPCs;
  }
}

[System.Serializable]
public class LevelBounds {
  public float xMin;
  public float xMax;
  public float yMin;
  public float yMax;
}
