/*
 * Holds an integer X, Y pair set through the constructor.
 */
using UnityEngine;

public class LinkVe2Point
{
    public int X;
    public int Y;

    public LinkVe2Point(int x, int y)
    {
        X = x;
        Y = y;
    }
}
