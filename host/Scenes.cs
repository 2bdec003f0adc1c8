// The engine's part: the scene list in build order. Each level index up to countLevels uses one
// generic level layout; MainMenuPremium is the MainMenu set-up again; "Scene" is the prototype.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        EngineDriver.AddScene("PermsRequest", MenuSetups.PermsRequest);
        EngineDriver.AddScene("MainMenu", MenuSetups.MainMenu);
        EngineDriver.AddScene("Comics", MenuSetups.Comics);
        EngineDriver.AddScene("SelectLevel", MenuSetups.SelectLevel);
        for (int n = 1; n <= GamePrefs.instance.countLevels; n++)
        {
            int level = n;
            EngineDriver.AddScene("Level" + n, () => LevelSetup.Build(level));
        }
        EngineDriver.AddScene("MainMenuPremium", MenuSetups.MainMenu);
        EngineDriver.AddScene("Scene", PrototypeSetup.Build);
    }
}
