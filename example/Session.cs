/*
 * Plays the game from the console. Main adds one player per argument, needing at least two, and
 * builds a Session whose field initializer loads the GameScene. It prints the screen after a first
 * one-second wait, then runs each input line until the game ends or input runs out. Run turns a
 * command into a click, key press, dropdown value, wait or lobby photo. It runs 30 frames per
 * second, checks after each frame for a quit or scene load, then prints the screen; an unknown
 * command prints the command list and runs no frame.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the game from typed commands: each command, then one second of frames at 1/30 s, then
/// what the screen shows.
/// </summary>
public class Session
{
    const string Commands = "Commands: card, accept, done, pass, impossible, continue, help, close help, resume, main menu, new game, exit, escape, language english, language swedish, wait N, photo N, photo N flip";

    public GameScene scene = GameScene.Load();
    /// <summary>
    /// Set once the game quits or asks for the main menu; it stops the frames, the final print and
    /// Main's loop.
    /// </summary>
    public bool ended;

    public static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: dotnet run --project example -- NAME NAME [NAME...]");
            return;
        }
        // As the lobby would do in the full game.
        foreach (string name in args)
            PlayerManager.AddPlayer(new Player(name));
        Session session = new Session();
        // The opening wait runs 30 frames, so scripts have had Start and their first Updates
        // before the first screen.
        Console.Write(session.Run("wait 1"));
        string line;
        while (!session.ended && (line = Console.ReadLine()) != null)
            Console.Write("> " + line + "\n" + session.Run(line));
    }

    /// <summary>Carries out one command and returns the screen that follows.</summary>
    public string Run(string command)
    {
        StringWriter screen = new StringWriter();
        // Button and language commands must match the raw line exactly, with no extra spaces; only
        // wait and photo are read from these words.
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every command but wait runs one second. Wait 2 runs 60 frames and wait 0 runs none, but
        // the screen is still printed.
        float seconds = 1;
        // The first active object tagged Dare Card is clicked; with none, Click receives null and
        // says it is not on the screen.
        if (command == "card")
            Click(GameObject.FindGameObjectWithTag("Dare Card")?.GetComponent<Button>(), screen);
        else if (scene.buttons.ContainsKey(command))
            Click(scene.buttons[command], screen);
        else if (command == "escape")
            Engine.PressKey(KeyCode.Escape);
        else if (command == "language english" || command == "language swedish")
            scene.language.value = command == "language english" ? 0 : 1;
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out seconds))
        {
        }
        else if (words.Length >= 2 && words[0] == "photo" && int.TryParse(words[1], out int player) && player >= 1 && player <= PlayerManager.GetNrPlayers())
            Photo(player, words.Length > 2 && words[2] == "flip", screen);
        else
        {
            screen.WriteLine(Commands);
            return screen.ToString();
        }
        for (int frame = 0; frame < seconds * 30 && !ended; frame++)
        {
            Engine.RunFrame(1 / 30f);
            SceneChange(screen);
        }
        if (!ended)
            Print(screen);
        return screen.ToString();
    }

    static void Click(Button button, TextWriter screen)
    {
        // A null, destroyed or hidden button is refused; otherwise its listeners are invoked
        // directly.
        if (button && button.gameObject.activeInHierarchy)
            button.onClick.Invoke();
        else
            screen.WriteLine("(that is not on the screen)");
    }

    void SceneChange(TextWriter screen)
    {
        // Quit is checked before a scene load. Scene 0 ends the run and scene 1 rebuilds the game
        // scene. The request is then cleared so it acts once, and other indexes are cleared
        // without effect.
        if (Engine.quit)
        {
            ended = true;
            screen.WriteLine("The game has quit.");
        }
        else if (Engine.sceneToLoad == 0)
        {
            ended = true;
            screen.WriteLine("Main menu: the main menu is not part of this code, so the run ends here.");
        }
        else if (Engine.sceneToLoad == 1)
            scene = GameScene.Load();
        Engine.sceneToLoad = -1;
    }

    /// <summary>
    /// The lobby's camera viewer for a player, as the lobby scene would hold it, clicked to take the
    /// picture, after a click on flip where asked.
    /// </summary>
    void Photo(int player, bool flip, TextWriter screen)
    {
        // LobbyCamera is added after the Image and Button on an active object in the scene, so its
        // Awake runs at once with them in place. The single frame then runs its Start and one
        // Update, along with the whole game scene's frame.
        GameObject lobby = new GameObject("Canvas");
        GameObject head = GameScene.Add(GameScene.Add(GameScene.Add(lobby, "BG"), "Player " + player), "Frame");
        GameScene.Add(head, "Name");
        Image headImage = GameScene.Add(head, "Head").AddComponent<Image>();
        GameObject viewer = new GameObject("CameraViewer " + player);
        GameObject camera = GameScene.Add(viewer, "Camera");
        camera.AddComponent<Image>().material = new Material();
        camera.AddComponent<Button>();
        camera.AddComponent<LobbyCamera>();
        Button flipButton = GameScene.Add(viewer, "Flip").AddComponent<Button>();
        Engine.RunFrame(1 / 30f);
        if (flip)
            flipButton.onClick.Invoke();
        camera.GetComponent<Button>().onClick.Invoke();
        screen.WriteLine("Lobby head of player " + player + ": " + Describe(headImage.sprite));
        Object.Destroy(lobby);
    }

    /// <summary>
    /// The default picture is recognised by identity; any other sprite gives its texture size and
    /// its first pixel's colour.
    /// </summary>
    string Describe(Sprite sprite)
    {
        if (sprite == null)
            return "no picture";
        if (sprite == scene.gamePlay.defaultPlayerImg)
            return "default picture";
        Color colour = sprite.texture.GetPixels()[0];
        return $"photo {sprite.texture.width}x{sprite.texture.height} of colour {colour}";
    }

    /// <summary>
    /// Each played flag is cleared after it is reported, so a sound appears once. Only sources on
    /// active objects are found, so one on a hidden object keeps its flag until it is shown.
    /// </summary>
    void Print(TextWriter screen)
    {
        foreach (GameObject root in Engine.roots)
            Print(root, screen);
        screen.WriteLine("[picture: " + Describe(scene.playerImage.sprite) + "]");
        string sounds = "";
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            if (source.played)
                sounds += (sounds == "" ? "" : ", ") + source.name;
            source.played = false;
        }
        screen.WriteLine("[sounds: " + sounds + "]\n");
    }

    /// <summary>
    /// Each active Text, in hierarchy order; a brick on one line, marked when green. What an
    /// Animator shows is seen once after it played, as its animation would show it.
    /// </summary>
    static void Print(GameObject go, TextWriter screen)
    {
        if (!go.activeSelf)
            return;
        Animator animator = go.GetComponent<Animator>();
        // The state is cleared at every print, so an animated object and its children appear only
        // in the print right after Play.
        if (animator != null)
        {
            bool playing = animator.state != null;
            animator.state = null;
            if (!playing)
                return;
        }
        // A brick prints as one line and its children are not visited; green needs its Image
        // colour to equal Color.green exactly.
        if (go.tag == "ScoreBrick")
        {
            string green = go.GetComponent<Image>().color.Equals(Color.green) ? "  (green)" : "";
            screen.WriteLine("[brick] " + Text(go, 1) + " | " + Text(go, 2) + " | " + Text(go, 3) + green);
            return;
        }
        Text text = go.GetComponent<Text>();
        if (text != null && text.text != "")
            screen.WriteLine(text.text);
        for (int i = 0; i < go.transform.childCount; i++)
            Print(go.transform.GetChild(i).gameObject, screen);
    }

    static string Text(GameObject go, int child)
    {
        return go.transform.GetChild(child).GetComponent<Text>().text;
    }
}
