/*
 * Starts the game on a pointer press over this object, but only while in the menu state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragToStart : MonoBehaviour,IPointerDownHandler {
	public void OnPointerDown(PointerEventData eventData){
		if(GameController.instance.gameState==GameState.MENU){
			GameController.instance.startGameClicked();
		}
	}
}
