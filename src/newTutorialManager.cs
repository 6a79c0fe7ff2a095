using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class newTutorialManager : MonoBehaviour
{
    [Header("UI компоненты")]
    [SerializeField] private GameObject tutorialPanel; // Панель с текстом и кнопкой
    [SerializeField] private TextMeshProUGUI tutorialText; // Текст для отображения
    [SerializeField] private Button closeButton; // Кнопка для закрытия
    [Header("Настройки туториала")]
    [SerializeField] private TutorialData[] tutorials; // Массив всех возможных туториалов
    [SerializeField] private Animator animator; //Аниматор панели

    private TutorialData currentTutorial; // Текущий активный туториал
    public bool isPauseFromTutorial; // Параметр, отвечающий за паузу из-за тутора

    public static newTutorialManager instance;

    public string CloseTrigger;
    public string ShowBool;

    private void Awake()
    {
        // The last instance to wake wins; there is no duplicate check here.
        instance = this;
        // Привязываем обработчик нажатия на кнопку
        closeButton.onClick.AddListener(CloseTutorial);

        // Скрываем панель при старте
        tutorialPanel.SetActive(false);
    }

    // Метод для запуска туториала
    public void ShowTutorial(string tutorialID)
    {
        Debug.Log("Пытаемся запустить туториал");
        TutorialData tutorial = GetTutorialData(tutorialID);

        if (tutorial != null)
        {
            isPauseFromTutorial = true;
            // A hide still pending from the last close must not hide this tutorial.
            StopAllCoroutines();
            Debug.Log("Туториал: " + tutorialID);
            tutorialPanel.SetActive(true); // Показываем панель
            // The first child must carry an Image, because CloseTutorial and RaycastTarget read it
            // without a null check.
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            animator.enabled = true;
            // The tutorial ID doubles as an Animator trigger name, so every ID needs a matching
            // trigger on the controller.
            animator.SetTrigger(tutorial.tutorialID);
            currentTutorial = tutorial;
            tutorialText.text = tutorial.tutorialText; // Устанавливаем текст
            closeButton.gameObject.SetActive(true);
            // ShowBool is fired as a trigger despite its name, so the Animator parameter must be a
            // trigger.
            animator.SetTrigger(ShowBool);
        }
    }

    // Закрытие туториала
    public void CloseTutorial()
    {
        Debug.Log("Прикрыть лавочку туториала");

        // Clicks stop reaching the panel during the close animation; RaycastTarget turns them back
        // on, for example from an animation event.
        tutorialPanel.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
        animator.SetTrigger(CloseTrigger); // Запускаем анимацию закрытия
        // The pause flag clears at once, before the panel hides.
        isPauseFromTutorial = false;
        StartCoroutine(DisablePanelAfterAnimation());
    }

    public void RaycastTarget()
    {
        tutorialPanel.transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
    }

    private TutorialData GetTutorialData(string id)
    {
        foreach (var tutorial in tutorials)
        {
            if (tutorial.tutorialID == id)
            {
                return tutorial;
            }
        }
        return null;
    }


    private System.Collections.IEnumerator DisablePanelAfterAnimation()
    {
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
        tutorialPanel.SetActive(false);
    }
}
