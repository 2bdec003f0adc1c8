// Stand-in for the ex2D sprite plug-in's exAtlas (outside code, not in this project): an atlas asset
// reduced to the names of its frames, by index.
using UnityEngine;

public class exAtlas : ScriptableObject
{
    public string[] frameNames = new string[0];

    public exAtlas(string name, params string[] frameNames)
    {
        this.name = name;
        this.frameNames = frameNames;
    }

    /// <summary>
    /// The index of the frame of that name, or -1 when there is none.
    /// </summary>
    public int GetIndexByName(string name)
    {
        return System.Array.IndexOf(frameNames, name);
    }

    /// <summary>
    /// The name of the frame at index, or null past either end.
    /// </summary>
    public string GetNameByIndex(int index)
    {
        if (index < 0 || index >= frameNames.Length)
            return null;
        return frameNames[index];
    }
}
