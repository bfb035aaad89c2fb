// Stand-in for the SoundManager audio plug-in for Unity (which can't be had here): nothing is
// heard, so each sound played is printed as one line "sfx: NAME", with only the members the game's
// scripts call. Clip lengths are unknown, so no end-of-sound callback is ever run.
using UnityEngine;

public enum SoundDuckingSetting
{
    DoNotDuck,
}

public static class SoundManager
{
    public delegate void SongCallBack();

    public static void PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
    {
        Play(ClipName(clip));
    }

    public static void PlaySFX(string clipName, bool looping = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
    {
        Play(clipName);
    }

    public static void PlaySFXLoop(GameObject obj, string clipName, bool tillDestroy)
    {
        Play(clipName);
    }

    public static void PlayCappedSFX(string clipName, string cappedID)
    {
        Play(clipName);
    }

    public static void PlayCappedSFX(AudioClip clip, string cappedID)
    {
        Play(ClipName(clip));
    }

    private static string ClipName(AudioClip clip)
    {
        return clip == null ? string.Empty : clip.name;
    }

    private static void Play(string name)
    {
        Engine.Print("sfx: " + name);
    }
}
