// The scenes' part the Unity editor would hold: which objects the first scenes have.
using UnityHost;

namespace Example
{
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("OBTAVEL_Splash", () => { });
            Host.RegisterScene("main", () => { });
        }
    }
}
