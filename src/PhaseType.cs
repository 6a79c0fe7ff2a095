/// <summary>
/// Lists six phase values, numbered 0 to 5 in declaration order.
/// </summary>
public enum PhaseType
{
    StartDay,
    Main,
    EndMain,
    Managment,
    Story,
    EndDay,
}
