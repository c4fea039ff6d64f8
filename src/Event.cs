/// <summary>
/// Event ids handed through BGEventHandler.
/// </summary>
public static class Event
{
    /// <summary>
    /// Each id keys its own listener list in BGEventHandler, so the values must stay distinct.
    /// </summary>
    public const int EVOLUTION_END = 1001;
    public const int PLAY = 1002;
    public const int CLICK = 1003;
    public const int GREY = 1004;
    public const int AD_CLICK = 1005;
    public const int RESTART = 1006;
    public const int AD_SHOW = 1007;
    public const int AD_COMPLETE = 1008;
}
