/*
 * While a game is on, each tap or left click in a frame stacks one block through
 * GameController.StackBlock.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    GameController gameController;

    void Start()
    {
        gameController = GetComponent<GameController>();
    }

    void Update()
    {
        // a touch raises the mouse button too
        if (gameController.isGameOn && Input.GetMouseButtonDown(0))
        {
            gameController.StackBlock();
        }
    }
}
