/*
 * Plays whole games through Session, whose Run takes a text command (card, accept, done, pass,
 * impossible, wait, language, photo, help, escape, resume, continue). Run returns the screen as
 * text, and each test checks that text along with the static PlayerManager, GameControl and
 * CardManager state. xUnit builds a new instance per test, so the constructor loads cards and
 * settings before each test and Dispose puts back the Halloween deck and the Family category.
 * Start seats fresh players; Deck replaces the Halloween deck with the given cards and plays that
 * category.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The game as the example's scene joins it, played through its commands.</summary>
public class GamePlayTests : IDisposable
{
    /// <summary>
    /// The loaded Halloween deck is kept here because Deck replaces that list in CardManager.
    /// </summary>
    readonly List<Card> halloween;

    public GamePlayTests()
    {
        CardManager.Initialize();
        GameControl.Initialize();
        halloween = CardManager.cardCategories[(int)CardManager.CardCategory.Halloween];
    }

    public void Dispose()
    {
        CardManager.cardCategories[(int)CardManager.CardCategory.Halloween] = halloween;
        GameControl.CATEGORY = CardManager.CardCategory.Family;
    }

    static Session Start(params string[] names)
    {
        PlayerManager.players.Clear();
        foreach (string name in names)
            PlayerManager.AddPlayer(new Player(name));
        GameControl.LANGUAGE = Language.ENGLISH;
        GameControl.ROUNDS_PER_GAME = 3;
        GameControl.ACTIVATE_TIMER = false;
        Session session = new Session();
        // Advances one second before the first command; the first test expects the dare card to
        // exist by then.
        session.Run("wait 1");
        return session;
    }

    // Plays with a deck of these cards (English, Swedish, seconds, points).
    static void Deck(params (string, string, int, int)[] cards)
    {
        List<Card> deck = new List<Card>();
        foreach ((string eng, string swe, int time, int points) in cards)
        {
            // CreateCard takes only the English text, so the Swedish text is set afterwards.
            Card card = CardManager.CreateCard(eng, CardManager.CardCategory.Halloween, time, points);
            card.sweDescription = swe;
            deck.Add(card);
        }
        CardManager.cardCategories[(int)CardManager.CardCategory.Halloween] = deck;
        GameControl.CATEGORY = CardManager.CardCategory.Halloween;
    }

    [Fact]
    public void TappedCardTurnsAndShowsPointsAndChoices()
    {
        Session game = Start("Anna", "Bert");
        Assert.NotNull(GameObject.FindGameObjectWithTag("Dare Card"));
        Assert.DoesNotContain("Points:", game.Run("wait 1"));

        string screen = game.Run("card");

        // Face up, the card shows its points, then its text, then whose turn it is.
        Assert.Matches(@"Points: \d+\n.+\nAnna, it's your turn!", screen);
        Assert.Contains("Challenge Accepted\nImpossible\nPass", screen);
    }

    [Fact]
    public void AcceptThenDoneScoresTheCardAndPassesTheTurn()
    {
        Session game = Start("Anna", "Bert");
        // The default deck's card is not fixed, so its points are read off the screen.
        int points = int.Parse(Regex.Match(game.Run("card"), @"Points: (\d+)").Groups[1].Value);
        Assert.Contains("CHALLENGE ACCEPTED!", game.Run("accept"));

        string screen = game.Run("done");

        Assert.Equal(points, PlayerManager.GetPlayer(0).GetScore());
        Assert.Contains("Bert, it's your turn!", screen);
        Assert.Contains("+" + points + " Points", screen);
        Assert.Contains("clap", screen);
    }

    [Fact]
    public void PassIsRefusedUnseenCostsHalfSeenAndComesWithTheTimers()
    {
        // The deck is one card worth 5 seconds and 7 points. A seen pass costs half, rounded
        // toward zero: -7 / 2 gives -3.
        Deck(("Sing", "Sjung", 5, 7));
        Session game = Start("Anna", "Bert");
        Assert.Contains("Can not pass. See dare!", game.Run("pass"));
        Assert.Equal(0, PlayerManager.currentPlayer);

        game.Run("card");
        string screen = game.Run("pass");
        Assert.Equal((-3, 1), (PlayerManager.GetPlayer(0).GetScore(), PlayerManager.GetPlayer(0).GetSkippedRounds()));
        Assert.Contains("-3 Points", screen);
        Assert.Contains("fail", screen);

        // With ACTIVATE_TIMER off, a seen card left for 15 seconds is still expected to end Bert's
        // turn as a skip. An accepted 5-second dare left for 5 seconds is expected to add a skip
        // for Anna.
        game.Run("card");
        game.Run("wait 15");
        Assert.Equal(0, PlayerManager.currentPlayer);
        Assert.Equal(1, PlayerManager.GetPlayer(1).GetSkippedRounds());
        game.Run("card");
        game.Run("accept");
        game.Run("wait 5");
        Assert.Equal(2, PlayerManager.GetPlayer(0).GetSkippedRounds());
    }

    [Fact]
    public void ImpossibleSwapsTheCardThreeTimesAtMost()
    {
        Session game = Start("Anna", "Bert");
        // Each of three impossible presses is expected to hide the face and bring a different card
        // object.
        for (int i = 0; i < 3; i++)
        {
            game.Run("card");
            GameObject card = GameObject.FindGameObjectWithTag("Dare Card");
            Assert.DoesNotContain("Points:", game.Run("impossible"));
            Assert.NotSame(card, GameObject.FindGameObjectWithTag("Dare Card"));
        }
        game.Run("card");
        GameObject last = GameObject.FindGameObjectWithTag("Dare Card");

        // The fourth press is refused: the same card stays face up, still on Anna's turn.
        string screen = game.Run("impossible");

        Assert.Contains("Not allowed to click more than 3 times!", screen);
        Assert.Same(last, GameObject.FindGameObjectWithTag("Dare Card"));
        Assert.Contains("Points:", screen);
        Assert.Contains("Anna, it's your turn!", screen);
    }

    [Fact]
    public void ScoreboardFollowsEachRoundAndTheWinnersTurnGreen()
    {
        // A single card of 30 seconds and 10 points keeps scores traceable: Anna accepts for 10
        // and Bert passes for -5, ending round 1 of 3.
        Deck(("Dance", "Dansa", 30, 10));
        Session game = Start("Zed", "Anna", "Bert");
        // Zed leaves before his turn, so the players' ids no longer match their places.
        PlayerManager.RemovePlayer(0);
        game.Run("card");
        game.Run("accept");
        game.Run("done");
        game.Run("card");

        string screen = game.Run("pass");

        Assert.Contains("SCOREBOARD\n[brick] Anna | Score: 10 | Skipped: 0\n[brick] Bert | Score: -5 | Skipped: 1\nContinue\nCategory: Halloween\nRounds Left: 2", screen);
        Assert.Contains("ROUND 2", screen);
        Assert.DoesNotContain("SCOREBOARD", game.Run("continue"));
        // Four passes at -5 close rounds 2 and 3. Anna goes 5, 0 with two skips and Bert -10, -15
        // with three, so Anna's 0 wins and shows green. Continue is only needed after round 2,
        // since round 3 ends the game.
        for (int turn = 0; turn < 4; turn++)
        {
            game.Run("card");
            screen = game.Run("pass");
            if (turn == 1)
                game.Run("continue");
        }
        Assert.Contains("[brick] Anna | Score: 0 | Skipped: 2  (green)\n[brick] Bert | Score: -15 | Skipped: 3\n", screen);
        Assert.Contains("GAME OVER", screen);
        Assert.Null(GameObject.FindGameObjectWithTag("Dare Card"));
    }

    [Fact]
    public void SwedishTurnsLabelsAndCardText()
    {
        Deck(("Sing a song", "Sjung en sång", 30, 10));
        Session game = Start("Anna", "Bert");
        Assert.Contains("Sing a song", game.Run("card"));
        game.Run("accept");

        // Switching language mid-dare is expected to redraw the card text, points label, turn line
        // and buttons.
        string screen = game.Run("language swedish");

        Assert.Contains("Poäng: 10\nSjung en sång\nAnna, det är din tur!", screen);
        Assert.Contains("Klar\nUtmaning Accepterad\nKuggad\nUTMANING ACCEPTERAD!", screen);
        Assert.DoesNotContain("Sing a song", screen);
        Assert.Contains("Sing a song", game.Run("language english"));

        // Cards skipped for their language count for no turn.
        Deck(("Sing", "Sjung", 30, 10));
        // Index 0 is Sing, from Deck. The nineteen Dansa cards after it are made Swedish-only, for
        // an English game to pass over.
        for (int i = 0; i < 19; i++)
        {
            CardManager.cardCategories[(int)GameControl.CATEGORY].Add(CardManager.CreateCard("Dansa", GameControl.CATEGORY, 30, 10));
            CardManager.cardCategories[(int)GameControl.CATEGORY][i + 1].language = Language.SWEDISH;
        }
        game = Start("Anna", "Bert");
        game.Run("card");
        game.Run("pass");
        game.Run("card");
        // Anna's pass and Bert's close round 1 of 3, hence Rounds Left: 2 and no game over.
        screen = game.Run("pass");
        Assert.Contains("Rounds Left: 2", screen);
        Assert.DoesNotContain("GAME OVER", screen);
    }

    [Fact]
    public void HelpAndEscapeMenuPauseAndCloseAgain()
    {
        Session game = Start("Anna", "Bert");
        Assert.Contains("Close", game.Run("help"));
        Assert.True(GameControl.PAUSE);
        Assert.DoesNotContain("Close", game.Run("escape"));
        Assert.False(GameControl.PAUSE);

        Assert.Contains("Resume", game.Run("escape"));
        Assert.True(GameControl.PAUSE);
        Assert.DoesNotContain("Resume", game.Run("resume"));
        Assert.False(GameControl.PAUSE);
        Assert.Contains("Resume", game.Run("escape"));
        Assert.DoesNotContain("Resume", game.Run("escape"));
        Assert.False(GameControl.PAUSE);
    }

    [Fact]
    public void PhotoBecomesThePlayersPicture()
    {
        Session game = Start("Anna", "Bert");
        string front = "photo 4x3 of colour RGBA(1.00, 0.00, 0.00, 1.00)";

        // Photo counts players from 1. Player 2 is Bert, whose picture shows only once Anna passes
        // and his turn starts.
        string screen = game.Run("photo 2");

        Assert.Contains("Lobby head of player 2: " + front, screen);
        Assert.Contains("[picture: default picture]", screen);
        game.Run("card");
        Assert.Contains("[picture: " + front, game.Run("pass"));
        Assert.Contains("Lobby head of player 1: photo 6x4 of colour RGBA(0.00, 0.00, 1.00, 1.00)", game.Run("photo 1 flip"));
    }

    [Fact]
    public void DrawFillsInNameAndNumberAndAvoidsThePlayersLastTwenty()
    {
        // With two players, RANDOM*XY takes Bert's name while Anna draws. The regexes allow only
        // 10 or 11 for 10:12, and only 9 or 10 for 9:11.
        Deck(("Hug RANDOM*XY RANDOM*NMR 10:12 times.", "Krama RANDOM*XY RANDOM*NMR 9:11.", 30, 10));
        Session game = Start("Anna", "Bert");
        Assert.Matches(@"\nHug Bert 1[01] times\.\n", game.Run("card"));
        Assert.Matches(@"\nKrama Bert (9|10)\.\n", game.Run("language swedish"));
        game.Run("language english");

        Card[] cards = new Card[21];
        for (int i = 0; i < cards.Length; i++)
            cards[i] = CardManager.CreateCard("Dare " + i + ".", CardManager.CardCategory.Halloween, 30, 10);
        CardManager.cardCategories[(int)CardManager.CardCategory.Halloween] = new List<Card>(cards);
        // Ten rounds keep the game running through the loop below.
        GameControl.ROUNDS_PER_GAME = 10;
        // On each pass of this loop, Anna remembers all twenty-one cards except card free. By the
        // twenty-card rule CardTests checks, these twenty fill her memory, so free is the card
        // expected on her next draw after she and Bert pass.
        for (int free = 5; free < 8; free++)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                if (i != free)
                    CardManager.RemeberCardForPlayer(0, i);
            }
            game.Run("pass");
            game.Run("card");
            game.Run("pass");
            Assert.Contains("\nDare " + free + ".\nAnna", game.Run("card"));
        }
    }
}
