/*
 * Drives the game from text commands with no player: Start resets the engine loop and the plugins'
 * static state, registers the scene builders and loads the login scene, and Execute then handles
 * one command line at a time. Commands that cannot find their target return a message at once and
 * run no time. Input commands act through the simulated pointer, touch, keyboard, GUI or
 * reflection, then run CommandSeconds of frames so the game reacts before the next line. Find
 * resolves slash paths over active objects only, and Screen prints the visible texts plus a
 * character board read from GridManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.zScripts;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the part of the Unity player: loads the login scene, runs frames and carries out the
    /// typed commands (click, type, tap, trace, drag, press, release, key, gui, menu, wait, screen).
    /// </summary>
    public class GameHost
    {
        /// <summary>Simulated seconds run after each input command.</summary>
        public const float CommandSeconds = 0.5f;

        /// <summary>How far the finger moves in one frame while tracing, in screen pixels.</summary>
        public const float TraceStepPixels = 12f;

        /// <summary>How many half steps the finger may go past a cell until the line reaches it.</summary>
        public const int TraceOvershootSteps = 8;

        /// <summary>
        /// Passed to Scenes.Register, so the main scene also builds the tool and test objects; it
        /// is fixed for the host's lifetime.
        /// </summary>
        private readonly bool _tools;

        public GameHost(bool tools = false)
        {
            _tools = tools;
        }

        /// <summary>Starts from nothing: an empty engine and plugins, then the login scene.</summary>
        public void Start()
        {
            // The statics are reset before Register and LoadScene, so the scene built next starts
            // from the reset state rather than from an earlier run in the same process.
            EngineLoop.Reset();
            LeanTouch.Reset();
            BestHTTP.HTTPRequest.Reset();
            anysdk.AnySDK.Reset();
            KTGameCenter.Reset();
            I2.Loc.LocalizationManager.Reset();
            WebApiHelper.Debugging = true;
            WebApiHelper.LocalDebug = true;
            Scenes.Register(_tools);
            SceneManager.LoadScene("login");
            // Runs half a simulated second so the login scene has started before Program prints
            // the first screen.
            EngineLoop.RunSeconds(CommandSeconds);
        }

        /// <summary>Carries out one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            // Splits at the first space only, so the argument keeps its own spaces: "type
            // Canvas/Name Ann Lee" gives the command "type" and the argument "Canvas/Name Ann
            // Lee".
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                // A blank or all-space line does nothing and runs no time.
                case "":
                    return string.Empty;
                // screen and wait return before the shared CommandSeconds run at the end. wait
                // runs exactly the given seconds, parsed with the invariant culture so "1.5" works
                // under any locale, and a non-number throws, which Program prints as an error
                // line.
                case "screen":
                    return Screen();
                case "wait":
                    EngineLoop.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "click":
                {
                    // Find gives null for a missing or inactive object; the message is returned
                    // and no time runs.
                    var go = Find(arg);
                    if (go == null)
                        return "no active object at " + arg;
                    PointerInput.Click(go);
                    break;
                }
                case "type":
                {
                    // Splits the argument again into the object path and the text; with no text
                    // the target is set to the empty string.
                    var pathAndText = arg.Split(new[] { ' ' }, 2);
                    var go = Find(pathAndText[0]);
                    if (go == null)
                        return "no active object at " + pathAndText[0];
                    var text = pathAndText.Length > 1 ? pathAndText[1] : string.Empty;
                    // Tries an InputField first, then a plain Text, then a Slider whose value is
                    // parsed from the text; any other object gets an error and no time runs.
                    var input = go.GetComponent<InputField>();
                    if (input != null)
                    {
                        // As in Unity, the field's text child shows what is typed.
                        input.text = text;
                        // If the field has no Text below it, only input.text changes.
                        var shown = go.GetComponentInChildren<Text>();
                        if (shown != null)
                            shown.text = text;
                    }
                    else if (go.GetComponent<Text>() != null)
                        go.GetComponent<Text>().text = text;
                    else if (go.GetComponent<Slider>() != null)
                        go.GetComponent<Slider>().value = float.Parse(text, CultureInfo.InvariantCulture);
                    else
                        return "no input at " + pathAndText[0];
                    break;
                }
                case "drag":
                {
                    // Splits on every space, so neither path may contain one; only the first two
                    // words are looked up.
                    var paths = arg.Split(' ');
                    var from = Find(paths[0]);
                    var to = paths.Length > 1 ? Find(paths[1]) : null;
                    if (from == null || to == null)
                        return "no active object at " + (from == null ? paths[0] : paths.Last());
                    // The drag runs from the source object towards the screen position of the
                    // destination object.
                    PointerInput.Drag(from, PointerInput.ScreenPosition(to), 10);
                    break;
                }
                case "tap":
                {
                    // Tap and Trace return null on success and a message otherwise; success falls
                    // through to the shared CommandSeconds run.
                    var error = Tap(arg);
                    if (error != null)
                        return error;
                    break;
                }
                case "trace":
                {
                    var error = Trace(arg);
                    if (error != null)
                        return error;
                    break;
                }
                case "press":
                {
                    var go = Find(arg);
                    if (go == null)
                        return "no active object at " + arg;
                    // press leaves the finger down at the object's screen position until a later
                    // release, and both commands still run CommandSeconds, so time passes while
                    // the finger is held.
                    LeanTouch.SimulateDown(PointerInput.ScreenPosition(go));
                    break;
                }
                case "release":
                    LeanTouch.SimulateUp();
                    break;
                case "key":
                    // Key names are parsed case-insensitively, so "return" and "Return" both
                    // match; an unknown name throws and Program reports it.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    break;
                case "gui":
                    GUI.Press(arg);
                    break;
                case "menu":
                {
                    var pathAndItem = arg.Split(new[] { ' ' }, 2);
                    var go = Find(pathAndItem[0]);
                    if (go == null)
                        return "no active object at " + pathAndItem[0];
                    var item = pathAndItem.Length > 1 ? pathAndItem[1] : string.Empty;
                    // Only components on the object itself count, since the Where drops those on
                    // its children. The first public method whose ContextMenu text equals the item
                    // exactly is chosen, because GetMethods() with no flags lists public methods
                    // only.
                    var method = go.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject == go).SelectMany(c => c.GetType().GetMethods()
                            .Where(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == item))
                            .Select(m => new { c, m }))
                        .FirstOrDefault();
                    if (method == null)
                        return "no context menu " + item + " at " + pathAndItem[0];
                    try
                    {
                        // The method is called with no arguments, so it must take none.
                        method.m.Invoke(method.c, null);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        // An exception thrown inside the menu method arrives wrapped; only its
                        // inner exception is logged, and the command still runs CommandSeconds.
                        Debug.LogException(e.InnerException);
                    }
                    break;
                }
                default:
                    // An unknown command returns at once without running time.
                    return "unknown command: " + parts[0];
            }
            // Every input command that succeeds ends here, with half a simulated second of frames
            // and empty output.
            EngineLoop.RunSeconds(CommandSeconds);
            return string.Empty;
        }

        /// <summary>
        /// Drags the line: the finger goes down on the drag point and moves frame by frame through
        /// the given cells (slot coordinates x,y of the board), then lifts.
        /// </summary>
        private static string Trace(string arg)
        {
            var drag = DragPoint.Instance;
            var grid = GridManager.Instance;
            // Needs both singletons, a built board and an active drag point; otherwise nothing is
            // pressed.
            if (drag == null || grid == null || grid.SlotAlls.Count == 0 || !drag.gameObject.activeInHierarchy)
                return "no board to trace on";
            var cells = new List<Slot>();
            // Cells are "x,y" pairs separated by spaces. Every cell is resolved before any touch,
            // so one unknown cell leaves the game untouched; a pair that is not two integers
            // throws.
            foreach (var cell in arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var xy = cell.Split(',');
                var slot = grid.GetSlot(new Vector2(int.Parse(xy[0]), int.Parse(xy[1])));
                if (slot == null)
                    return "no cell " + cell;
                cells.Add(slot);
            }
            var cam = Camera.main;
            // The finger goes down on the drag point, not on the first cell, and one frame runs
            // before it moves.
            Vector2 finger = cam.WorldToScreenPoint(drag.transform.position);
            LeanTouch.SimulateDown(finger);
            EngineLoop.RunFrame();
            foreach (var slot in cells)
            {
                Vector2 target = cam.WorldToScreenPoint(slot.transform.position);
                var heading = Vector2.zero;
                // Moves at most TraceStepPixels per frame. From (100,200) to (130,240) the way is
                // 50 px, so frames land at (107.2,209.6), (114.4,219.2), (121.6,228.8) and
                // (128.8,238.4); the last 2 px step snaps exactly onto the target, which ends the
                // loop.
                while (finger != target)
                {
                    var way = target - finger;
                    var length = (float)Math.Sqrt(way.x * way.x + way.y * way.y);
                    // heading keeps the unit direction of the last step so the pushes below carry
                    // on along the approach; if the finger already sits on the target, the loop
                    // never runs and heading stays zero.
                    heading = way * (1f / length);
                    finger = length <= TraceStepPixels ? target : finger + way * (TraceStepPixels / length);
                    LeanTouch.SimulateMove(finger);
                    EngineLoop.RunFrame();
                }
                // An extra frame with the finger resting on the cell lets the line react before
                // any push.
                EngineLoop.RunFrame();
                // The line head follows the finger only past a dead zone, which is wider than a
                // cell on the 4x4 table: like a player, push on a little until the line is there.
                for (var push = 1; push <= TraceOvershootSteps && drag.DrawControl.CurPoint != slot; push++)
                {
                    // Pushes go out to target plus heading times 6·push pixels, so 6, 12 … up to
                    // 48 px past the cell, stopping once CurPoint is this slot.
                    LeanTouch.SimulateMove(target + heading * (TraceStepPixels / 2 * push));
                    EngineLoop.RunFrame();
                }
                // finger still equals the cell's position here, so the next leg starts from the
                // cell and not from the pushed point.
                LeanTouch.SimulateMove(finger);
                EngineLoop.RunFrame();
            }
            // The finger lifts only after the last cell, and null is returned even if a push run
            // ended before the line reached its cell.
            LeanTouch.SimulateUp();
            EngineLoop.RunFrame();
            return null;
        }

        /// <summary>Presses and lifts a finger on one board cell (slot coordinates x,y).</summary>
        private static string Tap(string arg)
        {
            var grid = GridManager.Instance;
            var xy = arg.Split(',');
            // No GridManager, or an argument that is not exactly two comma parts, gives null and
            // so the "no cell" message; non-integer parts still throw.
            var slot = grid == null || xy.Length != 2 ? null : grid.GetSlot(new Vector2(int.Parse(xy[0]), int.Parse(xy[1])));
            // An inactive slot counts as no cell.
            if (slot == null || !slot.gameObject.activeInHierarchy)
                return "no cell " + arg;
            // One frame down and one frame up, with no movement in between.
            LeanTouch.SimulateDown(Camera.main.WorldToScreenPoint(slot.transform.position));
            EngineLoop.RunFrame();
            LeanTouch.SimulateUp();
            EngineLoop.RunFrame();
            return null;
        }

        /// <summary>The active object at a path of names from the scene root, separated by '/'.</summary>
        public static GameObject Find(string path)
        {
            // Each name picks the first active object of that name at the current level, whose
            // children then form the next level. "Canvas/GameView/BtnBack" needs all three active;
            // an inactive object hides its whole subtree, and with duplicate names the first
            // active one wins, with no backtracking.
            var names = path.Split('/');
            var level = EngineLoop.Roots.ToList();
            GameObject found = null;
            foreach (var name in names)
            {
                found = level.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
                if (found == null)
                    return null;
                level = Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).ToList();
            }
            return found;
        }

        /// <summary>The active objects that show text, with their paths, then the board.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            // Walks the roots in EngineLoop.Roots order and adds the board last; the trailing
            // newline is trimmed so Program prints no blank line.
            foreach (var root in EngineLoop.Roots)
                AppendTexts(sb, root, root.name);
            AppendBoard(sb);
            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// Depth-first with the parent before its children; an inactive object stops the walk for
        /// its subtree. An InputField is printed even when empty and takes precedence over a Text
        /// on the same object. A Text is printed only when it is enabled and not empty, with its
        /// line breaks shown as " | " so each entry stays on one line.
        /// </summary>
        private static void AppendTexts(StringBuilder sb, GameObject go, string path)
        {
            if (!go.activeInHierarchy)
                return;
            var input = go.GetComponent<InputField>();
            var text = go.GetComponent<Text>();
            if (input != null)
                sb.Append(path).Append(" [input]: ").Append(input.text).Append('\n');
            else if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                sb.Append(path).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
            for (var i = 0; i < go.transform.childCount; i++)
            {
                var child = go.transform.GetChild(i).gameObject;
                AppendTexts(sb, child, path + "/" + child.name);
            }
        }

        /// <summary>
        /// The board, top row first: S start, E end, o passed, * must pass, # blocked, . free;
        /// a tile shows its number (0-f) when it holds a rune, listed below.
        /// </summary>
        private static void AppendBoard(StringBuilder sb)
        {
            var grid = GridManager.Instance;
            // Prints nothing when there is no board or GridSlot is hidden.
            if (grid == null || grid.SlotAlls.Count == 0 || !grid.GridSlot.gameObject.activeInHierarchy)
                return;
            // Maps each tile's table position to its index in Blanks; a later tile at the same
            // position overwrites an earlier one.
            var tiles = new Dictionary<Vector2, int>();
            for (var i = 0; i < grid.Blanks.Count; i++)
                tiles[grid.Blanks[i].PosAtTableXy] = i;
            sb.Append("board:\n");
            // The highest y prints first. SlotAlls is read row by row at x + y·Column, so on a
            // 4-column board cell (2,1) is SlotAlls[6].
            for (var y = grid.Row - 1; y >= 0; y--)
            {
                for (var x = 0; x < grid.Column; x++)
                {
                    var slot = grid.SlotAlls[x + y * grid.Column];
                    int tile;
                    // The checks run in this order, so a tile hides any start, end or pass mark
                    // beneath it, and a start cell that has been passed still shows S.
                    if (tiles.TryGetValue(slot.PosXy, out tile))
                        sb.Append(grid.Blanks[tile].SymbolType == SymbolType.None ? ' ' : "0123456789abcdef"[tile % 16]);
                    else if (slot.IsBlankArea)
                        sb.Append(' ');
                    else if (slot == grid.StartPoint)
                        sb.Append('S');
                    else if (slot == grid.EndPoint)
                        sb.Append('E');
                    else if (slot.Passed)
                        sb.Append('o');
                    else if (slot.IsNeedPassed)
                        sb.Append('*');
                    else if (slot.NotWalkable)
                        sb.Append('#');
                    else
                        sb.Append('.');
                }
                sb.Append('\n');
            }
            // Lists only the tiles that hold a rune, each with the same character as on the board
            // followed by "=" and its SymbolType name.
            var runes = grid.Blanks.Select((b, i) => new { b, i }).Where(t => t.b.SymbolType != SymbolType.None)
                .Select(t => "0123456789abcdef"[t.i % 16] + "=" + t.b.SymbolType);
            sb.Append("runes: ").Append(string.Join(" ", runes)).Append('\n');
        }
    }
}
