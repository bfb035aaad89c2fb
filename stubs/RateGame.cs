// Stand-in for the RateGame app-store rating prompt plug-in (which can't be had here): no prompt is
// ever due unless a test says so; showing it prints "rate prompt", and Dismiss plays the user
// closing it. Only the members the game's scripts call, plus PromptDue and Dismiss.
using System;
using UnityEngine;

public class RateGameSettings
{
    public string googlePlayBundleID;
    public string iosAppID;
}

public class RateGame
{
    private static RateGame s_Instance;
    private Action m_Callback;

    /// <summary>False unless a test sets it: whether a rating prompt is due.</summary>
    public bool PromptDue;

    public RateGameSettings RateGameSettings = new RateGameSettings();

    public static RateGame Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new RateGame();
            }
            return s_Instance;
        }
    }

    public bool CanShowRate()
    {
        return PromptDue;
    }

    public void ShowRatePopup(Action callback)
    {
        Engine.Print("rate prompt");
        m_Callback = callback;
    }

    /// <summary>For whoever plays the user: the prompt is dismissed and its callback runs once.</summary>
    public void Dismiss()
    {
        PromptDue = false;
        Action callback = m_Callback;
        m_Callback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
