// The start (host/): plays the engine's part for the scripts and no more. It points the data folder
// at its setting, sets a phone screen, loads scene Intro and runs frames until Intro has loaded scene
// Game. Then it turns a player's typed actions into the button clicks, touches, key presses and
// physics contacts that the engine would deliver, and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Start must run before Act or Show, since both look up the MainScript and the Canvas that scene
/// Game creates.
/// </summary>
public static class Host
{
    /// <summary>
    /// Printed once at start, and returned for any line that matches no action or has the wrong
    /// number of words.
    /// </summary>
    public const string Usage = "actions: start retry pause resume home pause-retry settings sound characters backgrounds share email facebook rate leaderboard quit | character N | background N | back | touch X Y | drag X Y | release X Y | enter NAME | exit NAME | hit NAME | wait S (NAME: top bottom highscore coin goal left right floor wall)";

    /// <summary>
    /// Each word here is also the name of a button object in GameScene, which Act looks up by that
    /// name.
    /// </summary>
    private static readonly string[] Buttons = { "start", "retry", "pause", "resume", "home", "pause-retry", "settings", "sound", "characters", "backgrounds", "share", "email", "facebook", "rate", "leaderboard", "quit" };
    /// <summary>
    /// Names of the objects that can take part in a contact. Top, bottom, left and right are
    /// children of the goal.
    /// </summary>
    private static readonly string[] Bodies = { "top", "bottom", "highscore", "coin", "goal", "left", "right", "floor", "wall" };

