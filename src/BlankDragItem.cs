/*
 * A drag proxy that is itself a Blank. It tracks the board blank it overlaps through 2D trigger
 * events from objects tagged Blank and highlights that blank. SetBlankTarget then writes the
 * proxy's rune into it, and filling an empty blank respects EditorView's MaxRune limit.
 */
using Assets.zScripts;
using System.Linq;
using UnityEngine;

public class BlankDragItem : Blank
{
    public GameObject CurTarget;
    public void OnTriggerEnter2D(Collider2D collision)
    {
        string tag = collision.gameObject.tag;

        if (tag != "Blank")
        {
            return;
        }

        CurTarget = collision.gameObject;

        SetOverBlank(CurTarget, true);
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        string tag = collision.gameObject.tag;

        if (tag != "Blank")
        {
            return;
        }
        if (CurTarget == null)
            return;

        // CurTarget is not cleared on exit, so the last blank entered stays the drop target after
        // the proxy leaves it.
        var obj = collision.gameObject;
        SetOverBlank(obj, false);
    }

    public void SetOverBlank(GameObject target, bool b)
    {
        Blank blank = target.GetComponent<Blank>();

        blank.ShowDragOverTip(b);
    }
    public void SetBlankTarget()
    {
        if (CurTarget == null)
            return;
        Blank blank = CurTarget.GetComponent<Blank>();
        // Only filling an empty blank is limited. With MaxRune 5 and five filled blanks, the drop
        // warns and returns, keeping CurTarget. Replacing a filled blank leaves the count
        // unchanged and is allowed.
        if (blank.SymbolType == SymbolType.None)
        {
            int maxRune = EditorView.Instance.MaxRune;
            int count = GridManager.Instance.Blanks.Count(p => p.SymbolType != SymbolType.None);
            if (count >= maxRune)
            {
                AudioController.Play("Warning");
                return;
            }
        }
        AudioController.Play("putslot");
        blank.ShowDragOverTip(false);
        blank.SymbolType = SymbolType;
        blank.SetSymbol();
        CurTarget = null;
    }
}
