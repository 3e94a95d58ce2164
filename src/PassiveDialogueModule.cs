/*
 * Spawns a speech bubble from a Resources prefab for each dialogueCycle entry, one every
 * dialogueSpawnRate seconds. Each bubble lives dialogueLifetime seconds and appears at
 * dialogueSpawnPosition, or at this object if that is unset. The loop starts only when playOnStart
 * is set. It stops after the last line, or with loopDialogue it waits loopOffset more and starts
 * again at index 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PassiveDialogueModule : MonoBehaviour {
  [SerializeField] List<string> dialogueCycle;
  [SerializeField] bool loopDialogue;
  [SerializeField] float loopOffset;

  [SerializeField] float dialogueSpawnRate = 3f;
  [SerializeField] float dialogueLifetime = 3f;
  [SerializeField] bool playOnStart;
  [SerializeField] Transform dialogueSpawnPosition;
  
  GameObject passiveDialoguePrefab;
  

  private void Awake() {
    passiveDialoguePrefab = Resources.Load("PassiveDialoguePrefab") as GameObject;
  }

  private void Start() {
    if (playOnStart) {
      StartCoroutine(dialogueLoop());
    }
  }

  IEnumerator dialogueLoop() {
    int dialogueIndex = 0;
    while (true) {
      spawnDialogue(dialogueIndex);
      yield return new WaitForSeconds(dialogueSpawnRate);
      dialogueIndex++;
      // With 3 lines, a rate of 3 and an offset of 2, bubbles appear at 0, 3, 6 and then 11
      // seconds. Without looping, the loop ends at 9 seconds.
      if (dialogueIndex >= dialogueCycle.Count) {
        if (loopDialogue) {
          yield return new WaitForSeconds(loopOffset);
          dialogueIndex = 0;
        }
        else {
          break;
        }
      }
    }
  }

  void spawnDialogue(int dialogueIndex) {
    Vector2 spawnPos;
    if (dialogueSpawnPosition) {
      spawnPos = dialogueSpawnPosition.position;
    }
    else {
      spawnPos = transform.position;
    }

    DialogueBubble spawnedDialogue = Instantiate(passiveDialoguePrefab, spawnPos, Quaternion.identity).GetComponent<DialogueBubble>();
    // dialogueLifetime is passed to each bubble, so bubbles can overlap when the lifetime is
    // longer than the spawn rate.
    spawnedDialogue.init(dialogueCycle[dialogueIndex], dialogueLifetime);
  }
}
