/*
 * Single blocking overlay that callers show before a server request and hide in its success or
 * error callback.
 */
using LineDatabase.Model;
using LineNetWork.Request;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    public static LoadingView Instance;
    
   
    private void Awake()
    {
        Instance = this;
    }

    public  void Show(bool b)
    {
        this.gameObject.SetActive(b);
    }
    
    
}
