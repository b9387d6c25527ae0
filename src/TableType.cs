/*
 * Three values numbered 0 to 2, so an unset TableType is Table3X3.
 */
namespace Assets.zScripts
{
    public enum TableType
    {
        Table3X3,
        Table4X4,
        Table5X5,
    }
}
