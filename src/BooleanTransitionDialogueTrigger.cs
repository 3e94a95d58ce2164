/*
 * Sends a player who enters this transition zone into dialogue or into a scene change, depending
 * on one boolean variable in the Yarn dialogue runner's variable storage. When the stored value
 * equals runConditionalValue, PlayerScript is handed triggerNode. Otherwise the start sound plays
 * and GameManager is asked to move to nextSceneName at nextSpawnPosition.
 */
using UnityEngine;
using Yarn.Unity;

public class BooleanTransitionDialogueTrigger : TransitionTrigger {
  [SerializeField] protected string triggerNode;
  [SerializeField] string runConditional;
  [SerializeField] bool runConditionalValue;
  protected DialogueRunner dialogueRunner;
  [Header("Optional")]
  public TextAsset scriptToLoad;

  protected override void Awake() {
    base.Awake();
    dialogueRunner = GameObject.FindWithTag("Dialogue Runner").GetComponent<DialogueRunner>();
    if (scriptToLoad != null) {
      dialogueRunner.AddScript(scriptToLoad);
    }
  }

  protected override void OnTriggerEnter2D(Collider2D collision) {
    if (collision.gameObject.CompareTag("Player")) {
      // The variable is read again on every entry, so a value that dialogue changes during the
      // scene affects the player's next entry.
      if (dialogueRunner.variableStorage.GetValue(runConditional).AsBool == runConditionalValue) {
        dialogueTrigger(collision.gameObject);
      } else {
        trigger(collision.gameObject);
      }
    }
  }

  void trigger(GameObject triggeringObj) {
    if (transitionSFXStart != null) {
      playSFX(transitionSFXStart);
    }
    GameManager gameManager = GameObject.FindWithTag("GameController").GetComponent<GameManager>();
    gameManager.onTransitionTriggered(nextSceneName, nextSpawnPosition, transitionSFXEnd); 
  }

  void dialogueTrigger(GameObject triggeringObj) {
    PlayerScript player = triggeringObj.GetComponent<PlayerScript>();
    player.onDialogueTriggerEntered(triggerNode);
  }
}
