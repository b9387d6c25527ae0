/*
 * Abstract MonoBehaviour with one concrete Go that logs a fixed message.
 */
using UnityEngine;


public abstract class testb : MonoBehaviour
{
    public void Go()
    {
        Debug.Log("抽象的Go");
    }

}
