/*
 * Works as a DialogueTrigger that, when visitedConditional is set, fires only if "the runner has
 * visited that node" equals conditionalValue. With conditionalValue false, it fires only until the
 * node is visited. Without a node name, it behaves like a plain DialogueTrigger.
 */
using System.Linq;
using UnityEngine;
using Yarn.Unity;

public class VisitedDialogueTrigger : DialogueTrigger {
  [SerializeField] string visitedConditional;
  [SerializeField] bool conditionalValue;
  bool conditionalLocked;

  public override void Awake() {
    base.Awake();
    if (visitedConditional != string.Empty) {
      conditionalLocked = true;
    }
  }

  protected override void OnTriggerEnter2D(Collider2D collision) {
    if (conditionalLocked) {
      // visitedNodes is checked on each entry, so visiting the node during the scene changes the
      // result for later entries.
      if (dialogueRunner.dialogue.visitedNodes.Contains(visitedConditional) == conditionalValue && collision.gameObject.CompareTag("Player")) {
        trigger(collision.gameObject);
      }
    }
    else if (collision.gameObject.CompareTag("Player")) {
      trigger(collision.gameObject);
    }
  }
}
