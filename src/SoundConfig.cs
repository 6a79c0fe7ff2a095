/*
 * Asset listing the game's sounds, each tied to a SoundType with its clip, volume, loop flag and
 * mixer group; SoundManager reads it at startup.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "SoundConfig", menuName = "Audio/Sound Config")]
public class SoundConfig : ScriptableObject
{
    [System.Serializable]
    public class SoundEntry
    {
        public SoundType type;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public AudioMixerGroup outputGroup; // Группа микшера (Music, SFX, UI)
    }

    public List<SoundEntry> sounds = new List<SoundEntry>();
}
