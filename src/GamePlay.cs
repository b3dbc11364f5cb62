/*
 * Runs a turn-based dare card game. The static GameControl holds settings and timer state that
 * every GamePlay method reads and writes, and static fields keep their values across scene loads.
 * GamePlay deals one random card per turn from the chosen category, fills in its placeholders,
 * spawns the card object and reacts to the Accept, Done, Pass and Impossible buttons. It scores
 * through PlayerManager, advances players, and derives the round from dareCardNum divided by the
 * player count, ending the game after ROUNDS_PER_GAME rounds. Update counts GameControl.TIME down,
 * and OnGUI turns an expired countdown into a pass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared game state, written by GamePlay and its menu and help handlers and read every frame by
/// Update and OnGUI.
/// </summary>
public static class GameControl
{
	/// <summary>
	/// Its integer value is used as the index into CardManager.cardCategories when a card is drawn.
	/// </summary>
	public static CardManager.CardCategory CATEGORY;
	/// <summary>
	/// Selects which description is shown, which card language is accepted on a draw, and which
	/// strings the UI shows.
	/// </summary>
	public static Language LANGUAGE;
	public static string FILE_PATH_RESOURCES;
	/// <summary>
	/// Seconds left on the active countdown. Update lowers it by Time.deltaTime, so it can dip
	/// below zero for a frame before OnGUI handles expiry at zero or less.
	/// </summary>
	public static float TIME;
    public static int ROUNDS_PER_GAME;
    public static int ROUNDS_INDEX;
    /// <summary>
    /// Whether a countdown is running right now. It is set by ChallengeAccepted and
    /// StartDecideTimer and cleared by NewTurn, by expiry in OnGUI and by MainMenu.
    /// </summary>
    public static bool ACTIVATE_TIMER;
    /// <summary>
    /// Stops only the countdown in Update. Input handling and drawing go on while it is set.
    /// </summary>
    public static bool PAUSE;
    /// <summary>
    /// Master switch for timers. When false, TIME is never lowered, the timer text stays empty and
    /// accepting a dare starts no countdown.
    /// </summary>
    public static bool GAME_TIMER;

    /// <summary>
    /// Stays true once set, so later Initialize calls, such as the one in every GamePlay.Start,
    /// keep whatever values were changed since the first call.
    /// </summary>
    private static bool initialized;

	public static void Initialize()
	{
		if (!initialized)
		{
			initialized = true;
			FILE_PATH_RESOURCES = "None";
            CATEGORY = CardManager.CardCategory.Family;
            LANGUAGE = Language.ENGLISH;
            TIME = 0;
            ROUNDS_PER_GAME = 3;
            ROUNDS_INDEX = 0;
            ACTIVATE_TIMER = false;
            PAUSE = false;
            GAME_TIMER = true;
		}
	}

    /*Static constructor */
    static GameControl()
    {
        
    }

    public static void Update()
    {
        
    }
}

/// <summary>
/// Drives one game scene. Unity calls Start, Update and OnGUI, and the public methods are hooked to
/// UI buttons and to the card object.
/// </summary>
public class GamePlay : MonoBehaviour
{
    public Text categoryText;
    public GameObject pointsPanelObj;
    public Text playerTurnInfoText;
    public GameObject canvas;
    /// <summary>
    /// Card prefab. It must carry an InstantiateCard component, and its child 0's child 0 must be a
    /// Text, which SetShowedCard fills with the points.
    /// </summary>
    public GameObject dareCard;
    public GameObject challengeDoneBtn;
    public GameObject challengeAcceptedBtn;
    public GameObject challengeImpossibleBtn;
    public GameObject challengePass;
    public GameObject challengeAcceptedText;
    public GameObject notificationText;
    public GameObject helpPanel;
    public GameObject noTouchPanel;
    /// <summary>
    /// Needs Text children at indexes 4 and 5 for the category and rounds-left lines, and a child
    /// named "Player Bricks" that holds the score bricks.
    /// </summary>
    public GameObject scoreBoard;
    /// <summary>
    /// Each instance needs a BrickAnimation component, an Image at child 0 and Texts for name,
    /// score and skipped rounds at children 1 to 3.
    /// </summary>
    public GameObject playerScoreBrickPrefab;
    private bool helpOn;
    public GameObject playerWonInfoPanel;
    public GameObject playerImage;
    /// <summary>
    /// Its child 0 holds the round title Text at index 0 and the hint Text at index 1.
    /// </summary>
    public GameObject roundPanel;
    /// <summary>
    /// Child 3 is the Image that shows the current language's flag sprite.
    /// </summary>
    public Dropdown languageDropDown;
    public Sprite englishSprite;
    public Sprite swedishSprite;
    public Sprite defaultPlayerImg;
    public Text timeInfoText;
    public Text timerText;
    public GameObject ESCMenu;

