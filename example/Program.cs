// The start. Unity, the host that loads the game's scripts, can't run here, so this program does
// the engine's part and no more: it builds the scene in code (there is no scene file) and plays it
// through the engine stand-in (stubs/) from commands typed one a line, printing after each what the
// screen shows. The tests play through the same scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Spine.Unity;

/// <summary>
/// Filled by Build and then used by the host to press controls and read the screen; each field
/// points at an object inside the hierarchy that Build made.
/// </summary>
public class Scene
{
    public GameController game;
    public GameView view;
    public EvolutionViewController evolution;
    public ClickArea clickArea;
    public Button achievements;
    public SkeletonAnimation smoke;
    public Transform dnaParent;
    public Text toast;
}

public static class Host
{
    /// <summary>
    /// Every pointer event the host sends carries this one screen point, so any handler that reads
    /// the position always sees (360, 900).
    /// </summary>
    public static readonly Vector2 TapPosition = new Vector2(360f, 900f);

    /// <summary>Clears the engine and builds the scene, wired as the scene file would wire it.</summary>
    public static Scene Build()
    {
        Engine.Clear();
        var s = new Scene();
        var root = new GameObject("Scene");
        // The root stays inactive while everything is built and wired. Unity runs Awake only once
        // an object is active, so references such as Toast.text and GameView's buttons are already
        // set when their Awake reads them at the root's activation at the end.
        root.SetActive(false);
        Transform r = root.transform;

        Add<BGEventHandler>("BGEventHandler", r);
        Add<CharacterManager>("CharacterManager", r);
        Add<ResourceManager>("ResourceManager", r);
        Add<BGUnityAds>("BGUnityAds", r);
        Add<BGPlayServices>("BGPlayServices", r);
        Add<BGAnalytics>("BGAnalytics", r);
        Add<BGGameAnalytics>("BGGameAnalytics", r);
        Add<BGObjectPool>("BGObjectPool", r);
        var toast = Add<Toast>("Toast", r);
        // The toast text is a child of the Toast object and must be assigned before activation,
        // because Toast.Awake hides it straight away.
        toast.text = s.toast = Add<Text>("Text", toast.transform);

        // Templates sit under an inactive holder, so that only their copies run.
        Transform templates = Node("Templates", r).transform;
        templates.gameObject.SetActive(false);

        var view = s.view = Add<GameView>("GameView", r);
        // Every play-screen control sits under PlayScreen, so hiding the play screen hides them
        // all at once.
        view.playScreen = Node("PlayScreen", view.transform);
        Transform play = view.playScreen.transform;
        view.characterParent = Node("Character", play).transform;
        view.scoreText = Add<Text>("Score", play);
        view.scoreBar = Add<Image>("ScoreBar", play);
        view.boostText = Add<Text>("Boost", play);
        view.boostBar = Add<Image>("BoostBar", play);
        view.dnaAnim = Add<SkeletonAnimation>("Dna", play);
        s.clickArea = Add<ClickArea>("ClickArea", play);
        view.adBoostButton = Add<Button>("AdBoost", play);
        view.adBoostText = Add<Text>("Text", view.adBoostButton.transform);
        view.adBoostBar = Add<Image>("Timer", view.adBoostButton.transform);
        view.shareButton = Add<Button>("Share", play);
        // The share and evolution buttons start hidden; GameView.ShowShare and
        // GameView.RenderEvolution turn them on.
        view.shareButton.gameObject.SetActive(false);
        view.comingSoon = Node("ComingSoon", play);
        view.comingSoon.SetActive(false);
        // Restart sits inside the coming-soon panel, so the restart command reports it is not on
        // the screen until that panel is shown.
        view.restartButton = Add<Button>("Restart", view.comingSoon.transform);
        view.evolutionButton = Add<Button>("Evolution", play);
        view.evolutionButton.gameObject.SetActive(false);

        var game = s.game = Add<GameController>("GameController", r);
        game.gameView = view;
        game.dnaParent = s.dnaParent = Node("DnaParent", r).transform;
        game.mainCamera = Add<Camera>("Main Camera", r);
        game.dnaBone = Add<Image>("dnaBone", templates).gameObject;
        game.smokeAnim = s.smoke = Add<SkeletonAnimation>("Smoke", r);

        var evolution = s.evolution = Add<EvolutionViewController>("EvolutionViewController", r);
        evolution.evolutionRect = Node("EvolutionView", r).GetComponent<RectTransform>();
        evolution.scrollViewContent = Node("Content", evolution.evolutionRect);
        evolution.itemContainer = Node("itemContainer", templates);
        // The child counts match what Describe reads: a character item needs a child at index 2
        // for its sprite, and a select item needs its first three children for the branch flags.
        evolution.itemCharacter = Item("itemCharacter", templates, 4);
        evolution.itemEvolutionSelect = Item("itemEvolutionSelect", templates, 7);
        evolution.itemCharacterButton = Item("itemCharacterButton", templates, 4);
        // Only the button template gets a Button and an EvolutionItem, so the pointer events sent
        // by pick reach those handlers on its copies.
        evolution.itemCharacterButton.AddComponent<Button>();
        evolution.itemCharacterButton.AddComponent<EvolutionItem>();
        evolution.itemClosed = Item("itemClosed", templates, 0);
        evolution.itemSelectClosed = Item("itemSelectClosed", templates, 0);
        evolution.itemClosedLast = Item("itemClosedLast", templates, 0);

        s.achievements = Add<Button>("Achievements", r);
        // This button is wired here rather than in a game script; a press opens the achievements
        // list through BGPlayServices.
        s.achievements.onClick.AddListener(() => BGPlayServices.Instance.ShowAchievements());

        root.SetActive(true);
        return s;
    }

