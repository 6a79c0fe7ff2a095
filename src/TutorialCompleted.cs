/*
 * Prints OK to the console whenever this UI element is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialCompleted : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        print("OK");
    }
}
