/*
 * Shows one character's card: portrait, nickname, level, an XP bar sized against its back bar, and
 * ability slots filled from the skill list. Init stores the CharacterData, and Setup redraws the
 * whole card from it. Every skill add or remove edits data.skills and calls Setup again. A click
 * runs customClickInCharacter when another panel has installed one, and otherwise opens the
 * character info panel. Skill gains and losses are rolled against chances held by TagManager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DG;

public class CharacterUIController : MonoBehaviour, IPointerEnterHandler
{
    public RawImage image;
    public Button clickOnCharacter;
    public TMP_Text nameField;
    public TMP_Text level;
    public Image xpBar;
    public Image xpBackBar;
    public CharacterData data;
    public UnityAction<CharacterUIController> customClickInCharacter;
    public Tween changeXPBar;
    public List<AbilityUI> abilities;
    public Color darkImageColor;
    public void Start()
    {
        clickOnCharacter.onClick.AddListener(ClickOnCharacter);
    }
    public void AddCharacter()
    {
        AddNewCharacter();
    }
    public void Init(CharacterData data)
    {
        this.data = data;
        Setup();
    }
    public void Setup()
    {
        image.texture = data.rawData.texture;
        level.text = data.level.ToString();
        nameField.text = data.rawData.nickname;
        SetupXPBar();
        SetupAbilities();
    }
    public void SetupXPBar()
    {
        // Levels above 5 leave percent at 0, so the bar is drawn empty. Up to level 5 the fill is
        // currentXP divided by countXPForLevelUp at the current level, so 30 of 120 gives 0.25.
        float percent = 0f;
        if (data.level <= 5)
        {
            percent = (float)data.currentXP / CharacterManager.instance.countXPForLevelUp[data.level];
        }
        // Only the width changes: it becomes the back bar's width times percent, and the height
        // stays as it was.
        xpBar.GetComponent<RectTransform>().sizeDelta = new Vector2(xpBackBar.GetComponent<RectTransform>().sizeDelta.x * percent, xpBar.GetComponent<RectTransform>().sizeDelta.y);
    }
    public void AddNewCharacter()
    {
        CharacterManager.instance.AddNewCharacter(this);
    }
    public void ClickOnCharacter()
    {
        // A non-null custom handler replaces opening the info panel, and the two branches play
        // different sounds.
        if (customClickInCharacter != null)
        {
            customClickInCharacter?.Invoke(this);
            FindAnyObjectByType<SoundManager>().PlaySound(SoundType.Звук_отправки_охотника_на_задание);
        }
        else
        {
            CharacterInfoPanelController.Instance.Open(this);
            FindAnyObjectByType<SoundManager>().PlaySound(SoundType.Звук_открытия_портрета_охотника);
        }
    }

    public void AnimationSetXP(float percent, UnityAction onEnd = null)
    {
        Vector2 endSize = new Vector2(xpBackBar.GetComponent<RectTransform>().sizeDelta.x * percent, xpBar.GetComponent<RectTransform>().sizeDelta.y);

        // Duration is divided by scaleGameTime, so at scale 2 the fill takes half as long. The
        // tween is kept in changeXPBar, and onEnd runs when it completes.
        changeXPBar = xpBar.GetComponent<RectTransform>().DOSizeDelta(endSize, CharacterManager.instance.timeAnimationAddingXP / TimeController.instance.scaleGameTime).OnComplete(() => onEnd?.Invoke());
    }
    public void SetupAbilities()
    {
        // All slots are hidden first so that slots beyond the current skill count don't keep an
        // earlier skill.
        for (int i = 0; i < abilities.Count; i++)
        {
            abilities[i].Hide();
        }

        for (int i = 0; i < data.skills.Count; i++)
        {
            // Skill i goes to slot i; a null entry leaves its slot hidden and is logged.
            if (data.skills[i] != null)
            {
                abilities[i].SetSkill(data.skills[i]);
            }
            else
            {
                Debug.LogError($"{i} не удалось распознать навык");
            }
        }
    }
    [ContextMenu("AddRandomPositiveSkill")]
    public void AddRandomPositiveSkill()
    {
        AddRandomSkill(true);
    }
    [ContextMenu("AddRandomNegativeSkill")]
    public void AddRandomNegativeSkill()
    {
        AddRandomSkill(false);
    }
    public void AddRandomSkill(bool isPositive)
    {
        if (data.skills.Count >= 3)
        {
            return;
        }
        // TagManager excludes every tag already represented in the skill list, so the pick never
        // repeats a held tag.
        SkillData randomSkill = TagManager.instance.GetRandomNewSkill(data.skills, isPositive);
        AddSkill(randomSkill);
    }
    public void AddNewSkillPerLevelUp()
    {
        // With TagManager's default of 1, every level-up adds a positive skill, subject to the
        // three-skill cap.
        float randomValue = Random.Range(0f, 1f);
        if (randomValue < TagManager.instance.probabilityAddPositiveSkillPerLevelUp)
        {
            AddRandomPositiveSkill();
        }
    }
    public void TryRemoveSkillPerCriticalLose()
    {
        float randomValue = Random.Range(0f, 1f);
        // One roll drives both outcomes, and the negative check runs first. With the defaults 0.1
        // and 0.25, rolls below 0.1 add a negative skill, rolls from 0.1 up to 0.25 remove a
        // positive one, and the rest change nothing.
        if (randomValue < TagManager.instance.probabilityAddNegativeSkillPerCriticalLose)
        {
            AddRandomNegativeSkill();
        }
        else if (randomValue < TagManager.instance.probabilityRemovePositiveSkillPerCriticalLose)
        {
            RemoveRandomPositiveSkill();
        }

    }
    [ContextMenu("RemoveRandomPositiveSkill")]
    public void RemoveRandomPositiveSkill()
    {
        RemoveRandomSkill(true);
    }
    [ContextMenu("RemoveRandomNegativeSkill")]
    public void RemoveRandomNegativeSkill()
    {
        RemoveRandomSkill(false);
    }
    public void RemoveRandomSkill(bool isPositive)
    {
        List<SkillData> allSkill = new List<SkillData>();
        foreach (var skill in data.skills)
        {
            if (skill.isPositive == true && isPositive == true)
            {
                allSkill.Add(skill);
            }
            if (skill.isPositive == false && isPositive == false)
            {
                allSkill.Add(skill);
            }
        }
        if (allSkill.Count <= 0)
        {
            return;
        }
        SkillData randomSkill = allSkill[Random.Range(0, allSkill.Count)];
        RemoveSkill(randomSkill);
    }
    /// <summary>
    /// Skips the add when three skills are already held, the skill is null or already present. Each
    /// change rebuilds the whole card through Setup.
    /// </summary>
    public void AddSkill(SkillData skill)
    {
        if (data.skills.Count >= 3)
        {
            return;
        }
        if (skill == null)
        {
            Debug.LogError("Skill is null");
            return;
        }
        if (data.skills.Contains(skill))
        {
            return;
        }
        data.skills.Add(skill);
        Setup();
    }

    public void RemoveSkill(SkillData skill)
    {
        data.skills.Remove(skill);
        Setup();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void SetDarkImageStatus(bool isDark)
    {
        image.color = isDark ? darkImageColor : Color.white;
    }
}
