/*
 * A contract for objects that accept integer damage together with a 2D force vector.
 */
using UnityEngine;

public interface ICanTakeDamage {
    void TakeDamage(int damage, Vector2 force);
}
