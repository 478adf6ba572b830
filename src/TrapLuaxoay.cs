/*
 * Swings the object forever between -angle and +angle degrees about Z, each linear swing lasting
 * duration seconds after a 0.2 s pause, with each swing's completion starting the opposite one.
 */
using DG.Tweening;
using UnityEngine;

public class TrapLuaxoay : MonoBehaviour
{
    public int angle;
    public float duration;

    private void Start()
    {
        RotateLeft(0);
    }

    private void RotateLeft(float time)
    {
        // DORotate targets an absolute angle, so the first swing starts from the current rotation.
        transform.DORotate(new Vector3(0, 0, -angle), duration).SetEase(Ease.Linear).SetDelay(0.2f).OnComplete(delegate
        {
            RotateRight(duration);
        });
    }

    private void RotateRight(float time)
    {
        transform.DORotate(new Vector3(0, 0, angle), duration).SetEase(Ease.Linear).SetDelay(0.2f).OnComplete(delegate
        {
            RotateLeft(duration);
        });
    }
}
