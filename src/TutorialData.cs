using System;
using UnityEngine;

[Serializable]
public class TutorialData
{
    public string tutorialID; // Идентификатор туториала
    [TextArea(3, 5)]
    public string tutorialText; // Текст туториала
    /// <summary>
    /// Nothing in TutorialManager reads this flag, so the same tutorial can be shown again.
    /// </summary>
    public bool showOnce = true; // Показывать только один раз
}
