/*
 * Confirmation dialog for leaving the app. OK quits, and close dismisses the dialog. On Init its
 * text image is swapped for a localized texture.
 */
using UnityEngine;

public class QuitDialog : CommonDialog
{
    public SimpleButton okBtn;
    public SimpleButton closeBtn;

    public exSprite textImg;

    public override void Init()
    {
        base.Init();

        buttons.Add(okBtn);
        buttons.Add(closeBtn);

        okBtn.init();
        closeBtn.init();

        okBtn.onMouseClick = okClick;
        closeBtn.onMouseClick = Close;

        // Looks up the localized resource by the name of the texture currently assigned, so a
        // texture must already be set on the material.
        textImg.GetComponent<Renderer>().material.mainTexture = (Texture) LocalizationManager.Instance.LoadResource(textImg.GetComponent<Renderer>().material.mainTexture.name);
    }

    void okClick()
    {
        Application.Quit();
    }
}
