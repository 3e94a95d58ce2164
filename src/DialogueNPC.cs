/*
 * Acts as a clickable NPC that asks the player to come within talkRange and start
 * conversationNode. It also exposes Yarn commands, called by name from dialogue scripts, that turn
 * it, make it follow or stop following a target, tune movement, play animations or remove it.
 * Facing is stored as a y rotation of 0 for right or 180 for left. Awake records the starting
 * facing so that resetDirection can restore it. Numeric command arguments arrive as strings and
 * are parsed with the invariant culture, so "1.5" parses the same way in every system locale.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Yarn.Unity;

public class DialogueNPC : InteractableObject {
  [SerializeField] string conversationNode;
  [Header("Optional")]
  public TextAsset scriptToLoad;
  bool initDirIsLeft;
  [SerializeField] HumanoidMovementController movementController;
  [SerializeField] float talkRange = 3f;
  protected override void Awake() {
    // Only an exact 180° y rotation counts as left. Any other starting rotation is restored as
    // facing right.
    initDirIsLeft = transform.rotation == Quaternion.Euler(0f, 180f, 0f);
    base.Awake();
  }

  private void Start() {
    if (scriptToLoad != null) {
      GameObject.FindWithTag("Dialogue Runner").GetComponent<DialogueRunner>().AddScript(scriptToLoad);
    }
  }

  public override void OnPointerClick(PointerEventData eventData) {
    // A click only passes this NPC and talkRange to PlayerScript. Starting the conversation is
    // left to the player.
    if (interactable) { // Conversation
      GameObject player = GameObject.FindWithTag("Player");
      if(player != null) {
        player.GetComponent<PlayerScript>().setConversationTarget(this, talkRange);
      }
    }
  }

  [YarnCommand("faceTarget")]
  public void faceTarget(string targetName) {
    Transform target = GameObject.Find(targetName).transform;

    // Only the x offset counts. A target at exactly the same x is treated as being on the right.
    if (target.position.x - transform.position.x >= 0f) { // Face Right
      transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }
    else { // Face left
      transform.rotation = Quaternion.Euler(0f, 180f, 0f);
    }
  }

  [YarnCommand("resetDirection")]
  public void resetDirection() {
    if (initDirIsLeft) {
      transform.rotation = Quaternion.Euler(0f, 180f, 0f);
    }
    else {
      transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }
  }

  [YarnCommand("followTarget")]
  public void followTarget(string targetName) {
    if (movementController) {
      GameObject target = GameObject.Find(targetName);
      if (target != null) {
        movementController.setFollowTarget(target.transform);
      }
      else {
        Debug.LogWarning("followTarget Warning: " + targetName + " Not Found!");
      }
    }
    
  }

  [YarnCommand("setFollowDistance")]
  public void setFollowDistance(string dist) {
    if (movementController) {
      // A non-numeric argument makes float.Parse throw a FormatException. The same applies to the
      // other numeric commands.
      movementController.setStoppingDist(float.Parse(dist, CultureInfo.InvariantCulture));
    }
  }

  [YarnCommand("setSlowingDistance")]
  public void setSlowingDistance(string dist) {
    if (movementController) {
      movementController.setSlowingDist(float.Parse(dist, CultureInfo.InvariantCulture));
    }
  }

  [YarnCommand("setFollowSpeed")]
  public void setFollowSpeed(string speed) {
    if (movementController) {
      movementController.setBaseMovementSpeed(float.Parse(speed, CultureInfo.InvariantCulture));
    }
  }

  [YarnCommand("endfollow")]
  public void endFollowTarget() {
    if (movementController) {
      movementController.clearMovementTarget();
    }
  }

  [YarnCommand("despawn")]
  public void despawn(string delay) {
    // Interaction is switched off at once and again inside the routine. After the delay the
    // routine only plays "LeaveArea" and does not deactivate the object, which immediateDespawn
    // does.
    setInteractable(false);
    StartCoroutine(despawnRoutine(float.Parse(delay, CultureInfo.InvariantCulture)));
  }

  [YarnCommand("setInteractable")]
  public void setInteractable(string state) {
    // Only the exact lowercase strings "true" and "false" change the state; any other text is
    // ignored. Each branch calls the protected bool overload in InteractableObject, which also
    // updates the layer.
    if (state == "true") {
      setInteractable(true);
    }
    else if (state == "false") {
      setInteractable(false);
    }
  }

  [YarnCommand("immediateDespawn")]
  public void immediateDespawn() {
    gameObject.SetActive(false);
  }

  [YarnCommand("playAnim")]
  public void playAnim(string anim) {
    // Uses the animator cached by InteractableObject.Awake.
    animator.Play(anim);
  }

  IEnumerator despawnRoutine(float delay) {
    setInteractable(false);
    yield return new WaitForSeconds(delay);
    GetComponent<Animator>().Play("LeaveArea");
  }

  public string getConversationNode() {
    return conversationNode;
  }

  public TextAsset getScript() { 
    return scriptToLoad;
  }
}
