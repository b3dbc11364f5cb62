/*
 * Steps every player's movement once per frame, as Player has no Unity update loop.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        for (int i = 0; i < PlayerManager.players.Count; ++i)
        {
            PlayerManager.players[i].Update();
        }
    }

}
