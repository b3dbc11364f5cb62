/*
 * Checks card loading and per-player card memory against the game's static state. The first test
 * loads the decks twice and checks their sizes and sample cards. It then packs the StreamingAssets
 * files into a zip laid out like an Android package, points Application at it and reloads through
 * CardImporter, expecting the same decks. Its finally block restores the platform, data path and
 * decks. The second test fills one player's memory past twenty cards and checks that the oldest
 * one leaves.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Assets.Scripts.Load_Save;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (PlayerManager, GameControl, CardManager): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CardTests
{
    [Fact]
    public void DecksLoadOnceFromTheCardFilesAndFromTheAndroidPackage()
    {
        // The second call must add nothing: each deck still counts five afterwards.
        CardManager.Initialize();
        CardManager.Initialize();

        foreach (List<Card> deck in CardManager.cardCategories)
            Assert.Equal(5, deck.Count);
        Card first = CardManager.cardCategories[(int)CardManager.CardCategory.Family][0];
        // Stored card text keeps its RANDOM*NMR placeholder as loaded.
        Assert.Equal((60, 10, "Do RANDOM*NMR 10:20 jumping jacks.", "Gör RANDOM*NMR 10:20 hampelmän.", Language.Both),
            (first.time, first.points, first.engDescription, first.sweDescription, first.language));
        Assert.Equal("Gör ditt bästa häxskratt.", CardManager.cardCategories[(int)CardManager.CardCategory.Halloween][4].sweDescription);

        string package = Path.Combine(Path.GetTempPath(), "game.apk");
        // ZipFile.Open in Create mode fails on an existing file, so a package left by an earlier
        // run is removed first.
        File.Delete(package);
        using (ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create))
        {
            foreach (string file in Directory.GetFiles(Application.dataPath + "/StreamingAssets"))
                zip.CreateEntryFromFile(file, "assets/" + Path.GetFileName(file));
        }
        // This is a shallow copy. The loop below swaps in new lists rather than clearing these
        // ones, so loaded keeps the original decks.
        List<Card>[] loaded = (List<Card>[])CardManager.cardCategories.Clone();
        string dataPath = Application.dataPath;
        try
        {
            Application.platform = RuntimePlatform.Android;
            Application.dataPath = package;
            for (int i = 0; i < loaded.Length; i++)
                CardManager.cardCategories[i] = new List<Card>();
            new CardImporter().Initialize();

            for (int i = 0; i < loaded.Length; i++)
            {
                // Decks are compared by their Swedish text, in order, so both loads must keep the
                // file order.
                Assert.Equal(loaded[i].ConvertAll(card => card.sweDescription), CardManager.cardCategories[i].ConvertAll(card => card.sweDescription));
                Assert.All(CardManager.cardCategories[i], card => Assert.Equal((CardManager.CardCategory)i, card.cardCategory));
            }
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.dataPath = dataPath;
            CardManager.cardCategories = loaded;
        }
    }

    [Fact]
    public void PlayerRemembersTheirLastTwentyCards()
    {
        PlayerManager.players.Clear();
        PlayerManager.AddPlayer(new Player("Anna"));
        PlayerManager.AddPlayer(new Player("Bert"));
        CardManager.InitializeUsedDareCards();

        // The first argument is the player index and the second the card index, so player 1 and
        // card 1 stay unremembered.
        CardManager.RemeberCardForPlayer(0, 0);
        Assert.True(CardManager.InRemeberCards(0, 0));
        Assert.False(CardManager.InRemeberCards(1, 0));
        Assert.False(CardManager.InRemeberCards(0, 1));

        // Card 0 plus cards 100 to 118 make twenty, and card 0 is still held. The twenty-first,
        // 119, pushes out the oldest, card 0, while 100 stays.
        for (int card = 100; card < 119; card++)
            CardManager.RemeberCardForPlayer(0, card);
        Assert.True(CardManager.InRemeberCards(0, 0));
        CardManager.RemeberCardForPlayer(0, 119);
        Assert.False(CardManager.InRemeberCards(0, 0));
        Assert.True(CardManager.InRemeberCards(0, 100));
    }
}
