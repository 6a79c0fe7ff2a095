/*
 * Adapts a character card for the management panel: OnOpen empties it and swaps its click for a
 * no-op, and Init fills it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterUIInManagmentPanelController : MonoBehaviour
{
    public CharacterUIController characterUI;
    public bool isHaveData;
    public CanvasGroup characterCG;
    public float unvisibleAlphaValue;
    public SkillData positiveSkillForBuy;
    void Start()
    {
        characterUI = gameObject.GetComponent<CharacterUIController>();
    }

    public void OnOpen()
    {
        SetVisibleStatus(false);
        isHaveData = false;
        characterUI.customClickInCharacter = (t) => ClickOnCharacter();
        positiveSkillForBuy = null;
    }
    public void Init(CharacterData data)
    {
        // Start is called directly so that characterUI is found even if Init runs before Unity
        // calls Start.
        Start();
        characterUI.Init(data);
        isHaveData = true;
        SetVisibleStatus(false);
    }
    public void ClickOnCharacter()
    {
    }
    public void SetVisibleStatus(bool visible)
    {
        characterCG.alpha = (visible == true ? 1 : unvisibleAlphaValue);
    }

    public void TrySetRandomPositiveSkillForBuy(List<SkillData> skills)
    {
        if (positiveSkillForBuy == null)
        {
            // Picks only once; later calls keep the same skill until OnOpen clears it.
            positiveSkillForBuy = skills[Random.Range(0, skills.Count)];
        }
    }
}
