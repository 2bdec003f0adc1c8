using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene helpers and small extension methods shared by the scripts.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Every active SimpleButton of the scene, each already init()ed.
    /// </summary>
    public static List<SimpleButton> fillButtons()
    {
        List<SimpleButton> buttons = new List<SimpleButton>();
        foreach (SimpleButton button in Object.FindObjectsOfType<SimpleButton>())
        {
            button.init();
            buttons.Add(button);
        }
        return buttons;
    }

    /// <summary>
    /// Every active ButtonSprite of the scene, each init()ed with the given scene.
    /// </summary>
    public static List<CommonSprite> fillButtons(Scene scene)
    {
        List<CommonSprite> buttons = new List<CommonSprite>();
        foreach (ButtonSprite button in Object.FindObjectsOfType<ButtonSprite>())
        {
            button.init(scene);
            buttons.Add(button);
        }
        return buttons;
    }

    /// <summary>
    /// Moves value toward target by at most step, never past it.
    /// </summary>
    public static void SmoothTimeChange(ref float value, float target, float step)
    {
        if (value < target)
        {
            value = Mathf.Min(value + step, target);
        }
        else
        {
            value = Mathf.Max(value - step, target);
        }
    }

    /// <summary>
    /// The element at index, or the type's default (null, 0, the enum's first value) past either
    /// end.
    /// </summary>
    public static T SafeAt<T>(this T[] array, int index)
    {
        if (array == null || index < 0 || index >= array.Length)
        {
            return default(T);
        }
        return array[index];
    }

    /// <summary>
    /// A random value between range.x and range.y.
    /// </summary>
    public static float RangeRandom(this Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    /// <summary>
    /// range.x at t 0, range.y at t 1; t is clamped to 0..1.
    /// </summary>
    public static float RangeLerp(this Vector2 range, float t)
    {
        return Mathf.Lerp(range.x, range.y, t);
    }

    public static T RandomElement<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }
}
