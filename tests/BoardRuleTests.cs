using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using Host;
using Xunit;

/// <summary>
/// The rules GridManager.CheckResult rests on, on 3x3 boards that StageManager.LoadMap lays out in
/// the main-line game screen, each solved or failed by a traced line (tile index = x + 3y).
/// </summary>
[Collection("server")]
public class BoardRuleTests
{
    private const string OneRegion = "0,0 0,12 12,12";
    private const string FirstColumnApart = "0,0 4,0 4,12 12,12";
    private const string LastColumnApart = "0,0 8,0 8,12 12,12";
    private const string BottomRowApart = "0,0 0,4 12,4 12,12";

    private readonly GameHost _host;

    public BoardRuleTests()
    {
        // Past the tutorial stages, so no hand follows the boards laid out here.
        _host = TestGame.StartInMain(data => data.MaxStage = 4);
        TestGame.Run(_host, "click Canvas/MainView/GridMain/BtnStage", "wait 3");
    }

    private static int WalkIndex(int x, int y)
    {
        return Enumerable.Range(0, 13 * 13).Select(i => (i % 13, i / 13))
            .Where(p => p.Item1 % 4 == 0 || p.Item2 % 4 == 0).ToList().IndexOf((x, y));
    }

    private bool Wins(string path, Dictionary<int, SymbolType> runes, params (int, int)[] mustPass)
    {
        var config = new StageConfig
        {
            TableType = TableType.Table3X3,
            BlankInfo = runes,
            NeedPassedPoint = mustPass.Select(p => WalkIndex(p.Item1, p.Item2)).ToList(),
        };
        StageManager.Instance.LoadMap(config, config.TableType);
        TestGame.Run(_host, "trace " + path);
        Assert.Same(GridManager.Instance.EndPoint, DrawControl.Instance.CurPoint);
        return GridManager.Instance.Win;
    }

    private static Dictionary<int, SymbolType> Runes(params (int, SymbolType)[] runes)
    {
        return runes.ToDictionary(r => r.Item1, r => r.Item2);
    }

    [Fact]
    public void MustPassCellsAndIgnorNeedPoint()
    {
        Assert.True(Wins(LastColumnApart, Runes(), (8, 6)));
        Assert.False(Wins(FirstColumnApart, Runes(), (8, 6)));
        // IgnorNeedPoint frees the must-pass cells around the tiles of its own region only.
        Assert.True(Wins(FirstColumnApart, Runes((4, SymbolType.IgnorNeedPoint)), (8, 6)));
        Assert.False(Wins(FirstColumnApart, Runes((0, SymbolType.IgnorNeedPoint)), (8, 6)));
    }

    [Fact]
    public void SunAndMoonMustBeApartUnlessADarkCounterpartCancelsOne()
    {
        Assert.False(Wins(OneRegion, Runes((0, SymbolType.Sun), (2, SymbolType.Moon))));
        Assert.True(Wins(LastColumnApart, Runes((0, SymbolType.Sun), (2, SymbolType.Moon))));
        Assert.True(Wins(OneRegion, Runes((0, SymbolType.Sun), (2, SymbolType.Moon), (4, SymbolType.SunDark))));
        Assert.False(Wins(OneRegion, Runes((0, SymbolType.Sun), (2, SymbolType.Moon), (4, SymbolType.StarDark))));
    }

    [Fact]
    public void AShapeMustTileItsRegionWithMissSelfAndShapSub()
    {
        Assert.True(Wins(FirstColumnApart, Runes((0, SymbolType.ShapU3))));
        Assert.False(Wins(BottomRowApart, Runes((0, SymbolType.ShapU3))));
        // MissSelf takes its own tile out of its region.
        Assert.True(Wins(FirstColumnApart, Runes((0, SymbolType.ShapU2), (6, SymbolType.MissSelf))));
        Assert.False(Wins(FirstColumnApart, Runes((0, SymbolType.ShapU2), (7, SymbolType.MissSelf))));
        // ShapSub cancels the one shape of its own region.
        Assert.True(Wins(LastColumnApart, Runes((0, SymbolType.ShapU3), (1, SymbolType.ShapSub))));
        Assert.False(Wins(LastColumnApart, Runes((0, SymbolType.ShapU3), (2, SymbolType.ShapSub))));
    }

    [Fact]
    public void NeedOddAndNearDisable()
    {
        Assert.True(Wins(FirstColumnApart, Runes((0, SymbolType.NeedOdd))));
        Assert.False(Wins(LastColumnApart, Runes((0, SymbolType.NeedOdd))));
        // NearDisable switches off the runes on the eight tiles around it.
        Assert.True(Wins(OneRegion, Runes((0, SymbolType.Sun), (1, SymbolType.Moon), (3, SymbolType.NearDisable))));
        Assert.False(Wins(OneRegion, Runes((0, SymbolType.Sun), (1, SymbolType.Moon), (8, SymbolType.NearDisable))));
    }
}
