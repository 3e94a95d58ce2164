/*
 * When a collider tagged "Player" enters this trigger, passes this trigger and commandOnly to
 * PlayerScript. PlayerScript can then read triggerNode and scriptToLoad back through the getters.
 * Subclasses override Awake and OnTriggerEnter2D to add conditions and reuse trigger.
 */
using UnityEngine;
using Yarn.Unity;

public class DialogueTrigger : MonoBehaviour
{
  [SerializeField, Tooltip("Whether this trigger should stop the player in their tracks (real dialogue).")] protected bool commandOnly;
  [SerializeField] protected string triggerNode;
  [Header("Optional")]
  public TextAsset scriptToLoad;
  protected DialogueRunner dialogueRunner;

  public virtual void Awake()
  {
    // An object tagged "Dialogue Runner" must exist when Awake runs. Subclasses read
    // dialogueRunner only after calling base.Awake.
    dialogueRunner = GameObject.FindWithTag("Dialogue Runner").GetComponent<DialogueRunner>();
    if (scriptToLoad != null)
    {
      dialogueRunner.AddScript(scriptToLoad);
    }
  }

  protected virtual void OnTriggerEnter2D(Collider2D collision)
  {
    if (collision.gameObject.CompareTag("Player"))
    {
      trigger(collision.gameObject);
    }
  }

  protected void trigger(GameObject playerObj)
  {
    playerObj.GetComponent<PlayerScript>().onDialogueTriggerEntered(this, commandOnly);
  }

  public string getTriggeredNode()
  {
    return triggerNode;
  }

  public TextAsset getScript() { 
    return scriptToLoad;
  }
}
