/*
 * Starts the game scene's managers in a set order. It registers each manager's static instance,
 * loads data, hides the start-of-game objects and, in the scene named Game, starts the game at
 * once. StartGame waits each frame until TextureLoaderManager reports all data loaded, then
 * initializes the remaining managers, shows the hidden objects and sets the StartDay phase. When
 * the game is entered from the menu, StartMenuControllerUI calls StartGame instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SingletoneManager : MonoBehaviour
{
    public static SingletoneManager instance;

    public TextureLoaderManager textureLoaderManager;
    public TaskManager taskManager;
    public CharacterManager characterManager;
    public TagManager tagManager;
    public TutorialManager tutorialManager;
    public TimeController timeController;
    public PhaseController phaseController;
    public GoldController goldController;
    public CrystallController crystallController;
    public ControllerCutscene cutsceneController;

    [Header("StartGame")]
    public List<GameObject> activateOnStartGame;
    private void Awake()
    {
        // Instances are registered first so that the Init and LoadData calls after it can reach
        // other managers through SingletoneBase<T>.instance.
        InitSingletones();
        taskManager.Init();
        LoadData();
        phaseController.Init();
        instance = this;

        foreach(var go in activateOnStartGame)
        {
            // Hidden until loading finishes; CheckAllLoad turns them back on.
            go.SetActive(false);
        }

        if (SceneManager.GetActiveScene().name == "Game")
        {
            StartGame();
        }
    }
    public void InitSingletones()
    {
        textureLoaderManager.InitSingletone(textureLoaderManager);
        tagManager.InitSingletone(tagManager);
        taskManager.InitSingletone(taskManager);
        tutorialManager.InitSingletone(tutorialManager);
        characterManager.InitSingletone(characterManager);
        timeController.InitSingletone(timeController);
        phaseController.InitSingletone(phaseController);
        goldController.InitSingletone(goldController);
        crystallController.InitSingletone(crystallController);
        cutsceneController.InitSingletone(cutsceneController);
    }


    public void LoadData()
    {
        // TextureLoaderManager is initialized before the managers that load data.
        textureLoaderManager.Init();
        taskManager.LoadData();
        tutorialManager.LoadData();
        characterManager.LoadData();
    }
    public void Init()
    {
        tutorialManager.Init();
        characterManager.Init();
        tagManager.Init();
        timeController.Init();
        goldController.Init();
        crystallController.Init();
    }

    public void StartGame()
    {
        StartCoroutine(CheckAllLoad());
    }

    public IEnumerator CheckAllLoad()
    {
        while (!SingletoneBase<TextureLoaderManager>.instance.IsAllDataLoaded())
        {
            yield return new WaitForEndOfFrame();
        }

        // These managers initialize only after loading completes; TaskManager and PhaseController
        // were already initialized in Awake.
        Init();

        foreach (var go in activateOnStartGame)
        {
            go.SetActive(true);
        }
        phaseController.SetPhase(PhaseType.StartDay);
    }
}
