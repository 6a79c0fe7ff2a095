/*
 * Turns raw task records into runtime TaskData. One constructor handles random tasks and one
 * handles story tasks; both copy the texts and skills, resolve tags through TagManager and the map
 * spawn point through TaskManager's list, build a RewardData, and wrap each raw choice group in a
 * ChoiceData tagged with the task name. Only the story constructor sets an activation time and the
 * preview and result textures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TaskData
{
    public string name;
    public string text;
    public string icon; 
    public string resultPositive;
    public string resultNegative;
    public List<ChoiceData> choices;
    public List<TagData> tags;
    public TaskOnMapController spawnPoint;

    public TaskType type;
    public int difficulty;
    public RewardData rewardData;

    public List<string> resultPositiveSkill;
    public List<string> resultNegativeSkill;

    public Texture2D resultPositiveTexture;
    public Texture2D resultNegativeTexture;
    public Texture2D previewTexture;



    public float timeMinuteStart;

    public bool isWasGenerate;

    public TaskData(RandomTaskRawData rawData)
    {
        name = rawData.Name;
        icon = rawData.Icon;
        text = rawData.Text;

        resultPositive = rawData.ResultPositive;
        resultNegative = rawData.ResultNegative;
        tags = SingletoneBase<TagManager>.instance.GetTagData(rawData.Tags);
        difficulty = rawData.Difficulty;
        // A random task finds its map point by the point's name matching the task name; Find gives
        // null when nothing matches.
        spawnPoint = SingletoneBase<TaskManager>.instance.taskOnMapControllers.Find(x => x.name == name);
        type = TaskType.random;
        // Only experience, gold and crystall are set; the faction fields keep their defaults.
        rewardData = new RewardData()
        {
            experience = rawData.Exp,
            gold = rawData.Gold,
            crystall =rawData.Crystall
        };
        // These are the raw object's own list instances, not copies, so a change to one shows in
        // both.
        resultPositiveSkill = rawData.ResultPositiveSkill;
        resultNegativeSkill = rawData.ResultNegativeSkill;

        choices = new List<ChoiceData>();
        foreach (var choice in rawData.Choices)
        {
            choices.Add(new ChoiceData(choice, name));
        }
    }
    public TaskData(StoryTaskRawData rawData)
    {
        name = rawData.Name;
        icon = rawData.Icon;
        text = rawData.Text;
        resultPositive = rawData.ResultPositive;
        resultNegative = rawData.ResultNegative;
        tags = SingletoneBase<TagManager>.instance.GetTagData(rawData.Tags);
        difficulty = rawData.Difficulty;
        // A story task matches the point's titlePlace against the SpawnPoint string instead.
        spawnPoint = SingletoneBase<TaskManager>.instance.taskOnMapControllers.Find(x => x.titlePlace == rawData.SpawnPoint);
        type = TaskType.story;
        rewardData = new RewardData()
        {
            experience = rawData.Exp,
            gold = rawData.Gold,
            crystall = rawData.Crystall
        };
        resultPositiveSkill = rawData.ResultPositiveSkill;
        resultNegativeSkill = rawData.ResultNegativeSkill;

        Debug.Log($"{rawData.Name} rawData: {rawData.ResultPositiveSkill.FirstOrDefault()}, result:{resultPositiveSkill.FirstOrDefault()}");
        choices = new List<ChoiceData>();
        foreach (var choice in rawData.Choices)
        {
            choices.Add(new ChoiceData(choice, name));
        }
        // DayTimeActivate is read as day:hours:minutes.
        var dayTimeActivate = rawData.DayTimeActivate.Split(':');

        int day = 0;
        int hours = 0;
        int mins = 0;
        // If a part is missing or not a number, parsing stops there, the error is logged, and the
        // parts not yet parsed stay 0; for example, 2:ab:10 keeps day 2 and gives 2880 minutes.
        try
        {
            day = int.Parse(dayTimeActivate[0]);
            hours = int.Parse(dayTimeActivate[1]);
            mins = int.Parse(dayTimeActivate[2]);
        }
        catch
        {
            Debug.LogError("ERROR PARSE TIMEACTIVE: " + rawData.DayTimeActivate + " IN TASK: " + name);
        }

        // Minutes counted from day 0 at 00:00; for example, 1:09:30 gives 1440 + 540 + 30 = 2010.
        timeMinuteStart = (day * 24 * 60) + (hours * 60) + (mins);
        isWasGenerate = false;
        previewTexture = rawData.PreviewTexture;
        resultPositiveTexture = rawData.ResultPositiveTexture;
        resultNegativeTexture = rawData.ResultNegativeTexture;
        
    }
}



[System.Serializable]
public class ChoiceData
{
    public ChoicesRawData rawData;
    public string NameTask;
    public bool isWasGenerate;
    public int selectedIndex;
    public float timeGenerate;

    /// <summary>
    /// Each choice starts as not yet generated, with selection index 0 and generation time 0.
    /// </summary>
    public ChoiceData(ChoicesRawData rawData, string nameTask)
    {
        this.rawData = rawData;
        isWasGenerate = false;
        selectedIndex = 0;
        timeGenerate = 0;
        NameTask = nameTask;
    }
}
