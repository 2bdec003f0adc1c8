// Stand-in for the LocalizationManager plug-in (outside code, not in this project): resources by the
// system language.
using UnityEngine;

public class LocalizationManager
{
    static LocalizationManager instance;

    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
                instance = new LocalizationManager();
            return instance;
        }
    }

    /// <summary>
    /// The resource of that name for the system language (Resources/LANGUAGE/name, e.g.
    /// Resources/English/name), else the one of the plain name (Resources/name); null when there is none.
    /// </summary>
    public Object LoadResource(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        Object localized = Resources.Load(Application.systemLanguage + "/" + name);
        if (localized != null)
            return localized;
        return Resources.Load(name);
    }
}
