/*
 * Shows messages received on "DebugMessage" as lines of a GUIText, keeping one countdown in
 * lineTimers per line. Each Update ticks the timers down. For each timer that has run out, it
 * drops the first text line and removes that timer. DebugMessage drops the oldest line when the
 * text already has more than maxLines lines, then appends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DebugLog : MonoBehaviour
{

    public float messageShowDelay, maxLines;
    private GUIText logGuiText;
    private List<float> lineTimers = new List<float>();

    // Use this for initialization
    void Awake()
    {
        logGuiText = gameObject.GetComponent<GUIText>();
        // Seeds a timer for the single line the text starts with, so that line is removed after
        // messageShowDelay.
        lineTimers.Add(messageShowDelay);
        MessageSystem.AddListener<string>("DebugMessage", DebugMessage);


    }

    // Update is called once per frame
    void Update()
    {
        // Walks backwards so RemoveAt(i) does not shift timers that are still to be visited.
        for (int i = lineTimers.Count - 1; i >= 0; i--)
        {
            if (lineTimers[i] > 0)
                lineTimers[i] -= Time.deltaTime;
            else
            {
                string[] logLines = logGuiText.text.Split('\n');
                if (logLines.Length > 1)
                    logGuiText.text = string.Join("\n", logLines.Skip(1).ToArray());
                else
                    logGuiText.text = string.Empty;

                lineTimers.RemoveAt(i);
            }
        }
    }

    void DebugMessage(string message)
    {
        if (logGuiText != null)
        {
            string[] logLines = logGuiText.text.Split('\n');
            // The count is taken before appending, so the text can reach maxLines + 1 lines after
            // the new message is added.
            if (logLines.Length > maxLines)
            {
                logGuiText.text = string.Join("\n", logLines.Skip(1).ToArray());
                lineTimers.RemoveAt(0);
            }

            // The message is joined with a leading newline, so each message becomes its own line
            // with its own timer.
            logGuiText.text += "\n" + message;
            lineTimers.Add(messageShowDelay);
        }
    }


}
