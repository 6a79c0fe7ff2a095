/*
 * Draws the choice popup: image, title, description and one button per option, plus a result panel
 * with text and an image. Buttons report their list index to ChoicePanelController, which stores
 * the pick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChoicesPanelUI : MonoBehaviour
{
    public GameObject panel;
    public RawImage image;
    public TMPro.TMP_Text description;
    public List<ChoiceButtonController> buttons;

    public GameObject resultPanel;
    public TMPro.TMP_Text resultField;
    public RawImage resultImage;
    public Button closeResultPanel;
    public TMPro.TMP_Text Title;
    private void Start()
    {
        foreach (var button in buttons)
        {
            // The index is looked up at click time, and each lambda captures its own button
            // because foreach declares a fresh variable on each pass.
            button.clickButton.onClick.AddListener(() => SelectChoice(buttons.IndexOf(button)));
        }

        closeResultPanel.onClick.AddListener(() => ChoicePanelController.Instance.CloseResult());
    } 

    public void Open(ChoiceData choiceData)
    {
        SetStatusVisible(true);
        Setup(choiceData);
        // SetStatusVisible(true) also showed the result panel, so it is hidden again here.
        resultPanel.SetActive(false);

        FindAnyObjectByType<SoundManager>().PlaySound(SoundType.Звук_появления_дополнительного_выбора);
        Debug.Log("Проиграть Звук_появления_дополнительного_выбора");

    }
    
    public void Setup(ChoiceData choiceData)
    {
        image.texture = choiceData.rawData.Image;
        Title.text = choiceData.NameTask;
        description.text = choiceData.rawData.TextChoice;

        foreach (var button in buttons)
        {
            // Hides all buttons first so that options left over from a longer earlier choice don't
            // stay visible.
            button.SetStatusVisible(false);
        }
        for(int i = 0; i < choiceData.rawData.Choices.Count; i++)
        {
            buttons[i].SetStatusVisible(true);
            buttons[i].Init(choiceData.rawData.Choices[i]);
        }
    }

    public void SetStatusVisible(bool visible)
    {
        panel.SetActive(visible);
        // The result panel shares this toggle, so closing hides both panels.
        resultPanel.SetActive(visible);
    }

    public void SelectChoice(int index)
    {
        ChoicePanelController.Instance.SelectShoice(index);
    }

    public void OpenResultPanel(string text, Texture2D image)
    {
        resultPanel.SetActive(true);
        resultField.text = text;
        resultImage.texture = image;
    }
}
