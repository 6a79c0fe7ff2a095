/*
 * Holds the physical and magical tag lists, where each tag pairs one positive and one negative
 * skill, plus the chances used for skill changes on level-up and critical loss. Init marks the
 * isPositive flag of each pair. Random skill picks exclude every tag whose positive or negative
 * skill is already held, so a character gets at most one skill per tag. Lookups by skill or title
 * scan physical tags before magical ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TagManager : SingletoneBase<TagManager>
{

    public List<TagData> physycalTags;
    public List<TagData> magicalTags;

    public float probabilityAddPositiveSkillPerLevelUp = 1f;
    public float probabilityRemovePositiveSkillPerCriticalLose = 0.25f;
    public float probabilityAddNegativeSkillPerCriticalLose = 0.1f;

    public override void Init()
    {
        base.Init();
        foreach (var tag in physycalTags)
        {
            tag.positiveSkill.isPositive = true;
            tag.negativeSkill.isPositive = false;
        }
        foreach (var tag in magicalTags)
        {
            tag.positiveSkill.isPositive = true;
            tag.negativeSkill.isPositive = false;
        }
    }
    public SkillData GetRandomNewSkill(List<SkillData> nonInclude, bool isPositive)
    {
        // Maps each held skill to its tag; an unknown skill maps to null and excludes nothing.
        List<TagData> tagDatas = GetListTagDataByListSkillData(nonInclude);

        return GetRandomSkillFromList(GetTagListWithoutNonIncluded(tagDatas), isPositive);
    }
    
    public static SkillData GetRandomSkillFromList(List<TagData> list, bool isPositive)
    {
        if (isPositive == false)
        {
            // The random tag choice is the same either way; only which side of the pair is
            // returned changes.
            return list[UnityEngine.Random.Range(0, list.Count)].negativeSkill;
        }
        return list[UnityEngine.Random.Range(0, list.Count)].positiveSkill;
    }

    public List<TagData> GetTagListWithoutNonIncluded(List<TagData> nonIncluded)
    {
        List<TagData> result = new List<TagData>();
        foreach (TagData tag in physycalTags)
        {
            result.Add(tag);
        }
        foreach (TagData tag in magicalTags)
        {
            result.Add(tag);
        }
        foreach (TagData tag in nonIncluded)
        {
            // Matches by reference and removes one occurrence per excluded entry.
            TagData needRemove = result.Find(t => { return t == tag; });
            if (needRemove != null)
            {
                result.Remove(needRemove);
            }
        }

        return result;
    }

    public List<TagData> GetListTagDataByListSkillData(List<SkillData> skills)
    {
        List<TagData> tags = new List<TagData>();
        foreach(var skillData in skills)
        {
            tags.Add(GetTagData(skillData));
        }
        return tags;
    }

    public TagData GetTagData(SkillData skill)
    {
        foreach (var t in physycalTags)
        {
            if (t.positiveSkill == skill || t.negativeSkill == skill)
            {
                return t;
            }
        }
        foreach (var t in magicalTags)
        {
            if (t.positiveSkill == skill || t.negativeSkill == skill)
            {
                return t;
            }
        }
        // Logs an error and returns null when the skill belongs to no tag.
        Debug.LogError("Skill not Found");
        return null;
    }

    public List<TagData> GetTagData(List<string> titleTags)
    {
        List<TagData> result= new List<TagData>();
        // Each title adds every tag with that title from both lists, so duplicate titles give
        // duplicate entries.
        foreach(var title in titleTags)
        {
            foreach (var t in physycalTags)
            {
                if (title == t.title)
                {
                    result.Add(t);
                }
            }
            foreach (var t in magicalTags)
            {
                if (title == t.title)
                {
                    result.Add(t);
                }
            }
        }

        return result;
    }
    public SkillData GetSkillByTitle(string title)
    {
        foreach (var t in physycalTags)
        {
            // Within a tag the positive skill is checked first, so a title shared by both sides
            // returns the positive one.
            if (t.positiveSkill.title == title)
            {
                return t.positiveSkill;
            }
            else if (t.negativeSkill.title == title)
            {
                return t.negativeSkill;
            }
        }
        foreach (var t in magicalTags)
        {
            if (t.positiveSkill.title == title)
            {
                return t.positiveSkill;
            }
            else if (t.negativeSkill.title == title)
            {
                return t.negativeSkill;
            }
        }
        // A missing title is logged as info rather than as an error, and null is returned.
        Debug.Log("Skill "+title + " not found");
        return null;
    }
}
