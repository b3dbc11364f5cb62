/*
 * Checks game rules outside a full play. It covers ResourceManager writing values and reading them
 * back, and PlayerManager standings and removals. After GameScene.Load, it also checks that
 * SoundManager keeps a single instance and that a player and a score brick move into place frame
 * by frame under Engine.RunFrame. Tests that touch PlayerManager clear its static player list
 * first.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void ResourceManagerReadsBackWhatItStored()
    {
        // The write buffer is reset before recording and the read buffer before reading back, so
        // earlier tests leave nothing in either.
        ResourceManager.ResetWriteData();
        ResourceManager.RecordData("volume", 0.25f);
        ResourceManager.RecordData("rounds", "4");
        ResourceManager.RecordData("timer", "True");
        ResourceManager.RecordData("name", "Anna");
        ResourceManager.RecordData("name", "Bert");
        ResourceManager.RecordData("dare", "Say: hello");
        ResourceManager.StoreData(ResourceManager.TYPE_OF_STORAGE.PLAYER_NAMES);
        ResourceManager.ResetReadData();

        ResourceManager.Read(ResourceManager.TYPE_OF_STORAGE.PLAYER_NAMES);

        // Six values: the two name records count separately.
        Assert.Equal(6, ResourceManager.NumberOfReadValues());
        Assert.Equal(0.25f, ResourceManager.GetReadValue("volume"));
        // The typed overloads parse the stored text, 4 from "4" and true from "True".
        Assert.Equal(4, ResourceManager.GetReadValue("rounds", 0));
        Assert.True(ResourceManager.GetReadValue("timer", false));
        // Strings come back with a leading space. A key stored twice yields its values in order,
        // then the default once they are used up.
        Assert.Equal(" Anna", ResourceManager.GetReadValue("name", ""));
        Assert.Equal(" Bert", ResourceManager.GetReadValue("name", ""));
        Assert.Equal("", ResourceManager.GetReadValue("name", ""));
        // An absent key gives -1, not the given default of 0.
        Assert.Equal(-1, ResourceManager.GetReadValue("missing", 0));
        Assert.Equal(" Say: hello", ResourceManager.GetReadValue("dare", ""));
    }

    [Fact]
    public void StandingsRankPlayersByScore()
    {
        PlayerManager.players.Clear();
        foreach (string name in new[] { "Anna", "Bert", "Cecilia" })
            PlayerManager.AddPlayer(new Player(name, 5));
        Assert.Empty(PlayerManager.PlayersLost());

        // With Bert alone ahead, won counts one winner and the other two are lost.
        // ScoreSortedPlayers gives indexes best first, or worst first when passed false, with ties
        // in index order.
        PlayerManager.GetPlayer(1).ChallengeDone(4);
        int won = 0;
        Assert.Equal("Bert", PlayerManager.NameOfPlayersWon(ref won));
        Assert.Equal(1, won);
        Assert.Equal(new[] { 0, 2 }, PlayerManager.PlayersLost());
        Assert.Equal(new[] { 1, 0, 2 }, PlayerManager.ScoreSortedPlayers());
        Assert.Equal(new[] { 0, 2, 1 }, PlayerManager.ScoreSortedPlayers(false));

        // Cecilia now ties Bert, and both names are joined with a comma.
        PlayerManager.GetPlayer(2).ChallengeDone(4);
        Assert.Equal("Bert, Cecilia", PlayerManager.NameOfPlayersWon(ref won));
    }

    [Fact]
    public void RemovingPlayersKeepsTheTurnAndIdsApart()
    {
        PlayerManager.players.Clear();
        foreach (string name in new[] { "Anna", "Bert", "Cecilia" })
            PlayerManager.AddPlayer(new Player(name));
        PlayerManager.currentPlayer = 2;

        // Removing the current player, who is also the last, wraps the turn to index 0.
        Assert.True(PlayerManager.RemovePlayer(2));
        Assert.Equal("Anna", PlayerManager.GetCurrentPlayerName());
        PlayerManager.RemovePlayer(0);
        Player dave = new Player("Dave");
        PlayerManager.AddPlayer(dave);
        // After Anna is removed, Dave's id need not match his index, yet the lookup by id finds
        // him.
        Assert.Equal("Dave", PlayerManager.GetPlayerNameByPlayerID(dave.id));
    }

    [Fact]
    public void SoundManagerKeepsOneInstanceAndPlaysAtTheEffectVolume()
    {
        GameScene.Load();
        Engine.RunFrame(1 / 30f);
        SoundManager first = SoundManager.GetInstance();
        GameObject second = new GameObject("Second");
        second.AddComponent<SoundManager>();
        Engine.RunFrame(1 / 30f);

        Assert.Same(first, SoundManager.GetInstance());
        // The second SoundManager's object is expected to be destroyed within the frame, so it
        // compares false, as a destroyed Unity object does.
        Assert.False(second);
        first.SetSfxVolume(0.25f);
        first.PlayFailSound();
        // audiosources[3] is the source PlayFailSound plays, at the effect volume just set.
        Assert.Equal(0.25f, first.audiosources[3].volume);
        Assert.True(first.audiosources[3].played);
        first.SetSfxVolume(0.5f);
    }

    [Fact]
    public void PlayerAndBrickMoveIntoPlace()
    {
        GameScene scene = GameScene.Load();
        PlayerManager.players.Clear();
        Player player = new Player("Anna");
        player.SetGameObject(new GameObject("Anna"));
        player.moveToPosition = new Vector3(25, 0, 0);
        PlayerManager.AddPlayer(player);
        new GameObject("Players").AddComponent<PlayerController>();
        GameObject brick = Object.Instantiate(scene.gamePlay.playerScoreBrickPrefab, scene.gamePlay.canvas.transform);
        Engine.RunFrame(1 / 30f);
        Engine.RunFrame(1 / 30f);
        // Starting from the origin, two frames of 1/30 s bring the player 20 units toward x = 25,
        // so 10 units a frame.
        Assert.Equal(new Vector3(20, 0, 0), player.playerGameObject.transform.position);

        brick.GetComponent<BrickAnimation>().Play(scene.gamePlay.canvas, 4);
        for (int i = 0; i < 100; i++)
            Engine.RunFrame(1 / 30f);

        Assert.Equal(new Vector3(25, 0, 0), player.playerGameObject.transform.position);
        // Once the player arrives, moveToPosition is cleared to zero.
        Assert.Equal(Vector3.zero, player.moveToPosition);
        // Slot 4 is column 1, three rows of 0.6 brick heights below the top one.
        Vector3 position = brick.transform.position;
        Assert.InRange(position.x, 599 - 50, 599);
        Assert.Equal(1080 - 150 - 110 - 180, position.y);
    }
}