    /// <summary>
    /// SetParent with false keeps the new object's local position, rotation and scale rather than
    /// adjusting them to preserve its world placement.
    /// </summary>
    static GameObject Node(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new() => Node(name, parent).AddComponent<T>();

    static GameObject Item(string name, Transform parent, int children)
    {
        var item = Add<Image>(name, parent).gameObject;
        for (int i = 0; i < children; i++) Add<Image>("Part" + i, item.transform);
        return item;
    }

    /// <summary>The branch buttons on show in the evolution view, in their order.</summary>
    public static GameObject[] BranchButtons(Scene s) => Rows(s).SelectMany(row => Children(row))
        .Where(item => item.name.StartsWith("itemCharacterButton")).ToArray();

    /// <summary>
    /// Each child of the scroll view content is one row, and the items of a row are that row's
    /// children. Rows are taken in order and then the items within each row, so pick 1 is the first
    /// button in the top row.
    /// </summary>
    static IEnumerable<GameObject> Rows(Scene s) => Children(s.evolution.scrollViewContent);

    static IEnumerable<GameObject> Children(GameObject go) =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject);

    // The engine's event system: a press goes to the pointer handlers of the object under it.
    public static void PointerDown(GameObject go) => Array.ForEach(go.GetComponents<IPointerDownHandler>(), h => h.OnPointerDown(new PointerEventData { position = TapPosition }));
    /// <summary>
    /// Each helper calls the matching interface on every component of the given object only, not on
    /// its parents or children, so a handler must sit on the object that is pressed.
    /// </summary>
    public static void PointerUp(GameObject go) => Array.ForEach(go.GetComponents<IPointerUpHandler>(), h => h.OnPointerUp(new PointerEventData { position = TapPosition }));
    public static void PointerClick(GameObject go) => Array.ForEach(go.GetComponents<IPointerClickHandler>(), h => h.OnPointerClick(new PointerEventData { position = TapPosition }));

    static string Press(GameObject go)
    {
        // A button that is hidden, or whose parent is hidden, is not pressed; the reason is
        // returned in place of a status.
        if (!go.activeInHierarchy) return "the " + go.name + " button is not on the screen";
        PointerDown(go);
        // The press runs in the order down, hold, up, click, and then one frame runs so the game
        // can react before the status is read.
        Engine.Seconds(0.2f);
        PointerUp(go);
        PointerClick(go);
        Engine.Frames(1);
        return null;
    }

