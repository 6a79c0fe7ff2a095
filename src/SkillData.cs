/*
 * Skill entry with a title, a sprite and a positive flag. Its kind is found by asking TagManager
 * for the skill's TagData and checking whether that tag is listed among the physical or magical
 * tags.
 */
using UnityEngine;

[System.Serializable]
public class SkillData
{
    public string title;
    public Sprite sprite;
    public bool isPositive;
    public bool IsPhysical
    {
        get
        {
            // Find returns null when the skill's tag is not in the list, which makes this false.
            return SingletoneBase<TagManager>.instance.physycalTags.Find(t => t == SingletoneBase<TagManager>.instance.GetTagData(this)) != null;
        }
    }
    public bool IsMagical
    {
        get
        {
            return SingletoneBase<TagManager>.instance.magicalTags.Find(t => t == SingletoneBase<TagManager>.instance.GetTagData(this)) != null;
        }
    }
}
