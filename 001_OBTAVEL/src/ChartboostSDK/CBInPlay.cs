/*
 * Holds an app icon, a name and a native id, and show, click and the finalizer have empty bodies.
 */
using UnityEngine;
using System;

namespace ChartboostSDK
{
    public class CBInPlay
    {
        public Texture2D appIcon;
        public string appName;

        private IntPtr inPlayUniqueId;

        public void show() { }

        public void click() { }

        ~CBInPlay() { }
    }
}
