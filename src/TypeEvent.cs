/// <summary>
/// Serializable pair of event kinds: Click is 0, Enter is 1.
/// </summary>
[System.Serializable]
public enum TypeEvent
{
    Click,
    Enter,
}
