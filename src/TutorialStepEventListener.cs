/*
 * Ties one tutorial step to one target object. SubscribeToImage stores the step and the target and
 * adds an EventTrigger entry for either a click or a pointer enter. When that event fires, the
 * handler activates the step's closeObject if one is set and completes the step.
 * UnsubscribeFromImage clears the target's triggers and both references, after which the handlers
 * do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialStepEventListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    public GameObject currentTargetImage; // Текущая картинка для отслеживания нажатий
    public TutorialStep currentStep;     // Текущий шаг обучения

    // Метод подписки на события для картинки
    public void SubscribeToImage(GameObject image, TutorialStep step, TypeEvent typeEvent)
    {
        currentTargetImage = image;
        currentStep = step;

        // An existing EventTrigger is reused, so repeated subscriptions add entries to one
        // component.
        EventTrigger trigger = image.gameObject.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = image.gameObject.AddComponent<EventTrigger>();
        }

        EventTrigger.Entry entry = new EventTrigger.Entry();

        // Подписка на событие нажатия
        if (typeEvent == TypeEvent.Click)
        {
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((data) => { OnPointerClick((PointerEventData)data); });
        }
        // Подписка на событие наведения курсора
        else if (typeEvent == TypeEvent.Enter)
        {
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener((data) => { OnPointerEnter((PointerEventData)data); });
        }

        // For a typeEvent other than Click or Enter, the entry is still added but has no listener,
        // so it never completes the step.
        trigger.triggers.Add(entry); // Добавляем событие в триггер
    }

    public void UnsubscribeFromImage(GameObject image)
    {
        if (image != null)
        {
            EventTrigger trigger = image.gameObject.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                // This removes every entry on the trigger, not only the one added by
                // SubscribeToImage.
                trigger.triggers.Clear(); // Очищаем все подписки на события
            }
        }

        currentTargetImage = null; // Сбрасываем текущую картинку
        currentStep = null;        // Сбрасываем текущий шаг
    }

    // Обработка наведения курсора
    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log($"{currentStep}   {currentTargetImage} {eventData.pointerEnter.name}");
        if (currentStep != null && currentTargetImage != null)
        {
            if (currentStep.closeObject != null)
            {
                currentStep.closeObject.SetActive(true);
            }
            // The step stays subscribed, so each further enter completes it again and raises
            // OnStepCompleted again.
            currentStep.CompleteStep();
        }
    }

    // Обработка нажатия на картинку
    public void OnPointerClick(PointerEventData eventData)
    {
        // Unlike OnPointerEnter, a click counts only when eventData.pointerClick is the target
        // object itself.
        if (currentStep != null && currentTargetImage != null && eventData.pointerClick == currentTargetImage.gameObject)
        {
            if (currentStep.closeObject != null)
            {
                currentStep.closeObject.SetActive(true);
            }
            currentStep.CompleteStep();
        }
    }

}
