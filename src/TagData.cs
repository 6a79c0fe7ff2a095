/*
 * Serializable tag with a title and its paired positive and negative skills.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TagData
{
    public string title;
    public SkillData positiveSkill;
    public SkillData negativeSkill;
}
