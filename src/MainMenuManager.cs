/*
 * Runs the main menu. Start plays the first clip of introAnimationSequence. Each mouse click, or
 * each call from IntroLogoContainer, advances one clip, and after the last clip the menu switches
 * to Default with the menu music. The play and new-game buttons fade the screen and music, wait
 * one second, then ask GameManager to start the game. uiState gates both the click handler and the
 * advance, so calls after the intro do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuManager : MonoBehaviour {
  GameManager gameManager;
  AmbienceModule ambience;
  Animator fader;

  // Intro Sequence
  [SerializeField] Animator introSequenceAnimator;
  MainMenuUIState uiState;
  [SerializeField] List<string> introAnimationSequence;
  int currentIntroIndex;

  // Credits Screen
  [SerializeField] Animator creditScreenAnimator;

  private void Awake() {
    gameManager = GameObject.FindWithTag("GameController").GetComponent<GameManager>();
    ambience = GameObject.FindWithTag("AmbianceController").GetComponent<AmbienceModule>();
    fader = transform.Find("Fader").GetComponent<Animator>();
  }

  private void Start() {
    startIntroSequence();
  }

  public void onButtonPlay() {
    StartCoroutine(startGameSequence());
  }

  public void onButtonExit() {
    Application.Quit();
  }

  public void onNewGameButton() {
    StartCoroutine(startGameSequence(true));
  }

  public void onButtonCredits() {
    creditScreenAnimator.Play("FadeIn");
  }

  public void onCreditScreenBackButton() {
    creditScreenAnimator.Play("FadeOut");
  }

  private void Update() {
    if (Input.GetMouseButtonDown(0) && uiState == MainMenuUIState.Intro) {
      nextIntroSequence();
    }
  }

  IEnumerator startGameSequence(bool newGame=false) {
    fader.Play("FadeIn");
    // The music fade lasts 2 seconds but the game starts after 1, so startGame is called while the
    // music is still fading.
    ambience.fadeOutMusic(2f);
    yield return new WaitForSeconds(1f);
    gameManager.startGame(newGame);
  }

  void startIntroSequence() {
    uiState = MainMenuUIState.Intro;
    // introAnimationSequence must have at least one entry.
    introSequenceAnimator.Play(introAnimationSequence[currentIntroIndex]);
  }

  public void playIntroMusic() {
    ambience.playMusicInstant("MainMenuIntro");
  }
  
  public void nextIntroSequence() {
    if (uiState == MainMenuUIState.Intro) {
      currentIntroIndex++;
      // With three clips, the third advance moves the index to 3 and ends the intro. The index is
      // never reset.
      if (currentIntroIndex >= introAnimationSequence.Count) {
        endIntroSequence();
      } else {
        introSequenceAnimator.Play(introAnimationSequence[currentIntroIndex]);
      }
    }
  }

  void endIntroSequence() {
    if (uiState == MainMenuUIState.Intro) {
      uiState = MainMenuUIState.Default;
      introSequenceAnimator.Play("Default");
      ambience.playMusicInstant("MainMenu");
    }
  }
}

public enum MainMenuUIState {
  Intro,
  Default
}
