/*
 * Finds the GameController component on the object tagged "GameController" when it starts and logs
 * a message if none is there; collisions are received but ignored.
 */
using UnityEngine;

public class BlockScript : MonoBehaviour
{
    GameController gameController;

    void Start()
    {
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");

        if (gameControllerObject != null)
        {
            gameController = gameControllerObject.GetComponent<GameController>();
        }

        if (gameController == null)
        {
            Debug.Log("Cannot find 'GameController' script");
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
    }

}
