using System;
using UnityEngine;
[Serializable]
public class TutorialStep
{
    public string stepName;                 // Имя шага
    public GameObject targetImage;         // Картинка
    public Sprite MaskImage;               // Маска
    public string description;             // Описание шага
    public bool isBlackbackgroundOpen;           // Когда открывается окно ставить true, а когда закрывается false
    public bool isRenderToOkButton;        // Отслеживание нажатия ОК в окошке открывания
    /// <summary>
    /// An Enter step completes on hover, without a click.
    /// </summary>
    public TypeEvent typeEvent;            // ВАААААЖНО если стоит ентер, то нужна обязательно кнопка
    public Vector3 highlightOffset = Vector3.zero; // Отступ для подсветки
    public Vector2 highlightScale;         // Масштаб подсветки
    public GameObject closeObject;         // Открывающийся объект (обучающее, подсказки)
    public event Action<TutorialStep> OnStepCompleted;
    public bool isPause;                   // Паузит всё
    public bool isComplete;                // Пройден ли шаг

    // Метод для завершения этапа
    public void CompleteStep()
    {
        // Listeners run before isComplete is set, so they still see the step as unfinished.
        if (OnStepCompleted != null)
        {
            OnStepCompleted(this); 
        }
        // Calling this again raises the event again; the flag does not guard against repeats.
        isComplete = true; // Устанавливаем флаг, что этап завершён
    }
}
