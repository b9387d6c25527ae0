/*
 * Stage button state: setting IsOpen also shows the lock image only while the stage is closed.
 */
using UnityEngine;
using UnityEngine.UI;
public class StageItem : MonoBehaviour {
    private bool _isOpen;
    public Image Icon;
    public Image ImageLock;
    public Text DesStage;
    public bool IsOpen {
        get {
            return _isOpen;
        }
        set {
            _isOpen = value;
            ImageLock.gameObject.SetActive(!value);
        }
    }
}
