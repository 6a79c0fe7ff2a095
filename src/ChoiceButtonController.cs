/*
 * One option button of the choice popup: it shows or hides itself and takes its label from a
 * ChoiceRawData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceButtonController : MonoBehaviour
{
    public Button clickButton;
    public TMPro.TMP_Text choiceText;
    public void SetStatusVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void Init(ChoiceRawData choiceRawData)
    {
        choiceText.text = choiceRawData.ChoiceText;
    }
}
