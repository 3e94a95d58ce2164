/*
 * Forwards its two calls to the MainMenuManager on its parent transform, which must exist when
 * Awake runs.
 */
using UnityEngine;

public class IntroLogoContainer : MonoBehaviour {
    MainMenuManager main;

    private void Awake() {
        main = transform.parent.GetComponent<MainMenuManager>();
    }

    public void endThisSequence() {
        main.nextIntroSequence();
    }

    public void startMusic() {
        main.playIntroMusic();
    }
}
