/*
 * Holds serializable integer levels for sound, music and overall volume.
 */
using UnityEngine;

[System.Serializable]
public class AudioData
{
    public int SoundVolume;
    public int MusicVolume;
    public int GeneralVolume;
}
