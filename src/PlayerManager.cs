/*
 * Keeps the shared list of players and whose turn it is, and answers game-level questions over it:
 * random picks, turn order, winners, losers and score rankings. Results are list indexes, except
 * for lookups by the id each player gets when added. Turn and score helpers act on
 * players[currentPlayer], so they need a non-empty list and a currentPlayer still in range.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerManager
{
    // Player list and current player reference
    public static List<Player> players = new List<Player>();
    public static int currentPlayer;

    public static void NewGame()
    {
        // Only scores are reset; skipped and total round counts carry over.
        currentPlayer = 0;

        for (int i = 0; i < players.Count; ++i)
            players[i].ResetScore();
    }

    public static void AddPlayer(Player newPlayer)
    {
        // Ids follow the last player's id, so after a removal a new player still gets an id no
        // other player holds.
        newPlayer.id = players.Count == 0 ? 0 : players[players.Count - 1].id + 1;
        players.Add(newPlayer);
    }


    public static bool RemovePlayer(int index)
    {
        if (index >= players.Count)
            return false;

        // Indexes of later players shift down, so currentPlayer and stored indexes may then point
        // at a different player; past the end, the turn goes to the first player.
        players.RemoveAt(index);
        if (currentPlayer >= players.Count)
            currentPlayer = 0;
        return true;
    }

    public static int FindPlayerWithGameObject(GameObject gameObject)
    {
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].GetPlayerGameObject() == gameObject)
                return i;
        }

        // Returns -1 when no player uses that object.
        return -1;
    }

    public static int GetCurrentPlayer()
    {
        return currentPlayer;
    }

    /// <summary>
    /// Matches on the id, not the list index, and returns an empty string if no player has it.
    /// </summary>
    public static string GetPlayerNameByPlayerID(int id)
    {
        for (int i = 0; i < players.Count; ++i)
        {
            if (id == players[i].id)
                return players[i].GetName();
        }

        return "";
    }

    public static string GetCurrentPlayerName()
    {
        return players[currentPlayer].GetName();
    }

    public static int GetRandomPlayerIndex()
    {
        // The integer overload's upper bound is exclusive, so this yields 0 to Count − 1.
        return Random.Range(0, players.Count);
    }

    public static string GetRandomPlayerName()
    {
        int index = GetRandomPlayerIndex();

        return GetPlayer(index).GetName();
    }

    public static string GetOtherRandomPlayerName()
    {
        // Gives up after 1000 draws and returns an empty string, which is the result with a lone
        // player or with players who all share the current name.
        for (int i = 0; i < 1000; ++i)
        {
            Player rand = GetPlayer(GetRandomPlayerIndex());
            if (GetPlayer(GetRandomPlayerIndex()).id != GetPlayer(currentPlayer).id && rand.GetName() != GetPlayer(currentPlayer).GetName())
                return rand.GetName();
        }

        return "";
    }

    public static int NextPlayer()
    {
        // Wraps around: with three players, turn 2 passes to 0. An empty list makes this a modulo
        // by zero, which throws.
        currentPlayer = (currentPlayer + 1) % players.Count;

        return currentPlayer;
    }

    public static int NextPlayerIndex()
    {
        return (currentPlayer + 1) % players.Count;
    }

    public static string NextPlayerString()
    {
        return players[NextPlayerIndex()].GetName();
    }

    public static List<int> PlayersWon()
    {
        List<int> indexes = new List<int>();

        // Seeding maxScore with player 0's score lets player 0 enter through the equality branch.
        // Scores 5, 7, 7 give [0], then [1], then [1, 2], so every tied top scorer is returned. An
        // empty list yields an empty result.
        int maxIndex = 0;
        int maxScore = 0;

        if (players.Count > 0)
            maxScore = players[0].GetScore();

        for (int i = 0; i < players.Count; ++i)
        {
            int curScore = players[i].GetScore();

            if (curScore > maxScore)
            {
                maxIndex = i;
                maxScore = curScore;
                indexes.Clear();
                indexes.Add(maxIndex);
            }
            else if (curScore == maxScore)
            {
                maxIndex = i;
                indexes.Add(maxIndex);
            }
        }

        return indexes;
    }

    public static List<int> PlayersLost()
    {
        List<int> indexes = new List<int>();

        int minIndex = 0;
        int minScore = 0;

        if (players.Count >= 1)
            minScore = players[0].GetScore();

        for (int i = 0; i < players.Count; ++i)
        {
            int curScore = players[i].GetScore();

            if (curScore < minScore)
            {
                minIndex = i;
                minScore = curScore;
                indexes.Clear();
                indexes.Add(minIndex);
            }
            else if (curScore == minScore)
            {
                minIndex = i;
                indexes.Add(minIndex);
            }
        }

        // When everyone ties, nobody counts as having lost and the list is emptied. The same
        // happens with a single player.
        if (players.Count == indexes.Count)
        {
            indexes.Clear();
        }

        return indexes;
    }

    public static List<int> ScoreSortedPlayers(bool descending = true)
    {
        bool wasAdded = false;
        List<int> sortedScoreIndexes = new List<int>();

        // Insertion sort over indexes: each player goes before the first one it strictly beats, so
        // ties keep list order. Descending scores 3, 5, 5 give [0], then [1, 0], then [1, 2, 0].
        for (int i = 0; i < players.Count; ++i)
        {
            for (int j = 0; j < sortedScoreIndexes.Count && !wasAdded; ++j)
            {
                if ((descending && players[i].GetScore() > players[sortedScoreIndexes[j]].GetScore()) || (!descending && players[i].GetScore() < players[sortedScoreIndexes[j]].GetScore()))
                {
                    sortedScoreIndexes.Insert(j, i);
                    wasAdded = true;
                }
            }
            if (!wasAdded)
                sortedScoreIndexes.Add(i);

            wasAdded = false;
        }

        return sortedScoreIndexes;
    }

    public static string NameOfPlayersWon(ref int numberOfPlayersWon)
    {
        string playersName = "";
        List<int> playersWonIndex = PlayersWon();

        numberOfPlayersWon = playersWonIndex.Count;

        for (int i = 0; i < numberOfPlayersWon; ++i)
        {
            playersName += GetPlayer(playersWonIndex[i]).GetName() + ", ";
        }

        // Drops the trailing ", " left by the loop, so winners A and B read "A, B".
        if (playersWonIndex.Count > 0)
            playersName = playersName.Substring(0, playersName.Length - 2);

        return playersName;
    }

    public static string NameOfPlayersLost(ref int numberOfPlayersLost)
    {
        string playersName = "";
        List<int> playersLostIndex = PlayersLost();

        numberOfPlayersLost = playersLostIndex.Count;

        for (int i = 0; i < numberOfPlayersLost; ++i)
        {
            playersName += GetPlayer(playersLostIndex[i]).GetName() + ", ";
        }

        if (playersLostIndex.Count > 0)
            playersName = playersName.Substring(0, playersName.Length - 2);

        return playersName;
    }

    public static Player GetPlayer(int index)
    {
        return players[index];
    }

    public static List<Player> GetPlayers()
    {
        return players;
    }

    public static int GetNrPlayers()
    {
        return players.Count;
    }

    /// <summary>
    /// Adds to the current player's score, counts a finished round and returns the new total.
    /// </summary>
    public static int GiveScoreToCurrentPlayer(int score)
    {
        players[currentPlayer].ChallengeDone(score);
        return players[currentPlayer].GetScore();
    }

    /// <summary>
    /// Returns the current player's skipped count after the skip.
    /// </summary>
    public static int CurrentPlayerSkipped(int val)
    {
        players[currentPlayer].Skip(val);
        return players[currentPlayer].GetSkippedRounds();
    }

}
