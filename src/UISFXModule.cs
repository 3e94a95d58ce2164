/*
 * Plays optional hover and click sounds on this object's AudioSource in response to UI pointer
 * events from the EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISFXModule : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler{
    AudioSource audioSource;
    [SerializeField] AudioClip hoverSFX;
    [SerializeField] AudioClip clickSFX;

    void Awake() {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// An unassigned clip is skipped, so a control can have just one of the two sounds.
    /// </summary>
    void onHoverSFX() {
        if (hoverSFX != null) {
            audioSource.PlayOneShot(hoverSFX);
        }
    }

    void onClickSFX() {
        if (clickSFX != null) {
            audioSource.PlayOneShot(clickSFX);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        onClickSFX();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        onHoverSFX();
    }
}
