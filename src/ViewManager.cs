/*
 * Holds serialized references to the game's UI views. Awake copies each one into that view's
 * static Instance, so other scripts can reach the views through those statics. A view that starts
 * inactive never runs its own Awake, so these statics would otherwise stay unset. Any code that
 * reads the statics must run after this Awake.
 */
using Assets.zScripts;
using UnityEngine;

/// <summary>
/// 游戏窗口
/// 根节点是UI窗口
/// </summary>
public class ViewManager : MonoBehaviour
{
    public static ViewManager Instance;

    public GameObject ObjMask;

    public MainView MainView;
    public SettingView SettingView;
    public MapSelectView MapSelectView;
    public GameView GameView;
    public EditorView EditorView;
    public RankView RankView;
    public DayTipView DayTipView;
    public StageSelectView StageSelectView;
    public RatingView RatingView;
    public SelectCountyView SelectCountyView;
    public PanelTipRank PanelTipRank;   
    public GameShopDiamondView GameShopDiamondView;
    public RuneTipView RuneTipView;
    public LoadingView LoadingView;
    public TipsView TipsView;
    public InputNickView InputNickView;
    public WantedView WantedView;
    public SeasonView SeasonView;
    public MatchView MatchView;
    public WinPathView WinPathView;
    public RuneTutorialView RuneTutorialView;
    private void Awake()
    {
        Instance = this;
        // Each assignment sets a view's Instance to the reference wired in the inspector. If a
        // field is left empty, that view's static becomes null.
        global::MainView.Instance = MainView;
        global::GameView.Instance = GameView;
        global::MapSelectView.Instance = MapSelectView;
        global::DayTipView.Instance = DayTipView;
        global::StageSelectView.Instance = StageSelectView;
        global::RatingView.Instance = RatingView;
        global::GameShopDiamondView.Instance = GameShopDiamondView;
        global::RuneTipView.Instance = RuneTipView;
        global::SelectCountyView.Instance = SelectCountyView;
        global::SettingView.Instance = SettingView;
        global::PanelTipRank.Instance = PanelTipRank;
        global::LoadingView.Instance = LoadingView;
        global::TipsView.Instance = TipsView;
        // The tips object is forced active, so its floating messages can show while the other
        // views are still hidden.
        global::TipsView.Instance.gameObject.SetActive(true);
        global::InputNickView.Instance = InputNickView;
        global::WantedView.Instance = WantedView;
        global::SeasonView.Instance = SeasonView;
        global::MatchView.Instance = MatchView;
        global::WinPathView.Instance = WinPathView;
        // The static on RuneTutorialView is named Intance, and this line uses that name as it
        // stands.
        global::RuneTutorialView.Intance = RuneTutorialView;
    }
}
