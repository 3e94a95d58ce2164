/*
 * Turns a click on this object into a player movement target at the world point the pointer
 * raycast hit, finding the player through GameManager on every click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovementArea : MonoBehaviour, IPointerClickHandler {
    GameManager gameManager;

    private void Awake() {
        gameManager = GameObject.FindWithTag("GameController").GetComponent<GameManager>();
    }

    public void OnPointerClick(PointerEventData eventData) {
        gameManager.getPlayerInstance().setMovementTarget(eventData.pointerCurrentRaycast.worldPosition);
    }

    
}