    /// <summary>
    /// The data folder is the first argument, else the GAME_DATA environment variable, else a
    /// folder beside the program.
    /// </summary>
    public static void Main(string[] args)
    {
        // The ?? operator binds tighter than ?:, so the environment variable and the folder beside
        // the program are tried only when no argument is given.
        Start(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data"));
        Console.WriteLine(Usage);
        Console.Write(Show());
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Act(line));
        }
    }

    public static void Start(string dataFolder)
    {
        // The data path is set before any scene loads, so the scripts' saved data goes to that
        // folder. The screen is 1080 by 1920 pixels at 480 dpi, the pixel space that touch
        // positions are given in.
        Application.persistentDataPath = dataFolder;
        Directory.CreateDirectory(dataFolder);
        Screen.SetResolution(1080, 1920, true);
        Screen.dpi = 480f;
        // Scene Intro is a single object with the Intro component, while scene Game is built by
        // GameScene.Build.
        Engine.RegisterScene("Intro", () => new GameObject("Intro").AddComponent<Intro>());
        Engine.RegisterScene("Game", GameScene.Build);
        SceneManager.LoadScene("Intro");
        // Runs at most 600 frames, stopping as soon as a MainScript exists, which is when Intro
        // has loaded Game. One more frame follows, so the new scene has run a frame before the
        // first Show.
        for (int i = 0; i < 600 && !Object.FindObjectOfType(typeof(MainScript)); i++)
        {
            Engine.Frame();
        }
        Engine.Frame();
    }

    /// <summary>
    /// Runs one action and the frame that follows it (wait runs its seconds of frames), and gives
    /// back what the screen shows; an unknown action gives the usage and changes nothing.
    /// </summary>
    public static string Act(string line)
    {
        // Runs of spaces are dropped, so an empty line gives the action "" and falls through to
        // the usage.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string action = words.FirstOrDefault() ?? "";
        var main = (MainScript)Object.FindObjectOfType(typeof(MainScript));
        // number[i] holds the word at i + 1, parsed with the invariant culture. For "touch 540
        // 960", number[0] is 540 and number[1] is 960. An action with no further words counts as
        // all numbers.
        var number = new float[words.Length];
        bool numbers = words.Skip(1).Select((w, i) => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out number[i])).All(ok => ok);
        try
        {
            if (action == "wait" && words.Length == 2 && numbers && number[0] >= 0f)
            {
                // Wait returns as soon as its seconds of frames have run, without the single extra
                // frame that other actions get.
                Engine.Run(number[0]);
                return Show();
            }
            else if (action == "back" && words.Length == 1)
            {
                // The phone's back key arrives as a release of Escape.
                Engine.ReleaseKey(KeyCode.Escape);
            }
            else if (Buttons.Contains(action) && words.Length == 1)
            {
                Button button = GameObject.Find(action)?.GetComponent<Button>();
                // Quit with no quit button showing calls Application.Quit directly and prints
                // nothing.
                if (button == null && action == "quit")
                {
                    Application.Quit();
                    return "";
                }
                // A missing button returns before any frame runs, so the screen is not printed
                // again.
                if (button == null)
                {
                    return action + ": that button is not on the screen\n";
                }
                button.onClick.Invoke();
            }
            else if ((action == "character" || action == "background") && words.Length == 2 && int.TryParse(words[1], out int slot) && slot >= 0 && slot < GameScene.Slots)
            {
                // The slot range is checked in the condition above. activeInHierarchy treats a
                // button inside a closed shop panel as not on the screen.
                Transform grid = action == "character" ? GameUIObject.Instance._zombieGrid : GameUIObject.Instance._backGrid;
                GameObject button = grid.GetChild(slot).GetChild(action == "character" ? 1 : 0).gameObject;
                if (!button.activeInHierarchy)
                {
                    return line + ": that button is not on the screen\n";
                }
                button.GetComponent<Button>().onClick.Invoke();
            }
            else if ((action == "touch" || action == "drag" || action == "release") && words.Length == 3 && numbers)
            {
                // The cast on the middle branch gives the conditional a delegate type, and the
                // chosen handler of the three is then called with the gesture.
                var gesture = new Gesture { position = new Vector2(number[0], number[1]) };
                (action == "touch" ? main.OnTouchStart : action == "drag" ? (Action<Gesture>)main.OnDrag : main.OnTouchUp)(gesture);
            }
            else if ((action == "enter" || action == "exit" || action == "hit") && words.Length == 2 && Bodies.Contains(words[1]))
            {
                // Contact returns a message when the contact can't happen and null once the
                // messages are sent.
                string problem = Contact(main, action, words[1]);
                if (problem != null)
                {
                    return problem + "\n";
                }
            }
            else
            {
                return Usage + "\n";
            }
        }
        catch (Exception e)
        {
            // An exception from a script is logged and the frame still runs, so one failing action
            // does not end the session.
            Debug.LogError(e);
        }
        // Every action except wait and the early returns is followed by exactly one frame.
        Engine.Frame();
        return Show();
    }

    /// <summary>
    /// Stands in for the physics engine: both the body and the newest ball get the message.
    /// </summary>
    private static string Contact(MainScript main, string action, string name)
    {
        GameObject body = GameObject.Find(name);
        // The ball is checked before the body, so with no ball in play that is the answer whatever
        // name was given.
        if (main._balls.childCount == 0)
        {
            return "no ball in play";
        }
        if (body == null)
        {
            return name + " is not in play";
        }
        // The newest ball is the last child of balls.
        GameObject ball = main._balls.GetChild(main._balls.childCount - 1).gameObject;
        Collider2D ballCollider = ball.GetComponent<Collider2D>(), bodyCollider = body.GetComponent<Collider2D>();
        // Hit gives each side a Collision2D built around the other side's collider, while enter
        // and exit pass the other side's collider itself.
        string message = action == "hit" ? "OnCollisionEnter2D" : action == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D";
        body.SendMessage(message, action == "hit" ? new Collision2D(ballCollider) : ballCollider);
        ball.SendMessage(message, action == "hit" ? new Collision2D(bodyCollider) : bodyCollider);
        return null;
    }

    /// <summary>
    /// The open panels with their texts and buttons, the texts shown over the play, and the play
    /// itself.
    /// </summary>
    public static string Show()
    {
        var panels = new List<string>();
        var shown = new List<string>();
        // Only the Canvas's direct children that are themselves active are considered.
        foreach (Transform item in Children(GameObject.Find("Canvas").transform).Where(t => t.gameObject.activeSelf))
        {
            if (item.childCount == 0)
            {
                shown.AddRange(Describe(item));
            }
            else
            {
                panels.Add(item.name + ": " + string.Join(" | ", Children(item).SelectMany(Describe)));
            }
        }

        var main = (MainScript)Object.FindObjectOfType(typeof(MainScript));
        // sprite?.name leaves the text after character or background empty when no sprite is set.
        var play = new List<string>
        {
            "character " + GameObject.Find("zombie").GetComponent<CharacterScript>()._head.sprite?.name,
            "background " + GameObject.Find("background").GetComponent<SpriteRenderer>().sprite?.name,
            "goal at " + main._post.transform.position,
        };
        GameObject coin = GameObject.Find("coin");
        if (coin != null)
        {
            play.Add("coin at " + coin.transform.position);
        }
        foreach (Rigidbody2D ball in Children(main._balls).Select(t => t.GetComponent<Rigidbody2D>()))
        {
            // A ball with all constraints frozen is reported as held at its position, and any
            // other ball as thrown with its velocity.
            play.Add(ball.constraints == RigidbodyConstraints2D.FreezeAll ? "ball held at " + ball.transform.position : "ball thrown at velocity " + ball.velocity);
        }
        if (main._paths.activeSelf)
        {
            // The first and last of the ten aim dots mark where the aim starts and ends.
            play.Add("aim dots from " + main.trajectoryPoints[0].transform.position + " to " + main.trajectoryPoints[9].transform.position);
        }
        // A time scale of exactly 0 is reported as time stopped.
        if (Time.timeScale == 0f)
        {
            play.Add("time stopped");
        }
        var screen = new StringBuilder("-- screen --\n").AppendLine("shown: " + string.Join(" | ", shown));
        panels.ForEach(panel => screen.AppendLine(panel));
        return screen.AppendLine("play: " + string.Join(" | ", play)).ToString();
    }

    private static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild);

    private static IEnumerable<string> Describe(Transform item)
    {
        // An inactive item is skipped together with its whole subtree.
        if (!item.gameObject.activeSelf)
        {
            yield break;
        }
        var label = item.GetComponent<TextMeshProUGUI>();
        var image = item.GetComponent<Image>();
        // A button is shown as its name in brackets, and its children are still described after
        // it, such as a shop button's price.
        if (item.GetComponent<Button>() != null)
        {
            yield return "[" + item.name + "]";
        }
        else if (label != null)
        {
            yield return item.name + " " + label.text;
        }
        else if (item.name == "wind")
        {
            // A positive x scale reads as wind <, and any other scale as wind >. An alpha above
            // 0.5 reads as strong, otherwise as faint.
            yield return (item.localScale.x > 0f ? "wind <" : "wind >") + (image.color.a > 0.5f ? " strong" : " faint");
        }
        else if (image != null)
        {
            yield return "<" + item.name + (image.sprite != null ? " " + image.sprite.name : "") + ">";
        }
        // Children are described depth first after their parent, each under the same rules.
        foreach (string part in Children(item).SelectMany(Describe))
        {
            yield return part;
        }
    }
}
