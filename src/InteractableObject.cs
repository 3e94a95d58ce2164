/*
 * Serves as the base for clickable scene objects. While the object is interactable, hovering plays
 * "Highlight" or "Un-Highlight" and swaps the cursor through GameManager. The interactable flag is
 * mirrored onto the GameObject's layer. Subclasses supply OnPointerClick and should change the
 * flag through setInteractable so that the layer follows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class InteractableObject : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    protected Animator animator;
    GameManager gameManager;
    [SerializeField] protected bool interactable = true;

    protected virtual void Awake() {
        animator = GetComponent<Animator>();
        gameManager = GameObject.FindWithTag("GameController").GetComponent<GameManager>();
        updateLayer();
    }

    public abstract void OnPointerClick(PointerEventData eventData);

    public virtual void OnPointerEnter(PointerEventData eventData) {
        if (interactable) {
            animator.Play("Highlight");
            gameManager.setInteractableCursor();
        }
    }
    public virtual void OnPointerExit(PointerEventData eventData) {
        // If interactable becomes false while the pointer is over the object, leaving skips
        // "Un-Highlight" and the cursor reset.
        if (interactable) {
            animator.Play("Un-Highlight");
            gameManager.setDefaultCursor();
        }
    }

    protected void setInteractable(bool state) {
        interactable = state;
        updateLayer();
    }

    void updateLayer() {
        if (interactable) {
            gameObject.layer = 8; // Interactable Layer
        }
        else {
            gameObject.layer = 10; // Un-Interactable Layer
        }
    }
}
