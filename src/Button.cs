/*
 * Drives a sprite-swapping button from the mouse. Each frame, Update re-checks the disabled flag
 * and turns the mouse position into an offset from the button. It tests that offset against the
 * normal sprite's bounds, captured once in Start, and hands off to a handler for the current
 * state. Handlers move between NORMAL, OVER and PRESSED through SetState, which enables the new
 * state's sprite and disables the other assigned sprites, and they raise the enter, exit, press
 * and release events.
 */
using UnityEngine;

[RequireComponent(typeof(exSprite))]
public class Button : MonoBehaviour {
	public delegate void OnButton(Button btn);
	public event OnButton OnPress;
	public event OnButton OnRelease;
	public event OnButton OnMouseEnter;
	public event OnButton OnMouseExit;
	
	public exSprite overSprite;
	public exSprite pressedSprite;
	public exSprite disabledSprite;
	
	public bool disabled = false;
	private exSprite normalSprite;
	/// <summary>
	/// Starts false, so an enabled button causes no state change at startup, while one already
	/// marked disabled switches to DISABLED in Start.
	/// </summary>
	private bool lastDisabled = false;
	
	public enum STATE {
		NORMAL,
		OVER,
		PRESSED,
		DISABLED
	}
	
	
	public bool captureClicks = true;
	
	
	/// <summary>
	/// Starts as NORMAL, the enum's zero value, so a first SetState(NORMAL) returns early without
	/// touching the sprites.
	/// </summary>
	private STATE state;
	private Rect boundRect;
	
	void Awake(){
		normalSprite = GetComponent<exSprite>();
	}
	
	void Start () {
		UpdateDisabled();
		// The bounds are read only once, so later changes to the sprite's size do not move the hit
		// area.
		boundRect = normalSprite.boundingRect;
	}
	
	void UpdateDisabled(){
		if(disabled != lastDisabled){
			lastDisabled = disabled;
			SetState(disabled?STATE.DISABLED:STATE.NORMAL);
		}
	}
	
	void SetState(STATE newState){
		if(state == newState)
			return;
		
		state = newState;
		
		switch(state){
		case STATE.NORMAL:
			SwitchSprites(true, false, false, false);
			break;
		case STATE.OVER:
			SwitchSprites(false, true, false, false);
			break;
		case STATE.PRESSED:
			SwitchSprites(false, false, true, false);
			break;
		case STATE.DISABLED:
			SwitchSprites(false, false, false, true);
			break;
		}
	}
	
	void SwitchSprites(bool normal, bool over, bool pressed, bool disabled){
		if(normalSprite)
			normalSprite.enabled =normal;
		if(overSprite)
			overSprite.enabled = over;
		if(pressedSprite)
			pressedSprite.enabled = pressed;
		if(disabledSprite)
			disabledSprite.enabled = disabled;
	}
	
	void Update () {
			UpdateDisabled();
			if(disabled)
				return;
			
			// Subtracting the button's position makes the test an offset from the button, which is
			// how boundRect is compared.
			Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition)- transform.position;
			bool isHit = boundRect.Contains(mousePos);
			
			
			bool isDown = Input.GetMouseButtonDown(0);
			bool isPressed = Input.GetMouseButton(0);
			bool isUp = Input.GetMouseButtonUp(0);
			
			if((captureClicks) && (isHit)){
				if(isDown || isUp){
					// Resets Unity input for the rest of the frame, so scripts running later do
					// not also see this click; this button already read the values above.
					Input.ResetInputAxes();
				}
			}
			
			// DISABLED has no case because a disabled button returned early above.
			switch(state){
			case STATE.NORMAL:
				UpdateNormalState(isHit, isDown, isPressed, isUp);
				break;
			case STATE.OVER:
				UpdateOverState(isHit, isDown, isPressed, isUp);
				break;
			case STATE.PRESSED:
				UpdatePressedState(isHit, isDown, isPressed, isUp);
				break;
			}
	}
	
	void UpdateNormalState(bool isHit, bool isDown, bool isPressed, bool isUp){
		if(isHit){
			// A press on the first frame over the button goes straight to PRESSED, without raising
			// OnMouseEnter.
			if(isDown){
				SetPressed();
			}else{
				SetState(STATE.OVER);
				if(OnMouseEnter!=null)
					OnMouseEnter(this);
			}
		}
	}
	
	void SetPressed(){
		SetState(STATE.PRESSED);
		if(OnPress!=null)
			OnPress(this);
	}
	
	void UpdateOverState(bool isHit, bool isDown, bool isPressed, bool isUp){

		// isDown is checked before isHit, so a press on the frame the pointer leaves is still
		// taken as a press.
		if(isDown){
			SetPressed();
		}else{
			if(!isHit){
				SetState(STATE.NORMAL);
				if(OnMouseExit!=null)
					OnMouseExit(this);
			}
		}
	}
	
	void UpdatePressedState(bool isHit, bool isDown, bool isPressed, bool isUp){
		// Holding the button keeps it PRESSED even off the bounds; releasing inside gives OVER
		// plus OnRelease, releasing outside gives NORMAL with no event.
		if(isPressed){
		}else{
			if(isHit){
				SetState(STATE.OVER);
				if(OnRelease!=null)
					OnRelease(this);
			}else{
				SetState(STATE.NORMAL);
			}
		}
	}
}
