// Plain stand-in of Unity's Animator: records each Play and SetTrigger, keeps the current state and parameters; no clips are sampled.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        float speedValue = 1f;
        string state = "";
        float stateTime;
        float stamp;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed
        {
            get { return speedValue; }
            set { stateTime = StateTime(); stamp = Time.time; speedValue = value; }
        }

        public static int StringToHash(string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name ?? "");
            int hash = (int)ImageCodec.Crc32(bytes, 0, bytes.Length);
            lock (names) names[hash] = name;
            return hash;
        }

        static string NameOf(int hash)
        {
            lock (names) return names.TryGetValue(hash, out string n) ? n : hash.ToString();
        }

        /// <summary>
        /// layer is ignored here, and so is layerIndex in GetCurrentAnimatorStateInfo: this stub
        /// keeps one state for the whole animator, while Unity keeps a current state for each
        /// layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            StringToHash(stateName);
            state = stateName;
            stamp = Time.time;
            stateTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * ClipLength(stateName);
            UnityHost.Host.Write("anim", gameObject.name + " " + stateName);
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// This only records a line: no parameter is set and no transition runs, while in Unity a
        /// set trigger stays on until a transition consumes it or ResetTrigger clears it.
        /// </summary>
        public void SetTrigger(int id)
        {
            UnityHost.Host.Write("anim", gameObject.name + " " + NameOf(id));
        }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, StateTime() / ClipLength(state));
        }

        float StateTime() { return stateTime + (Time.time - stamp) * speedValue; }

        // The length of the controller's clip named like the state, or 1 second when there is none.
        float ClipLength(string stateName)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null)
                foreach (AnimationClip clip in clips)
                    if (clip != null && clip.name == stateName && clip.length > 0f) return clip.length;
            return 1f;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
