/*
 * Builds in code the object tree that the game's scripts expect, then drives it one command at a
 * time. Load makes every object under one hidden root, adds the scripts and fills their private
 * serialized fields by reflection. It shows the root only at the end, so each script's Awake finds
 * its fields already set. Run turns a typed command into a button click, a held key, a trigger
 * contact or a run of frames, and once the command is accepted it runs one more frame. It then
 * returns Describe's one-line summary of the scene. All lookups go by object name through Find,
 * which also sees hidden objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assigment;
using Data;
using Environment;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The scene that the scripts expect, built as a scene file is loaded (inactive, fields set,
    /// then shown), and the commands that deliver input and frames to it.
    /// </summary>
    public static class GameScene
    {
        public const float Step = 0.02f;
        private static readonly string[] Parts = Enum.GetNames(typeof(PlayerBodyList));
        private static readonly string[] Watched = { "Intro", "GamePlay", "Play", "Pause", "Continue", "Next", "RestartEnd", "End" };

        public static void Load()
        {
            // Clears the previous scene's objects, coroutines and held keys first, so Load can be
            // called again, as each test does.
            StandIn.UnloadScene();
            GameObject scene = new GameObject("Scene");
            // AddComponent wakes a script only on a shown object, so keeping the root hidden means
            // no Awake runs until the fields are filled and the root is shown at the end.
            scene.SetActive(false);
            Make("EventSystem", scene).AddComponent<EventSystem>();
            GameObject gamePlay = Make("GamePlay", scene);
            GameObject pause = Make("Pause", scene);
            GameObject end = Make("End", scene);
            // One checklist goes under Pause and one under GamePlay, and each gets one hidden slot
            // per body part.
            CheckListBehaviour checkList = CheckList("CheckList", pause);
            CheckListBehaviour playerTip = CheckList("PlayerTip", gamePlay);
            // GameSettings comes before MenuBehaviour, so that it finds the first level before the menu hides it.
            GameSettings settings = Make("GameSettings", scene).AddComponent<GameSettings>();
            MenuBehaviour menu = Make("Menu", scene).AddComponent<MenuBehaviour>();

            GameObject player = Make("Player", scene);
            // The player starts at x = -4; its Start records this, and a restart puts it back
            // there.
            player.transform.position = new Vector3 { x = -4 };
            player.AddComponent<PlayerBehaviour>();
            player.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Player" };
            player.AddComponent<Collider2D>();

            AssignNewLevel assign = Make("AssignNewLevel", pause).AddComponent<AssignNewLevel>();
            // Makes one level per body-part name, in the enum's order. Each level root holds an
            // item named part + "Item", with a sprite of the same name, a collider, and an
            // ObjectToPick wired to both checklists, the settings and the menu.
            var levels = Parts.Select(part =>
            {
                GameObject level = Make(part, scene);
                GameObject item = Make(part + "Item", level);
                item.AddComponent<SpriteRenderer>().sprite = new Sprite { name = item.name };
                item.AddComponent<Collider2D>();
                Set(item.AddComponent<ObjectToPick>(), "playerBodyPart", Enum.Parse<PlayerBodyList>(part),
                    "checkList", checkList, "playerTip", playerTip, "settings", settings, "menu", menu);
                // Only the Head level starts shown; the others stay hidden, with their scripts not
                // woken, until the game shows them.
                level.SetActive(part == "Head");
                // Each part also gets a button under Pause, labelled with the part's name and
                // stored in AssignNewLevel's field for that part, so "LArm" goes to lArm.
                Button button = Button(part, pause);
                Make("Label", button.gameObject).AddComponent<TextMeshProUGUI>().text = part;
                Set(assign, Field(part), button);
                // Set returns the LevelInfo, so the list holds the levels in the enum's order and
                // levels[0] is Head.
                return Set(level.AddComponent<LevelInfo>(), "levelName", part);
            }).ToList();
            Set(assign, "settings", settings);
            Set(settings, "allLevels", levels);

            // RestartEnd's label is a TextMeshPro on the button itself, which Describe reads; it
            // starts as end.
            Button restartEnd = Button("RestartEnd", pause);
            restartEnd.gameObject.AddComponent<TextMeshPro>().text = "end";
            Set(menu, "playerRenderer", player.GetComponent<SpriteRenderer>(), "level", levels[0], "settings", settings,
                "playBtn", Button("Play", gamePlay), "continueBtn", Button("Continue", pause), "nextBtn", Button("Next", pause),
                "restartEndBtn", restartEnd, "gamePlay", gamePlay, "pause", pause, "end", end);

            // The intro button hangs directly on the root, so it is shown with the scene; clicking
            // it hands its own object to the menu's TurnOffIntro.
            Button intro = Button("Intro", scene);
            intro.onClick.AddListener(() => menu.TurnOffIntro(intro.gameObject));
            // GamePlay is hidden before the root is shown, so its PlayerTip checklist and Play
            // button are not woken until the game shows GamePlay.
            gamePlay.SetActive(false);
            scene.SetActive(true);
        }

        /// <summary>Runs one command, then a frame, and describes what is shown.</summary>
        public static string Run(string command)
        {
            // Splits at the first space only, so a name may hold spaces: "wait 0.5" gives the word
            // wait and the name 0.5, and a bare word gives an empty name.
            string[] words = command.Trim().Split(' ', 2);
            string name = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click":
                    Button button = Find<Button>(name);
                    // Find also returns hidden buttons, so this check keeps a command from
                    // clicking a button that is not shown.
                    if (button == null || !button.gameObject.activeInHierarchy)
                    {
                        return "No shown button " + name;
                    }
                    // The button is selected first, as a real click would do, before its listeners
                    // run.
                    EventSystem.current.SetSelectedGameObject(button.gameObject);
                    button.onClick.Invoke();
                    break;
                // Escape is the only known key, and any other key falls to the default case. The
                // key is held for the frame that runs below, where Update calls read it.
                case "key" when name == "escape":
                    StandIn.HoldKeyForNextFrame(KeyCode.Escape);
                    break;
                case "touch":
                    Collider2D other = Find<Collider2D>(name);
                    if (other == null || !other.gameObject.activeInHierarchy)
                    {
                        return "No shown object " + name;
                    }
                    // Each script on the touched object gets OnTriggerEnter2D with the player's
                    // collider as its argument.
                    other.gameObject.SendMessage("OnTriggerEnter2D", Find<Collider2D>("Player"));
                    break;
                // The invariant culture makes "0.5" parse the same on every machine; a value that
                // does not parse falls to the default case.
                case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    // All but the last frame; that one runs below, as after every command.
                    for (int frame = 1; frame < Math.Round(seconds / Step); frame++)
                    {
                        // Math.Round(seconds / Step) frames run in all: wait 0.5 gives 25, 24 of
                        // them here and one below, and wait 0 still runs the one below.
                        StandIn.RunFrame(Step);
                    }
                    break;
                default:
                    // This return, like the two early returns above, runs no frame.
                    return "Unknown command: " + command + " (click NAME, key escape, touch NAME, wait SECONDS)";
            }
            // Every accepted command ends with this frame, so Update calls see a held key and a
            // click's effects before Describe reads the scene.
            StandIn.RunFrame(Step);
            return Describe();
        }

        public static string Describe()
        {
            // Find<Transform> matches any object, since each has a Transform. Levels are listed in
            // the order they were made. A slot is listed when its own object is shown, even under
            // a hidden parent such as Pause, and a slot with no sprite reads as its name followed
            // by =.
            return $"{Find<GameSettings>("GameSettings").State}, time scale {Time.timeScale}"
                + " | shown: " + List(Watched.Where(name => Find<Transform>(name).gameObject.activeInHierarchy))
                + " | levels: " + List(Found<LevelInfo>().Where(level => level.gameObject.activeInHierarchy).Select(level => level.LevelName))
                + " | player sprite " + (Find<SpriteRenderer>("Player").enabled ? "on" : "off")
                + " | RestartEnd reads " + Find<TextMeshPro>("RestartEnd").text
                + " | slots: " + List(Found<Image>().Where(slot => slot.gameObject.activeSelf).Select(slot => slot.name + "=" + slot.sprite?.name));
        }

        /// <summary>The first object, shown or not, of that name with a T.</summary>
        public static T Find<T>(string name) where T : Component => Found<T>().FirstOrDefault(found => found.name == name);

        /// <summary>
        /// Hidden objects are included, with one component per object in the order the objects were
        /// made, so Find returns the earliest match.
        /// </summary>
        private static T[] Found<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>(true);

        /// <summary>
        /// An empty sequence reads none, as in "levels: none".
        /// </summary>
        private static string List(IEnumerable<string> names) =>
            names.Any() ? string.Join(" ", names) : "none";

        private static GameObject Make(string name, GameObject parent)
        {
            GameObject made = new GameObject(name);
            made.transform.SetParent(parent.transform);
            return made;
        }

        private static Button Button(string name, GameObject parent) => Make(name, parent).AddComponent<Button>();

        private static CheckListBehaviour CheckList(string name, GameObject parent)
        {
            CheckListBehaviour checkList = Make(name, parent).AddComponent<CheckListBehaviour>();
            foreach (string part in Parts)
            {
                GameObject slot = Make(name + "." + part, checkList.gameObject);
                // The layer index comes from the project settings by name, so the slot sits on the
                // BodyPart layer; an unknown name gives -1.
                slot.layer = LayerMask.NameToLayer("BodyPart");
                slot.AddComponent<Image>();
                // The checklist's field for the part gets a RectTransform added as a second
                // component; GetComponent<Transform> on the slot still returns the first
                // Transform.
                Set(checkList, Field(part), slot.AddComponent<RectTransform>());
                // Slots start hidden; the checklist shows a slot when a sprite is assigned to it.
                slot.SetActive(false);
            }
            return checkList;
        }

        /// <summary>The field that holds a body part: head, lArm, ...</summary>
        private static string Field(string part) => char.ToLowerInvariant(part[0]) + part.Substring(1);

        /// <summary>Sets serialized fields, given as name and value pairs, as a scene file does.</summary>
        private static T Set<T>(T script, params object[] fields)
        {
            // Names and values are read two at a time, and only non-public fields of T are looked
            // up. An unknown name throws NullReferenceException, an odd count throws
            // IndexOutOfRangeException, and a value of the wrong type throws ArgumentException.
            for (int i = 0; i < fields.Length; i += 2)
            {
                typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
            }
            return script;
        }
    }
}
