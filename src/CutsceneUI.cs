/*
 * Shows a two-option choice overlay and turns each button press into a caller-supplied action. The
 * canvas group is made visible and clickable, the labels are filled, and each button hides the
 * overlay before running its action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CutsceneUI : MonoBehaviour
{
    public CanvasGroup choiceGroup;
    public Button choiceAButton, choiceBButton;
    public Text choiceAText, choiceBText;

    public void ShowChoices(string textA, string textB, Action onA, Action onB)
    {
        choiceAText.text = textA;
        choiceBText.text = textB;

        choiceGroup.alpha = 1;
        choiceGroup.interactable = true;
        choiceGroup.blocksRaycasts = true;

        // Clearing old listeners first stops callbacks from earlier choices from running again on
        // the next click.
        choiceAButton.onClick.RemoveAllListeners();
        choiceBButton.onClick.RemoveAllListeners();

        // Hiding comes before the callback, so a callback that reopens the overlay is not undone.
        choiceAButton.onClick.AddListener(() => { HideChoices(); onA?.Invoke(); });
        choiceBButton.onClick.AddListener(() => { HideChoices(); onB?.Invoke(); });
    }

    private void HideChoices()
    {
        choiceGroup.alpha = 0;
        choiceGroup.interactable = false;
        choiceGroup.blocksRaycasts = false;
    }
}
