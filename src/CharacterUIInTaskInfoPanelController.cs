/*
 * Turns a character card into a selection slot of the task info panel. OnOpen empties the slot and
 * Init fills it. Clicking a filled slot empties it and tells TaskInfoPanelController to repack the
 * slots.
 */
using UnityEngine;

public class CharacterUIInTaskInfoPanelController : MonoBehaviour
{
    public CharacterUIController characterUI;
    public GameObject parent;
    public bool isHaveData;
    private void Awake()
    {
        CollectUI();
    }
    public void CollectUI()
    {
        characterUI = gameObject.GetComponent<CharacterUIController>();
        // The visible content is the card's first child, so hiding it leaves the slot object
        // itself active.
        parent = characterUI.transform.GetChild(0).gameObject;
    }

    public void OnOpen()
    {
        parent.SetActive(false);
        isHaveData = false;
        characterUI.customClickInCharacter = (t) => Unselect();
    }
    public void Init(CharacterData data)
    {
        parent.SetActive(true);
        characterUI.Init(data);
        isHaveData = true;
    }

    public void Unselect()
    {
        if (isHaveData==false)
        {
            return;
        }
        parent.SetActive(false);
        isHaveData = false;
        TaskInfoPanelController.Instance.OnUnselectCharacter(characterUI);
    }
}
