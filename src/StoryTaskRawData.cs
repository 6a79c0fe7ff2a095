/// <summary>
/// Story task data that adds a day:hours:minutes activation time string.
/// </summary>
[System.Serializable]
public class StoryTaskRawData : GlobalTaskRawData
{
    public string DayTimeActivate;
}
