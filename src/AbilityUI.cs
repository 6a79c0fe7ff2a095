/*
 * Shows one skill slot: SetSkill colors the background by whether the skill is positive, sets the
 * icon and fills a hover tip, and the pointer handlers show or hide that tip. The tip holds a long
 * description only on description slots showing a positive skill, and the skill title otherwise.
 * Each show or hide forces an immediate layout rebuild of the tip and its text so the box fits the
 * new content.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;

public class AbilityUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject parentObject;
    public Image backImage;
    public Image icon;
    public Color badSkill;
    public Color goodSkill;

    public GameObject tipObject;
    public TMP_Text tipText;

    public SkillData currentSkillData;

    public bool isDescriptionUI;

    private void Start()
    {
        tipObject.SetActive(false);
    }

    public void Hide()
    {
        parentObject.SetActive(false);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        tipObject.SetActive(true);

        tipObject.SetActive(false);
        tipObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(tipObject.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(tipText.GetComponent<RectTransform>());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tipObject.SetActive(false);

        LayoutRebuilder.ForceRebuildLayoutImmediate(tipObject.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(tipText.GetComponent<RectTransform>());

    }

    public void SetSkill(SkillData skill)
    {
        parentObject.SetActive(true);
        backImage.color = skill.isPositive ? goodSkill : badSkill;

        icon.sprite = skill.sprite;

        currentSkillData = skill;

        if (isDescriptionUI && skill.isPositive)
        {
            tipText.text = SkillsDescription.Skills[currentSkillData.title];
            tipText.enableWordWrapping = true;
            var rect = tipObject.GetComponent<RectTransform>();
            // The text is sized to the tip's width with zero height, with wrapping on and overflow
            // allowed, so a long description grows downward instead of being cut.
            tipText.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.rect.width, 0);
            tipText.overflowMode = TextOverflowModes.Overflow;
        }
        else
        {
            tipText.text = currentSkillData.title;
        }

        // The layout rebuild runs 0.01 seconds later through a coroutine, while the tip is hidden
        // at once, so the slot starts with its tip closed after every call.
        StartCoroutine(RTools.Delay(0.01f, () =>{
            LayoutRebuilder.ForceRebuildLayoutImmediate(tipObject.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(tipText.GetComponent<RectTransform>());
        }));
        tipObject.SetActive(false);
    }
}
