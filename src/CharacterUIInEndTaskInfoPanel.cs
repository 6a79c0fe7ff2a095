/*
 * Fills one slot of the task-result panel with a character's name, the XP gained and before/after
 * XP bars. Setup reads the current task from EndTaskInfoPanelController, so that panel's
 * currentTask must be set before Init.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterUIInEndTaskInfoPanel : MonoBehaviour
{
    public GameObject parent;
    public bool isHaveData;
    public TMP_Text characterName;
    public TMP_Text xp;
    public Image charXP;
    public Image nextXP;
    public CharacterData characterData;
    public InfoCharacterXP info;
    void Start()
    {
        parent = transform.GetChild(0).gameObject;
    }

    public void OnOpen()
    {
        parent.SetActive(false);
        isHaveData = false;
    }
    public void Init(CharacterData data, InfoCharacterXP info)
    {
        parent.SetActive(true);
        this.characterData = data;
        isHaveData = true;

        this.info = info;

        Setup();
    }
    public void Setup()
    {
        characterName.text = characterData.rawData.characterName;
        if (EndTaskInfoPanelController.Instance.currentTask.result.isWin)
        {
            xp.text = "+" + EndTaskInfoPanelController.Instance.currentTask.taskOnMapController.data.rewardData.experience;
            int value = info.currentXP + info.experience;
            // XP is treated as 100 per level: 80 + 50 gives 130, a level-up that leaves 30, so the
            // old bar shows 0 and the new one 0.3. A total of exactly 100 is not a level-up.
            bool isLevelUp = value > 100;
            while (value > 100)
            {
                value -= 100;
            }
            charXP.fillAmount = isLevelUp ? 0f : info.currentXP / 100f;
            nextXP.fillAmount = value / 100f;
        }
        else
        {
            xp.text = "";
        }
    }
}
