/*
 * Fills the info panel with a character's preview, its comma-separated skill titles and its
 * description; closing hides the panel and notifies CharacterInfoPanelController.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoPanelUI : MonoBehaviour
{
    public Button close;
    public GameObject panel;

    public TMP_Text tags;
    public TMP_Text description;

    public CharacterUIController characterUIController;

    // Start is called before the first frame update
    void Start()
    {
        close.onClick.AddListener(() =>
        {
            Close();
        });
    }

    public void SetStatusVisible(bool visible)
    {
        panel.SetActive(visible);
    }

    public void Open(CharacterUIController characterController)
    {
        SetStatusVisible(true);
        Setup(characterController.data);
    }

    public void Close()
    {
        SetStatusVisible(false);
        CharacterInfoPanelController.Instance.Close();
    }

    public void Setup(CharacterData characterData)
    {
        characterUIController.Init(characterData);
        // Replaces the preview's click handler with one that does nothing.
        characterUIController.customClickInCharacter = _ => { };
        tags.text = "";
        string textTags = "";
        foreach (var item in characterData.skills)
        {
            textTags += item.title + ", ";
        }
        if (textTags.Length > 0)
        {
            // Drops the trailing separator, e.g. skills A and B build "A, B, " and become "A, B";
            // with no skills the text stays empty.
            textTags = textTags[..^2];
        }
        tags.text = textTags;
        description.text = characterData.rawData.description;
    }
}
