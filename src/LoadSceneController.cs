using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AsyncOperation = UnityEngine.AsyncOperation;

/// <summary>
/// Loads targetScene asynchronously when the button is pressed.
/// </summary>
public class LoadSceneController : MonoBehaviour
{

    public Button backToMenuButton;

    public string targetScene;
    void Start()
    {
        backToMenuButton.onClick.AddListener(LoadSceneAsync);
    }

    public void LoadSceneAsync()
    {
        // The button locks so that a second press starts no second load.
        backToMenuButton.interactable = false;
        StartCoroutine(LoadSceneCoroutine());
    }
    IEnumerator LoadSceneCoroutine()
    {
        // Начинаем асинхронную загрузку
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(targetScene);
        
        // Проверяем прогресс загрузки
        while (!asyncLoad.isDone)
        {
            Debug.Log($"Loading progress: {asyncLoad.progress * 100}%");
            yield return null;
        }
    }
}
