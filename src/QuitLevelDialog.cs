/*
 * In-level pause dialog. Play closes it, select level leaves for the level menu, and the sound
 * button toggles mute and swaps its icon frames to match.
 */
using UnityEngine;

public class QuitLevelDialog : CommonDialog
{
    public SimpleButton playBtn;
    public SimpleButton selectLevelBtn;
    public SimpleButton soundBtn;

    public override void Init()
    {
        base.Init();

        buttons.Add(playBtn);
        buttons.Add(selectLevelBtn);
        buttons.Add(soundBtn);

        playBtn.init();
        selectLevelBtn.init();
        soundBtn.init();

        playBtn.onMouseClick = Close;
        selectLevelBtn.onMouseClick = selectLevelClick;
        soundBtn.onMouseClick = soundClick;

        // The icon starts from the saved mute setting, not from the SoundManager's current flag.
        updateMuteSoundBtn(Profile.LoadSoundMute());
    }

    void selectLevelClick()
    {
        // The dialog is destroyed before the scene load starts.
        Destroy(gameObject);
        Loader.LoadScene(Level.instance.loaderPrefab, "SelectLevel");
    }

    void soundClick()
    {
        bool mute = !SoundManager.GetInstance().mute;
        SoundManager.GetInstance().mute = mute;

        updateMuteSoundBtn(mute);
    }

    void updateMuteSoundBtn(bool mute)
    {
        // Looks up the frame by name in the button's own atlas.
        int index = soundBtn.sprite.atlas.GetIndexByName(mute ? "Sound_off" : "Sound_on");
        soundBtn.sprite.SetSprite(soundBtn.sprite.atlas, index, false);

        // normalFrameIndex, overIndex and index must all change together, so that hover and
        // release, which return to these fields, keep the new icon rather than the old one.
        // pressIndex is left as it is.
        soundBtn.normalFrameIndex = index;
        soundBtn.overIndex = soundBtn.sprite.atlas.GetIndexByName(mute ? "Sound_off_over" : "Sound_on_over");
        soundBtn.index = index;
    }
}
