/*
 * Sets the main camera's orthographic size from how far the screen's long-to-short side ratio
 * exceeds the native height-to-width ratio.
 */
using UnityEngine;

public class AspectKeeper : MonoBehaviour {
	public static		AspectKeeper	instance;
	
	public 			int 		nativeWidth = GameConsts.SCREEN_WIDTH;
	public 			int 		nativeHeight = GameConsts.SCREEN_HEIGHT;
	
	void    Awake()
	{
		AdjustCameraAspect();
		instance = this;
	}
	
	public 		void	AdjustCameraAspect()
	{
		float longSide 		= Screen.height;
		float shortSide 	= Screen.width;
		
		if(shortSide > longSide)
		{
			longSide = Screen.width;
			shortSide = Screen.height;
		}

		float a 			= longSide / shortSide;
		float k 			= a - (float)nativeHeight / nativeWidth;			
		// Equal ratios give 512; a ratio 0.25 above native gives 512 + 96 = 608.
		int 	camSize   	= 512 + (int)(384f  * k);
		
		Camera.main.orthographicSize = camSize;
	}
}
