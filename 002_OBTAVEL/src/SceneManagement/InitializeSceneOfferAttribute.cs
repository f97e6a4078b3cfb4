/*
 * Marker attribute for classes; it carries no data and cannot be applied twice.
 */
using System;

namespace OBTAVEL.SceneManagement
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class InitializeSceneOfferAttribute : Attribute
    {
        public InitializeSceneOfferAttribute() { }
    }
}
