// The engine's part: the prototype kick scene's set-up (placeholder, being written).
using UnityEngine;

public static class PrototypeSetup
{
    public static void Build() { Kit.Camera(); }
}
