namespace Assets.zScripts
{
    /// <summary>
    /// Current play mode; Noraml (the main line) must stay 0.
    /// </summary>
    public enum GameModel
    {
        Noraml = 0,
        Pvp,
        Wanted,
        Build,
        BuildRun,
        Editor,
        Play,
    }
}
