/*
 * Holds one player's name, score and round counters, plus the scene object and picture that
 * represent them. It is a plain class, so Update steps the object toward moveToPosition only when
 * something calls it. A zero moveToPosition means no move is pending.
 */
using UnityEngine;

public class Player
{
    // Player information
    public int id;
    public GameObject playerGameObject;
    public Vector3 moveToPosition;
    public Texture2D image;
    public Quaternion imageRotationAngle; // store rotation angle of image

    private string playerName;
    private int score;
    private int highscore;
    private int skippedRounds;
    private int totalRounds;
    private int rememberCardIndex;

    // Constructor
    public Player(string playerName = "", int score = 0)
    {
        this.playerName = playerName;
        this.score = score;
    }

    void Start()
    {
        // Player stats
        moveToPosition = Vector3.zero;
        id = -1;
        playerGameObject = null;
        playerName = "";
        score = 0;
        highscore = 0;
        skippedRounds = 0;
        totalRounds = 0;
        rememberCardIndex = 0;
    }

    public void Update()
    {
        // Each call moves at most 10 units and clears the target on arrival. Because zero marks
        // "no target", the world origin itself cannot be a target. playerGameObject must be set
        // whenever a target is.
        if (moveToPosition != Vector3.zero)
        {
            if (moveToPosition != playerGameObject.GetComponent<Transform>().position)
            {
                playerGameObject.GetComponent<Transform>().position = Vector3.MoveTowards(playerGameObject.GetComponent<Transform>().position, moveToPosition, 10f);
            }
            else
                moveToPosition = Vector3.zero;
        }
    }

    public void Skip(int val)
    {
        // Skipping counts toward skippedRounds but not totalRounds, and subtracts val from the
        // score.
        skippedRounds += 1;
        score -= val;
    }

    public void ChallengeDone(int score)
    {
        this.score += score;
        totalRounds += 1;
    }

    public void ResetScore()
    {
        score = 0;
    }

    public void SetGameObject(GameObject playerGameObject)
    {
        this.playerGameObject = playerGameObject;
    }

    public void SetName(string playerName)
    {
        this.playerName = playerName;
    }

    public GameObject GetPlayerGameObject()
    {
        return playerGameObject;
    }

    public string GetName()
    {
        return playerName;
    }

    public int GetScore()
    {
        return score;
    }
    public int GetHighscore()
    {
        return highscore;
    }

    public int GetSkippedRounds()
    {
        return skippedRounds;
    }

    public int GetTotalRounds()
    {
        return totalRounds;
    }

    public int GetRemeberCardIndex()
    {
        return rememberCardIndex;
    }

    public int IncrementRemeberCardIndex()
    {
        // Wraps within 0 to 19: from 19 the next value is 0.
        rememberCardIndex += 1;
        rememberCardIndex %= 20;

        return rememberCardIndex;
    }
}
