/*
 * Runtime state of one character: its loaded definition, level, XP, skills and whether it is busy
 * with a task.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterData
{
    public CharacterRawData rawData;
    public int level;
    public int currentXP;
    public List<SkillData> skills = new List<SkillData>();

    public bool isNowInTask = false;

    /// <summary>
    /// Returns false with an empty list once the character has three or more skills; otherwise asks
    /// TagManager for the tags not among those of the owned skills and offers each tag's positive
    /// skill.
    /// </summary>
    public bool IsCanBuyRandomPositiveSkill(out List<SkillData> canByRandomSkill)
    {
        canByRandomSkill = new List<SkillData>();
        if (skills.Count >= 3)
        {
            return false;
        }
        List<TagData> tags = new List<TagData>();
        foreach (SkillData skill in skills)
        {
            tags.Add(SingletoneBase<TagManager>.instance.GetTagData(skill));
        }
        foreach (var tag in SingletoneBase<TagManager>.instance.GetTagListWithoutNonIncluded(tags))
        {
            canByRandomSkill.Add(tag.positiveSkill);
        }
        return true;
    }

    /// <summary>
    /// Appends by title, so a second call adds the start skills again.
    /// </summary>
    public void InitStartSkills()
    {
        foreach (var item in rawData.tags)
        {
            skills.Add(SingletoneBase<TagManager>.instance.GetSkillByTitle(item));
        }
    }
}
