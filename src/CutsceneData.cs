/*
 * Describes a cutscene: its name, video path and timed two-way choices, each pointing to the next
 * CutsceneData for option A or B.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CutsceneChoiceEvent
{
    public float triggerTimeSecond;
    public string choiceTextA;
    public string choiceTextB;
    public CutsceneData nextSceneA;
    public CutsceneData nextSceneB;
}

public class CutsceneData : MonoBehaviour
{
    public string cutsceneName;
    public string videoPath;
    public List<CutsceneChoiceEvent> choices = new List<CutsceneChoiceEvent>();
}
