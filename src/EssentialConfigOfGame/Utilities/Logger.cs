/*
 * Subscribes to Unity's log event while enabled and keeps the five newest messages, each prefixed
 * with Time.time. OnGUI draws them in a 140-pixel band along the bottom of the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logger : MonoBehaviour {
    /// <summary>
    /// Static, so every Logger instance shares it; two enabled instances would enqueue each message
    /// twice.
    /// </summary>
    static Queue<string> queue = new Queue<string>(6);

    void OnEnable() {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable() {
        Application.logMessageReceived -= HandleLog;
    }

    void OnGUI() {
        GUILayout.BeginArea(new Rect(0, Screen.height - 140, Screen.width, 140));
        foreach (string message in queue) {
            GUILayout.Label(message);
        }
        GUILayout.EndArea();
    }

    void HandleLog(string message, string stackTrace, LogType type) {
        queue.Enqueue(Time.time + " - " + message);
        // Drops the oldest entry once a sixth arrives, keeping the count at five.
        if (queue.Count > 5) {
            queue.Dequeue();
        }
    }
}
