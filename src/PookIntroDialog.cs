/*
 * Dialog whose only button, exitBtn, closes it.
 */
using UnityEngine;

public class PookIntroDialog: CommonDialog
{
	public SimpleButton exitBtn;

	public override void Init()
	{
		base.Init();
	
		buttons.Add(exitBtn);
		
		exitBtn.init();
		exitBtn.onMouseClick=Close;

	}
}
