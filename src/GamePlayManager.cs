using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the level, pauses it while the in-level shop is open and stops it when the level is lost or
/// won.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
    public enum GameState
    {
        Playing,
        Pause,
        Lose,
        Win
    }

    public static GamePlayManager instance;
    public Player Player;
    public GameObject ShopInMap;
    public GameState state;

    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        this.RegisterListener(EventID.OnShowShopInMap, (sender, param) => OnShowShopInMap());
        this.RegisterListener(EventID.OnLevelLose, (sender, param) => SetState(GameState.Lose));
        this.RegisterListener(EventID.OnLevelWin, (sender, param) => SetState(GameState.Win));
        this.RegisterListener(EventID.OnPlayerRelife, (sender, param) => SetState(GameState.Playing));
        this.RegisterListener(EventID.OnPlayerHpChanged, (sender, param) => GameData.CurrentPlayerHP = (int)param);
        this.RegisterListener(EventID.OnPlayerBulletChanged, (sender, param) => GameData.CurrentPlayerBullet = (int)param);

        // The player's scripts register their listeners in their own Start, and Init posts to them.
        yield return null;
        Player.Init();
    }

    void OnShowShopInMap()
    {
        ShopInMap.SetActive(true);
        SetState(GameState.Pause);
    }

    public void OnCloseShopInMap(bool isResume)
    {
        ShopInMap.SetActive(false);
        if (isResume)
            SetState(GameState.Playing);
    }

    void SetState(GameState newState)
    {
        state = newState;
        Player.isPlaying = newState == GameState.Playing;
        if (!Player.isPlaying)
            Player.StopMove();
    }
}
