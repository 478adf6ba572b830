using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Extensions for DOTweenAnimation.
    /// </summary>
    public static class DOTweenAnimationExtensions
    {
        /// <summary>Returns TRUE if t is a subclass of T</summary>
        public static bool IsSameOrSubclassOf<T>(this Component t)
        { return t is T; }
    }
}
