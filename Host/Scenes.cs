/*
 * Registers builders for the login and main scenes and creates, in code, the object trees they
 * need: a camera, the managers with their pooled prefabs, and one view per screen under a single
 * Canvas. Register must run before the first LoadScene, and it also tells EngineLoop which
 * run-time fields its fill must leave null. Obj and Add create named objects under a parent with
 * an active flag, and the other helpers build repeated children on top of them. The main builder
 * reads the tools flag captured at registration and adds test and capture objects only when that
 * flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using Lean;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the objects that the game's scenes would hold. The engine's inspector fill makes the
    /// single objects each script's fields name; this adds what it cannot know: child counts,
    /// pool prefabs, named sprites and inspector numbers.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Inspector numbers.</summary>
        public const int LimitStage = 3;
        public const int MaxRune = 8;
        public const int MaxlittlePoint = 6;
        public static readonly List<int> TeachStages = new List<int> { 1, 2 };
        public const int SpeStageTeach = 3;
        public const float NeedDownTime = 0.3f;
        public const float OtherDirectFactor = 0.5f;
        /// <summary>
        /// RankRows is the number of RankItem rows built under GridRankItem; WantedRows is the
        /// number of items in WantedView.
        /// </summary>
        public const int RankRows = 10;
        public const int WantedRows = 5;
        public const int ScreenShotMultiple = 1;
        /// <summary>
        /// Capture size handed to AnimationToPNG, which exists only in the tools build.
        /// </summary>
        public const int CaptureWidth = 270;
        public const int CaptureHeight = 480;

        /// <summary>
        /// Each code becomes a sprite of that name and an Image under the country view's grid, in
        /// this order.
        /// </summary>
        public static readonly string[] Countries = { "CN", "US", "JP", "KR", "FR", "DE", "GB", "RU", "IT", "TH" };

        /// <summary>
        /// Sprite names added to ResManager's list, so a lookup by one of these names finds a
        /// sprite.
        /// </summary>
        private static readonly string[] TutorialPictures =
        {
            "分离1", "分离2", "分离黑1", "分离黑2", "形状1", "形状2", "旋转1", "旋转2", "区域1", "区域2", "天使1", "天使2",
            "恶魔1", "恶魔2", "愚者1", "愚者2", "单数1", "单数2", "消除1", "消除2", "无视1", "无视2", "移除1", "移除2",
        };

        public static void Register(bool tools)
        {
            // Run-time state that the fill must not point at made-up objects.
            EngineLoop.KeepNull(typeof(DrawControl), "CurPoint");
            EngineLoop.KeepNull(typeof(DrawControl), "LastPoint");
            EngineLoop.KeepNull(typeof(GridManager), "StartPoint");
            EngineLoop.KeepNull(typeof(GridManager), "EndPoint");
            EngineLoop.KeepNull(typeof(BlankDragItem), "CurTarget");
            // The main builder is a closure over tools, so every load of main uses the flag given
            // to Register.
            SceneManager.RegisterScene("login", BuildLogin);
            SceneManager.RegisterScene("main", () => BuildMain(tools));
        }

        /// <summary>
        /// The parent is set before SetActive, so active = false hides the object and, through
        /// activeInHierarchy, everything later created under it; with no parent the object stays at
        /// the top level.
        /// </summary>
        private static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }

        private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// Names the children name0 to name(count−1): Rows&lt;RankItem&gt;(grid, "Row", 10) makes
        /// Row0 to Row9, all of them active.
        /// </summary>
        private static List<T> Rows<T>(Transform parent, string name, int count) where T : Component
        {
            return Enumerable.Range(0, count).Select(i => Add<T>(name + i, parent)).ToList();
        }

        /// <summary>
        /// Four children, Dot0 to Dot3, used as ShapObjs on symbols, build slots and result tiles.
        /// </summary>
        private static List<Transform> Dots(Transform parent)
        {
            return Enumerable.Range(0, 4).Select(i => Obj("Dot" + i, parent).transform).ToList();
        }

        /// <summary>A rune renderer: the symbol's dots and its glow effect on a sprite.</summary>
        private static SymbolItem Symbol(GameObject symbolObject)
        {
            var symbol = symbolObject.AddComponent<SymbolItem>();
            symbol.ShapObjs = Dots(symbol.transform);
            var effect = Obj("RuneEffect", symbol.transform);
            effect.AddComponent<SpriteRenderer>();
            symbol.RuneEffect = effect.AddComponent<RuneEffect>();
            var glow = Obj("RuneGlow", effect.transform);
            glow.AddComponent<SpriteRenderer>();
            symbol.RuneEffect.RuneGlow = glow.AddComponent<RuneGlow>();
            return symbol;
        }

        private static void Camera()
        {
            // The MainCamera tag is what lets Camera.main, used by GameHost's Trace and Tap, find
            // this camera; it sits at z = −10 facing the origin.
            var cam = Add<Camera>("Main Camera");
            cam.gameObject.tag = "MainCamera";
            cam.orthographicSize = 6.4f;
            cam.transform.position = new Vector3(0, 0, -10);
        }

        private static void BuildLogin()
        {
            Camera();
            // The login scene holds only a camera and the login view under a Canvas; the managers
            // and the other views exist only in main.
            Add<LoginView>("LoginView", Add<Canvas>("Canvas").transform);
        }

        private static void BuildMain(bool tools)
        {
            Camera();
            Managers();
            var canvas = Add<Canvas>("Canvas");
            canvas.gameObject.AddComponent<ViewManager>();
            Views(canvas.transform);
            if (tools)
            {
                // Objects from here on are top-level and are added only when the tools flag is
                // set.
                var api = Add<WebApiTest>("WebApiTest");
                api.Debuging = true;
                api.DebugingLocal = true;
                api.ShowGui = true;
                Add<TestRobot>("TestRobot");
                Add<ScreenShot>("ScreenShot").Multiple = ScreenShotMultiple;
                var capture = Add<AnimationToPNG>("AnimationToPNG");
                capture.DebugUI = true;
                // The folder field's existing value is joined onto the persistent data path.
                capture.folder = System.IO.Path.Combine(Application.persistentDataPath, capture.folder);
                capture.CaptureWidth = CaptureWidth;
                capture.CaptureHeight = CaptureHeight;
                Add<testa>("testa");
                Add<testc>("testc");
                Add<UnityAdsExample>("UnityAdsExample");
                Add<BmobPaySDK>("BmobPayCallback");
                Add<BmobPayTest>("BmobPayTest");
            }
        }

        private static void Managers()
        {
            var res = Add<ResManager>("ResManager");
            // One sprite per SymbolType name, then RankName1 to RankName7, Diamond1 to Diamond6,
            // the tutorial pictures and NeedPassedP, each created with the string as its name.
            res.Sprites = Enum.GetNames(typeof(SymbolType))
                .Concat(Enumerable.Range(1, 7).Select(i => "RankName" + i))
                .Concat(Enumerable.Range(1, 6).Select(i => "Diamond" + i))
                .Concat(TutorialPictures).Concat(new[] { "NeedPassedP" })
                .Select(n => new Sprite(n)).ToList();

            var pool = Add<PoolManager>("PoolManager");
            // Each PoolItem pairs a prefab with a key equal to the prefab's name; 17 × 17 = 289
            // path cells, 16 tiles and 8 MissImage objects are preloaded.
            pool.PoolItems = new List<PoolItem>
            {
                new PoolItem(SlotPrefab(), "Prefab40x40") { InstancesToPreload = 17 * 17 },
                new PoolItem(BlankPrefab(), "Prefab120x120") { InstancesToPreload = 16 },
                new PoolItem(GameObject.CreatePrefab("MissImage"), "MissImage") { InstancesToPreload = 8 },
            };

            Add<TimeMgr>("TimeMgr");
            Add<ScreenFadeMgr>("ScreenFadeMgr");
            Add<RateMgr>("RateMgr");
            Add<WebApiManager>("WebApiManager");
            Add<LeanTouch>("LeanTouch");
            Add<AnySdkMgr>("AnySdkMgr");
            Add<GameCenterMgr>("GameCenterMgr");
            Add<BuglyMgr>("BuglyMgr");

            var grid = Add<GridManager>("GridManager");
            // Table holds GridSlot and GridBlank; GameHost's board print checks GridSlot's
            // activeInHierarchy, so hiding Table or GridManager hides the printed board as well.
            grid.Table = Obj("Table", grid.transform).transform;
            grid.GridSlot = Obj("GridSlot", grid.Table).transform;
            grid.GridBlank = Obj("GridBlank", grid.Table).transform;
            Add<StageManager>("StageManager");

            var drawControl = Add<DrawControl>("DrawControl");
            var mover = Obj("LineRenderMover").transform;
            // DrawControl and DragPoint are handed the same LineRenderMover transform.
            drawControl.LineRenderMover = mover;
            // The drag point is a top-level object with a 0.6-unit collider; GameHost's Trace
            // reaches it through DragPoint.Instance and presses the finger down on it.
            var dragPoint = Obj("DragPoint");
            dragPoint.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            var drag = dragPoint.AddComponent<DragPoint>();
            drag.LineRenderMover = mover;
            drag.OtherDirectFactor = OtherDirectFactor;

            var teach = Add<HandTeach>("HandTeach");
            // The TeachStages list itself is assigned here, not a new list built from it.
            teach.NeedTeachStage = TeachStages;
            teach.SpeStageTeach = SpeStageTeach;
            teach.NeedDownTime = NeedDownTime;
        }

        /// <summary>A path cell: Slot with its collider, tagged Slot.</summary>
        private static GameObject SlotPrefab()
        {
            var prefab = GameObject.CreatePrefab("Prefab40x40");
            prefab.tag = "Slot";
            prefab.AddComponent<SpriteRenderer>();
            prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
            var slot = prefab.AddComponent<Slot>();
            slot.ImagePass = Obj("ImagePass", prefab.transform);
            slot.ImageNeedPass = Obj("ImageNeedPass", prefab.transform);
            slot.ImageNotWalkP = Obj("ImageNotWalkP", prefab.transform);
            foreach (var image in new[] { slot.ImagePass, slot.ImageNeedPass, slot.ImageNotWalkP })
                image.AddComponent<SpriteRenderer>();
            return prefab;
        }

        /// <summary>A rune tile: Blank with its SymbolItem and collider, tagged Blank.</summary>
        private static GameObject BlankPrefab()
        {
            var prefab = GameObject.CreatePrefab("Prefab120x120");
            prefab.tag = "Blank";
            prefab.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
            // The SymbolItem child is created as a prefab under the tile and then fitted out by
            // Symbol.
            prefab.AddComponent<Blank>().SymbolItem = Symbol(GameObject.CreatePrefab("SymbolItem", prefab.transform));
            return prefab;
        }

        private static T View<T>(Transform canvas, bool active = false) where T : Component
        {
            // Names the view after its type, so View<RankView> makes "RankView" under the canvas.
            // Views start inactive unless active is passed, so Find and Screen skip them until
            // they are shown.
            return Add<T>(typeof(T).Name, canvas, active);
        }

        /// <summary>The labels sit on the parts that show them; the dialogs and the chat start hidden.</summary>
        private static void GamePanels(GameView game)
        {
            game.PanelFunc = Obj("PanelFunc", game.transform);
            game.BtnReset = Obj("BtnReset", game.PanelFunc.transform);
            game.BtnSelectStage = Obj("BtnSelectStage", game.PanelFunc.transform);
            game.ObjLevel = Obj("ObjLevel", game.transform);
            game.DesLevel = Add<Text>("DesLevel", game.ObjLevel.transform);
            game.ObjCreator = Obj("ObjCreator", game.transform);
            game.DesCreator = Add<Text>("DesCreator", game.ObjCreator.transform);
            game.CreatorDuanWei = Add<Image>("CreatorDuanWei", game.ObjCreator.transform);
            game.ObjTimeDown = Obj("ObjTimeDown", game.transform);
            game.DesTimeDown = Add<Text>("DesTimeDown", game.ObjTimeDown.transform);
            game.PanelPvpScore = Obj("PanelPvpScore", game.transform);
            game.DesPvpScore = Add<Text>("DesPvpScore", game.PanelPvpScore.transform);
            // PanelChat starts inactive, so its InputField and the DesChatSend text under it stay
            // out of reach of Find and Screen until the chat opens.
            game.PanelChat = Obj("PanelChat", game.transform, false);
            game.DesChatInfo = Add<Text>("DesChatInfo", game.PanelChat.transform);
            game.InputField = Add<InputField>("InputField", game.PanelChat.transform);
            game.DesChatSend = Add<Text>("DesChatSend", game.InputField.transform);
            game.BtnChatSend = Obj("BtnChatSend", game.PanelChat.transform);
            game.PanelExit = Obj("PanelExit", game.transform, false);
            game.PanelExit.AddComponent<PanelExit>();
            game.PanelPvpTips = Add<PanelPvpTips>("PanelPvpTips", game.transform, false);
            game.GameViewDialog = Add<GameViewDialog>("GameViewDialog", game.transform, false);
        }

        private static void Views(Transform canvas)
        {
            Obj("ObjMask", canvas);

            // MainView is the only view built active, so it is what the first main screen shows.
            var main = View<MainView>(canvas, true);
            main.LimitStage = LimitStage;
            main.GridMain = Obj("GridMain", main.transform).transform;
            foreach (var name in new[] { "BtnStage", "BtnRoadmap", "BtnPvp" })
                Obj(name, main.GridMain);
            main.GridSub = Obj("GridSub", main.transform).transform;
            foreach (var name in new[] { "BtnRank", "BtnRunes", "BtnShop", "BtnWanted", "BtnSetting" })
                Obj(name, main.GridSub);
            // GridMain's children are BtnStage, BtnRoadmap and BtnPvp in that order, so indices 1
            // and 2 put a Mask on BtnRoadmap and BtnPvp, and BtnStage gets none.
            main.BtnMasks = new List<GameObject> { Obj("Mask", main.GridMain.GetChild(1)), Obj("Mask", main.GridMain.GetChild(2)) };

            var game = View<GameView>(canvas);
            game.BtnBack = Obj("BtnBack", game.transform);
            game.BtnResult = Obj("BtnResult", game.transform);
            game.GridPanelScoreAni = Obj("GridPanelScoreAni", game.transform).transform;
            for (var i = 0; i < 3; i++)
                Add<Text>("Score", Add<CanvasGroup>("ScoreAni" + i, game.GridPanelScoreAni).transform);
            game.GameNormalWin = Add<GameNormalWin>("GameNormalWin", game.transform, false);
            game.GameNormalWin.MyPanel = Obj("MyPanel", game.GameNormalWin.transform);
            // Gives the win panel a fixed "Win" text, so Screen shows it once MyPanel is active.
            Add<Text>("DesWin", game.GameNormalWin.MyPanel.transform).text = "Win";
            game.PanelTipFunc = Add<PanelTipNewFunc>("PanelTipFunc", game.transform, false).gameObject;
            GamePanels(game);

            var editor = View<EditorView>(canvas);
            editor.MaxRune = MaxRune;
            editor.MaxlittlePoint = MaxlittlePoint;
            editor.DesSucess = Obj("DesSucess", editor.transform);
            Add<Text>("Text", editor.DesSucess.transform).text = "Success";
            editor.GridBuildSlot = Obj("GridBuildSlot", editor.transform).transform;
            // One build slot per BuildType value, named "Slot" plus the value's name. Each has
            // four dots and an inactive DragTarget carrying a Rigidbody2D, a 0.01-unit collider
            // and a BlankDragItem with its own symbol.
            foreach (BuildType type in Enum.GetValues(typeof(BuildType)))
            {
                var slot = Add<BlankBuildSlot>("Slot" + type, editor.GridBuildSlot);
                slot.ShapObjs = Dots(slot.transform);
                var dragItem = Obj("DragTarget", slot.transform, false);
                dragItem.AddComponent<Rigidbody2D>();
                dragItem.AddComponent<BoxCollider2D>().size = new Vector2(0.01f, 0.01f);
                dragItem.AddComponent<BlankDragItem>().SymbolItem = Symbol(Obj("SymbolItem", dragItem.transform));
                slot.DragTarget = dragItem.GetComponent<RectTransform>();
            }

            var rank = View<RankView>(canvas);
            rank.RankItem = Add<RankItem>("RankItem", rank.transform);
            rank.GridTab = Obj("GridTab", rank.transform).transform;
            foreach (var name in new[] { "TabWealth", "TabPuzzle", "TabCraft" })
                Add<Toggle>(name, rank.GridTab);
            rank.GridRankItem = Obj("GridRankItem", rank.transform).transform;
            // The rows are placed under GridRankItem without being kept in a field; the single
            // RankItem above is a separate object.
            Rows<RankItem>(rank.GridRankItem, "Row", RankRows);

            var stages = View<StageSelectView>(canvas);
            stages.GridItem = Obj("GridItem", stages.transform).transform;
            // Stage buttons Stage1 to Stage100, each with a StageItem.
            for (var i = 1; i <= 100; i++)
                Add<Button>("Stage" + i, stages.GridItem).gameObject.AddComponent<StageItem>();

            var countries = View<SelectCountyView>(canvas);
            countries.GridItem = Obj("GridItem", countries.transform).transform;
            countries.ImageSprites = Countries.Select(c => new Sprite(c)).ToList();
            foreach (var sprite in countries.ImageSprites)
                Add<Image>(sprite.name, countries.GridItem).sprite = sprite;

            var shop = View<GameShopDiamondView>(canvas);
            shop.GridPack = Obj("GridPack", shop.transform).transform;
            foreach (var name in new[] { "Pack60", "Pack120", "Pack200", "Pack400" })
                Obj(name, shop.GridPack);
            shop.GridRune = Obj("GridRune", shop.transform).transform;
            foreach (var name in new[] { "RuneA", "RuneB" })
                Obj(name, shop.GridRune);

            var runes = View<RuneTipView>(canvas);
            runes.Grid = Obj("Grid", runes.transform).transform;
            // Sixteen rune rows, Rune0 to Rune15, each with five children Star0 to Star4 as its
            // Stars.
            foreach (var item in Rows<RuneTipItem>(runes.Grid, "Rune", 16))
                item.Stars = Enumerable.Range(0, 5).Select(i => Obj("Star" + i, item.transform)).ToList();

            var tips = View<TipsView>(canvas);
            tips.TipsGameObjects = Rows<Image>(tips.transform, "Tip", 8);

            var settings = View<SettingView>(canvas);
            // Four function buttons in a fixed order and nine language buttons BtnLa0 to BtnLa8,
            // all direct children of the settings view.
            settings.BtnFunc = new[] { "BtnSound", "BtnNone", "BtnAbout", "BtnRate" }.Select(n => Obj(n, settings.transform)).ToList();
            settings.BtnLa = Enumerable.Range(0, 9).Select(i => Obj("BtnLa" + i, settings.transform)).ToList();

            var wanted = View<WantedView>(canvas);
            wanted.Items = Rows<WantedItem>(Obj("GridItem", wanted.transform).transform, "Item", WantedRows);

            var season = View<SeasonView>(canvas);
            season.GridItem = Obj("GridItem", season.transform).transform;
            Rows<PanelRankedItem>(season.GridItem, "Tier", 7);
            // Seven tier labels: index 0 is "< 1500", then 1000 + 500·i gives "1500+" for i = 1 up
            // to "4000+" for i = 6, with one white colour per tier.
            season.ScoreRankInfo = Enumerable.Range(0, 7).Select(i => i == 0 ? "< 1500" : (1000 + 500 * i) + "+").ToList();
            season.Colors = Enumerable.Repeat(Color.white, 7).ToList();

            var results = View<WinPathView>(canvas);
            results.GridItem = Obj("GridItem", results.transform).transform;
            // Sixteen result tiles, Tile0 to Tile15, each with four dots.
            foreach (var item in Rows<WinPathItem>(results.GridItem, "Tile", 16))
                item.ShapObjs = Dots(item.transform);

            var roadmap = View<MapSelectView>(canvas);
            var bounty = Add<PanelWanted>("PanelWanted", roadmap.transform);
            // The bounty slider takes whole numbers up to 5; once the roadmap view is active,
            // "type Canvas/MapSelectView/PanelWanted/Slider 3" sets it through GameHost's type
            // command.
            var slider = bounty.Slider = Add<Slider>("Slider", bounty.transform);
            slider.wholeNumbers = true;
            slider.maxValue = 5;
            // The remaining views get no children here and are created empty and inactive.
            View<DayTipView>(canvas);
            View<RatingView>(canvas);
            View<PanelTipRank>(canvas);
            View<LoadingView>(canvas);
            View<InputNickView>(canvas);
            View<MatchView>(canvas);
            View<RuneTutorialView>(canvas);
        }
    }
}
