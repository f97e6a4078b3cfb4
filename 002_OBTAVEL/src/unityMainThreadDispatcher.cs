/*
 * Exposes Enqueue as a static shortcut that passes the action to NextFrameCall.Add.
 */
using System;

namespace OBTAVEL
{
    public abstract class UnityMainThreadDispatcher : NextFrameCall
    {

        public static void Enqueue(Action action) => NextFrameCall.Add(action);
    }
}
