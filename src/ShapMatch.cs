/*
 * Describes one grid shape as lists of cell offsets and finds where it fits inside a set of
 * blanks. Init builds the offsets from the symbol: one forward list plus its reversed form for
 * symbols between Separate6 and Shap3R4, or four variant lists each with a reversed form for the
 * ShapRote symbols. Match runs each list through MatchLink, which anchors the offsets on each
 * blank in turn and returns, for each fit, a copy of the input with the covered blanks removed.
 * Missing cells can be bridged by the grid's disable-point runes, whose use is recorded per
 * remainder list in GridManager.StoreMatchInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using UnityEngine;

/// <summary>
/// Link识别类
/// </summary>
public class ShapMatch
{
    /// <summary>
    /// 淇″彿绫诲瀷
    /// </summary>
    public SymbolType Symbol;
    /// <summary>
    /// 鍖归厤鐩爣鏂瑰潡
    /// </summary>
    public Blank Target;
    /// <summary>
    /// 璇嗗埆鎬婚暱搴?
    /// </summary>
    public int Count;
    /// <summary>
    /// 澶嶆潅搴︼紝澶嶆潅搴﹁秺楂樿鍒欐姌娈垫瘮瓒婂皬锛屼緥濡傚傜殑L鍨?
    /// </summary>
    public int Complexity;
    /// <summary>
    /// 璇嗗埆routeLinks
    /// </summary>
    public List<LinkVe2Point> ShapLinks = new List<LinkVe2Point>();
    /// <summary>
    /// Built by GetReverseShapLink from ShapLinks, this holds the same cells walked backwards and
    /// rebased on the last cell.
    /// </summary>
    public List<LinkVe2Point> ReverseShapLinks = new List<LinkVe2Point>();
    /// <summary>
    /// routelink涓昏鐢ㄤ簬鍖归厤甯佺姸鍥惧舰锛屽鏋滆娓镐竴鍦堝洖鍒伴棿璺濆涓嶈冻蹇呴』铏氭嫙涓婂嚭route璺緞
    /// </summary>
    public List<List<LinkVe2Point>> ShapRoteLinks = new List<List<LinkVe2Point>>();
    /// <summary>
    /// Holds one reversed list per entry of ShapRoteLinks, in the same order.
    /// </summary>
    public List<List<LinkVe2Point>> ReverseShapRoteLinks = new List<List<LinkVe2Point>>();

    /// <summary>
    /// Uses the blank's own SymbolType, whereas the other constructor lets the caller pick the
    /// symbol for the same target.
    /// </summary>
    public ShapMatch(Blank blank)
    {
        this.Init(blank, blank.SymbolType);
    }
    public ShapMatch(Blank blank,SymbolType symbolType)
    {
        this.Init(blank, symbolType);
    }
    /// <summary>
    /// Returns true if any list fits, and matchLists gathers one remainder per fit, from the
    /// forward lists first and the reversed lists after. A symbol outside both open ranges gives
    /// false and an empty list.
    /// </summary>
    public bool Match(List<Blank> matchList,out List<List<Blank>> matchLists)
    {

        if (this.Symbol > SymbolType.Separate6 && this.Symbol < SymbolType.Shap3R4)
        {
            bool matched = MatchLink(matchList, this.ShapLinks, out List<List<Blank>> results1);
            bool reverseMatched = MatchLink(matchList, this.ReverseShapLinks, out List<List<Blank>> results2);
            bool status = matched || reverseMatched;
            // Results from both directions are kept, so the same remainder can appear more than
            // once.
            matchLists = new List<List<Blank>>(results1);
            matchLists.AddRange(results2);
            return status;
        }
        else if (this.Symbol > SymbolType.Shap3R4 && this.Symbol < SymbolType.MaxCount)
        {
            bool status = false;
            matchLists = new List<List<Blank>>();
            foreach (var items in this.ShapRoteLinks)
            {
                bool matched = MatchLink(matchList, items, out List<List<Blank>> results);
                if (!matched) continue;
                status = true;
                matchLists.AddRange(results);
            }
            foreach (var items in this.ReverseShapRoteLinks)
            {
                bool matched = MatchLink(matchList, items, out List<List<Blank>> results);
                if (!matched) continue;
                status = true;
                matchLists.AddRange(results);
            }
            return status;
        }
        else
        {
            matchLists = new List<List<Blank>>();
            return false;
        }
        
    }
    /// <summary>
    /// 涓昏鐢ㄤ簬鍖归厤routeLink
    /// </summary>
    /// <param name="matchList"></param>
    /// <param name="results"></param>
    /// <returns></returns>
    private bool MatchLink(List<Blank> matchList, List<LinkVe2Point> linkModel, out List<List<Blank>> results)
    {
        results = new List<List<Blank>>();
        List<LinkVe2Point> linkPos = linkModel;
        // A single-cell link drops the first blank and reports a match. With an empty input it
        // still returns true but adds no result.
        if (linkPos.Count == 1)
        {
            var matchResult = matchList.ToList();
            if (matchResult.Count > 0)
            {
                matchResult.RemoveAt(0);
                results.Add(matchResult);
            }
            return true;
        }
        List<Vector2> posList = new List<Vector2>();


        int useDisableCount = 0;
        // Runes already spent to reach this list reduce the budget for this match. For example, 3
        // runes in the grid with 1 already recorded leaves 2.
        if (GridManager.StoreMatchInfo.TryGetValue(matchList, out MatchOutInto info))
        {
            useDisableCount = info.UseDisableCount;
        }
        int totalDisableCount = GridManager.Instance.CountDisablePointRune - useDisableCount;
        // Each blank is tried as the anchor the offsets are added to. For lists built here the
        // first offset is (0,0), which is the anchor itself.
        foreach (var blank in matchList)
        {
            int curDisableCount = 0;
            Vector2 blankPos = blank.PosXy;
            for (var j = 0; j < linkPos.Count; j++)
            {
                int x = linkPos[j].X;
                int y = linkPos[j].Y;
                Vector2 nearBlnakPos = blankPos + new Vector2(x, y);
                Blank matchBlank = matchList.FirstOrDefault(p => p.PosXy == nearBlnakPos);
                if (matchBlank == null)
                {
                    // A missing cell is tolerated while the grid has disable runes and this anchor
                    // has used fewer than the remaining budget. Otherwise this anchor fails and
                    // its partial path is dropped.
                    if (GridManager.Instance.HasDisablePointRune && curDisableCount < totalDisableCount)
                    {
                        curDisableCount++;
                    }
                    else
                    {
                        posList.Clear();
                        break;
                    }

                }
                // A missing cell covered by a rune is recorded as well, but no blank is removed
                // for it.
                posList.Add(nearBlnakPos);
                // After the last offset the anchor fits. For example, blanks at (0,0),(1,0),(2,0)
                // with ShapR2 give remainder [(2,0)] from anchor (0,0) and [(0,0)] from anchor
                // (1,0), while anchor (2,0) needs (3,0) and fits only by using a rune.
                if (j == linkPos.Count - 1)
                {
                    List<Blank> newList = matchList.ToList();
                    foreach (var item in posList)
                    {
                        Blank findItem = newList.FirstOrDefault(p => p.PosXy == item);
                        if (findItem != null)
                        {
                            newList.Remove(findItem);
                        }
                    }

                    results.Add(newList);
                    // Rune use is stored against the new remainder, including what the input list
                    // had already used, so a later match on that remainder starts from the running
                    // total.
                    if (curDisableCount > 0 || useDisableCount > 0)
                    {
                        curDisableCount += useDisableCount;
                        GridManager.StoreMatchInfo.Add(newList, new MatchOutInto(curDisableCount));
                    }

                    posList.Clear();
                }

            }
        }

        return results.Count > 0;
    }
    /// <summary>
    /// 鍒濆鍖栬鍒欒矾寰?
    /// </summary>
    /// <param name="blank"></param>
    /// <param name="symbolType"></param>
    private void Init(Blank blank, SymbolType symbolType)
    {
        // Symbols below Separate6 or above MaxCount return before Complexity is set and keep empty
        // link lists.
        this.Target = blank;
        this.Symbol = symbolType;
        if (Symbol < SymbolType.Separate6)
        {
            return;
        }
        else if (Symbol > SymbolType.MaxCount)
        {
            return;
        }

        // This is the default complexity. MakeLink lowers it to 0 for the straight lines and
        // raises it to 2 for Shap4Star.
        Complexity = 1;

        if (this.Symbol > SymbolType.Separate6 && this.Symbol < SymbolType.Shap3R4)
        {
            this.ShapLinks = this.MakeLink(this.Symbol);
            this.ReverseShapLinks = GetReverseShapLink(ShapLinks);
        }
        else
        {
            // Each ShapRote symbol gets four variant lists, and any other symbol reaching here
            // leaves ShapRoteLinks empty.
            switch (this.Symbol)
            {
                case SymbolType.ShapRote_L2U1:
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapL2U1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapL2D1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapR2D1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapR2U1));
                    break;
                case SymbolType.ShapRote_D3R1:
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapD3R1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapL3D1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapR3U1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapU3L1));
                    break;
                case SymbolType.ShapRote_D3L1:
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapD3L1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapL3U1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapU3R1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapR3D1));
                    break;
                case SymbolType.ShapRote_RU1RD1:
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapRU1RD1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapRD1RU1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapRU1LU1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapLU1RU1));
                    break;
                case SymbolType.ShapRote_U2RU1:
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapU2RU1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapR2RD1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapD2LD1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapL2LU1));
                    break;
                case SymbolType.ShapRote_U2LU1:
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapU2LU1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapD2RD1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapR2RU1));
                    this.ShapRoteLinks.Add(MakeLink(SymbolType.ShapL2LD1));
                    break;
            }
            ReverseShapRoteLinks = new List<List<LinkVe2Point>>();
            foreach (var item in ShapRoteLinks)
            {
                List<LinkVe2Point> shapLinks = new List<LinkVe2Point>(item);
                List<LinkVe2Point> reverseShapLinks = GetReverseShapLink(shapLinks);
                ReverseShapRoteLinks.Add(reverseShapLinks);
            }
        }
    }
    /// <summary>
    /// 鑾峰彇閫嗘椂閽堥摼璺?
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public List<LinkVe2Point> GetReverseShapLink(List<LinkVe2Point> list)
    {
        // Walks the list backwards and subtracts the last point from each entry, so
        // [(0,0),(1,0),(2,0)] becomes [(0,0),(-1,0),(-2,0)]. The result is the same cell set
        // shifted so the last cell is the origin, so anchoring it on every blank finds the same
        // placements as the forward list. Empty and single-entry lists come back as new copies.
        List<LinkVe2Point> link = new List<LinkVe2Point>();
        if (list.Count == 0)
        {
            return link;
        }
        else if (list.Count == 1)
        {
            link.Add(list[0]);
            return link;
        }
        LinkVe2Point endPoint = list[list.Count - 1];
        int iMax = list.Count;
        for (int i = iMax - 1; i >= 0; i--)
        {
            LinkVe2Point point = list[i];
            int x = point.X - endPoint.X;
            int y = point.Y - endPoint.Y;
            LinkVe2Point newPoint = new LinkVe2Point(x, y);
            link.Add(newPoint);
        }

        return link;
    }
    /// <summary>
    /// 鍒涘缓璇嗗埆璺緞
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<LinkVe2Point> MakeLink(SymbolType type)
    {

        // Offsets are grid steps added to the anchor's PosXy, and each list starts with (0,0).
        // MatchLink tries every blank as anchor, so only the relative layout of the offsets
        // matters.
        List<LinkVe2Point> link = new List<LinkVe2Point>();
        link.Add(new LinkVe2Point(0, 0));
        switch (type)
        {
            // ShapP1 is the anchor cell alone, which MatchLink treats as its single-cell case.
            case SymbolType.ShapP1:
                break;
            case SymbolType.ShapR2:
                // Complexity is written only by the straight lines (0) and Shap4Star (2), and
                // every other case keeps the value set in Init.
                this.Complexity = 0;
                link.Add(new LinkVe2Point(1, 0));
                break;
            case SymbolType.ShapR3:
                this.Complexity = 0;
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, 0));
                break;
            case SymbolType.ShapR4:
                this.Complexity = 0;
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, 0));
                link.Add(new LinkVe2Point(3, 0));
                break;
            case SymbolType.ShapU2:
                this.Complexity = 0;
                link.Add(new LinkVe2Point(0, 1));
                break;
            case SymbolType.ShapU3:
                this.Complexity = 0;
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(0, 2));
                break;
            case SymbolType.ShapU4:
                this.Complexity = 0;
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(0, 2));
                link.Add(new LinkVe2Point(0, 3));
                break;
            // The four offsets cover a 2 by 2 block.
            case SymbolType.Shap4Star:
                this.Complexity = 2;
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(1, 1));
                break;
            case SymbolType.ShapRU1:
                link.Add(new LinkVe2Point(1, 1));
                break;
            case SymbolType.ShapLU1:
                link.Add(new LinkVe2Point(-1, 1));
                break;
            case SymbolType.ShapL2U1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(0, 1));
                break;
            case SymbolType.ShapL2D1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(1, 1));
                break;
            case SymbolType.ShapR2D1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(1, -1));
                break;
            case SymbolType.ShapR2U1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(1, 1));
                break;
            case SymbolType.ShapD3R1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(0, 2));
                link.Add(new LinkVe2Point(1, 0));
                break;
            case SymbolType.ShapD3L1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(1, 1));
                link.Add(new LinkVe2Point(1, 2));
                break;
            case SymbolType.ShapR3U1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, 0));
                link.Add(new LinkVe2Point(2, 1));
                break;
            case SymbolType.ShapR3D1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, 0));
                link.Add(new LinkVe2Point(2, -1));
                break;
            case SymbolType.ShapL3D1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(1, 1));
                link.Add(new LinkVe2Point(2, 1));
                break;
            case SymbolType.ShapL3U1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, 0));
                break;
            case SymbolType.ShapU3R1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(0, 2));
                link.Add(new LinkVe2Point(1, 2));
                break;
            case SymbolType.ShapU3L1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(0, 2));
                link.Add(new LinkVe2Point(-1, 2));
                break;
            case SymbolType.ShapRU1RD1:
                link.Add(new LinkVe2Point(1, 1));
                link.Add(new LinkVe2Point(2, 0));
                break;
            case SymbolType.ShapRD1RU1:
                link.Add(new LinkVe2Point(1, -1));
                link.Add(new LinkVe2Point(2, 0));
                break;
            case SymbolType.ShapRU1LU1:
                link.Add(new LinkVe2Point(1, 1));
                link.Add(new LinkVe2Point(0, 2));
                break;
            case SymbolType.ShapLU1RU1:
                link.Add(new LinkVe2Point(-1, 1));
                link.Add(new LinkVe2Point(0, 2));
                break;
            case SymbolType.ShapU2RU1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(1, 2));
                break;
            case SymbolType.ShapU2LU1:
                link.Add(new LinkVe2Point(0, 1));
                link.Add(new LinkVe2Point(-1, 2));
                break;
            case SymbolType.ShapD2RD1:
                link.Add(new LinkVe2Point(0, -1));
                link.Add(new LinkVe2Point(1, -2));
                break;
            case SymbolType.ShapD2LD1:
                link.Add(new LinkVe2Point(1, 1));
                link.Add(new LinkVe2Point(1, 2));
                break;
            case SymbolType.ShapR2RU1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, 1));
                break;
            case SymbolType.ShapR2RD1:
                link.Add(new LinkVe2Point(1, 0));
                link.Add(new LinkVe2Point(2, -1));
                break;
            case SymbolType.ShapL2LU1:
                link.Add(new LinkVe2Point(-1, 0));
                link.Add(new LinkVe2Point(-2, 1));
                break;
            case SymbolType.ShapL2LD1:
                link.Add(new LinkVe2Point(1, 1));
                link.Add(new LinkVe2Point(2, 1));
                break;
        }
        // Count is overwritten on every call, so after Init builds several variant lists it holds
        // the size of the last one, which is 3 for every ShapRote case.
        this.Count = link.Count;
        return link;
    }
    
}
