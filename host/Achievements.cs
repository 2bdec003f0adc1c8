// The engine's part: the AchievementManager's achievements, as its inspector would hold them: one for
// each event the code sends, with the trigger values listed in README.
using UnityEngine;

public static class Achievements
{
    /// <summary>
    /// Make builds one achievement as a ScriptableObject whose win sequence listens for the single
    /// event ev and is given trigger as its trigger value. The reset sequence is left at its
    /// defaults. allowAbove is true only when trigger is zero or more. For example, Supersonic
    /// (1500) gets true, while Pet and Sued (-1) get false.
    /// </summary>
    static Achievement Make(int id, string name, Achieve.EVENT ev, int trigger)
    {
        Achievement a = ScriptableObject.CreateInstance<Achievement>();
        a.name = name;
        a.id = id;
        // Kit.Tex caches textures by name, so every call for the same achievement returns the same
        // "ach_" texture until the engine resets.
        a.icon = Kit.Tex("ach_" + name);
        a.winSequence = new Achievement.Sequence
        {
            op = Achievement.Sequence.OPERATOR.ANY,
            events = new[] { ev },
            triggerValue = trigger,
            allowAbove = trigger >= 0
        };
        a.resetSequence = new Achievement.Sequence();
        return a;
    }

    /// <summary>
    /// All returns a new array of new instances on every call, with ids 1 to 16 in list order.
    /// LevelSetup.Gui also calls it, only to read the icon names.
    /// </summary>
    public static Achievement[] All()
    {
        return new[]
        {
            Make(1, "WoodenHelm", Achieve.EVENT.WOODEN_HELM, 1),
            Make(2, "SteelHelm", Achieve.EVENT.STEEL_HELM, 3),
            Make(3, "TitaniumHelm", Achieve.EVENT.TITANIUM_HELM, 5),
            Make(4, "Meteorism", Achieve.EVENT.METEORISM, 3),
            Make(5, "GrandMeteorism", Achieve.EVENT.GRAND_METEORISM, 6),
            Make(6, "Deltoplan", Achieve.EVENT.DELTOPLAN, 3),
            Make(7, "Plane", Achieve.EVENT.PLANE, 6),
            Make(8, "Rocket", Achieve.EVENT.ROCKET, 10),
            Make(9, "Supersonic", Achieve.EVENT.SUPERSONIC, 1500),
            Make(10, "Superlight", Achieve.EVENT.SUPERLIGHT, 3000),
            Make(11, "Kulbits1", Achieve.EVENT.KULBITS1, 1),
            Make(12, "Kulbits2", Achieve.EVENT.KULBITS2, 2),
            Make(13, "Kulbits3", Achieve.EVENT.KULBITS3, 3),
            Make(14, "Kulbits4", Achieve.EVENT.KULBITS4, 4),
            Make(15, "Pet", Achieve.EVENT.PET, -1),
            Make(16, "Sued", Achieve.EVENT.SUED, -1),
        };
    }
}
