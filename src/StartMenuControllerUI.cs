/*
 * Drives the start menu. It wires the menu and exit-confirmation buttons, preloads the game scene
 * additively with activation held back, and enables the start button once loading reaches Unity's
 * 0.9 ready point. Pressing start lets the scene activate, makes it the active scene, unloads the
 * menu and hands over to SingletoneManager.StartGame.
 */
using DG.Tweening.Core.Easing;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartMenuControllerUI : MonoBehaviour
{
    [Header("General Menu")]
    public Button startGameButton;
    public Button openSettingButton;
    public Button openExitPanelButton;

    [Header("Exit Confirmation")]
    public GameObject panelExit;
    public Button exitButton;
    public Button backExitPanelButton;

    public SettingSoundUI settingSoundUI;


    public string targetScene;
    public string menuScene;
    public Image progressMask;

    private AsyncOperation asyncLoad;

    private void Start()
    {
        startGameButton.onClick.AddListener(StartGame);
        openSettingButton.onClick.AddListener(settingSoundUI.Open);
        openExitPanelButton.onClick.AddListener(OpenExitPanel);
        exitButton.onClick.AddListener(ExitGame);
        backExitPanelButton.onClick.AddListener(CloseExitPanel);

        // Loading starts at once while the start button stays off until LoadSceneTask enables it;
        // timeScale is set to 1 so scaled-time code runs normally.
        LoadAdditiveScenesAsync();
        startGameButton.interactable = false;
        Time.timeScale = 1;
    }
    public void OpenExitPanel()
    {
        panelExit.SetActive(true);
    }

    public void CloseExitPanel()
    {
        panelExit.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
    public void StartGame()
    {

        // Ignores clicks made before loading has begun.
        if (asyncLoad == null)
            return;

        asyncLoad.allowSceneActivation = true;
        // Disabled so that a second click can't start another activation coroutine.
        startGameButton.interactable = false;
        StartCoroutine(ActivateGameScene());

    }
    private IEnumerator ActivateGameScene()
    {
        // Ждём, пока сцена реально загрузится
        while (!asyncLoad.isDone)
            yield return null;

        // Установим её как активную
        var targetSceneRef = SceneManager.GetSceneByName(targetScene);
        // The game scene becomes active before the menu is unloaded, so the menu is not the active
        // scene when it goes.
        if (targetSceneRef.IsValid())
        {
            SceneManager.SetActiveScene(targetSceneRef);
        }

        // Выгружаем меню
        SceneManager.UnloadSceneAsync(menuScene);

        // SingletoneManager lives in the game scene, and its Awake has run by the time loading is
        // done.
        SingletoneManager.instance.StartGame();
    }

    public async void LoadSceneAsync()
    {
        StartCoroutine(LoadSceneCoroutine());
    }

    private IEnumerator LoadSceneCoroutine()
    {
        asyncLoad = SceneManager.LoadSceneAsync(targetScene);
        asyncLoad.allowSceneActivation = false;

        // While allowSceneActivation is false, isDone stays false, so this loop logs progress
        // until StartGame allows activation.
        while (!asyncLoad.isDone)
        {
            Debug.Log($"Loading progress: {asyncLoad.progress * 100f}%");
            yield return null;
        }
    }
    private async void LoadAdditiveScenesAsync()
    {

        await LoadSceneTask(targetScene);
    }
    private async Task LoadSceneTask(string sceneName)
    {
        asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        asyncLoad.allowSceneActivation = false;

        // Progress stops at 0.9 while activation is held back, so that value, not isDone, means
        // ready; Task.Yield hands control back to Unity between checks.
        while (asyncLoad.progress < 0.9f)
        {
            await Task.Yield();
        }
        startGameButton.interactable = true;
    }
}
