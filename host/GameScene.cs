// The start (host/): builds scene Game in code, as the engine would load it from its scene file,
// with just the objects, components and inspector values that the scripts use.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds scene Game's objects in code. Host.Start registers Build as the Game scene's loader, and
/// Host later finds many of these objects by name, so renaming an object can break Host's commands
/// and screen text.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The slots of each shop's grid.
    /// </summary>
    public const int Slots = 4;

    public static void Build()
    {
        // The camera is tagged MainCamera, the tag Unity's Camera.main looks for. It sits at z
        // -10, in front of the scene's objects at z 0.
        var camera = Make("Main Camera", null).AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);

        var sound = Make("sounds", null).AddComponent<SoundResources>();
        // GetFields with no binding flags returns only public fields. Each one of type AudioSource
        // gets its own child object and source, named from the field name without its first
        // character, so a field named _x would give "x sound".
        foreach (var field in typeof(SoundResources).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            field.SetValue(sound, Make(field.Name.Substring(1) + " sound", sound.transform).AddComponent<AudioSource>());
        }
        // The events component holds the click handlers that the buttons below are wired to.
        var events = Make("events", null).AddComponent<GameUIEvent>();

        // Every Ui object carries a RectTransform from creation. Passing false for active starts
        // it hidden, which is how every panel except the start panel begins.
        GameObject Ui(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }
        TextMeshProUGUI Label(string name, Transform parent, string text = "", bool active = true)
        {
            var label = Ui(name, parent, active).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }
        Image Picture(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Image>();
        // Every button plays the button sound first and then its own handler. The shop slot
        // buttons pass null, so they get only the sound here.
        Button Press(string name, Transform parent, UnityAction click)
        {
            var button = Ui(name, parent).AddComponent<Button>();
            button.onClick.AddListener(sound.OnButtonEffect);
            if (click != null)
            {
                button.onClick.AddListener(click);
            }
            return button;
        }
        // Returns the transform rather than the renderer so that parts can nest, as the hand under
        // its arm does below.
        Transform Part(string name, Transform parent) => Ui(name, parent).AddComponent<SpriteRenderer>().transform;

        // Host.Show walks the Canvas's direct children. An active child with no children of its
        // own is listed among the shown texts, and one with children is listed as a panel with its
        // contents, so giving a plain label a child turns it into a panel there.
        Transform canvas = Ui("Canvas", null).transform;
        var ui = canvas.gameObject.AddComponent<GameUIObject>();
        ui._coinImageUI = Picture("coin counter", canvas);
        ui._coin = Label("coins", canvas);
        ui._bestScore = Label("best", canvas);
        ui._score = Label("score", canvas, "0", false);
        // Press always leaves its object active, so the pause button is hidden right after it is
        // made.
        ui._pauseBtn = Press("pause", canvas, events.OnPause).gameObject;
        ui._pauseBtn.SetActive(false);
        // Three wind arrows, all named wind. Host.Describe recognises them by that name and reads
        // their direction from the sign of localScale.x and their strength from the image's alpha.
        ui._windArrow = Enumerable.Range(0, 3).Select(i => Picture("wind", canvas, false)).ToArray();
        ui._cleanShot = Label("clean shot", canvas, "Clean Shot!", false);
        ui._getScore = Label("points", canvas, "", false);
        ui._combo = Label("combo", canvas, "", false);
        ui._extraCoin = Label("extra coin", canvas, "", false);
        ui._doubleShotPanel = Ui("double shot", canvas, false).transform;
        Label("banner", ui._doubleShotPanel, "Double Shot!");
        ui._coinImage = Picture("flying coin", canvas, false);
        ui._coinImage.gameObject.AddComponent<Animator>().enabled = false;

        // The button names on these panels match Host's action words, since Host finds a button by
        // its object name. The leaderboard button appears on both the start and end panels under
        // the same name.
        ui._startPanel = Ui("start panel", canvas);
        ui._startPanel.AddComponent<StartPanelAnimation>();
        Label("title", ui._startPanel.transform, "Throw the ball!");
        Picture("bobbing ball", ui._startPanel.transform);
        Press("start", ui._startPanel.transform, events.OnStartGame);
        Press("characters", ui._startPanel.transform, events.OnZombieShop);
        Press("backgrounds", ui._startPanel.transform, events.OnBackShop);
        Press("settings", ui._startPanel.transform, events.OnSettings);
        Press("leaderboard", ui._startPanel.transform, events.OnLeaderboard);

        ui._endPanel = Ui("end panel", canvas, false);
        ui._endPanel.AddComponent<EndPanelAnimation>();
        Label("title", ui._endPanel.transform, "Game Over");
        Picture("bobbing ball", ui._endPanel.transform);
        ui._endScore = Label("score", ui._endPanel.transform);
        ui._endCoin = Label("coins", ui._endPanel.transform);
        ui._endBestScore = Label("best", ui._endPanel.transform);
        ui._newRecordText = Label("new record", ui._endPanel.transform, "New Record!", false).gameObject;
        Press("retry", ui._endPanel.transform, events.OnRetry);
        Press("share", ui._endPanel.transform, events.OnShare);
        Press("leaderboard", ui._endPanel.transform, events.OnLeaderboard);

        ui._pausePanel = Ui("pause panel", canvas, false);
        Press("resume", ui._pausePanel.transform, events.OnResume);
        Press("home", ui._pausePanel.transform, events.OnPauseToHome);
        Press("pause-retry", ui._pausePanel.transform, events.OnPauseToRetry);

        ui._settingsPanel = Ui("settings panel", canvas, false);
        ui._soundBtn = Press("sound", ui._settingsPanel.transform, events.OnSoundOnOff);
        Picture("icon", ui._soundBtn.transform);
        // Index 0 is the sound-on sprite and index 1 the sound-off one, going by their names.
        ui._soundImage = new[] { new Sprite { name = "sound on" }, new Sprite { name = "sound off" } };
        Press("email", ui._settingsPanel.transform, events.OnSendEmail);
        Press("facebook", ui._settingsPanel.transform, events.OnOpenFacebookUrl);
        Press("rate", ui._settingsPanel.transform, events.OnOpenRateUrl);

        ui._quitPanel = Ui("quit panel", canvas, false);
        Label("question", ui._quitPanel.transform, "Quit the game?");
        Press("quit", ui._quitPanel.transform, events.OnQuitGame);

        // Each character slot: child 0 the figure's parts, child 1 the button with the coin icon,
        // the price and the use label, as ZombieGridScript indexes them.
        ui._zombiePanel = Ui("character shop", canvas, false);
        ui._zombieShopCoin = Label("coins", ui._zombiePanel.transform);
        ui._zombieGrid = Ui("grid", ui._zombiePanel.transform).transform;
        ui._zombieGrid.gameObject.AddComponent<ZombieGridScript>();
        for (int i = 0; i < Slots; i++)
        {
            Transform slot = Ui("slot " + i, ui._zombieGrid).transform;
            Transform figure = Ui("figure", slot).transform;
            Part("head", figure);
            Part("body", figure);
            // Each side is an object holding an arm part, and the hand part is the arm's child.
            Part("hand", Part("arm", Ui("right", figure).transform));
            Part("hand", Part("arm", Ui("left", figure).transform));
            Part("leg", Ui("right leg", figure).transform);
            Part("leg", Ui("left leg", figure).transform);
            // The button is made after the figure, so it is child 1 of its slot, the index
            // Host.Act uses for character N.
            Transform buy = Press("character " + i, slot, null).transform;
            Picture("coin icon", buy);
            Label("price", buy);
            Label("use", buy, "", false);
        }

        // Each background slot: its picture, then the button, lock, price, coin icon and selected
        // mark, as BackGridScript indexes them.
        ui._backPanel = Ui("background shop", canvas, false);
        ui._backShopCoin = Label("coins", ui._backPanel.transform);
        ui._backGrid = Ui("grid", ui._backPanel.transform).transform;
        ui._backGrid.gameObject.AddComponent<BackGridScript>();
        for (int i = 0; i < Slots; i++)
        {
            // Each background slot is itself a picture. Its button, made first, is child 0, which
            // Host.Act uses for background N.
            Transform slot = Picture("slot " + i, ui._backGrid).transform;
            Press("background " + i, slot, null);
            Picture("lock", slot);
            Label("price", slot);
            Picture("coin icon", slot);
            Picture("selected", slot, false);
        }

        // Host.Show reports the background by this SpriteRenderer's sprite name, finding the
        // object by the name background.
        var background = Make("background", null).AddComponent<BackScript>();
        background._background = background.gameObject.AddComponent<SpriteRenderer>();

        // Host.Show reports the character by the head renderer's sprite name, finding the object
        // by the name zombie.
        var zombie = Make("zombie", null);
        zombie.AddComponent<Animator>();
        var character = zombie.AddComponent<CharacterScript>();
        SpriteRenderer Body(string name) => Make(name, zombie.transform).AddComponent<SpriteRenderer>();
        character._head = Body("head");
        character._body = Body("body");
        character._rightHand = Body("right hand");
        character._rightArm = Body("right arm");
        character._leftHand = Body("left hand");
        character._leftArm = Body("left arm");
        character._rightLeg = Body("right leg");
        character._leftLeg = Body("left leg");

        // The ball is made a prefab and handed to MainScript as _ball. Host treats the children of
        // balls as the balls in play, newest last, and reads each one's Rigidbody2D.
        var ball = Make("ball", null, typeof(BallScript), typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer));
        ball.tag = "Ball";
        Engine.MakePrefab(ball);
        // The aim dots start inactive with their renderers off. Host reads dots 0 and 9 as the two
        // ends of the aim, so the list needs at least ten.
        var paths = Make("paths", null);
        paths.SetActive(false);
        var dots = new List<GameObject>();
        for (int i = 0; i < 10; i++)
        {
            var dot = Make("dot", paths.transform, typeof(SpriteRenderer));
            dot.GetComponent<Renderer>().enabled = false;
            dots.Add(dot);
        }

        var goal = Make("goal", null, typeof(Collider2D));
        goal.transform.position = new Vector3(1.2f, 1f, 0f);
        goal.transform.localScale = new Vector3(0.33f, 0.07f, 1f);
        var post = goal.AddComponent<GoalPostScript>();
        post._topPost = Make("top", goal.transform, typeof(Collider2D)).AddComponent<PostTopScript>();
        post._bottomPost = Make("bottom", goal.transform, typeof(Collider2D)).AddComponent<PostBottomScript>();
        post._leftPost = Make("left", goal.transform, typeof(Collider2D)).AddComponent<PostSideScript>();
        post._rightPost = Make("right", goal.transform, typeof(Collider2D)).AddComponent<PostSideScript>();
        post._doubleLine = Make("double line", goal.transform);
        // The top and bottom posts share the same two side posts, and the bottom post also refers
        // to the top one.
        post._topPost._leftPost = post._bottomPost._leftPost = post._leftPost;
        post._topPost._rightPost = post._bottomPost._rightPost = post._rightPost;
        post._bottomPost._topPost = post._topPost;
        // The particle effect sits under the bottom post and starts inactive.
        var effect = Make("goal effect", post._bottomPost.transform, typeof(ParticleSystem), typeof(CFX_ShurikenThreadFix));
        effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        effect.SetActive(false);
        // The coin is a root object named coin that starts hidden. Host finds it by that name both
        // to print its position and to use it as a contact body.
        post._coin = Make("coin", null, typeof(CoinScript), typeof(SpriteRenderer), typeof(Collider2D));
        post._coin.SetActive(false);

        // These names, along with goal, top, bottom, left and right above, are the bodies Host
        // accepts for enter, exit and hit.
        Make("highscore", null, typeof(HighScoreScript), typeof(Collider2D)).transform.position = new Vector3(-1.5f, 4f, 0f);
        Make("floor", null, typeof(BottomScript), typeof(Collider2D)).transform.position = new Vector3(0f, -5f, 0f);
        Make("wall", null, typeof(WallScript), typeof(Collider2D)).transform.position = new Vector3(3f, 0f, 0f);

        // Host.Start runs frames until a MainScript exists, so this component marks the Game scene
        // as loaded. All of its references are filled in here, right after it is added.
        var main = Make("game", null).AddComponent<MainScript>();
        main._ball = ball;
        main._balls = Make("balls", null).transform;
        main._paths = paths;
        main._zombie = zombie;
        main._post = goal;
        main.trajectoryPoints = dots;
    }

    /// <summary>
    /// The components are added as the object is made, and a null parent leaves the object at the
    /// scene root.
    /// </summary>
    private static GameObject Make(string name, Transform parent, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        return go;
    }
}
