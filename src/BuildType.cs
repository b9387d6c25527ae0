namespace Assets.zScripts
{
    /// <summary>
    /// Editor palette slots, in child order of EditorView.GridBuildSlot; the last two are bought.
    /// </summary>
    public enum BuildType
    {
        Separate,
        VeAndHori,
        L2D1,
        D3R1,
        U2RU1,
        Rote,
        Specail1,
        Specail2,
        Specail3,
        Specail4,
    }
}
