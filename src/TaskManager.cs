/*
 * Loads task definitions from StreamingAssets, places them on map spawn points and runs the tasks
 * that players send characters on. Random tasks are JSON files; story tasks are folders holding a
 * JSON file plus images. Two coroutine generators read the kits filled by LoadData and the spawn
 * points found by Init: story tasks appear once their game minute is reached, and random tasks
 * appear at random intervals on a free spawn point. StartTask wraps an accepted spawn point in a
 * TaskInProgress that runs travel, work and return phases, then rolls the result and hands out
 * rewards. Both generators share the first-task tutorial flag and read the spawn points'
 * isHaveTask and isNowDoing flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TaskManager : SingletoneBase<TaskManager>
{
    [Header("Config")]
    public string pathToRandomTasks;

    /// <summary>
    /// Folder under StreamingAssets in which each subdirectory is one story task; storyTaskFileName
    /// is the JSON file read from every one of them.
    /// </summary>
    public string pathToStoryTaks;
    public string storyTaskFileName;
    public Coroutine generatorStoryTasks;

    [Header("RandomTasks")]
    public List<RandomTaskDiff> randomTaskDiffs;

    public Action GenerateNewTasks;
    /// <summary>
    /// Min (x) and max (y) seconds a random task stays on the map; TaskOnMapController.InitTime
    /// draws its own value from this range.
    /// </summary>
    public Vector2 randomTimeForRandomTask;
    /// <summary>
    /// Min (x) and max (y) seconds GeneratorRandomTasks waits before each new random task.
    /// </summary>
    public Vector2 randomTimeGenerationRandomTask;
    public Coroutine generatorRandomTasks;

    [Header("StoryTasks")] public List<TaskData> storyTasksKit = new List<TaskData>();
    public List<TaskData> randomTaskKit = new List<TaskData>();

    [Header("Global")] public List<TaskData> showsTasks = new List<TaskData>();

    public List<TaskOnMapController> taskOnMapControllers;

    public bool isGenerateRandomTasks;
    public bool isGenerateStoryTasks;

    [Header("TaskInProgress")]
    public List<TaskInProgress> tasksInProgress; //Список заданий, которые происходят в данный момент

    /// <summary>
    /// Only the story generator checks this; the random generator ignores it.
    /// </summary>
    public bool isPauseGenerateTask;

    /// <summary>
    /// Shared by both generators so that only the first task to appear, random or story, starts the
    /// tutorial; Init sets it back to true.
    /// </summary>
    public bool firstTaskTutorialFlag;

    public string nameTutorialStep;


    public SoundManager soundManager;

    /// <summary>
    /// Spawn points are collected here, so any TaskOnMapController created after Init is not seen
    /// by the generators or KillNonStartedTasks.
    /// </summary>
    public override void Init()
    {
        base.Init();
        SetTasksOnMap();

        firstTaskTutorialFlag = true;
        soundManager=GameObject.FindAnyObjectByType<SoundManager>();
    }

    public override void LoadData()
    {
        base.LoadData();
        LoadStoryTasks();
        LoadRandomTasks();
    }

    public void SetTasksOnMap()
    {
        taskOnMapControllers = GameObject.FindObjectsByType<TaskOnMapController>(FindObjectsSortMode.None).ToList();
    }

    /// <summary>
    /// Builds the in-progress record and its UI entry, marks the characters and spawn point as busy
    /// through TaskInProgress.Init, then starts the phase chain.
    /// </summary>
    public void StartTask(TaskOnMapController taskOnMapController, List<CharacterData> characterData)
    {
        var newTaskUI = TaskInProgressUIManager.Instance.CreateNewTaskInProgress();
        var newTask = new TaskInProgress
        {
            taskOnMapController = taskOnMapController, characterData = characterData, taskInProgressUI = newTaskUI
        };
        newTask.Init();

        // Each phase starts the next one from its callback and overwrites taskProgressCoroutine,
        // so this field always holds the phase now running; the return phase calls
        // TaskInProgress.EndTask itself.
        newTask.taskProgressCoroutine = StartCoroutine(newTask.GoToProgress(() =>
        {
            newTask.taskProgressCoroutine = StartCoroutine(newTask.DoingProgress(() =>
            {
                newTask.taskProgressCoroutine = StartCoroutine(newTask.GoToBackProgress());
            }));
        }));

        tasksInProgress.Add(newTask);
    }

    public void EndTask(TaskInProgress taskInProgress)
    {
        tasksInProgress.Remove(taskInProgress);
    }

    public void HideTaskFromListTaskInProgress(TaskInProgress taskInProgress)
    {
        Destroy(taskInProgress.taskInProgressUI.gameObject);
    }

    /// <summary>
    /// Clears spawn points whose task is shown but not yet accepted; tasks already being done are
    /// left running.
    /// </summary>
    public void KillNonStartedTasks()
    {
        foreach (var task in taskOnMapControllers)
        {
            if (task.isHaveTask && !task.isNowDoing)
            {
                task.DisableTask();
            }
        }
    }

    public bool IsHaveTaskInDoingNow()
    {
        return taskOnMapControllers.Any(c => c.isHaveTask && c.isNowDoing);
    }

    #region Random Tasks

    public void LoadRandomTasks()
    {
        // Every file in the folder becomes one TaskData in randomTaskKit; the kit is appended to,
        // so calling this twice duplicates entries.
        var files = Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, pathToRandomTasks));
        foreach (var filePath in files)
        {
            var fileContent = File.ReadAllText(filePath);
            // The substring check runs on the full path, so it drops Unity .meta files, the
            // Test.json written by CreateTestRandomTask, and any file whose folder path contains
            // "Test".
            if (filePath.Contains("Test") || filePath.Contains("meta")) continue;
            var newTaskData = new TaskData(JsonUtility.FromJson<RandomTaskRawData>(fileContent));
            randomTaskKit.Add(newTaskData);
        }
    }

    [ContextMenu("CreateTestRandomTask")]
    public void CreateTestRandomTask()
    {
        var newTask = new RandomTaskRawData();
        var newTaskJson = JsonUtility.ToJson(newTask);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, pathToRandomTasks, "Test.json"), newTaskJson);
    }

    /// <summary>
    /// Loops until StopGenerateRandomTask; WaitForSeconds uses scaled game time, e.g. a range of
    /// (20, 40) gives one new task every 20 to 40 seconds.
    /// </summary>
    public IEnumerator GeneratorRandomTasks()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(randomTimeGenerationRandomTask.x,
                randomTimeGenerationRandomTask.y));
            GenerateRandomTask();
        }
    }

    public void GenerateRandomTask()
    {
        // The same TaskData object can be drawn again later, so its state (such as choices'
        // isWasGenerate) carries over between appearances.
        var task = randomTaskKit[Random.Range(0, randomTaskKit.Count)];
        // Only spawn points without a task are candidates; when none are free, this tick adds
        // nothing and the generator waits for the next interval.
        var freeMap = taskOnMapControllers.FindAll(t => !t.isHaveTask);
        if (freeMap == null || freeMap.Count == 0) return; //Если все места заняты
        var taskOnMap = freeMap[Random.Range(0, freeMap.Count)];
        taskOnMap.Init(task);
        taskOnMap.Setup();
        taskOnMap.StartTimer();
        // Points the tutorial step named nameTutorialStep at this spawn point before starting the
        // tutorial, so the step highlights the task that just appeared.
        if (taskOnMap != null && firstTaskTutorialFlag)
        {
            firstTaskTutorialFlag = false;
            var tutorialManager = FindAnyObjectByType<TutorialManager>();
            tutorialManager.tutorialSteps.Find(x => x.stepName == nameTutorialStep).targetImage =
                taskOnMap.gameObject;
            tutorialManager.StartTutorial();
        }
    }

    /// <summary>
    /// Does nothing when random generation is switched off in the inspector; calling it twice
    /// starts a second loop and loses the handle to the first.
    /// </summary>
    public void StartGenerateRandomTasks()
    {
        if (!isGenerateRandomTasks) return;
        generatorRandomTasks = StartCoroutine(GeneratorRandomTasks());
    }

    public void StopGenerateRandomTask()
    {
        if (generatorRandomTasks != null)
        {
            StopCoroutine(generatorRandomTasks);
            generatorRandomTasks = null;
        }
    }

    #endregion

    #region Story Tasks

    public void LoadStoryTasks()
    {
        // Each subdirectory must contain storyTaskFileName plus the preview, result and choice
        // images named inside that JSON.
        var dirs = Directory.GetDirectories(Path.Combine(Application.streamingAssetsPath, pathToStoryTaks));
        foreach (var dir in dirs)
        {
            var fileContent = File.ReadAllText(Path.Combine(dir, storyTaskFileName));
            // The check is made after the read, so a subdirectory is skipped only after its JSON
            // has been opened.
            if (dir.Contains("Test") || dir.Contains("meta")) continue;
            var rawData = JsonUtility.FromJson<StoryTaskRawData>(fileContent);
            var newStoryTask = new TaskData(rawData);

            storyTasksKit.Add(newStoryTask);

            // Textures load asynchronously and are assigned in callbacks, so the texture fields
            // stay unset until each load completes.
            RTools.LoadTextureFromFileAsync(Path.Combine(dir, rawData.PreviewImageFileName),
                loadedTex => { newStoryTask.previewTexture = loadedTex; });
            RTools.LoadTextureFromFileAsync(Path.Combine(dir, rawData.ResultPositiveImageFileName),
                loadedTex => { newStoryTask.resultPositiveTexture = loadedTex; });
            RTools.LoadTextureFromFileAsync(Path.Combine(dir, rawData.ResultNegativeImageFileName),
                loadedTex => { newStoryTask.resultNegativeTexture = loadedTex; });

            LoadChoicesTextures(newStoryTask, dir);
        }
    }

    /// <summary>
    /// Loads one image per choice from the task's folder into that choice's raw data.
    /// </summary>
    public void LoadChoicesTextures(TaskData taskData, string taskPath)
    {
        foreach (var choice in taskData.choices)
        {
            RTools.LoadTextureFromFileAsync(Path.Combine(taskPath, choice.rawData.ImageFileName),
                loadedTex => { choice.rawData.Image = loadedTex; });
        }
    }

    /// <summary>
    /// Every frame, unless paused, spawns each story task whose start minute has been reached;
    /// several tasks can spawn in the same frame.
    /// </summary>
    public IEnumerator GeneratorStoryTasks()
    {
        while (true)
        {
            if (!isPauseGenerateTask)
            {
                foreach (var task in storyTasksKit)
                {
                    if (task.isWasGenerate) continue;
                    if (TimeController.instance.gameTimeMinutes < task.timeMinuteStart) continue;
                    GenerateStoryTask(task);
                    // Set even when GenerateStoryTask returned early, so a story task whose spawn
                    // point is busy or unset at that moment is never retried.
                    task.isWasGenerate = true;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    public void StartGenerateStoryTasks()
    {
        if (!isGenerateStoryTasks) return;
        generatorStoryTasks = StartCoroutine(GeneratorStoryTasks());
    }

    public void StopGenerateStoryTask()
    {
        if (generatorStoryTasks != null)
        {
            StopCoroutine(generatorStoryTasks);
            generatorStoryTasks = null;
        }
    }

    public int counterTask = 0;
    
    /// <summary>
    /// counterTask counts every attempt, including ones that fail below, so the eleventh call
    /// triggers the branch whether or not earlier tasks spawned.
    /// </summary>
    public void GenerateStoryTask(TaskData newTask)
    {
        Debug.Log("Try generate story task number " + (++counterTask) + ": " + newTask.name);

        if (counterTask == 11) //Костыль. На 11-ом задании что-то пошло не так, поэтому просто так убираем проблему
        {
            newTutorialManager.instance.ShowTutorial("FractionDay2");
            newTutorialManager.instance.RaycastTarget();
        }

        // Story tasks use the fixed spawn point stored in their data rather than a random free
        // one.
        TaskOnMapController selectedTaskOnMap = newTask.spawnPoint;
        if (selectedTaskOnMap == null)
        {
            Debug.LogError("selectedTaskOnMap Оказался равен null. " + newTask.name);
            return;
        }

        // A spawn point counts as busy if it shows a task or one is being done there.
        if (selectedTaskOnMap.isHaveTask || selectedTaskOnMap.isNowDoing)
        {
            Debug.LogWarning("Spawn pont for task: " + newTask.name + " is busy. Cannot generate task.");
            return;
        }

        selectedTaskOnMap.Init(newTask);
        selectedTaskOnMap.Setup();
        selectedTaskOnMap.StartTimer();
        // Unlike GenerateRandomTask, story tasks play the appearance sound.
        soundManager.PlaySound(SoundType.Звук_появления_задания);
        if (selectedTaskOnMap != null && firstTaskTutorialFlag)
        {
            firstTaskTutorialFlag = false;
            var tutorialManager = FindAnyObjectByType<TutorialManager>();
            tutorialManager.tutorialSteps.Find(x => x.stepName == nameTutorialStep).targetImage =
                selectedTaskOnMap.gameObject;
            tutorialManager.StartTutorial();
        }
    }

    #endregion
}

/// <summary>
/// Difficulty value paired with a list of day numbers.
/// </summary>
[Serializable]
public class RandomTaskDiff
{
    public int difficulty;
    public List<int> days;
}

[Serializable]
public class TaskInProgress
{
    public TaskOnMapController taskOnMapController; //Ссылка на задание выбранное из Task на карте
    public List<CharacterData> characterData; //Ссылка на персонажей, выбранных для задания

    public TaskInProgressUI taskInProgressUI; //Ссылка на UI плашку для заданий

    public TaskInProgressPhase currentPhase;
    public Coroutine taskProgressCoroutine;
    /// <summary>
    /// Shared by all three phases; each phase resets it to its own duration before counting down.
    /// </summary>
    public float leftTime;
    public UnityAction onStart;
    public UnityAction onEnd;
    public ResultTask result;
    /// <summary>
    /// While true, every phase stops counting down and the on-screen timer freezes.
    /// </summary>
    public bool isPauseTimerTask;
    public TaskData taskData;

    /// <summary>
    /// Must run before any phase coroutine: it marks the characters as busy, dims their portraits
    /// and calls OnStartTask, which makes the spawn point stop its own display timer.
    /// </summary>
    public void Init()
    {
        taskInProgressUI.Setup(this);
        onStart?.Invoke();
        foreach (var ch in characterData)
        {
            ch.isNowInTask = true;
            CharacterManager.instance.GetCharacterUIControllerByData(ch).SetDarkImageStatus(true);
        }

        taskOnMapController.OnStartTask();
        taskData = taskOnMapController.data;
    }

    /// <summary>
    /// Order matters: characters are freed first, then the spawn point is reset, then the result is
    /// rolled before GetReward reads it, and the popup is queued only after GetReward has filled
    /// the info lists.
    /// </summary>
    public void EndTask()
    {
        foreach (var ch in characterData)
        {
            ch.isNowInTask = false;

            CharacterManager.instance.GetCharacterUIControllerByData(ch).SetDarkImageStatus(false);
        }

        taskOnMapController.OnEndDoingTask();
        // Story spawn points run no display timer, so OnEndDoingTask setting the time to zero
        // cannot end them; the end event is invoked directly to hide the spawn point.
        if (taskOnMapController.data.type == TaskType.story)
        {
            taskOnMapController?.onEndTimer?.Invoke();
        }

        CalculateResultTask();
        TaskManager.instance.HideTaskFromListTaskInProgress(this);
        GetReward();

        PopupManager.instance.AddPopup(this);
        var soundManager = GameObject.FindAnyObjectByType<SoundManager>();
        soundManager.PlaySound(SoundType.Звук_появления_уведомления_результата);

        onEnd?.Invoke();
    }

    /// <summary>
    /// Counts down the spawn point's travel time, then invokes onEnd to start the work phase.
    /// </summary>
    public IEnumerator GoToProgress(UnityAction onEnd = null)
    {
        leftTime = taskOnMapController.timeGoToTask;
        taskInProgressUI.status.text = "В пути";
        while (leftTime > 0)
        {
            yield return new WaitForEndOfFrame();
            if (!isPauseTimerTask)
            {
                // Game speed scales the countdown, e.g. with currentTimeScale 2 a 30 second trip
                // finishes in 15 real seconds.
                leftTime -= Time.deltaTime * TimeController.instance.currentTimeScale;
                taskInProgressUI.SetupTimer(RTools.TimeToNormalizeMinutsSeconds(leftTime));
            }
        }

        taskInProgressUI.SetupTimer("");
        onEnd?.Invoke();
    }

    /// <summary>
    /// Counts down the work time and opens each not yet shown choice once enough time has passed
    /// and the choice panel is free.
    /// </summary>
    public IEnumerator DoingProgress(UnityAction onEnd = null)
    {
        leftTime = taskOnMapController.timeDoing;
        taskInProgressUI.status.text = "На месте";
        while (leftTime > 0)
        {
            yield return new WaitForEndOfFrame();
            if (!isPauseTimerTask)
            {
                leftTime -= Time.deltaTime * TimeController.instance.currentTimeScale;
                taskInProgressUI.SetupTimer(RTools.TimeToNormalizeMinutsSeconds(leftTime));

                foreach (var choice in taskOnMapController.data.choices)
                {
                    if (choice.isWasGenerate) continue;
                    // A choice that finds the panel open is only postponed; it opens on a later
                    // frame once the panel closes.
                    if (ChoicePanelController.Instance.IsOpen) continue;
                    // Elapsed time is timeDoing minus leftTime; with timeDoing 60 and timeGenerate
                    // 30 (as set in TaskOnMapController.Init) the choice opens once more than 30
                    // seconds have passed.
                    if (choice.timeGenerate < taskOnMapController.timeDoing - leftTime)
                    {
                        ChoicePanelController.Instance.Open(choice, taskOnMapController);
                        choice.isWasGenerate = true;
                    }
                }
            }
        }

        taskInProgressUI.SetupTimer("");
        onEnd?.Invoke();
    }

    /// <summary>
    /// Reuses timeGoToTask for the return trip, so going back takes as long as going there, and
    /// then ends the task.
    /// </summary>
    public IEnumerator GoToBackProgress(UnityAction onEnd = null)
    {
        leftTime = taskOnMapController.timeGoToTask;
        taskInProgressUI.status.text = "Возвращается";
        while (leftTime > 0)
        {
            yield return new WaitForEndOfFrame();
            if (!isPauseTimerTask)
            {
                leftTime -= Time.deltaTime * TimeController.instance.currentTimeScale;
                taskInProgressUI.SetupTimer(RTools.TimeToNormalizeMinutsSeconds(leftTime));
            }
        }

        taskInProgressUI.SetupTimer("");
        EndTask();
        onEnd?.Invoke();
    }

    /// <summary>
    /// Считает выполнение задания.
    /// </summary>
    public void CalculateResultTask()
    {
        var logInfo = "Рассчет выполнения задания " + taskOnMapController.data.name + ":\n";
        result = new ResultTask();
        // The integer overload excludes the upper bound, so a config difficulty of 40 rolls 1 to
        // 39.
        var localDifficulty = Random.Range(1, taskOnMapController.data.difficulty);
        
        logInfo += "Изначальная сложность из конфига: " + taskOnMapController.data.difficulty + "\n";
        logInfo += "Сложность после Roll " + localDifficulty + "\n";
        
        foreach (var ch in characterData)
        {
            // Each character lowers difficulty by 7 plus 8 per level, e.g. a roll of 25 with
            // levels 1 and 2 gives 25 - 15 - 23 = -13.
            localDifficulty -= 7 + ch.level * 8;
            logInfo += "Сложность после " + characterData.Count() + "охотников = " + localDifficulty + "\n";
        }
        
        // Each match is counted per tag, per character and per skill, so two characters sharing a
        // matching skill change difficulty by 15 twice.
        foreach (var tag in taskOnMapController.data.tags)
        {
            foreach (var character in characterData)
            {
                foreach (var skill in character.skills)
                {
                    if (skill == tag.positiveSkill)
                    {
                        localDifficulty -= 15;
                        logInfo += "Положительный скил: " + skill.title + " : -2 очка к сложности\n";
                    }

                    if (skill == tag.negativeSkill)
                    {
                        localDifficulty += 15;
                        logInfo += "Отрицательный скил: " + skill.title + " : +2 очка к сложности\n";
                    }
                }
            }
        }

        // Each choice's selected option adds its ChoiceResult, so a negative value makes the task
        // easier and a positive one harder.
        foreach (var choice in taskOnMapController.data.choices)
        {
            int currentResult = choice.rawData.Choices[choice.selectedIndex].ChoiceResult;
            localDifficulty += currentResult;
            logInfo += "Очки за выбор решения: " + currentResult + " к сложности задания\n";
        }

        logInfo += "Конечная сложность " + localDifficulty + "\n";
        // Zero or below is a win, e.g. the -13 above succeeds.
        if (localDifficulty <= 0)
        {
            result.isWin = true;
            logInfo += "Задание выполнено!\n";
        }
        else
        {
            result.isWin = false;
            // The roll gives 1 to 99, so a critical loss happens on 70 of the 99 values.
            var checkCriticalPresent = Random.Range(1, 100);
            if (checkCriticalPresent <= 70)
            {
                result.criticalFall = true;
                logInfo += "Потеряй навыка!\n";
                var characterWithPositiveSkill =
                    characterData.Where(x => x.skills.Where(z => z.isPositive).Count() > 0);
                // The skill is taken or the negative skill given once, in GetReward.
                if (characterWithPositiveSkill.Any())
                {
                    logInfo += "Потеряй навыка!\n";
                }
                else
                {
                    logInfo += "Приобретение негативного навыка!\n";
                }
            }
            else
            {
                result.criticalFall = false;
                logInfo += "Потерь нет\n";
            }
        }

        Debug.Log(logInfo);
    }

    /// <summary>
    /// Collect the XP gains and skills granted during GetReward and GetRewardSkill; entries are
    /// appended and never removed here.
    /// </summary>
    public List<InfoCharacterAddSkill> infoCharactersAddSkills = new List<InfoCharacterAddSkill>();
    public List<InfoCharacterXP> infoCharactersXP = new List<InfoCharacterXP>();

    /// <summary>
    /// Reads result, so CalculateResultTask must run first; on a plain loss without a critical fall
    /// nothing is given or taken.
    /// </summary>
    public void GetReward()
    {
        Debug.Log("Вызов GetRewar");
        if (result.isWin)
        {
            GoldController.instance.AddValue(taskOnMapController.data.rewardData.gold);
            CrystallController.instance.AddValue(taskOnMapController.data.rewardData.crystall);
            Debug.Log(taskOnMapController.data.name);
            Debug.Log(taskOnMapController.data.resultPositiveSkill);

            CharacterManager.instance.AddXP(characterData, taskOnMapController.data.rewardData.experience);
            foreach (var c in characterData)
            {
                // currentXP is read after AddXP has run, together with the experience amount just
                // granted.
                infoCharactersXP.Add(new InfoCharacterXP(c, c.currentXP, taskOnMapController.data.rewardData.experience));
                Debug.Log("XP: " + infoCharactersXP.Last().experience);
            }


            if (taskOnMapController.data.resultPositiveSkill != null &&
                taskOnMapController.data.resultPositiveSkill.Count != 0)
            {
                // One skill title is picked at random from the list and handed to a random
                // eligible character.
                GetRewardSkill(TagManager.instance.GetSkillByTitle(taskOnMapController.data.resultPositiveSkill[
                    Random.Range(0, taskOnMapController.data.resultPositiveSkill.Count)]));
            }

            //Выдача скилов из решения
            foreach (var choice in taskOnMapController.data.choices)
            {
                Debug.Log(choice.rawData.Choices[choice.selectedIndex].ResultPositiveSkill);
                if (!string.IsNullOrEmpty(choice.rawData.Choices[choice.selectedIndex].ResultPositiveSkill))
                {
                    GetRewardSkill(
                        TagManager.instance.GetSkillByTitle(choice.rawData.Choices[choice.selectedIndex].ResultPositiveSkill));
                }
            }
        }
        else if (result.criticalFall)
        {
            // Every character on the task takes the critical loss, then one random character also
            // loses a skill.
            foreach (var character in characterData)
            {
                CharacterManager.instance.CharacterCriticalLose(character);
            }

            var randomCharacter = characterData[Random.Range(0, characterData.Count)];
            // Only the first positive skill in that character's list is removed.
            var positiveSkill = randomCharacter.skills.Find(s => s.isPositive);
            if (positiveSkill != null)
            {
                CharacterManager.instance.GetCharacterUIControllerByData(randomCharacter).RemoveSkill(positiveSkill);
            }
            else
            {
                // If the chosen character has no positive skill, a random negative skill goes
                // through GetRewardSkill, so it may land on any eligible character, not only the
                // one chosen above.
                GetRewardSkill(TagManager.instance.GetSkillByTitle(taskOnMapController.data.resultNegativeSkill[
                    Random.Range(0, taskOnMapController.data.resultNegativeSkill.Count)]));
            }
        }
    }

    /// <summary>
    /// Gives the skill to one random character who has fewer than three skills and lacks it; if no
    /// one qualifies, nothing is given or recorded.
    /// </summary>
    public void GetRewardSkill(SkillData skillData)
    {
        if (skillData == null)
        {
            Debug.Log("SkillData оказался null GetRewardSkill");
            return;
        }

        var openCharacters = new List<CharacterData>();
        foreach (var c in characterData)
        {
            if (c.skills.Count >= 3) continue;
            if (c.skills.Find(s => s == skillData) != null) continue;
            openCharacters.Add(c);
        }

        if (openCharacters.Count == 0) return; //Если все у персонажей слоты по 3 скила заняты или такого скила нет ни у кого

        var character = openCharacters[Random.Range(0, openCharacters.Count)];
        CharacterManager.instance.GetCharacterUIControllerByData(character).AddSkill(skillData);
        infoCharactersAddSkills.Add(new InfoCharacterAddSkill(character, skillData));
    }
}

/// <summary>
/// Character, XP read after the reward and the XP gained, kept for the result popup.
/// </summary>
public class InfoCharacterXP
{
    public CharacterData ch;
    public int currentXP;
    public int experience;

    public InfoCharacterXP(CharacterData ch, int currentXP, int experience)
    {
        this.ch = ch;
        this.currentXP = currentXP;
        this.experience = experience;
    }
}

/// <summary>
/// Pairs a character with the skill GetRewardSkill gave them.
/// </summary>
public class InfoCharacterAddSkill
{
    public CharacterData character;
    public SkillData skill;

    public InfoCharacterAddSkill(CharacterData character, SkillData skill)
    {
        this.character = character;
        this.skill = skill;
    }
}


/// <summary>
/// isWin comes from the difficulty check; criticalFall is set only on a loss and decides whether
/// GetReward takes a skill.
/// </summary>
[Serializable]
public class ResultTask
{
    public bool isWin;
    public bool criticalFall;
}
