/*
 * Dialog whose close button closes it; Init swaps the text image's texture for a localized
 * resource found by the current texture's name.
 */
using UnityEngine;

public class NotInetDialog: CommonDialog
{
	public SimpleButton closeBtn;
	public exSprite textImg;

	public override void Init()
	{
		base.Init();

		buttons.Add(closeBtn);

		closeBtn.init();
		closeBtn.onMouseClick=Close;

		textImg.GetComponent<Renderer>().material.mainTexture=LocalizationManager.Instance.LoadResource(textImg.GetComponent<Renderer>().material.mainTexture.name) as Texture;
	}
}
