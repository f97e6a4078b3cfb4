// Plain stand-in of the Unity engine: namespaces the game imports without calling into them.
namespace UnityEngine.Profiling { public static class Profiler { } }
namespace UnityEngine.Playables { public class PlayableDirector : Behaviour { } }
namespace UnityEngine.Assertions { public static class Assert { } }
