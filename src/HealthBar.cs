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
        // The bar's width is the fraction of health left. For example, 30/60 gives 0.5.
        float pS = (float)player.Health / (float)player.maxHealth;

        forceGroundSprite.localScale = new Vector3(pS, 1, 1);
    }
}
