/*
 * Plays a random clip from the list on the attached AudioSource.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioSource source;

    private void Start()
    {
        source = GetComponent<AudioSource>();
    }
    
    public void RandomSoundClick()
    {
        // Integer Random.Range excludes its upper bound, so any valid index can be picked.
        source.clip = clips[Random.Range(0, clips.Length)];
        source.Play();
    }
}
