using UnityEngine;

/// <summary>
/// 缁戝畾鍦‥raserBar锛屾绘祴鐐瑰嚮浣嶇疆绠楁槸鍚﹀懡涓?
/// </summary>
public class DragerTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Blank-tagged colliders are ignored; nothing else is done for other tags either.
        if(collision.tag == "Blank")
        {
            return;
        }
    }
}
