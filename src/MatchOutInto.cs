/*
 * Carries one UseDisableCount value, left at zero by the parameterless constructor.
 */
using Assets.zScripts;
using Lean;
using UnityEngine;

public class MatchOutInto
{
    public int UseDisableCount;

    public MatchOutInto()
    {
    }

    public MatchOutInto(int useDisableCount)
    {
        UseDisableCount = useDisableCount;
    }
}