    /// <summary>
    /// True while the Escape menu is open. It decides whether Escape opens or closes the menu.
    /// </summary>
    private bool inMenu;
    /// <summary>
    /// Cleared by GameEnded, so Escape no longer opens the menu on the end screen.
    /// </summary>
    private bool canGoMenu;
    /// <summary>
    /// False while the current card is face down. Accept, Pass and Impossible do nothing until
    /// SetShowedCard(true), and CreateNewRandomCard resets it for each card.
    /// </summary>
    private bool showedCard;
    private Card currentCard;
    private GameObject currentCardObj;
    /// <summary>
    /// Indices drawn this game, oldest first, that RandomizeCard avoids. It is trimmed from the
    /// front in every third round.
    /// </summary>
    private List<int> cardsUsed;
    /// <summary>
    /// Count of cards dealt that count toward rounds. The round is dareCardNum / player count: with
    /// 3 players, the 7th card gives 7 / 3 = 2.
    /// </summary>
    private int dareCardNum;
    private int previousRound;
    /// <summary>
    /// Set by UpdateGameSettings when the round value changes. The next UpdateGameSettings call
    /// then shows the round panel and scoreboard, and RandomizeCard also checks it.
    /// </summary>
    private bool nextRound;
    /// <summary>
    /// Tells OnChangeLanguage whether the Pass button currently reads as Fail.
    /// </summary>
    private bool dareAccepted;
    /// <summary>
    /// Impossible uses in the current turn, capped at 3 by ChallengeImpossible. ChallengeDone and
    /// ChallengePass reset it to 0.
    /// </summary>
    private int impossibleBtnPressed = 0;

    // Use this for initialization
    void Start()
    {
        dareCardNum = 0;
        previousRound = 0;
        nextRound = false;
        currentCardObj = null;
        inMenu = false;
        canGoMenu = true;
        // The player list must be reset before the first draw, because drawing reads the current
        // player and another player's name.
        PlayerManager.NewGame();

        CardManager.Initialize();
        // GameControl and the used-card lists must be ready before CreateNewRandomCard reads
        // CATEGORY and LANGUAGE and records the drawn index.
        GameControl.Initialize();
        CardManager.InitializeUsedDareCards();
        cardsUsed = new List<int>();
        
        //One pre chosen, newly createn card at start.
        CreateNewRandomCard();

        roundPanel.SetActive(true);
        helpOn = false;
        dareAccepted = false;
        // Makes the dropdown show the language kept in GameControl, which may differ from the
        // scene's default.
        languageDropDown.value = (int)GameControl.LANGUAGE;
        impossibleBtnPressed = 0;

        SetPlayerImage();
    }

    private void SetLanguageSwedish()
    {
        timeInfoText.text = "Vågar du?...";
        challengeAcceptedText.transform.GetChild(0).GetComponent<Text>().text = "UTMANING ACCEPTERAD!";
        challengeDoneBtn.transform.GetChild(0).GetComponent<Text>().text = "Klar";
        challengeAcceptedBtn.transform.GetChild(0).GetComponent<Text>().text = "Utmaning Accepterad";
        challengeImpossibleBtn.transform.GetChild(0).GetComponent<Text>().text = "Omöjligt";
        // dareCardNum already counts the card on the table, so one is subtracted first. With 2
        // players and dareCardNum 3 this gives (3 - 1) / 2 + 1 = 2.
        roundPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "RUNDA " + ((dareCardNum - 1) / PlayerManager.GetNrPlayers() + 1);
        roundPanel.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "Tryck på kortet för att fortsätta";
        languageDropDown.transform.GetChild(3).GetComponent<Image>().sprite = swedishSprite;
        helpPanel.transform.parent.GetChild(0).transform.GetComponent<Text>().text = "Tryck på kortet så att den vänds vilket gör att du kan läsa den utmaning du fått. När du läst utmaningen så kan du bestämma om du vill göra utmaningen eller inte.\n" +
                         "*Tryck \"Pass\" om du inte vill göra utmaningen (-5p).\n" +
                         "*Tryck på \"Utmaing Accepterad\" om du vill göra utmaningen.\n" +
                         "*Tryck på \"Omöjligt\" om utmaningen du fått helt enkelt inte är möjligt att göra på grund av miljön du är på eller liknande. Denna knapp får man endast trycka på om andra spelare är okej med det!\n" +
                         "*\"Klar\" knappen visas när du tryckt på kortet. Denna knapp trycker du endast på när du väl gjort utmaningen!\nTryck på \"Kugga\" ifall du inte klarade av att göra utmaningen.";
    }

    private void SetLanguageEnglish()
    {
        timeInfoText.text = "Dare you?...";
        challengeAcceptedText.transform.GetChild(0).GetComponent<Text>().text = "CHALLENGE ACCEPTED!";
        challengeDoneBtn.transform.GetChild(0).GetComponent<Text>().text = "Done";
        challengeAcceptedBtn.transform.GetChild(0).GetComponent<Text>().text = "Challenge Accepted";
        challengeImpossibleBtn.transform.GetChild(0).GetComponent<Text>().text = "Impossible";
        roundPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Round " + ((dareCardNum - 1) / PlayerManager.GetNrPlayers() + 1);
        roundPanel.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "Click on card to continue";
        languageDropDown.transform.GetChild(3).GetComponent<Image>().sprite = englishSprite;
        helpPanel.transform.parent.GetChild(0).transform.GetComponent<Text>().text = "Click on the card to flip it so that you can read the dare you have been given. Decide whether you want to do the dare or not once you've read it.\n" +
                        "* Click \"Pass\" if you do not want to proceed with the dare (-5p).\n"+
                        "*Click on \"Challenge Accepted\" in order to proceed with the dare.\n"+
                        "*Click \"Impossible\" if the dare is not possible to complete due to circumstances. This is only allowed if all players accept!\n"+
                        "*The \"Done\" button will appear once you have accepted the dare. Click it once you finished the dare.\n" +
                        "Press \"Fail\" only when not being able to finish the dare.";
    }

