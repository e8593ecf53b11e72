// The host program's session: starts the game from the Loader scene, runs its frames and turns typed
// commands into touches, button presses, the back key, waits and focus changes; `show` prints what
// the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public class GameHost
    {
        /// <summary>
        /// Printed for any unknown command, and also when a known command has a missing or
        /// malformed argument, because Execute catches those parse errors and falls back to this
        /// text.
        /// </summary>
        public const string Help =
            "commands: down X Y [ui] | move X Y [ui] | up X Y [ui] | tap X Y [ui] | drop COL ROW | press NAME | back | wait SECONDS | focus off|on | show | quit";

        /// <summary>
        /// The save folder and seed are applied in Start, after Engine.Reset, so they land on the
        /// freshly reset engine state.
        /// </summary>
        readonly string m_saveFolder;
        readonly int m_seed;

        public GameHost(string saveFolder, int seed)
        {
            m_saveFolder = saveFolder;
            m_seed = seed;
        }

        /// <summary>
        /// Set by the quit command, or after any command once the engine reports a quit request;
        /// Program's read loop stops when it turns true.
        /// </summary>
        public bool quit { get; private set; }

        /// Starts the game at the Loader scene and runs until the first scene after Main is shown.
        public void Start()
        {
            // The reset comes first so the save folder, the random seed, the catalogue and the
            // scene registrations that follow all apply to the fresh engine state.
            Engine.Reset();
            Engine.persistentDataPath = m_saveFolder;
            UnityEngine.Random.InitState(m_seed);
            // The store catalogue is set before any scene is built, so it is already in place when
            // the Main scene creates its ProductManager.
            GoogleIAB.SetCatalogue(
                new GoogleSkuInfo(ProductManager.AdsFreeProductId, "Ads Free (Blocks)", "$1.99", "No more ads."),
                new GoogleSkuInfo(ProductManager.MultiplierBoostProductId, "Multiplier Boost (Blocks)", "$0.99", "Start each round boosted."));
            Scenes.Register();
            Engine.LoadScene("Loader");
            // Runs at most 600 frames; if the game never settles, the loop just ends and Start
            // returns quietly, leaving whatever scene is current.
            for (int i = 0; i < 600 && !IsSettled(); i++)
                Engine.Step();
        }

        /// A scene after Main is loaded and the screen fade is over.
        bool IsSettled()
        {
            // Only Menu or Game count, so frames spent in Loader and Main keep the loop in Start
            // going; the SceneLoader lives on the Core object built in Main and is null before
            // that.
            string scene = Engine.loadedSceneName;
            SceneLoader loader = UnityEngine.Object.FindObjectOfType<SceneLoader>();
            return (scene == "Menu" || scene == "Game") && loader != null && !loader.isLoading && !FaderVisible();
        }

        /// <summary>
        /// Any GUI draw record that begins with "texture" counts as the fader, so this is true on
        /// every frame that drew a GUI texture.
        /// </summary>
        static bool FaderVisible()
        {
            foreach (string item in GUI.drawn)
            {
                if (item.StartsWith("texture"))
                    return true;
            }
            return false;
        }

        public void Execute(string line)
        {
            // Splits on spaces and tabs and drops empty pieces, so "  tap  10 20 " becomes ["tap",
            // "10", "20"]; blank lines and lines starting with # do nothing and print nothing.
            string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;

            // A missing argument raises IndexOutOfRangeException (words[1] on a one-word line) and
            // a non-number raises FormatException; both print Help, while any other exception
            // reaches the caller.
            try
            {
                switch (words[0])
                {
                    case "down":
                        Touch(TouchPhase.Began, words);
                        break;
                    case "move":
                        Touch(TouchPhase.Moved, words);
                        break;
                    case "up":
                        Touch(TouchPhase.Ended, words);
                        break;
                    // Two separate Touch calls, each stepping one frame, so Began and Ended arrive
                    // in consecutive frames at the same point.
                    case "tap":
                        Touch(TouchPhase.Began, words);
                        Touch(TouchPhase.Ended, words);
                        break;
                    case "drop":
                        Drop(int.Parse(words[1]), int.Parse(words[2]));
                        break;
                    case "press":
                        Press(words[1]);
                        break;
                    case "back":
                        Input.SimulateKeyDown(KeyCode.Escape);
                        Engine.Step();
                        break;
                    case "wait":
                        // Parsed with the invariant culture, so "0.5" means half a second whatever
                        // the machine's locale.
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "focus":
                        // Any word other than "on" turns focus off; one frame is then stepped so
                        // the game sees the change.
                        Engine.SetFocus(words[1] == "on");
                        Engine.Step();
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        quit = true;
                        Engine.Quit();
                        break;
                    default:
                        Engine.Write(Help);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Engine.Write(Help);
            }

            // Checked after every command, including ones that only printed help, so a quit the
            // game asks for also ends the loop.
            if (Engine.quitRequested)
                quit = true;
        }

        // ------------------------------------------------------------------
        // Touches
        // ------------------------------------------------------------------

        void Touch(TouchPhase phase, string[] words)
        {
            // X and Y are screen pixels; only an exact fourth word "ui" marks the touch as over
            // UI, and a missing or different fourth word means not over UI.
            Vector2 position = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
            bool overUI = words.Length > 3 && words[3] == "ui";
            Touch(phase, position, overUI);
        }

        /// <summary>
        /// Always finger 0, so the game sees one finger at a time; each call simulates the touch
        /// and then advances exactly one frame.
        /// </summary>
        static void Touch(TouchPhase phase, Vector2 position, bool overUI)
        {
            UnityEngine.Touch touch = new UnityEngine.Touch();
            touch.fingerId = 0;
            touch.phase = phase;
            touch.position = position;
            Input.SimulateTouch(touch, overUI);
            Engine.Step();
        }

        /// A real drag: touch the block in the pick area, hold until the pick-up tweens end, move
        /// so the block's top-left tile is over board cell column, row, and let go.
        void Drop(int column, int row)
        {
            BlockPickArea pickArea = UnityEngine.Object.FindObjectOfType<BlockPickArea>();
            // With no pick area or no block there, the command prints a message and returns
            // without stepping any frame.
            if (pickArea == null || !pickArea.hasBlock)
            {
                Engine.Write("drop: there is no block to pick up");
                return;
            }

            Camera camera = Camera.main;
            Block block = pickArea.currentBlock;
            // Touches the pick area's own position converted to screen pixels, not the block's
            // tiles.
            Touch(TouchPhase.Began, camera.WorldToScreenPoint(pickArea.transform.position), false);
            // One extra frame after the Began frame, then up to 120 more while the block or its
            // tiles are tweening; after 120 the drag goes on regardless.
            Engine.Step();
            for (int i = 0; i < 120 && IsTweening(block); i++)
                Engine.Step();

            // The target depends only on the block's size, the board and the picker's drag
            // settings, not on where the block is drawn right now.
            Vector2 screen = TouchPointFor(block, column, row);
            // Move, one more frame, release at the same point, then 0.1 s of running so the drop
            // can finish.
            Touch(TouchPhase.Moved, screen, false);
            Engine.Step();
            Touch(TouchPhase.Ended, screen, false);
            Engine.Run(0.1f);
        }

        /// The screen point under which the dragged block's top-left tile is over board cell column,
        /// row (the block at its drag scale).
        public static Vector2 TouchPointFor(Block block, int column, int row)
        {
            Board board = UnityEngine.Object.FindObjectOfType<Board>();
            BlockPicker picker = UnityEngine.Object.FindObjectOfType<BlockPicker>();
            float spacing = block.tileSize * picker.blockScale;
            Vector2 boardSize = board.boardSize;
            Vector3 boardOrigin = board.transform.position;
            Vector3 topLeft = new Vector3(boardOrigin.x - boardSize.x * 0.5f + (column + 0.5f) * board.cellSize,
                                          boardOrigin.y + boardSize.y * 0.5f - (row + 0.5f) * board.cellSize, 0f);
            Vector3 center = topLeft + new Vector3((block.columns - 1) * 0.5f * spacing, -(block.rows - 1) * 0.5f * spacing, 0f);
            Vector3 finger = center - new Vector3(0f, picker.dragOffset + block.rows * spacing * 0.5f, 0f);
            return Camera.main.WorldToScreenPoint(finger);
        }

        /// <summary>
        /// Looks at the block and its direct children only, since iterating a Transform yields just
        /// the immediate child transforms.
        /// </summary>
        static bool IsTweening(Block block)
        {
            if (LeanTween.isTweening(block.gameObject))
                return true;
            foreach (Transform tile in block.transform)
            {
                if (LeanTween.isTweening(tile.gameObject))
                    return true;
            }
            return false;
        }

        // ------------------------------------------------------------------
        // Buttons
        // ------------------------------------------------------------------

        /// Presses the active button whose method or object has this name, as a tap on it would.
        void Press(string name)
        {
            // Bindings are checked in registration order and only the first pressable match is
            // pressed; a name matches either the method or the button object, so "SkinButton" and
            // "OnSkinButtonPressed" both work.
            foreach (ButtonBinding binding in Scenes.buttons)
            {
                if (!CanPress(binding))
                    continue;
                if (binding.method != name && binding.button.name != name)
                    continue;

                Engine.Write("[press] " + binding.button.name + " -> " + binding.method);
                // The method must be a public instance method that takes no arguments, found on
                // the target's runtime type by reflection.
                binding.target.GetType().GetMethod(binding.method, BindingFlags.Instance | BindingFlags.Public).Invoke(binding.target, null);
                // The push animation plays after the handler runs, then one frame advances;
                // buttons without a UIButtonAnimation just skip the animation.
                UIButtonAnimation animation = binding.button.GetComponent<UIButtonAnimation>();
                if (animation != null)
                    animation.PlayPushAnimation();
                Engine.Step();
                return;
            }
            // When nothing matches, the reply lists the names that Press would accept right now.
            Engine.Write("press: no active button '" + name + "'; buttons: " + string.Join(", ", ActiveButtons()));
        }

        /// <summary>
        /// Names in registration order; two pressable buttons with the same name both appear.
        /// </summary>
        static List<string> ActiveButtons()
        {
            List<string> names = new List<string>();
            foreach (ButtonBinding binding in Scenes.buttons)
            {
                if (CanPress(binding))
                    names.Add(binding.button.name);
            }
            return names;
        }

        /// A shown button that no open covering screen lies over.
        static bool CanPress(ButtonBinding binding)
        {
            // A missing or inactive button (itself or any ancestor off) is never pressable.
            if (binding.button == null || !binding.button.activeInHierarchy)
                return false;
            GameObject cover = TopCover();
            if (cover == null)
                return true;
            // Walks from the button up through its ancestors; it passes only if the cover's root
            // is the button or one of its ancestors. With the shop open, CloseShopButton under
            // ShopRoot passes and PlayButton under the canvas does not.
            for (Transform t = binding.button.transform; t != null; t = t.parent)
            {
                if (t == cover.transform)
                    return true;
            }
            return false;
        }

        /// The root of the top-most open covering screen, or null.
        static GameObject TopCover()
        {
            // Searches from the end of the list, so the screen registered last wins; only names
            // listed in coveringScreens count, so an open Options panel never blocks anything.
            for (int i = Scenes.screens.Count - 1; i >= 0; i--)
            {
                KeyValuePair<string, GameObject> screen = Scenes.screens[i];
                if (screen.Value != null && screen.Value.activeInHierarchy && Array.IndexOf(Scenes.coveringScreens, screen.Key) >= 0)
                    return screen.Value;
            }
            return null;
        }

        // ------------------------------------------------------------------
        // Show
        // ------------------------------------------------------------------

        public void Show()
        {
            // Everything is collected into one text and written once at the end, with the trailing
            // newline trimmed.
            StringBuilder text = new StringBuilder();
            text.AppendLine("scene: " + Engine.loadedSceneName + "   time: " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s");

            Board board = UnityEngine.Object.FindObjectOfType<Board>();
            if (board != null)
            {
                text.AppendLine("board (# occupied, + highlighted):");
                foreach (string row in BoardRows(board))
                    text.AppendLine("  " + row);
            }

            BlockPickArea pickArea = UnityEngine.Object.FindObjectOfType<BlockPickArea>();
            if (pickArea != null)
                text.AppendLine("pick area: " + Describe(pickArea.currentBlock, true));
            BlockPreview preview = UnityEngine.Object.FindObjectOfType<BlockPreview>();
            if (preview != null)
                text.AppendLine("preview: " + Describe(preview.currentBlock, false));

            List<string> open = new List<string>();
            // Lists every active registered screen in registration order, covering or not.
            foreach (KeyValuePair<string, GameObject> screen in Scenes.screens)
            {
                if (screen.Value != null && screen.Value.activeInHierarchy)
                    open.Add(screen.Key);
            }
            text.AppendLine("open screens: " + (open.Count > 0 ? string.Join(", ", open) : "none"));

            text.AppendLine("texts:");
            foreach (Text label in Engine.Components<Text>())
            {
                // Only active, enabled labels are listed; line breaks in a label are shown as " /
                // " so each label stays on one line.
                if (label.isActiveAndEnabled)
                    text.AppendLine("  " + label.name + ": " + label.text.Replace("\n", " / ") + "  (" + label.color + ")");
            }

            text.AppendLine("buttons: " + string.Join(", ", ActiveButtons()));
            // The raw GUI draw records of the frame, one per line.
            foreach (string item in GUI.drawn)
                text.AppendLine("gui: " + item);

            Engine.Write(text.ToString().TrimEnd());
        }

        /// The board as rows of text, top row first.
        public static List<string> BoardRows(Board board)
        {
            // Each tile is placed by its own coordinates, so every cell must have a tile inside
            // columns × rows; if two tiles share coordinates, the later one wins.
            BoardTile[,] cells = new BoardTile[board.columns, board.rows];
            foreach (BoardTile tile in board.GetComponentsInChildren<BoardTile>())
                cells[tile.xCoord, tile.yCoord] = tile;

            List<string> rows = new List<string>();
            for (int y = 0; y < board.rows; y++)
            {
                StringBuilder row = new StringBuilder();
                for (int x = 0; x < board.columns; x++)
                {
                    BoardTile tile = cells[x, y];
                    // A cell is highlighted when it is empty but already shows the occupied
                    // sprite; an occupied cell prints '#' first, so a row can read "..##+...".
                    bool highlighted = tile.isEmpty && tile.GetComponent<SpriteRenderer>().sprite == tile.occupiedSprite;
                    row.Append(tile.isOccupied ? '#' : (highlighted ? '+' : '.'));
                }
                rows.Add(row.ToString());
            }
            return rows;
        }

        /// <summary>
        /// A null block gives "none"; the screen position is rounded to whole pixels, and the tail
        /// state is added only when asked for and the tail object itself is active.
        /// </summary>
        static string Describe(Block block, bool withTail)
        {
            if (block == null)
                return "none";
            Camera camera = Camera.main;
            Vector3 screen = camera.WorldToScreenPoint(block.position);
            string description = string.Format(CultureInfo.InvariantCulture, "{0} (group {1}, variation {2}) pattern {3} at screen ({4:0}, {5:0})",
                block.gameObject.name, block.groupIndex, block.variationIndex, block.pattern, screen.x, screen.y);
            if (withTail && block.tail != null && block.tail.gameObject.activeSelf)
                description += ", tail " + block.tail.GetComponent<Animator>().currentStateName;
            return description;
        }
    }
}
