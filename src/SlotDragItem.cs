/*
 * Tracks which Slot a dragged 2D item overlaps and applies the item to it on drop. Trigger enter
 * and exit keep CurTarget on one Slot at a time and toggle that slot's drag-over tip.
 * SetSlotTarget then marks the slot as need-passed or not-walkable, chosen by the current sprite's
 * name, and clears the target.
 */
using UnityEngine;
using DG.Tweening;
public class SlotDragItem : MonoBehaviour {
    public GameObject CurTarget;
    public void OnTriggerEnter2D(Collider2D collision) {
        var tag = collision.gameObject.tag;
        // Colliders not tagged Slot never change the target.
        if (tag != "Slot") return;
        if (this.CurTarget != null)
            this.CurTarget.GetComponent<Slot>().ShowDragOverTip(false);
        this.CurTarget = collision.gameObject;
        var target = collision.gameObject.GetComponent<Slot>();
        target.ShowDragOverTip(true);
    }

    public void OnTriggerExit2D(Collider2D collision) {
        if (this.CurTarget == null) return;
        // Leaving a slot other than the current one is ignored, so the newer target keeps its tip.
        if (collision.gameObject != this.CurTarget) return;
        var curSlot = this.CurTarget.GetComponent<Slot>();
        curSlot.ShowDragOverTip(false);
        this.CurTarget = null;
    }

    public void SetSlotTarget() {
        if (this.CurTarget == null) return;
        var curSlot = this.CurTarget.GetComponent<Slot>();
        curSlot.ShowDragOverTip(false);
        curSlot.SetEmptyPoint();
        var spriteName = GetComponent<SpriteRenderer>().sprite.name;
        if (spriteName == "NeedPassedP")
            curSlot.SetIsNeedPassed();
        else
            curSlot.SetNotWalkable();
        this.CurTarget = null;
        AudioController.Play("dropslot");
    }

    public void SetSymbol(Sprite sp) {
        GetComponent<SpriteRenderer>().sprite = sp;
    }
}