    /// <summary>
    /// Stops any countdown and clears the accept flag. It is called first by ChallengeDone,
    /// ChallengePass and ChallengeImpossible.
    /// </summary>
    private void NewTurn()
	{
        GameControl.ACTIVATE_TIMER = false;
        dareAccepted = false;
    }

    // Update is called once per frame
    void Update()
    {
        // All three flags must hold: not paused, a countdown active and timers enabled.
        if (!GameControl.PAUSE && GameControl.ACTIVATE_TIMER && GameControl.GAME_TIMER)
        {
            GameControl.TIME -= Time.deltaTime;
        }

        // An open help panel takes priority, so Escape then closes help and does not touch the
        // menu.
        if (helpOn && Input.GetKeyDown(KeyCode.Escape))
        {
            OnHelpExit();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && !inMenu && canGoMenu)
        {
            PauseGame();
            StartMenu();
        }else if (Input.GetKeyDown(KeyCode.Escape) && inMenu)
        {
            UnPauseGame();
            ExitMenu();
        }
    }

    private void StartMenu()
    {
        ESCMenu.SetActive(true);
        inMenu = true;
    }

    private void ExitMenu()
    {
        ESCMenu.SetActive(false);
        inMenu = false;
    }

    private void PauseGame()
    {
        GameControl.PAUSE = true;
    }

    private void UnPauseGame()
    {
        GameControl.PAUSE = false;
    }

    /// <summary>
    /// Replaces the marker at the position CardManager reports, one marker per call, by removing
    /// the "RANDOM*XY" characters and inserting the name. Returns "" when there is no marker, which
    /// the caller takes as "keep the original text".
    /// </summary>
    private string AddRandomPlayerNameToDescIfNeeded(string desc, string randomPlayer)
    {
        int pos = CardManager.Find_RANDOM_XY_InDESC(desc);
        if (pos != -1)
        {
            desc = desc.Remove(pos, "RANDOM*XY".Length);
            desc = desc.Insert(pos, randomPlayer);
            return desc;
        }

        return "";
    }

    private string AddRandomNumberToDescIfNeeded(string desc)
    {
        int pos = CardManager.Find_RANDOM_NMR_InDESC(desc);
        if (pos != -1)
        {
            // Reads the numbers on each side of the colon right after the marker plus one
            // separator, e.g. "RANDOM*NMR 5:60." reads 5 and 60; the maximum ends at its last digit.
            string nums = desc.Substring(pos + "RANDOM*NMR".Length + 1);
            int min = int.Parse(nums.Split(':')[0]);
            int max = int.Parse(new string(nums.Split(':')[1].TakeWhile(char.IsDigit).ToArray()));
            // Random.Range with int arguments excludes its maximum, so "5:60" yields a number from
            // 5 to 59.
            int ranNum = Random.Range(min, max);
            // Removes the marker, the separator, the minimum's digits, the colon and the maximum's
            // digits. For "RANDOM*NMR 5:60" that is 10 + 1 + 1 + 1 + 2 = 15 characters.
            desc = desc.Remove(pos, "RANDOM*NMR".Length + 1 + min.ToString().Length + 1 + max.ToString().Length);
            desc = desc.Insert(pos, ranNum.ToString());
            return desc;
        }

        // "" signals that no marker was found, and the caller then keeps the text unchanged.
        return "";
    }

    /// <summary>
    /// Picks an index into cards. With more than 20 cards it redraws until the index is outside the
    /// current player's remembered cards and, while the history is still small, outside cardsUsed.
    /// Returns -1 only if the loop never ran, which does not happen, because both branches assign
    /// an index.
    /// </summary>
    private int RandomizeCard(ref List<Card> cards)
    {
        //debug
        if (nextRound)
        {
            print("Round: " + (dareCardNum / PlayerManager.GetNrPlayers() + 1));
            // Runs on each call while nextRound is set and the next round number is a multiple of
            // 3. With 2 players and dareCardNum 4, 4 / 2 + 1 = 3, so up to three of the oldest
            // history entries are dropped, always leaving at least one.
            if ((dareCardNum / PlayerManager.GetNrPlayers() + 1) % 3 == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (cardsUsed.Count > 1)
                    {
                        cardsUsed.RemoveAt(0);
                        print("Removing " + i);
                    }
                }
            }
        }

