// The engine's part: the generic level set-up (placeholder, being written).
using UnityEngine;

public static class LevelSetup
{
    public static void Build(int level) { Kit.Camera(); Kit.Common(); }
}
