using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

/// <summary>
/// The player's screen: the fader, the dialogue lines and the end-game badge. It is kept across
/// scenes, as the player that holds it is.
/// </summary>
public class PlayerUIScript : DialogueUIBehaviour {
    [SerializeField] Animator fader;
    [SerializeField] Text dialogueText;
    [SerializeField] Text endGameText;
    [SerializeField] Image badgeImage;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    public void playFadeIn() {
        fader.Play("FadeIn");
    }

    public void playFadeOut() {
        fader.Play("FadeOut");
    }

    public void endGame(string alignmentTitle, Sprite alignmentBadge) {
        endGameText.text = alignmentTitle;
        badgeImage.sprite = alignmentBadge;
    }

    public override void RunLine(string line, Action onLineComplete) {
        dialogueText.text = line;
        StartCoroutine(waitForClick(onLineComplete));
    }

    /// <summary>
    /// Waits a frame first, so the click that opened the dialogue does not also pass its first line.
    /// </summary>
    IEnumerator waitForClick(Action onLineComplete) {
        do {
            yield return null;
        } while (!Input.GetMouseButtonDown(0));
        onLineComplete();
    }

    // Closing the dialogue is what gives the player back its movement.
    public override void DialogueComplete() {
        dialogueText.text = "";
        GameObject.FindWithTag("GameController").GetComponent<GameManager>().endDialogue();
    }
}