        int ranInt = -1;
        if (cards.Count > 20)
        {
            bool inTheValues = true;
            while (inTheValues)
            {
                ranInt = Random.Range(0, cards.Count);

                inTheValues = CardManager.InRemeberCards(PlayerManager.currentPlayer, ranInt);
                if (!inTheValues)
                {
                    // cardsUsed is checked only while it holds fewer than cards.Count - 20
                    // entries. With 30 cards, that means up to 9 entries. After that, only the
                    // per-player memory limits the choice.
                    if (cardsUsed.Count + 20 < cards.Count)
                    {
                        for (int i = 0; i < cardsUsed.Count && !inTheValues; i++)
                        {
                            if (cardsUsed[i] == ranInt)
                            {
                                inTheValues = true;
                                print("In cards used");
                            }
                        }
                        if (!inTheValues)
                        {
                            print("not in remember " + ranInt);
                        }
                    }
                    else
                    {
                        print("cardsUsed to large");
                    }
                }
                else
                {
                    print("In remember list");
                }
            }
        }
        else
        {
            // With 20 or fewer cards, any index may come up, including repeats.
            print("Not enough cards. Choosing random. Cards count: " + cards.Count);
            ranInt = Random.Range(0, cards.Count);
        }

        //Debug
        string str = "Cards used: ";
        for (int i = 0; i < cardsUsed.Count; i++)
        {
            str += cardsUsed[i] + ", ";
        }
        // Cuts the last two characters, the trailing ", ". When cardsUsed is empty, as on the
        // first draw, it cuts ": " from the label instead.
        str = str.Substring(0, str.Length - 2);
        print(str);

