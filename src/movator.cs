/*
 * Slides this object along x at speed units per second between the GameController's LeftSpawnPos
 * and RightSpawnPos, starting toward the far side and turning back at each end.
 */
using UnityEngine;

public class movator : MonoBehaviour
{
    public float speed = 1.5f;

    GameController gameController;
    float direction;

    void Start()
    {
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");
        gameController = gameControllerObject.GetComponent<GameController>();

        // from the side it spawned on, towards the other
        direction = transform.position.x < 0 ? 1f : -1f;
    }

    void Update()
    {
        Vector3 position = transform.position;
        position.x += direction * speed * Time.deltaTime;
        // Overshoot is clamped to the edge. At 1/60 s per frame, a speed of 1.5 moves 0.025 per
        // frame, so a block at 0.99 with the edge at 1 stops at 1 and turns back.
        if (position.x >= gameController.RightSpawnPos.x)
        {
            position.x = gameController.RightSpawnPos.x;
            direction = -1f;
        }
        else if (position.x <= gameController.LeftSpawnPos.x)
        {
            position.x = gameController.LeftSpawnPos.x;
            direction = 1f;
        }
        transform.position = position;
    }
}
