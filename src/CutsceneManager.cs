/*
 * Plays branching video cutscenes through an AVProVideo MediaPlayer and stops at timed choice
 * points. PlayCutscene opens and starts the video, then launches MonitorCutscene, which polls
 * playback time each frame. When a choice's trigger time is reached, ShowChoice pauses the video
 * and hands two callbacks to CutsceneUI, and each callback calls PlayCutscene again with the
 * chosen follow-up scene. Awake keeps the first instance as the shared Instance and destroys any
 * later duplicate object.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
    public static CutsceneManager Instance;
    public MediaPlayer mediaPlayer;
    public CutsceneUI cutsceneUI;
    /// <summary>
    /// The scene being played, read by the monitor coroutine and the end log; each PlayCutscene
    /// call replaces it.
    /// </summary>
    private CutsceneData currentCutscene;
    /// <summary>
    /// Keeps the monitor from raising a second choice for the same clip; reset on every
    /// PlayCutscene call.
    /// </summary>
    private bool isChoiceShown = false;

    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(gameObject);
    }

    public void PlayCutscene(CutsceneData cutscene)
    {
        currentCutscene = cutscene;
        isChoiceShown = false;

        // The path is opened as an absolute path or URL, so videoPath must be a full file path or
        // address rather than a project-relative one.
        mediaPlayer.OpenMedia(new MediaPath(cutscene.videoPath, MediaPathType.AbsolutePathOrURL), true);
        mediaPlayer.Play();

        StartCoroutine(MonitorCutscene());
    }

    private System.Collections.IEnumerator MonitorCutscene()
    {
        // The media opens asynchronously, so wait until playback has begun.
        while (!mediaPlayer.Control.IsPlaying()) yield return null;
        while (mediaPlayer.Control.IsPlaying())
        {
            float currentTimeSeconds = (float)mediaPlayer.Control.GetCurrentTime();

            // Choices are checked in list order, and the first one whose time has passed is shown:
            // with triggers at 12 s and 5 s and playback at 5.1 s, the 5 s choice wins.
            foreach (var choice in currentCutscene.choices)
            {
                if (!isChoiceShown && currentTimeSeconds >= choice.triggerTimeSecond)
                {
                    ShowChoice(choice);
                    yield break; // Останавливаем мониторинг, чтобы игрок выбрал
                }
            }
            yield return null;
        }
        // Reached only when playback stops without a choice firing, so a clip that ends in a
        // choice never logs this.
        OnCutsceneEnd();
    }

    private void ShowChoice(CutsceneChoiceEvent choice)
    {
        isChoiceShown = true;
        mediaPlayer.Control.Pause();

        cutsceneUI.ShowChoices(choice.choiceTextA, choice.choiceTextB, 
            () => { PlayCutscene(choice.nextSceneA); },
            () => { PlayCutscene(choice.nextSceneB); });
    }

    private void OnCutsceneEnd()
    {
        Debug.Log($"Cutscene {currentCutscene.cutsceneName} finished.");
    }
}
