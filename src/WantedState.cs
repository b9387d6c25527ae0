/*
 * Four values numbered 0 to 3, so an unset WantedState is UnWanted.
 */
namespace Assets.zScripts
{
    public enum WantedState
    {
        UnWanted,
        WantedInProcess,
        WantedWaiting,
        WantedFinish,
    }
}
