/*
 * Five values, with None as 0, so an unset Direct is None.
 */
namespace Assets.zScripts
{
    public enum Direct
    {
        None,
        Left,
        Right,
        Up,
        Down,
    }
}
