/*
 * Sends pointer input to the first active SimpleButton whose sprite bounds contain a world
 * position. It remembers that button as oldButton so it gets mouseExit when the pointer moves to
 * another button or off all of them. While Globals.inputPaused is set, it returns false and
 * oldButton is left as it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonManager {

	private List<SimpleButton> buttons;
	private SimpleButton oldButton; 

	public ButtonManager(List<SimpleButton> buttons) {
		this.buttons = buttons;
	}

	public bool buttonsRectProcess(Vector2 pos) {
		if(Globals.inputPaused)
			return false;
		SimpleButton button = crossOneSprite(pos);
		if (button != null) {
			buttonUpdate(button);
			return true;
		} else {
			processOld();
			return false;
		}
	}

	private void buttonUpdate(SimpleButton button){
		if (button != oldButton) {
						if (oldButton != null) {
								oldButton.mouseExit ();
						}
						oldButton = button;
		}		

		// With exactly one touch, the touch phase decides down or up, and other phases call
		// nothing. Otherwise mouse button 0 is used, and with no button change mouseEnter is
		// called every frame.
		if (Input.touchCount == 1) {
			Touch touch=Input.GetTouch(0);
			if(touch.phase==TouchPhase.Began){
				button.mouseDown();
			}else if(touch.phase==TouchPhase.Ended){
				button.mouseUp();
			}
		}else{
			if (Input.GetMouseButtonDown (0)) {
				button.mouseDown();			
			}else if(Input.GetMouseButtonUp(0)){
				button.mouseUp();
			}else button.mouseEnter();
		}	
	}

	private void processOld(){
		if (oldButton != null) {
						oldButton.mouseExit ();
						oldButton = null;
				} 		
	}

	private SimpleButton crossOneSprite (Vector2 pos) {
		// List order decides which button wins where sprites overlap.
		foreach (SimpleButton button in buttons) {
						if (button.gameObject.activeSelf && button.sprite != null && button.sprite.IsBoundHit (pos)) {
								return  button;
						}
				}

		return null;
	}
}
