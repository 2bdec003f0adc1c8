// The engine's part: the menu scenes' set-ups (what their scene files would hold): the startup gate
// PermsRequest, MainMenu (also used as MainMenuPremium), Comics and SelectLevel.
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public method fills one scene in the same order: the camera, then Kit.Common's managers,
/// then the scene's root component and its fields.
/// </summary>
public static class MenuSetups
{
    public static void PermsRequest()
    {
        Kit.Camera();
        Kit.Common();
        Kit.Obj("PermsRequest").AddComponent<global::PermsRequest>();
    }

    public static void MainMenu()
    {
        Kit.Camera();
        Kit.Common();
        // Buttons given this atlas use their own names as frames. The mute button is named
        // differently, so it passes "Sound" explicitly.
        exAtlas atlas = Kit.Atlas("mainMenu", "playBtn", "Sound", "Sound_Off", "heroBtn", "moreGamesBtn");
        global::MainMenu menu = Kit.Obj("MainMenu").AddComponent<global::MainMenu>();
        menu.music = Kit.Clip("menuMusic", 120);
        menu.twister = Twister(0, 0, 700);
        menu.logo2 = Kit.Obj("logo2", null, 0, 300);
        ChangeLogo logo = menu.logo2.AddComponent<ChangeLogo>();
        // The logo draws through a SpriteRenderer added to logo2 itself, and its texture comes
        // from Kit's texture cache.
        logo.LogoSpr = menu.logo2.AddComponent<SpriteRenderer>();
        logo._tempTexture3d = Kit.Tex("menuLogo");
        menu.particles = Kit.Obj("particles", null, 0, -50);
        menu.playBtn = Kit.Button<SimpleButton>("playBtn", null, 0, -50, 320, 160, atlas);
        menu.heroBtn = Kit.Button<SimpleButton>("heroBtn", null, -280, -420, 120, 120, atlas);
        menu.moreGamesBtn = Kit.Button<SimpleButton>("moreGamesBtn", null, 0, -420, 200, 120, atlas);
        menu.muteSoundBtn = Kit.Button<SimpleButton>("muteSoundBtn", null, 280, -420, 120, 120, atlas, "Sound");
        // Kit.Loader makes a new loader prefab each call, so every scene gets its own.
        menu.loaderPrefab = Kit.Loader();

        GameObject quit = Kit.Prefab("quitDialog");
        QuitDialog dialog = quit.AddComponent<QuitDialog>();
        dialog.textImg = Kit.TextImage("textImg", quit.transform);
        dialog.okBtn = Kit.Button<SimpleButton>("okBtn", quit.transform, 0, -100);
        // The close button is 80x80 at (260, 160), up and to the right of the centred OK button.
        dialog.closeBtn = Kit.Button<SimpleButton>("closeBtn", quit.transform, 260, 160, 80, 80);
        menu.quitDialog = dialog;

        GameObject credits = Kit.Prefab("creditsPf");
        menu.creditsPf = Kit.Add<Credits>(credits, c => c.moveType = EaseType.Linear);
        // The credits text is 1200 tall, more than the 1024 screen height.
        Kit.Text("titres", credits.transform, 0, 0, "Credits", 600, 1200);

        // The distributor's splash: a UI canvas, a back picture and the logo picture over it (made
        // after the menu, so the menu's music has started when the splash mutes the sound).
        GameObject canvas = Kit.Obj("CanvasParent", null, 0, 0, -50);
        // The back image is plain black. The splash image is its child, and ShowProviderLogo is
        // given the canvas root.
        GameObject back = Kit.Obj("BackGroundProvider", canvas.transform);
        back.AddComponent<Image>().color = Color.black;
        GameObject splash = Kit.Obj("SplashScreenProvider", back.transform);
        splash.AddComponent<Image>();
        splash.AddComponent<ShowProviderLogo>().CanvasParent = canvas;
    }

    public static void Comics()
    {
        Kit.Camera();
        Kit.Common();
        global::Comics comics = Kit.Obj("Comics").AddComponent<global::Comics>();
        comics.twister = Twister(-320, 450, 100);
        // Three full-screen pages are made fully transparent and inactive.
        comics.comics = new exSprite[3];
        for (int i = 0; i < comics.comics.Length; i++)
        {
            exSprite page = Kit.Sprite("comic" + (i + 1), null, 0, 0, 768, 1024);
            page.color = new Color(1, 1, 1, 0);
            page.gameObject.SetActive(false);
            comics.comics[i] = page;
        }
        comics.skip = Kit.Button<SimpleButton>("skip", null, 290, -460, 160, 80);
        comics.loaderPrefab = Kit.Loader();
    }

    public static void SelectLevel()
    {
        Kit.Camera();
        Kit.Common();
        global::SelectLevel select = Kit.Obj("SelectLevel").AddComponent<global::SelectLevel>();
        select.music = Kit.Clip("selectLevelMusic", 120);
        select.twister = Twister(0, 0, 700);
        select.loaderPrefab = Kit.Loader();
        select.backBtn = Kit.Button<SimpleButton>("backBtn", null, -290, -430, 120, 100);
        // Both arrows get a disable colour of white at alpha 0.3.
        select.backBtn.disableColor = new Color(1, 1, 1, 0.3f);
        select.nextBtn = Kit.Button<SimpleButton>("nextBtn", null, 290, -430, 120, 100);
        select.nextBtn.disableColor = new Color(1, 1, 1, 0.3f);
        select.mainMenuBtn = Kit.Button<SimpleButton>("mainMenuBtn", null, 0, -430, 200, 100);

        // 16 level buttons a page, 4 by 4; LevelButton reads its number from the name.
        exAtlas levels = Kit.Atlas("levels", "level", "levelWon", "post", "place1", "place2", "place3", "lock");
        for (int n = 0; n < 16; n++)
        {
            // Column is n % 4 and row is n / 4, so x runs -270, -90, 90, 270 and y runs 330, 150,
            // -30, -210. For example, n = 5 gives column 1, row 1: "lvl6" at (-90, 150).
            LevelButton b = Kit.Button<LevelButton>("lvl" + (n + 1), null, -270 + n % 4 * 180, 330 - n / 4 * 180, 150, 150, levels, "level");
            b.postament = Kit.Sprite("postament", b.transform, 0, -70, 150, 30, "post", levels);
            b.numTxt = Kit.Text("numTxt", b.transform, 0, 0, "", 60, 40);
            // All three place sprites share the same corner (50, 50) and the "levels" atlas.
            b.place1 = Kit.Sprite("place1", b.transform, 50, 50, 50, 50, "place1", levels);
            b.place2 = Kit.Sprite("place2", b.transform, 50, 50, 50, 50, "place2", levels);
            b.place3 = Kit.Sprite("place3", b.transform, 50, 50, 50, 50, "place3", levels);
            b.lockSprite = Kit.Sprite("lockSprite", b.transform, 0, 0, 80, 80, "lock", levels);
        }
    }

    /// <summary>The turning background swirl, behind everything.</summary>
    static exSprite Twister(float x, float y, float size)
    {
        exSprite twister = Kit.Sprite("twister", null, x, y, size, size);
        // Kit.Sprite places the swirl at z 0. The swirl has no parent, so setting the world
        // position moves it to z 50, farther from the camera at z -100 than the other objects.
        twister.transform.position = new Vector3(x, y, 50);
        return twister;
    }
}
