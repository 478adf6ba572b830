/*
 * Spawn marker that creates an enemy or bonus object when a trigger tagged MainCamera overlaps it,
 * and hides that object when the camera leaves. IsPool records whether an instance is currently
 * out, and IsKill stops both spawning and hiding. The enum value picks an index, and Spawn sends
 * it to EnemyManager or ItemManager and keeps the returned transform.
 */
using System;
using UnityEngine;

public class PoolEnemy : MonoBehaviour
{
    public EnemyPoolType type = EnemyPoolType.MO1;
    public bool IsPool;
    public bool IsKill;
    public Transform ObjectPoolingCurrent;
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Unlike OnTriggerStay2D, this does not check IsPool before spawning.
        if (other.tag.Equals("MainCamera") && !IsKill)
        {
            IsPool = true;
            SpawnEnemy();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Spawns while the camera stays inside and no instance is out.
        if (other.tag.Equals("MainCamera") && !IsPool && !IsKill)
        {
            IsPool = true;
            SpawnEnemy();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Equals("MainCamera") && IsPool && !IsKill)
        {
            IsPool = false;
            // The last spawned instance is only deactivated, not destroyed.
            ObjectPoolingCurrent.gameObject.SetActive(false);
        }
    }

    void SpawnEnemy()
    {
        // MO1 to MO6 map to 0 to 5, ChuotChui to 6, BinhBonus to 7 and Gift to 8.
        switch (type)
        {
            case EnemyPoolType.MO1: Spawn(0); break;
            case EnemyPoolType.MO2: Spawn(1); break;
            case EnemyPoolType.MO3: Spawn(2); break;
            case EnemyPoolType.MO4: Spawn(3); break;
            case EnemyPoolType.MO5: Spawn(4); break;
            case EnemyPoolType.MO6: Spawn(5); break;
            case EnemyPoolType.ChuotChui: Spawn(6); break;
            case EnemyPoolType.BinhBonus: Spawn(7); break;
            case EnemyPoolType.Gift: Spawn(8); break;
        }
    }

    private void Spawn(int index)
    {
        // Indices 0 to 6 go to EnemyManager with the index, 7 to a box bonus and 8 to a statue
        // bonus; this marker's GameObject is passed to each.
        if (index <= 6) // enemy
            ObjectPoolingCurrent = EnemyManager.instance.CreatEnemy(gameObject, index, transform.position, transform.rotation);
        else if (index == 7) ///BinhBonus
            ObjectPoolingCurrent = ItemManager.instance.CreatBoxBonus(gameObject, transform.position, transform.rotation);
        else if (index == 8)
            ObjectPoolingCurrent = ItemManager.instance.CreatStatueBonus(gameObject, transform.position, transform.rotation);      
    }
    public enum EnemyPoolType
    {
        MO1,
        MO2,
        MO3,
        MO4,
        MO5,
        MO6,
        ChuotChui,
        BinhBonus,
        Gift,
    }
}
