/*
 * Mirrors Unity log messages onto a full-screen IMGUI overlay. Show clears any collected text,
 * makes the overlay visible and registers HandleLog, which appends each message to a lazily
 * created list. OnGUI draws that list while visible, with Hide and Clear buttons. Hiding only
 * stops drawing, so messages keep accumulating until Clear or the next Show.
 */
using UnityEngine;
using System.Collections;

public class DebugOnScreen : MonoBehaviour
{
    // --- MEMBER VARIABLES ---
    bool visible = false;
    ArrayList strings;

    // --- MEMBER FUNCTIONS ---
    public static DebugOnScreen Instance
    {
        get
        {
            // Each access searches the scene and creates a new "DebugOnScreen" object only when
            // none is found, so repeated calls return the same component.
            DebugOnScreen instance = FindObjectOfType(typeof(DebugOnScreen)) as DebugOnScreen;
            if (instance == null)
            {
                GameObject obj = new GameObject("DebugOnScreen", typeof(DebugOnScreen));
                instance = obj.GetComponent(typeof(DebugOnScreen)) as DebugOnScreen;
            }

            return instance;
        }
    }

    public void Show()
    {
        if (strings != null)
        {
            strings.Clear();
        }

        visible = true;
        Application.RegisterLogCallback(HandleLog);
    }

    void HandleLog(string logString, string stack, LogType logType)
    {
        if (strings == null)
        {
            strings = new ArrayList();
        }

        strings.Add(logString);
    }

    void OnGUI()
    {
        if (visible)
        {
            //We are removing the clickthrough here by making the transparent GUI above be a big box
            GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty);

            // The label area stops 100 pixels above the bottom, leaving the strip where the
            // 50-pixel Hide and Clear buttons sit.
            GUILayout.BeginArea(new Rect(10, 10, Screen.width - 20, Screen.height - 100));
            if (strings != null)
            {
                foreach (string s in strings)
                {
                    GUILayout.Label(s);
                }
            }
            GUILayout.EndArea();

            if (GUI.Button(new Rect(Screen.width - 60, Screen.height - 60, 50, 50), "Hide"))
            {
                visible = false;
            }

            if (GUI.Button(new Rect(Screen.width - 120, Screen.height - 60, 50, 50), "Clear"))
            {
                if (strings != null)
                {
                    strings.Clear();
                }
            }
        }
    }
}
