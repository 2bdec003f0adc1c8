/*
 * Hit-tests a pointer position against a list of buttons or sprites and turns the result into
 * hover, press, release and exit calls on the object hit. The type field is set by the public
 * entry point before the shared code runs, and it chooses whether oldButton or oldSprite tracks
 * the last hovered object. The two lists therefore keep separate hover state.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteManager 
{
	private List<CommonSprite> sprites;
	private List<CommonSprite> buttons;
	private TYPE type;
	private CommonSprite oldButton;
	private CommonSprite oldSprite;
	private SpriteComparator spriteComparator = new SpriteComparator();
	
	public SpriteManager(List<CommonSprite> sprites, List<CommonSprite> buttons)
	{
		this.sprites = sprites;
		this.buttons = buttons;
	}
	public bool buttonsRectProcess(Vector2 pos)
	{
		type = TYPE.BUTTON;
		return commonRectProcess (pos, buttons);
	}
	public bool spritesRectProcess(Vector2 pos)
	{
		type = TYPE.SPRITE;
		return commonRectProcess (pos, sprites);
	}
	private bool commonRectProcess(Vector2 pos, List<CommonSprite> commonSprites)
	{
		// Takes the first hit in list order, not the frontmost.
		CommonSprite cross = crossOneSprite (pos, commonSprites);
		if (cross != null) 
		{
			spriteUpdate (cross);
			return true;
		} 
		else 
		{
			processOld ();
		}
		return false;
	}
	private void spriteUpdate(CommonSprite sprite)
	{
		if (type == TYPE.SPRITE) 
		{
			// Moving onto a different object sends mouseExit to the previous one before the new
			// one gets its event.
			if (sprite != oldSprite) 
			{
				if (oldSprite != null) oldSprite.mouseExit ();
				oldSprite = sprite;
			}
		} 
		else 
		{
			if (sprite != oldButton) 
			{
				if (oldButton != null) oldButton.mouseExit ();
				oldButton = sprite;
			}
		}
		// With exactly one touch, only the Began phase presses; every other phase, Ended included,
		// sends mouseExit rather than mouseUp.
		if (Input.touchCount == 1) 
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) 
			{
				sprite.mouseDown ();
			} 
			else 
			{
				sprite.mouseExit ();
			}
		} 
		else 
		{
			if (Input.GetMouseButtonDown (0)) 
			{
				sprite.mouseDown ();
			} 
			else if (Input.GetMouseButtonUp (0)) 
			{
				sprite.mouseUp ();
			} 
			else 
			{
				// No button change this frame counts as hovering, so mouseEnter runs on every
				// frame the pointer stays over the object.
				sprite.mouseEnter ();
			}
		}
	}
	
	private void processOld()
	{
		if (type == TYPE.SPRITE) 
		{
			if (oldSprite != null) 
			{
				oldSprite.mouseExit ();
				oldSprite = null;
			}
		} 
		else 
		{
			if (oldButton != null) 
			{
				oldButton.mouseExit ();
				oldButton = null;
			}
		}
	}
	
	private List<CommonSprite> crossSprite(Vector3 pos, List<CommonSprite> commonSprites)
	{
		List<CommonSprite> crossed = null;
		foreach (CommonSprite s in commonSprites) 
		{
			if (s.gameObject.activeSelf && s.enabled && s.sprite.enabled && s.registerInput && exSpriteExtension.IsBoundHit(s.sprite, pos)) 
			{
				if (crossed == null) crossed = new List<CommonSprite>();
				crossed.Add(s);
			}
		}
		// Sorted by ascending world z.
		if (crossed != null)crossed.Sort(spriteComparator);
		return crossed;
	}
	
	private CommonSprite crossOneSprite(Vector3 pos, List<CommonSprite> commonSprites)
	{
		foreach (CommonSprite s in commonSprites) 
		{
			if (s.gameObject.activeSelf && s.enabled && s.sprite != null && s.sprite.enabled && s.registerInput && exSpriteExtension.IsBoundHit(s.sprite, pos)) 
			{
				return s;
			}
		}
		return null;
	}
	
	private enum TYPE
	{
		SPRITE,
		BUTTON
	}
	
	public class SpriteComparator : IComparer<CommonSprite>
	{
		/// <summary>
		/// Orders by world z with the smaller value first, and equal z gives 0.
		/// </summary>
		int IComparer<CommonSprite>.Compare(CommonSprite a, CommonSprite b) 
		{
			if (a.transform.position.z > b.transform.position.z) 
			{
				return 1;
			} 
			else if (a.transform.position.z < b.transform.position.z) 
			{
				return -1;
			}
			else 
			{
				return 0;
			}
		}
	}
}
