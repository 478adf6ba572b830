/*
 * Scales the bar sprite horizontally to the player's current fraction of maximum health every
 * frame.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public Transform forceGroundSprite;

    public Player player;

    void Start()
    {
        player = FindObjectOfType<Player>();

    }

    void Update()
    {
        // Only the x scale changes, so the bar shrinks along its width. The float cast avoids
        // integer division: with 30 of 100 health the scale is 0.3, not 0.
        forceGroundSprite.localScale = new Vector3((float)player.Health / player.maxHealth, 1, 1);
    }
}
