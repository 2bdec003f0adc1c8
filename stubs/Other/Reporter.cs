// Stand-in for the Reporter in-game log viewer plug-in (outside code, not in this project), whose
// ReporterGUI and Images are in src/. It collects the log lines and, when drawn, prints those written
// since the last draw.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    List<string> newLines = new List<string>();

    void Awake()
    {
        Application.logMessageReceived += CaptureLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= CaptureLog;
    }

    void CaptureLog(string condition, string stackTrace, LogType type)
    {
        // A viewer that is gone (or whose object is) stops listening.
        if (this == null || gameObject == null)
        {
            Application.logMessageReceived -= CaptureLog;
            return;
        }
        newLines.Add(type + ": " + condition);
    }

    /// <summary>
    /// Shows the log lines written since the last draw, one printed line each.
    /// </summary>
    public void OnGUIDraw()
    {
        if (newLines.Count == 0)
            return;
        List<string> lines = newLines;
        newLines = new List<string>();
        foreach (string line in lines)
            EngineDriver.Print("reporter " + line);
    }
}
