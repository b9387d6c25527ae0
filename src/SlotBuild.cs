/*
 * UI palette item that can be dragged. Starting a drag shows DragTarget with this item's sprite,
 * and the drag moves it under the pointer on the canvas plane. Ending the drag calls
 * SlotDragItem.SetSlotTarget and then hides DragTarget. A press also plays the tap sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlotBuild : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool Tap;
    public Transform DragTarget;
    private RectTransform _canvas;

    private void Start()
    {
        // Caches the parent canvas's RectTransform as the plane for the drag conversion, so the
        // item must sit under a Canvas.
        _canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        EventTriggerListener.Get(gameObject).onDown = OnTap;
    }

    private void OnTap(GameObject obj)
    {
        AudioController.Play("Tapbutton");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        DragTarget.gameObject.SetActive(true);
        var dragItem = DragTarget.GetComponent<SlotDragItem>();
        var sprite = GetComponent<Image>().sprite;
        dragItem.SetSymbol(sprite);
    }

    public void OnDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        var pos = data.pointerCurrentRaycast.worldPosition;

        // The raycast position is only a starting value, since the out parameter overwrites it.
        // DragTarget moves only when the screen point maps onto the canvas plane; otherwise it
        // stays where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas, data.position, data.pressEventCamera,
            out pos)) DragTarget.position = pos;
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        var dragItem = DragTarget.GetComponent<SlotDragItem>();
        dragItem.SetSlotTarget();
        DragTarget.gameObject.SetActive(false);
    }
}