        return ranInt;
    }

    /// <summary>
    /// Deals the next card. It counts it, picks an index, records it, redraws when the card's
    /// language does not match, fills the placeholders, spawns the card under the canvas and sets
    /// its text. Returns the card, or null when a redraw took over or the category is empty.
    /// </summary>
    private Card CreateNewRandomCard(bool rotateDirectly = false)
	{
        showedCard = false;

        // Every draw counts here. Callers whose draw should not count, such as the language redraw
        // and ChallengeImpossible, subtract one afterward.
        dareCardNum++;
        int cardsSize = CardManager.cardCategories[(int)GameControl.CATEGORY].Count;
		// Builds fresh Card objects from the category's entries, and the placeholder replacements
		// below write into these objects.
		List<Card> cards = new List<Card>(cardsSize);

		for (int i = 0; i < cardsSize; i++)
		{
            Card cardObj = new Card(CardManager.cardCategories[(int)GameControl.CATEGORY][i]);
            cards.Add(cardObj);
        }

        Card card = null;
		if (cards.Count > 0)
		{
            int ranInt = RandomizeCard(ref cards);
            // The index is recorded before the language check. A card skipped for its language
            // therefore still enters both histories.
            cardsUsed.Add(ranInt);
            CardManager.RemeberCardForPlayer(PlayerManager.currentPlayer, ranInt);
			card = cards[ranInt];
            currentCard = card;

            if (GameControl.LANGUAGE == Language.ENGLISH && card.language == Language.SWEDISH)
            {
                DeleteOldDareCard();
                // Redraws by recursion and returns null. The skipped card is not counted, as the
                // recursive call counts the card it draws. If the category holds no card in the
                // chosen language, this recursion never ends.
                dareCardNum--;
                CreateNewRandomCard();
                return null;
            }else if(GameControl.LANGUAGE == Language.SWEDISH && card.language == Language.ENGLISH)
            {
                DeleteOldDareCard();
                dareCardNum--;
                CreateNewRandomCard();
                return null;
            }
            
            // One name is chosen per card and used for both languages, so the English and Swedish
            // texts name the same player.
            string randomPlayerName = PlayerManager.GetOtherRandomPlayerName();
            randomPlayerName = randomPlayerName.Trim();

            // Each description gets the player placeholder filled first and then the number
            // placeholder. An empty result from a helper means no marker, and the text is kept.
            string str = AddRandomPlayerNameToDescIfNeeded(card.engDescription, randomPlayerName);
            card.engDescription = str == "" ? (card.engDescription) : str;

            str = AddRandomNumberToDescIfNeeded(card.engDescription);
            card.engDescription = str == "" ? (card.engDescription) : (str);

            str = AddRandomPlayerNameToDescIfNeeded(card.sweDescription, randomPlayerName);
            card.sweDescription = (str == "") ? (card.sweDescription) : (str);

            str = AddRandomNumberToDescIfNeeded(card.sweDescription);
            card.sweDescription = (str == "") ? (card.sweDescription) : (str);

            Vector3 spawnPos = canvas.transform.position;
            // Spawns 10 units below the canvas's world position. SetParent keeps that world
            // position by default.
            spawnPos.y -= 10.0f;
            GameObject cardObj = Instantiate(dareCard, spawnPos, Quaternion.identity);
            currentCardObj = cardObj;
            cardObj.transform.SetParent(canvas.transform);
            // Scales by the screen's height-to-width ratio. At 1080 by 1920 that is 1080 / 1920 *
            // 0.5 = 0.28125 on x and y, with z at 0.
            cardObj.transform.localScale = new Vector3(((float)Screen.height / Screen.width) * 0.5f, ((float)Screen.height / Screen.width) * 0.5f, 0); //Landscape

            // As the canvas's second child, the card draws above child 0 and below every later
            // sibling, since UI children draw in hierarchy order.
            cardObj.transform.SetSiblingIndex(1);

            InstantiateCard instCard = cardObj.GetComponent<InstantiateCard>();

            if (GameControl.LANGUAGE == Language.ENGLISH)
            {
                instCard.SetDescBeforeView(currentCard.engDescription);
            }
            else if (GameControl.LANGUAGE == Language.SWEDISH)
            {
                instCard.SetDescBeforeView(currentCard.sweDescription);
            }

            // Used by SetShowingCard so a replacement card appears already turned.
            if (rotateDirectly)
            {
                instCard.TurnDareCard(true);
            }
        }
        else
		{
            // With an empty category, the win panel and a notice are shown and the game is paused.
            // dareCardNum has already been raised by this point.
            playerWonInfoPanel.SetActive(true);
            NotifyPlayer("Ops... there are no cards saved");
            GameControl.PAUSE = true;
        }

        return card;
    }

    /// <summary>
    /// Shows the current player's picture with its stored rotation. Without a picture, it falls
    /// back to the default sprite with rotation reset to zero.
    /// </summary>
    private void SetPlayerImage()
    {
        Texture2D t = PlayerManager.GetPlayer(PlayerManager.GetCurrentPlayer()).image;

        if (playerImage != null && t != null)
        {
            // Sprite covering the whole texture, with the pivot at its center.
            Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            playerImage.transform.localRotation = PlayerManager.GetPlayer(PlayerManager.GetCurrentPlayer()).imageRotationAngle;
            playerImage.GetComponent<Image>().sprite = s;
        }
        else
        {
            playerImage.transform.eulerAngles = new Vector3(0, 0, 0);
            playerImage.GetComponent<Image>().sprite = defaultPlayerImg;
        }
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, so everything here is written to be
    /// repeatable: it checks timer expiry, refreshes the timer text and writes the turn line.
    /// </summary>
    void OnGUI()
	{
        //Update timer
        if (GameControl.TIME <= 0 && GameControl.ACTIVATE_TIMER)
        {
            // The timer is turned off before passing, so a second OnGUI call in the same frame
            // does not pass again. ChallengePass acts only if the card has been shown and
            // otherwise posts the "can not pass" notice.
            GameControl.ACTIVATE_TIMER = false;
            ChallengePass();
        }

        if (GameControl.ACTIVATE_TIMER && GameControl.GAME_TIMER)
        {
            // The cast truncates, so 14.7 seconds shows as "14 s" and 0.4 shows as "0 s".
            timerText.text = ((int)GameControl.TIME).ToString() + " s";
        }
        else
        {
            timerText.text = "";
        }

        if (GameControl.LANGUAGE == Language.ENGLISH)
        {
            playerTurnInfoText.text = PlayerManager.GetCurrentPlayerName() + ", it's your turn!";
            // "Dare you?" is written only before the card is shown, so the "Time left:" label set
            // by ChallengeAccepted is not overwritten.
            if(GameControl.GAME_TIMER && !showedCard)
            {
                timeInfoText.text = "Dare you?... ";
            }
        }
        else if (GameControl.LANGUAGE == Language.SWEDISH)
        {
            playerTurnInfoText.text = PlayerManager.GetCurrentPlayerName() + ", det är din tur!";
            if(GameControl.GAME_TIMER && !showedCard)
            {
                timeInfoText.text = "Vågar du?... ";
            }
        }
    }

    public void OnButtonClick()
    {
        SoundManager.GetInstance().PlayButtonSound();
    }

	/// <summary>
	/// Only works after the card is shown. It starts the card's own countdown if timers are on,
	/// shows the Done button, renames Pass to Fail and hides Impossible for the rest of the turn.
	/// </summary>
	public void ChallengeAccepted()
	{
		if (showedCard)
		{
            dareAccepted = true;
            if (GameControl.GAME_TIMER)
            {
                if (GameControl.LANGUAGE == Language.ENGLISH)
                {
                    timeInfoText.text = "Time left: ";
                }
                else if (GameControl.LANGUAGE == Language.SWEDISH)
                {
                    timeInfoText.text = "Tid kvar: ";
                }
                GameControl.ACTIVATE_TIMER = true;
                GameControl.TIME = currentCard.time;
            }
            challengeAcceptedText.SetActive(true);
            challengeDoneBtn.SetActive(true);

            if (GameControl.LANGUAGE == Language.ENGLISH)
            {
                challengePass.transform.GetChild(0).GetComponent<Text>().text = "Fail";
            }
            else if (GameControl.LANGUAGE == Language.SWEDISH)
            {
                challengePass.transform.GetChild(0).GetComponent<Text>().text = "Kuggad";
            }

            challengeImpossibleBtn.SetActive(false);
        }
	}

	/// <summary>
	/// Not gated by showedCard. The Done button is only activated by ChallengeAccepted and is
	/// hidden again here.
	/// </summary>
	public void ChallengeDone()
	{
        NewTurn();
        challengeAcceptedText.SetActive(false);
		// The score goes to the current player before NextPlayer moves the turn on.
		PlayerManager.GiveScoreToCurrentPlayer(currentCard.points);
        ShowPoints(true, Color.green, currentCard.points);
		PlayerManager.NextPlayer();

        //set image
        SetPlayerImage();

        //Showing new card at the end of turn.
        DeleteOldDareCard();


        // The end check comes before the next draw, so the final turn deals no card.
        // UpdateGameSettings runs after the draw, so it sees the new dareCardNum.
        if (IsGameEnded())
        {
            GameEnded();
        }
        else
        {
            CreateNewRandomCard();
        }

        challengeDoneBtn.SetActive(false);
        challengeAcceptedBtn.SetActive(false);
        challengeImpossibleBtn.SetActive(false);
        challengePass.SetActive(false);
        // Restores the label that ChallengeAccepted changed to Fail.
        challengePass.transform.GetChild(0).GetComponent<Text>().text = "Pass";

        UpdateGameSettings();
        impossibleBtnPressed = 0;
        SoundManager.GetInstance().PlayClapSound();
    }

	/// <summary>
	/// Before the card is shown, this only posts a notice. Otherwise the player loses half the
	/// card's points and the turn moves on as in ChallengeDone.
	/// </summary>
	public void ChallengePass()
	{
        if (showedCard)
        {
            NewTurn();
            // Integer division, so a 7-point card costs 3.
            PlayerManager.CurrentPlayerSkipped(currentCard.points / 2);
            ShowPoints(false, Color.red);
            PlayerManager.NextPlayer();

            //set image
            SetPlayerImage();

            //Destroy current card
            DeleteOldDareCard();

            if (IsGameEnded())
            {
                GameEnded();
            }
            else
            {
                CreateNewRandomCard();
            }

            UpdateGameSettings();
            challengeDoneBtn.SetActive(false);
            challengeAcceptedBtn.SetActive(false);
            challengeImpossibleBtn.SetActive(false);
            challengePass.SetActive(false);
            challengePass.transform.GetChild(0).GetComponent<Text>().text = "Pass";

            SoundManager.GetInstance().PlayFailSound();

            impossibleBtnPressed = 0;
        }else
        {
            if(GameControl.LANGUAGE == Language.ENGLISH)
            {
                NotifyPlayer("Can not pass. See dare!");
            }
            else if (GameControl.LANGUAGE == Language.SWEDISH)
            {
                NotifyPlayer("Kan inte hoppa över. Se utmaning!");
            }
        }
    }

    /// <summary>
    /// Swaps the shown card for a new one without scoring or changing player, at most 3 times per
    /// turn. At the cap, it only posts a notice.
    /// </summary>
    public void ChallengeImpossible()
    {
        if(impossibleBtnPressed >= 3)
        {
            if (GameControl.LANGUAGE == Language.ENGLISH)
            {
                NotifyPlayer("Not allowed to click more than 3 times!");
            }
            else if (GameControl.LANGUAGE == Language.SWEDISH)
            {
                NotifyPlayer("Du får inte trycka mer än 3 gånger!");
            }
        }

        if (showedCard && impossibleBtnPressed < 3)
        {
            NewTurn();

            DeleteOldDareCard();
            CreateNewRandomCard();
            // Cancels the increment made by the draw, so the swap does not move the round count.
            // The new card is still recorded in both card histories.
            dareCardNum--;

            challengeDoneBtn.SetActive(false);
            challengeAcceptedBtn.SetActive(false);
            challengeImpossibleBtn.SetActive(false);
            challengePass.SetActive(false);

            impossibleBtnPressed++;
        }
    }

    /// <summary>
    /// Turning the panel off and playing "Points show" from time 0 before turning it back on
    /// restarts the animation on every call.
    /// </summary>
    public void ShowPoints(bool positive, Color col, int score = 0)
    {
        pointsPanelObj.gameObject.SetActive(false);
        pointsPanelObj.GetComponent<Animator>().Play("Points show", 0, 0);
        pointsPanelObj.gameObject.SetActive(true);

        Text pointsText = pointsPanelObj.transform.GetChild(0).GetComponent<Text>();
        pointsText.color = col;


        // A negative display shows half the current card's points, matching the deduction in
        // ChallengePass: 9 points shows "-4". A positive display shows the score argument.
        int points = currentCard.points / 2;
        points = positive ? score : points;

        if (GameControl.LANGUAGE == Language.ENGLISH)
        {
            if (positive)
            {
                pointsText.text = "+" + points;
            }
            else
            {
                pointsText.text = "-" + points;
            }
            pointsText.text += " Points";
        }
        else if (GameControl.LANGUAGE == Language.SWEDISH)
        {
            if (positive)
            {
                pointsText.text = "+" + points;
            }
            else
            {
                pointsText.text = "-" + points;
            }
            pointsText.text += " Poäng";
        }
    }

    //Timer made for just a Time Display (no affection on the game)
    private void StartDecideTimer(float decideTime = 15.0f)
    {
        GameControl.ACTIVATE_TIMER = true;
        GameControl.TIME = decideTime;
    }

    //Change language
    public void OnChangeLanguage()
    {
        // Dropdown option indexes are cast straight to Language, so the option order must follow
        // the enum's numbering.
        GameControl.LANGUAGE = (Language)languageDropDown.value;
        InstantiateCard dareCard = GameObject.FindGameObjectWithTag("Dare Card").gameObject.GetComponent<InstantiateCard>();

        bool turned = dareCard.HasTurned();
        // A turned card is reset and re-turned before its text is replaced.
        if (turned)
        {
            dareCard.ResetDareRotation();
            dareCard.TurnDareCard(false);
        }

        if (languageDropDown.value == (int)Language.ENGLISH)
        {
            languageDropDown.transform.GetChild(3).GetComponent<Image>().sprite = englishSprite;
            SetLanguageEnglish();
            // Keeps the Fail or Kuggad label after ChallengeAccepted, which SetLanguageEnglish and
            // SetLanguageSwedish do not cover.
            if(dareAccepted)
            {
                challengePass.transform.GetChild(0).GetComponent<Text>().text = "Fail";
            }
            dareCard.SetDescBeforeView(currentCard.engDescription);
        }
        else if (languageDropDown.value == (int)Language.SWEDISH)
        {
            languageDropDown.transform.GetChild(3).GetComponent<Image>().sprite = swedishSprite;
            SetLanguageSwedish();
            if (dareAccepted)
            {
                challengePass.transform.GetChild(0).GetComponent<Text>().text = "Kuggad";
            }
            dareCard.SetDescBeforeView(currentCard.sweDescription);
        }
    }

    //Help
    public void OnHelp()
    {
        // Help opens the panel's parent object and pauses the countdown. OnHelpExit reverses both
        // steps.
        helpPanel.transform.parent.gameObject.SetActive(true);
        helpOn = true;
        PauseGame();
    }

    //Help exit
    public void OnHelpExit()
    {
        helpPanel.transform.parent.gameObject.SetActive(false);
        helpOn = false;
        UnPauseGame();
    }

    //Update game settings
    private void UpdateGameSettings()
    {
        if (nextRound)
        {
            // At game end nothing is shown here and nextRound stays set, because GameEnded shows
            // its own scoreboard.
            if(!IsGameEnded())
            {
                // Turning the panel off and then on makes it activate again even when it is
                // already active.
                roundPanel.SetActive(false);
                roundPanel.SetActive(true);
                if (GameControl.LANGUAGE == Language.ENGLISH)
                {
                    roundPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "ROUND " + ((dareCardNum / PlayerManager.GetNrPlayers()) + 1);
                }
                if (GameControl.LANGUAGE == Language.SWEDISH)
                {
                    roundPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "RUNDA " + ((dareCardNum / PlayerManager.GetNrPlayers()) + 1);
                }
                scoreBoard.SetActive(true);
                // Blocks touches until ShowScoreBrick has started the last brick.
                noTouchPanel.SetActive(true);
                ShowPlayerBricks();
                nextRound = false;
            }
        }
        else if ((dareCardNum / PlayerManager.GetNrPlayers()) != previousRound)
        {
            nextRound = true;
            previousRound = (dareCardNum / PlayerManager.GetNrPlayers());

            scoreBoard.transform.GetChild(4).GetComponent<Text>().text = "Category: " + GameControl.CATEGORY;
            // With 3 rounds, 2 players and dareCardNum 2, this shows 3 - 1 = 2.
            scoreBoard.transform.GetChild(5).GetComponent<Text>().text = "Rounds Left: " + (GameControl.ROUNDS_PER_GAME - (dareCardNum / PlayerManager.GetNrPlayers()));
        }
    }

    /// <summary>
    /// Adds one brick per player in score order from PlayerManager.ScoreSortedPlayers(true) and
    /// starts each brick's animation timeOffset seconds after the previous one. At game end, the
    /// winners' bricks turn green with white text.
    /// </summary>
    private void ShowPlayerBricks(bool gameEnd=false, float timeOffset=0.5f)
    {
        List<int> wonPlayersIndexes = PlayerManager.PlayersWon();
        
        List<int> scoreSortedPlayers = PlayerManager.ScoreSortedPlayers(true);

        for (int i = 0; i < scoreSortedPlayers.Count; i++)
        {
            GameObject brickObj = Instantiate(playerScoreBrickPrefab, scoreBoard.transform.Find("Player Bricks"));
            // Starts each brick at twice the canvas's local position. BrickAnimation.Play then
            // receives the canvas.
            brickObj.transform.localPosition = new Vector2(canvas.transform.localPosition.x * 2.0f, canvas.transform.localPosition.y * 2.0f);
            brickObj.transform.GetChild(1).GetComponent<Text>().text = PlayerManager.GetPlayer(scoreSortedPlayers[i]).GetName();
            brickObj.transform.GetChild(2).GetComponent<Text>().text = "Score: " + PlayerManager.GetPlayer(scoreSortedPlayers[i]).GetScore();
            brickObj.transform.GetChild(3).GetComponent<Text>().text = "Skipped: " + PlayerManager.GetPlayer(scoreSortedPlayers[i]).GetSkippedRounds();

            if(gameEnd)
            {
                for (int j = 0; j < wonPlayersIndexes.Count; j++)
                {
                    if(scoreSortedPlayers[i] == wonPlayersIndexes[j])
                    {
                        brickObj.GetComponent<Image>().color = Color.green;
                        brickObj.transform.GetChild(0).GetComponent<Image>().color = new Color (1, 1, 1, 0.9f);
                        brickObj.transform.GetChild(1).GetComponent<Text>().color = Color.white;
                        brickObj.transform.GetChild(2).GetComponent<Text>().color = Color.white;
                        brickObj.transform.GetChild(3).GetComponent<Text>().color = Color.white;
                    }
                }
            }

            // Delays grow with rank: with the 0.5 default, the fourth brick (i = 3) starts after
            // 1.5 seconds.
            StartCoroutine(ShowScoreBrick(i * timeOffset, brickObj, i));
        }
    }

    private IEnumerator ShowScoreBrick(float waitTime, GameObject brickObj, int brickNumber)
    {
        yield return new WaitForSeconds(waitTime);

        // The brick may have been destroyed during the wait, for example by DeleteOldScoreBricks.
        // Unity's null check on destroyed objects then skips the animation.
        if (brickObj)
        {
            brickObj.transform.GetComponent<BrickAnimation>().Play(canvas, brickNumber);
        }
        // Touches stay blocked until the last brick has set off.
        if (brickNumber == PlayerManager.GetNrPlayers() - 1)
            noTouchPanel.SetActive(false);
    }

    /// <summary>
    /// Destroys every object tagged "ScoreBrick". Unity removes them at the end of the frame.
    /// </summary>
    public void DeleteOldScoreBricks()
    {
        GameObject[] scoreBricks = GameObject.FindGameObjectsWithTag("ScoreBrick");
        
        for (int i = 0; i < scoreBricks.Length; i++)
        {
            Destroy(scoreBricks[i].gameObject);
        }
    }

    /// <summary>
    /// Removes every object tagged "Dare Card", not just currentCardObj.
    /// </summary>
    public void DeleteOldDareCard()
    {
        GameObject[] dareCards = GameObject.FindGameObjectsWithTag("Dare Card");

        for (int i = 0; i < dareCards.Length; i++)
        {
            Destroy(dareCards[i].gameObject);
        }
    }

    /// <summary>
    /// Once the game has ended, the scoreboard and bricks stay up as the end screen.
    /// </summary>
    public void ContinueClicked()
    {        
        if (!IsGameEnded())
        {
            DeleteOldScoreBricks();
            scoreBoard.SetActive(false);
        }
    }


    //Check if game is ended
    private bool IsGameEnded()
    {
        //dareCardNum / NrPlayers = Round
        int round = (dareCardNum / PlayerManager.GetNrPlayers());

        return (round < GameControl.ROUNDS_PER_GAME) ? false : true;
    }

    /// <summary>
    /// Shows the win panel and the final scoreboard with the winners highlighted, and stops Escape
    /// from opening the menu.
    /// </summary>
    private void GameEnded()
    {
        int pos = 0;
        PlayerManager.NameOfPlayersWon(ref pos);
        playerWonInfoPanel.SetActive(true);
        canGoMenu = false;
        scoreBoard.SetActive(true);
        ShowPlayerBricks(true);
    }

    /// <summary>
    /// Does what ExitMenu and UnPauseGame do together, for the menu's Resume button.
    /// </summary>
    public void Resume()
    {
        ESCMenu.SetActive(false);
        inMenu = false;
        GameControl.PAUSE = false;
    }

    /// <summary>
    /// The static flags outlive the scene load, so pause and timer are cleared before leaving.
    /// </summary>
    public void MainMenu()
    {
        GameControl.PAUSE = false;
        GameControl.ACTIVATE_TIMER = false;
        SceneManager.LoadScene(0);
    }

    public void OnExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// GameControl.Initialize will not restore its defaults in the new scene, so PAUSE is cleared
    /// here.
    /// </summary>
    public void NewGame()
    {
        GameControl.PAUSE = false;
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Called when the card is being shown. It can start the 15-second decide timer, and it
    /// replaces a card whose language does not match with one already turned face up.
    /// </summary>
    public void SetShowingCard(bool showing, bool startTimer)
    {
        if (startTimer)
        {
            StartDecideTimer();
        }

        if (GameControl.LANGUAGE == Language.ENGLISH && currentCard.language == Language.SWEDISH)
        {
            DeleteOldDareCard();
            CreateNewRandomCard(true);
        }
        else if (GameControl.LANGUAGE == Language.SWEDISH && currentCard.language == Language.ENGLISH)
        {
            DeleteOldDareCard();
            CreateNewRandomCard(true);
        }
    }

    /// <summary>
    /// Called when the card's face has been revealed. It unlocks the buttons, hides any open
    /// scoreboard and writes the card's points on the card.
    /// </summary>
    public void SetShowedCard(bool showed)
    {
        showedCard = showed;
        
        if(scoreBoard.activeSelf)
        {
            scoreBoard.SetActive(false);
        }

        if (showed)
        {
            if (GameControl.LANGUAGE == Language.ENGLISH)
            {
                currentCardObj.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Points: " + currentCard.points;
            }
            else if (GameControl.LANGUAGE == Language.SWEDISH)
            {
                currentCardObj.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Poäng: " + currentCard.points;
            }

            currentCardObj.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            // The Accept button is still active after ChallengeAccepted, so a repeated reveal does
            // not bring back the Impossible button that ChallengeAccepted hid.
            if (!challengeAcceptedBtn.activeSelf)
            {
                challengeImpossibleBtn.SetActive(true);
            }
            challengeAcceptedBtn.SetActive(true);
            challengePass.SetActive(true);
        }
    }

    //Used to notify a speficic player
    private void NotifyPlayer(string notfication)
    {
        // Replays the "Player Turn" animation on the notice and writes the text into its child at
        // index 1.
        notificationText.GetComponent<Animator>().Play("Player Turn");
        notificationText.transform.GetChild(1).GetComponent<Text>().text = notfication;
    }
}
