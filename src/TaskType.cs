/// <summary>
/// Three lower-case task kinds: random 0, fraction 1, story 2.
/// </summary>
public enum TaskType
{
    random,
    fraction,
    story,
}
