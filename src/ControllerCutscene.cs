/*
 * Plays cutscene videos from StreamingAssets through an AVPro MediaPlayer, using Paths[0] for the
 * first scene, Paths[1] to Paths[3] for the branching second one and Paths[4] for the third. When
 * playback starts, music and sound are saved and muted, and they are restored when it ends. The
 * second cutscene's intro ends frozen near its last frame with two choice buttons, each starting
 * one branch. The branches and the third cutscene advance the PhaseController once their video
 * ends. Escape skips while the video display is shown.
 */
using System.Collections.Generic;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ControllerCutscene : SingletoneBase<ControllerCutscene>
{
    public MediaPlayer mediaPlayer;
    public SettingSoundUI soundUI;
    public DisplayUGUI display;
    public bool isPlay = false;
    public float soundVolume;
    public float musicVolume;
    public List<string> Paths;
    public bool isSelect;
    public Button firstSelect;
    public Button secondSelect;
    public GameObject blackBackground;
    /// <summary>
    /// One-shot callback, run and cleared at the end of the current video.
    /// </summary>
    public UnityAction onVideoEnded;

    [HideInInspector]
    public bool isNowPlayCutsene = false;
    // Start is called before the first frame update
    public void Start()
    {
        mediaPlayer.Events.AddListener(OnMediaPlayerEvent);
    }
    public void PlayCutscene1()
    {
        mediaPlayer.OpenMedia(new MediaPath(Paths[0], MediaPathType.RelativeToStreamingAssetsFolder));
        isSelect = false;
        secondSelect.gameObject.SetActive(false);
        firstSelect.gameObject.SetActive(false);
        isNowPlayCutsene = true;
        blackBackground.SetActive(true);
    }
    public void PlayCutscene3()
    {
        mediaPlayer.OpenMedia(new MediaPath(Paths[4], MediaPathType.RelativeToStreamingAssetsFolder));
        isSelect = false;
        secondSelect.gameObject.SetActive(false);
        firstSelect.gameObject.SetActive(false);
        isNowPlayCutsene = true;
        blackBackground.SetActive(true);
        onVideoEnded = () =>
        {
            SingletoneBase<PhaseController>.instance.ToNextPhase();
        };
    }

    [ContextMenu("2 катсцена")]
    public void PlayCutscene2_0()
    {
        mediaPlayer.OpenMedia(new MediaPath(Paths[1], MediaPathType.RelativeToStreamingAssetsFolder));
        isSelect = true;
        mediaPlayer.Loop = false;
        secondSelect.gameObject.SetActive(false);
        firstSelect.gameObject.SetActive(false);
        // Listeners are cleared before adding so repeated calls do not stack handlers; the buttons
        // stay hidden until the intro video ends.
        secondSelect.onClick.RemoveAllListeners();
        secondSelect.onClick.AddListener(PlayCutscene2_2);
        firstSelect.onClick.RemoveAllListeners();
        firstSelect.onClick.AddListener(PlayCutscene2_1);
        blackBackground.SetActive(true);
        isNowPlayCutsene = true;
    }

    public void PlayCutscene2_1()
    {
        Debug.Log("PlayCutscene2_1");
        mediaPlayer.OpenMedia(new MediaPath(Paths[2], MediaPathType.RelativeToStreamingAssetsFolder));
        isSelect = false;
        secondSelect.gameObject.SetActive(false);
        firstSelect.gameObject.SetActive(false);
        blackBackground.SetActive(true);
        onVideoEnded = () =>
        {
            SingletoneBase<PhaseController>.instance.ToNextPhase();
        };
        isNowPlayCutsene = true;
    }

    public void PlayCutscene2_2()
    {
        Debug.Log("PlayCutscene2_2");
        mediaPlayer.OpenMedia(new MediaPath(Paths[3], MediaPathType.RelativeToStreamingAssetsFolder));
        isSelect = false;
        secondSelect.gameObject.SetActive(false);
        firstSelect.gameObject.SetActive(false);
        blackBackground.SetActive(true);
        onVideoEnded = () =>
        {
            SingletoneBase<PhaseController>.instance.ToNextPhase();
        };
        isNowPlayCutsene = true;
    }

    private void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.Started:
                {
                    isPlay = true;
                    // Requires a canvas named CharactersPanel in the scene, since First throws
                    // otherwise; its override sorting is off while the video plays and back on
                    // when it ends.
                    FindObjectsByType<Canvas>(FindObjectsSortMode.None).Where(x => x.name == "CharactersPanel").First().overrideSorting = false;
                    display.enabled = true;
                    // The current volumes are saved before muting so the end of playback can
                    // restore them.
                    soundVolume = soundUI.soundVolume;
                    musicVolume = soundUI.musicVolume;
                    soundUI.SetMusicVolume(0);
                    soundUI.SetSoundVolume(0);
                    break;
                }
            case MediaPlayerEvent.EventType.FinishedPlaying:
                {
                    OnVideoEnded();
                    soundUI.SetMusicVolume(musicVolume);
                    soundUI.SetSoundVolume(soundVolume);
                    break;
                }
        }
    }

    void OnVideoEnded()
    {
        Debug.Log("Воспроизведение завершено");
        if (isSelect)
        {
            Debug.Log("В режим выбора видео");
            // In choice mode the video is sought to 0.2 seconds before its end and paused 0.1
            // seconds later, leaving the final frame on screen under the buttons; the display and
            // black background stay up and isNowPlayCutsene stays true.
            mediaPlayer.Control.Seek(mediaPlayer.Info.GetDuration() - 0.2f);
            StartCoroutine(RTools.Delay(0.1f, () =>
            {
                mediaPlayer.Pause();
            }));
            secondSelect.gameObject.SetActive(true);
            firstSelect.gameObject.SetActive(true);
            soundUI.SetMusicVolume(musicVolume);
            soundUI.SetSoundVolume(soundVolume);
        }
        else
        {
            isNowPlayCutsene = false;
            mediaPlayer.Pause();
            soundUI.SetMusicVolume(musicVolume);
            soundUI.SetSoundVolume(soundVolume);
            display.enabled = false;
            blackBackground.SetActive(false);
        }
        FindObjectsByType<Canvas>(FindObjectsSortMode.None).Where(x => x.name == "CharactersPanel").First().overrideSorting = true;
        // isPlay stays true for one more second after the end.
        Invoke("ReversPlay", 1f);
        // Cleared after invoking so each callback runs once.
        onVideoEnded?.Invoke();
        onVideoEnded = null;
    }

    void ReversPlay()
    {
        isPlay = false;
    }

    private void Update()
    {
        // Escape ends the video early through the same path as a natural finish, including the
        // pause in choice mode.
        if(Input.GetKeyDown(KeyCode.Escape) && display.enabled)
        {
            OnVideoEnded();
        }
    }
}
