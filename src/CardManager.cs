using Assets.Scripts.Load_Save;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The decks, one per category, and each player's memory of the last 20 cards they drew.
/// </summary>
public static class CardManager
{
    public enum CardCategory
    {
        Family, Adult, Naughty, Couple, Halloween
    }

    // Indexed by (int)CardCategory.
    public static List<Card>[] cardCategories = { new List<Card>(), new List<Card>(), new List<Card>(), new List<Card>(), new List<Card>() };

    // CardImporter's scratch text and request, for one file at a time.
    public static string TEXT;
    public static WWW www;

    // One array of 20 card indexes per player; -1 marks an empty slot.
    private static List<int[]> rememberCards = new List<int[]>();
    private static bool initialized;

    /// <summary>
    /// Reads the card files once; GamePlay calls it at every new game, so later calls keep the
    /// decks as they are.
    /// </summary>
    public static void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            new CardImporter().Initialize();
        }
    }

    public static Card CreateCard(string description, CardCategory category, int time, int points)
    {
        Card card = new Card();
        card.engDescription = description;
        card.sweDescription = description;
        card.cardCategory = category;
        card.time = time;
        card.points = points;
        card.language = Language.Both;

        return card;
    }

    public static void AddFamilyCard(Card card)
    {
        cardCategories[(int)CardCategory.Family].Add(card);
    }

    public static void AddAdultCard(Card card)
    {
        cardCategories[(int)CardCategory.Adult].Add(card);
    }

    public static void AddNaughtyCard(Card card)
    {
        cardCategories[(int)CardCategory.Naughty].Add(card);
    }

    public static void AddCoupleCard(Card card)
    {
        cardCategories[(int)CardCategory.Couple].Add(card);
    }

    public static void AddHalloweenCard(Card card)
    {
        cardCategories[(int)CardCategory.Halloween].Add(card);
    }

    public static void InitializeUsedDareCards()
    {
        rememberCards.Clear();

        for (int i = 0; i < PlayerManager.GetNrPlayers(); ++i)
        {
            int[] cards = new int[20];
            for (int j = 0; j < cards.Length; ++j)
                cards[j] = -1;

            rememberCards.Add(cards);
        }
    }

    /// <summary>
    /// Stores the card's index in the player's next slot, overwriting the oldest after 20.
    /// </summary>
    public static void RemeberCardForPlayer(int player, int card)
    {
        rememberCards[player][PlayerManager.GetPlayer(player).IncrementRemeberCardIndex()] = card;
    }

    public static bool InRemeberCards(int player, int card)
    {
        for (int i = 0; i < rememberCards[player].Length; ++i)
        {
            if (rememberCards[player][i] == card)
                return true;
        }

        return false;
    }

    // Position of the marker for another player's name, -1 where absent.
    public static int Find_RANDOM_XY_InDESC(string desc)
    {
        return desc.IndexOf("RANDOM*XY", System.StringComparison.Ordinal);
    }

    // Position of the marker for a number, "RANDOM*NMR 10:60", -1 where absent.
    public static int Find_RANDOM_NMR_InDESC(string desc)
    {
        return desc.IndexOf("RANDOM*NMR", System.StringComparison.Ordinal);
    }
}
