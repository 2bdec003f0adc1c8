/*
 * Base for scene sprites: init records the scene, the exSprite on the same object and the starting
 * position used by reload. The four input hooks do nothing until overridden, and registerInput
 * decides whether SpriteManager hit-tests the sprite.
 */
using UnityEngine;

public class CommonSprite : MonoBehaviour
{
	public bool registerInput;
	[HideInInspector]
	public string type;
	[HideInInspector]
	public Scene scene;
	[HideInInspector]
	public exSprite sprite;
	[HideInInspector]
	public Vector3 initPos;
	
	public virtual void init(Scene scene)
	{
		this.scene = scene;
		sprite = gameObject.GetComponent<exSprite> ();
		initPos = gameObject.transform.position;
	}
	public virtual void mouseEnter()
	{
		
	}
	public virtual void mouseExit()
	{
		
	}
	public virtual void mouseDown()
	{
		
	}
	public virtual void mouseUp()
	{
		
	}
}
