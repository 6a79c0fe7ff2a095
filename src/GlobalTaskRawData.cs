/*
 * Holds one task as read from data: name, icon, tags, difficulty, spawn point, text, requirements,
 * outcome texts, experience, gold, crystall, choice steps and per-outcome skills, plus image file
 * names next to texture fields. TaskData's constructors take its random and story subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GlobalTaskRawData
{
    public string Name;
    public string Icon;
    public List<string> Tags;
    public int Difficulty;
    public string SpawnPoint;

    public string Text;
    public List<string> Requirements;

    public string ResultPositive;
    public string ResultNegative;
    public int Exp;

    public List<ChoicesRawData> Choices;

    public int Gold;
    public int Crystall;

    public List<string> ResultPositiveSkill;
    public List<string> ResultNegativeSkill;
    public string ResultPositiveImageFileName;
    public string ResultNegativeImageFileName;

    public Texture2D ResultPositiveTexture;
    public Texture2D ResultNegativeTexture;

    public string PreviewImageFileName;
    public Texture2D PreviewTexture;
}
