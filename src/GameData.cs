using UnityEngine;

public static class GameData
{
    public const int MaxHpPlayer = 100;
    public const int MaxBulletPlayer = 30;
    public const int Bullet_PlayerDamage = 10;
    public const int Punch_PlayerDamage = 20;

    // The player's bullets and health as last posted in a level; the shop reads them. Until a level
    // posts them they are what a new player starts with.
    public static int CurrentPlayerBullet = 10;
    public static int CurrentPlayerHP = MaxHpPlayer;

    public static int GetCoin()
    {
        return PlayerPrefs.GetInt("Coin");
    }

    public static void SaveCoin(int coin)
    {
        PlayerPrefs.SetInt("Coin", coin);
    }
}
