// The engine's part: the menu scenes' set-ups (placeholder, being written).
using UnityEngine;

public static class MenuSetups
{
    public static void PermsRequest() { Kit.Camera(); Kit.Obj("PermsRequest").AddComponent<global::PermsRequest>(); }
    public static void MainMenu() { Kit.Camera(); Kit.Common(); }
    public static void Comics() { Kit.Camera(); }
    public static void SelectLevel() { Kit.Camera(); }
}
