/*
 * Spawns the dust and jump-smoke effects from the "Effect" pool at a given position and rotation,
 * through the instance that Awake stores; the prefabs are set from outside.
 */
using PathologicalGames;
using UnityEngine;

public class EffManager : MonoBehaviour
{
    public static EffManager instance;
    public Transform DustEff;
    public Transform SmokeJumpEff;

    void Awake()
    {
        instance = this;
    }

    public void CreatDustEff(Vector3 position, Quaternion rotation)
    {
        PoolManager.Pools["Effect"].Spawn(DustEff, position, rotation);
    }

    public void CreatSmokeJumpEff(Vector3 position, Quaternion rotation)
    {
        PoolManager.Pools["Effect"].Spawn(SmokeJumpEff, position, rotation);
    }
}
