using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Additions to DOTweenAnimation class
    /// </summary>
    public static class DOTweenAnimationExtensions
    {
        /// <summary>
        /// Does this type is same or extends provided type?
        /// </summary>
        public static bool IsSameOrSubclassOf(this Type t, Type tBase)
        {
            // IsSubclassOf is false for the type itself, so equality is tested as well.
            return t.IsSubclassOf(tBase) || t == tBase;
        }
    }
}
