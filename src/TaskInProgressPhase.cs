/// <summary>
/// Three task-in-progress stages: GoTo is 0, Doing 1, GoBack 2.
/// </summary>
public enum TaskInProgressPhase
{
    GoTo,
    Doing,
    GoBack,
}
