/*
 * Shows an achievement's icon by selecting the same-named sprite from the sprite's current atlas,
 * then records the sprite's height.
 */
using UnityEngine;

public class AchieveWindow : MonoBehaviour 
{
	public 		exSprite	 		achieve;

	public 		bool				disabled;
	
	[HideInInspector]
	public 		float				height;

	public 		Color 				disabledColor = Color.gray;

	public 		void Init(Achievement a)
	{
		achieve.SetSprite(achieve.atlas, achieve.atlas.GetIndexByName(a.icon.name), false);
		height = achieve.height;
	}
}