    /// <summary>Runs one command; returns what the screen shows after it, or why it could not run.</summary>
    public static string Run(Scene s, string line)
    {
        // Input is lowercased and split on runs of spaces, so "Tap   3" and "tap 3" run the same
        // command; any words after the second are ignored.
        string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : null;
        string error = null;
        switch (words.FirstOrDefault())
        {
            case "tap":
                int count = 1;
                // A count that does not parse ends the command at once. A tap with no number
                // presses once, and a count of zero or less presses nothing but still reports the
                // status.
                if (arg != null && !int.TryParse(arg, out count)) return "tap takes a number of presses";
                for (int i = 0; i < count && error == null; i++)
                {
                    // Each press is a pointer-down only, and the play screen is checked again
                    // before each one. If a press closes the screen, the remaining presses stop
                    // and the error is returned. The 0.1-second wait follows every press, the
                    // failed one included.
                    if (!s.clickArea.gameObject.activeInHierarchy) error = "the play screen is not up";
                    else PointerDown(s.clickArea.gameObject);
                    Engine.Seconds(0.1f);
                }
                break;
            case "grey": error = Press(s.view.evolutionButton.gameObject); break;
            case "ad": error = Press(s.view.adBoostButton.gameObject); break;
            case "share": error = Press(s.view.shareButton.gameObject); break;
            case "restart": error = Press(s.view.restartButton.gameObject); break;
            case "achievements": error = Press(s.achievements.gameObject); break;
            case "pick":
                GameObject[] buttons = BranchButtons(s);
                // Branches are counted from 1. A missing or non-numeric argument becomes 0, which
                // gives the "no branch button" message.
                int pick = int.TryParse(arg, out int n) ? n : 0;
                error = pick >= 1 && pick <= buttons.Length ? Press(buttons[pick - 1]) : "no branch button " + arg;
                break;
            case "rate":
                // Answer closes the open dialog and reports the choice. The enum name is matched
                // ignoring case, so "rated" selects RATED.
                if (AndroidRateUsPopUp.Open == null) error = "no rate dialog is open";
                else if (Enum.TryParse(arg, true, out AndroidDialogResult result)) { AndroidRateUsPopUp.Open.Answer(result); Engine.Frames(1); }
                else error = "rate takes rated, remind or declined";
                break;
            case "back": Engine.PressKey(KeyCode.Escape); Engine.Frames(1); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); Engine.Frames(1); break;
            case "wait":
                // The invariant culture makes "0.5" parse the same way whatever the machine's
                // locale.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait takes a number of seconds";
                Engine.Seconds(seconds);
                break;
            // quit returns its own word rather than a status; Main then sees that the engine has
            // quit and stops reading input.
            case "quit": Application.Quit(); return "quit";
            default: return "unknown command: " + line.Trim() + " (tap [N], grey, ad, share, restart, achievements, pick 1|2|3, rate rated|remind|declined, back, pause, resume, wait S, quit)";
        }
        // A command that ran reports the screen; a command that could not run reports only the
        // reason.
        return error ?? Status(s);
    }

    /// <summary>One line of what the screen shows.</summary>
    public static string Status(Scene s)
    {
        GameView v = s.view;
        var parts = new List<string>();
        // The first child of the character parent is the character on show. Unity names copies
        // with a "(Clone)" suffix, which is removed here to get the prefab name.
        if (v.characterParent.childCount > 0)
        {
            string prefab = v.characterParent.GetChild(0).gameObject.name.Replace("(Clone)", "");
            // The character is looked up by prefab name among ids 0 to 17; if none of them
            // matches, First throws.
            Character c = Enumerable.Range(0, 18).Select(i => CharacterManager.Instance.GetCharacter(i)).First(ch => ch.prefab == prefab);
            // Ids below 6 show as their own level, and from 6 on the level cycles through 6 to 9:
            // id 9 shows level 9, id 10 shows level 6 and id 11 shows level 7.
            parts.Add("level " + (c.id < 6 ? c.id : 6 + (c.id - 6) % 4) + " #" + c.id + " " + c.name);
        }
        parts.Add("score " + v.scoreText.text + " bar " + F(v.scoreBar.fillAmount));
        parts.Add("boost " + v.boostText.text + " " + F(v.boostBar.fillAmount));
        parts.Add(v.adBoostButton.gameObject.activeSelf ? "ad " + v.adBoostText.text + " timer " + F(v.adBoostBar.fillAmount) : "ad hidden");
        parts.Add("dna " + s.dnaParent.childCount);
        var screens = new List<string>();
        if (v.playScreen.activeSelf) screens.Add("play");
        // The overlay and the coming-soon panel sit under the play screen, so activeInHierarchy
        // reports them hidden whenever the play screen is hidden.
        if (v.evolutionButton.gameObject.activeInHierarchy) screens.Add("evolve overlay");
        if (v.comingSoon.activeInHierarchy) screens.Add("coming soon");
        if (s.evolution.evolutionRect.gameObject.activeSelf) screens.Add("evolution view");
        parts.Add("screen " + string.Join(" + ", screens));
        if (s.smoke.gameObject.activeSelf) parts.Add("smoke " + s.smoke.state.Current);
        // Rows are separated by " / " and the items within a row by commas, with each item written
        // by Describe.
        if (s.evolution.evolutionRect.gameObject.activeSelf) parts.Add("rows " + string.Join(" / ", Rows(s).Select(row => string.Join(",", Children(row).Select(Describe)))));
        if (s.toast.gameObject.activeSelf) parts.Add("toast \"" + s.toast.text + "\"");
        return string.Join(" | ", parts);
    }

    static string Describe(GameObject item)
    {
        Transform t = item.transform;
        // The button test runs first. The "(" in the character test keeps names such as
        // itemCharacterButton(Clone) out, so each item matches only one case. The sprite on show
        // is on child 2; an unset sprite prints nothing after "button", or "?" for a character.
        if (item.name.StartsWith("itemCharacterButton")) return "button " + t.GetChild(2).GetComponent<Image>().sprite?.name;
        if (item.name.StartsWith("itemCharacter(")) return t.GetChild(2).GetComponent<Image>().sprite?.name ?? "?";
        // Lists which of the first three children are active, numbered from 1: with children 0 and
        // 2 active it gives "branch 13".
        if (item.name.StartsWith("itemEvolutionSelect")) return "branch " + string.Concat(Enumerable.Range(0, 3).Where(i => t.GetChild(i).gameObject.activeSelf).Select(i => i + 1));
        // Any other item, such as a copy of a closed template, reads as closed.
        return "closed";
    }

    /// <summary>
    /// Always two decimals with a dot in any locale, so a fill of 0.5 prints 0.50.
    /// </summary>
    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    static void Main()
    {
        Scene scene = Build();
        // One frame runs before the first status, so the opening screen is read after the game has
        // had a frame.
        Engine.Frames(1);
        Console.WriteLine(Status(scene));
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped with no output. The loop ends at the end of input or once
            // the game has quit.
            if (line.Trim().Length > 0) Console.WriteLine(Run(scene, line));
        }
        // When input runs out without a quit command, the host quits the application itself.
        if (!Engine.HasQuit) Application.Quit();
    }
}
