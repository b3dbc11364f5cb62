/*
 * Builds the game scene in code and hands its parts to GamePlay. Load queues every root object
 * except the kept SoundManager object for destruction. It builds that object on the first call, or
 * after it was destroyed, and returns a new GameScene. The queued objects leave the scene at the
 * start of the next frame, before any script runs. The constructor creates GamePlay first, then
 * the canvas tree of texts, buttons and panels, then two prefabs kept out of the scene. Each
 * button is filed in buttons under its command.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game scene as Unity's scene file would hold it: the objects, in the order that GamePlay
/// reaches them by index, the two prefabs, and GamePlay's fields and listeners wired to them.
/// Sprites are blank placeholders.
/// </summary>
public class GameScene
{
    // SoundManager keeps its first instance across scenes, so its object is built once.
    static GameObject soundObject;

    /// <summary>
    /// Kept for Session, which prints the sprite of playerImage, sets the value of language and
    /// compares pictures with gamePlay's default one.
    /// </summary>
    public GamePlay gamePlay;
    public Image playerImage;
    public Dropdown language;
    /// <summary>The buttons by the command that clicks them.</summary>
    public Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    /// <summary>Unloads what the scene held before, then builds it afresh.</summary>
    public static GameScene Load()
    {
        foreach (GameObject root in Engine.roots.ToArray())
        {
            if (root != soundObject)
                Object.Destroy(root);
        }
        // The implicit bool is false for null or a destroyed object, so the SoundManager object is
        // built on the first Load and rebuilt only if it was destroyed.
        if (!soundObject)
            soundObject = BuildSoundManager();
        return new GameScene();
    }

    /// <summary>
    /// The five effect sources sit on child objects in index order: bells 0, button 1 and 2, fail
    /// 3, clap 4. The music source is on a sixth child. A sound is reported by its object's name,
    /// so indexes 1 and 2 both show as button.
    /// </summary>
    static GameObject BuildSoundManager()
    {
        GameObject go = new GameObject("SoundManager");
        SoundManager sounds = go.AddComponent<SoundManager>();
        string[] names = { "bells", "button", "button", "fail", "clap" };
        sounds.audiosources = new AudioSource[names.Length];
        for (int i = 0; i < names.Length; i++)
            sounds.audiosources[i] = Add(go, names[i]).AddComponent<AudioSource>();
        sounds.bgSource = Add(go, "music").AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// GamePlay comes first because AddButton wires gamePlay.OnButtonClick. Its object is an active
    /// root, so any Awake on GamePlay runs inside AddComponent, before the fields below are set.
    /// Start waits for the next RunFrame, when they are all in place.
    /// </summary>
    GameScene()
    {
        gamePlay = new GameObject("GamePlay").AddComponent<GamePlay>();
        GamePlay g = gamePlay;
        g.englishSprite = Blank();
        g.swedishSprite = Blank();
        g.defaultPlayerImg = Blank();

        // The canvas takes the screen's size and stands at its centre; a 1920 by 1080 screen gives
        // a local position of 960, 540.
        GameObject canvas = g.canvas = new GameObject("Game Canvas");
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.transform.localPosition = new Vector2(Screen.width / 2, Screen.height / 2);
        // Adding, removing or reordering these Add calls shifts what GamePlay's child indexes
        // find.
        Add(canvas, "Background").AddComponent<Image>();
        g.categoryText = AddText(canvas, "Category", "");
        g.playerTurnInfoText = AddText(canvas, "Player Turn", "");
        g.timeInfoText = AddText(canvas, "Time Info", "Dare you?...");
        g.timerText = AddText(canvas, "Timer", "");
        g.playerImage = Add(canvas, "Player Image");
        playerImage = g.playerImage.AddComponent<Image>();
        language = g.languageDropDown = Add(canvas, "Language").AddComponent<Dropdown>();
        // The new index is dropped; OnChangeLanguage is called with no argument whenever the value
        // changes.
        language.onValueChanged.AddListener(value => g.OnChangeLanguage());
        Add(language.gameObject, "Label");
        Add(language.gameObject, "Arrow");
        Add(language.gameObject, "Template", false);
        Add(language.gameObject, "Flag").AddComponent<Image>().sprite = g.englishSprite;
        AddButton(canvas, "help", "?", g.OnHelp);
        // Done, Challenge Accepted and Impossible start hidden, so Session reports them as not on
        // the screen until GamePlay shows them; Pass starts visible.
        g.challengeDoneBtn = AddButton(canvas, "done", "Done", g.ChallengeDone, false);
        g.challengeAcceptedBtn = AddButton(canvas, "accept", "Challenge Accepted", g.ChallengeAccepted, false);
        g.challengeImpossibleBtn = AddButton(canvas, "impossible", "Impossible", g.ChallengeImpossible, false);
        g.challengePass = AddButton(canvas, "pass", "Pass", g.ChallengePass);
        g.challengeAcceptedText = Add(canvas, "Accepted Banner", false);
        AddText(g.challengeAcceptedText, "Label", "CHALLENGE ACCEPTED!");
        g.pointsPanelObj = Add(canvas, "Points Panel", false);
        g.pointsPanelObj.AddComponent<Animator>();
        AddText(g.pointsPanelObj, "Points", "");
        g.notificationText = Add(canvas, "Notification");
        g.notificationText.AddComponent<Animator>();
        Add(g.notificationText, "Background").AddComponent<Image>();
        AddText(g.notificationText, "Text", "");
        g.roundPanel = Add(canvas, "Round Panel", false);
        GameObject round = Add(g.roundPanel, "Round");
        AddText(round, "Round Text", "Round 1");
        AddText(round, "Hint", "Click on card to continue");
        // The close help button lies under Help Panel inside this inactive object, so it stays off
        // screen until Help itself is activated.
        GameObject help = Add(canvas, "Help", false);
        AddText(help, "Help Text", "Tap the card to read your dare, then accept or pass it.");
        g.helpPanel = Add(help, "Help Panel");
        AddButton(g.helpPanel, "close help", "Close", g.OnHelpExit);
        g.scoreBoard = Add(canvas, "Score Board", false);
        Add(g.scoreBoard, "Background").AddComponent<Image>();
        AddText(g.scoreBoard, "Title", "SCOREBOARD");
        Add(g.scoreBoard, "Player Bricks");
        AddButton(g.scoreBoard, "continue", "Continue", g.ContinueClicked);
        AddText(g.scoreBoard, "Category", "");
        AddText(g.scoreBoard, "Rounds Left", "");
        g.playerWonInfoPanel = Add(canvas, "Won Panel", false);
        AddText(g.playerWonInfoPanel, "Text", "GAME OVER");
        g.noTouchPanel = Add(canvas, "No Touch Panel", false);
        g.ESCMenu = Add(canvas, "Escape Menu", false);
        AddButton(g.ESCMenu, "resume", "Resume", g.Resume);
        AddButton(g.ESCMenu, "main menu", "Main Menu", g.MainMenu);
        AddButton(g.ESCMenu, "new game", "New Game", g.NewGame);
        AddButton(g.ESCMenu, "exit", "Exit", g.OnExitGame);

        // The card is taken out of Engine.roots before its components are added, so no script on
        // the template wakes and tag searches cannot find it. Only copies placed in the scene are
        // found by Session's card command.
        GameObject card = Engine.Prefab(new GameObject("Dare Card"));
        card.tag = "Dare Card";
        card.AddComponent<Image>();
        card.AddComponent<Button>();
        card.AddComponent<InstantiateCard>();
        // Face is child 0 and starts hidden. Its Description is child 1, the Text that
        // InstantiateCard fills once the card has turned 90 degrees.
        GameObject face = Add(card, "Face", false);
        AddText(face, "Points", "").gameObject.SetActive(false);
        AddText(face, "Description", "");
        g.dareCard = card;

        GameObject brick = Engine.Prefab(new GameObject("Brick"));
        brick.tag = "ScoreBrick";
        ((RectTransform)brick.transform).sizeDelta = new Vector2(400, 100);
        brick.AddComponent<Image>();
        brick.AddComponent<BrickAnimation>();
        brick.AddComponent<AudioSource>();
        // Image, Name, Score and Skipped become children 0 to 3. Session prints children 1 to 3 of
        // a brick and checks the brick's own Image for green.
        Add(brick, "Image").AddComponent<Image>();
        AddText(brick, "Name", "");
        AddText(brick, "Score", "");
        AddText(brick, "Skipped", "");
        g.playerScoreBrickPrefab = brick;
    }

    /// <summary>
    /// SetParent keeps the world position, and a new object starts at the origin. A child of the
    /// canvas at 960, 540 therefore gets the local position -960, -540. The active flag is set
    /// after parenting, and callers add components afterwards, so scripts on a hidden object do not
    /// wake.
    /// </summary>
    public static GameObject Add(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text AddText(GameObject parent, string name, string text)
    {
        Text label = Add(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A button whose listeners call its GamePlay handler and OnButtonClick, as the scene's would.
    GameObject AddButton(GameObject parent, string command, string label, UnityAction handler, bool active = true)
    {
        // A repeated command replaces the earlier button in buttons. Listeners run in the order
        // added: the handler, then OnButtonClick.
        GameObject go = Add(parent, label + " Button", active);
        AddText(go, "Label", label);
        Button button = buttons[command] = go.AddComponent<Button>();
        button.onClick.AddListener(handler);
        button.onClick.AddListener(gamePlay.OnButtonClick);
        return go;
    }

    /// <summary>
    /// Each call makes a new 1 by 1 sprite, so the three GamePlay sprites are distinct and Session
    /// can tell the default picture by identity.
    /// </summary>
    static Sprite Blank()
    {
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }
}
