/*
 * Dialog that offers a video: Init registers and wires its two buttons and replaces the text
 * sprite's texture with a localized one. The show button only acts when the device has no network,
 * opening the no-internet dialog and closing this one when that dialog closes. VideoFinished
 * closes this dialog and its parent, so parentDialog must be set by the opener first.
 */
using UnityEngine;
using com.ootii.Messages;

public class VideoDialog : CommonDialog {
	
	public SimpleButton exitBtn;
	public SimpleButton showBtn;
	public NotInetDialog notInetDialog;
	public exSprite textImg;
	[HideInInspector]
	public CommonDialog parentDialog;
	
	public override void Init() {
		base.Init();
		
		buttons.Add(showBtn);
		buttons.Add(exitBtn);
		
		showBtn.init();
		exitBtn.init();
		
		showBtn.onMouseClick = showClick;
		exitBtn.onMouseClick = Close;
		
		LocalizationManager lm = LocalizationManager.Instance;
		// The localized texture is looked up by the name of the texture the material currently
		// has.
		textImg.GetComponent<Renderer>().material.mainTexture = lm.LoadResource(textImg.GetComponent<Renderer>().material.mainTexture.name) as Texture;
	}
	
	private void showClick() {
		// While the no-internet dialog is open, a repeated click is ignored so it cannot be
		// stacked.
		if (dialogShowed)
			return;
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			dialogShowed = true;
			CommonDialog.ShowDialog( notInetDialog, CloseDialog );
		}		
	}

	private void CloseDialog() {
		dialogShowed = false;
		Close();
	}

	private void VideoFinished(string bannerType) {
		// Flags the level to restore the bug, then closes both dialogs and saves the profile with
		// its video counter reset to zero.
		Level.instance.tryRestoreTarakan = true;
		Level.GetLevelNumFromLoadedLevelIndex();
		Close();
		parentDialog.Close();
		Profile profile = Profile.LoadProfile();
		profile.showVideoCounter = 0;
		Profile.SaveProfile(profile);
	}

	private void VideoSkip() {
		Close();
	}

	public override void CustomUpdate() {
		// Skipping base.CustomUpdate while a child dialog is up stops this dialog's buttons from
		// reacting underneath it.
		if (dialogShowed)
			return;
		base.CustomUpdate();
	}

}
