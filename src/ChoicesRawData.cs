/*
 * Describes one choice step of a task, with an image given by file name and texture, and its
 * options, each with a result value, skills and outcome texts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChoicesRawData
{
    public string TextChoice;
    public string ImageFileName;
    public Texture2D Image;
    public List<ChoiceRawData> Choices;
}

[System.Serializable]
public class ChoiceRawData
{
    public string ChoiceText;
    public int ChoiceResult;
    public string ResultPositiveSkill;
    public string ResultNegativeSkill;
    public string ResultDescription;
    public string ResultPositiveText;
    public string ResultNegativeText;
}
