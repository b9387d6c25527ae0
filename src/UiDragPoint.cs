using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the user drag a UI element. Each drag event moves the element to the pointer and records
/// the movement in PosDelta.
/// </summary>
public class UiDragPoint : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Vector3 PosDelta;

    private RectTransform _canvas;

    private RectTransform _mRect;


    // Use this for initialization
    void Awake()
    {
        // GetComponentInParent also searches this object, so the element must be on a Canvas or
        // under one, or this line throws.
        _canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

        _mRect = GetComponent<RectTransform>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        // The screen point is projected onto the canvas plane with the camera that pressed, so the
        // result is a world position. When the projection fails, the element stays where it is and
        // PosDelta keeps its last value.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas,
                                                                    eventData.position,
                                                                    eventData.pressEventCamera,
                                                                    out globalMousePos))
        {
            // PosDelta is the movement since the previous drag event, not since the drag began,
            // because it is taken before the position is updated.
            PosDelta = globalMousePos - _mRect.position;
            _mRect.position = globalMousePos;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
