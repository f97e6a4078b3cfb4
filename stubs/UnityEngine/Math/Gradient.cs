// Part of the plain stand-in of the Unity engine: Gradient and its colour and alpha keys, blending keys linearly.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [System.Serializable]
    public class Gradient
    {
        /// <summary>
        /// These are public arrays here, so changing one element changes the gradient; Unity's
        /// colorKeys and alphaKeys are properties that hand out copies, so there a change only
        /// takes effect through assignment or SetKeys.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = (GradientColorKey[])colorKeys.Clone();
            this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            System.Array.Sort(this.colorKeys, (p, q) => p.time.CompareTo(q.time));
            System.Array.Sort(this.alphaKeys, (p, q) => p.time.CompareTo(q.time));
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys.Length > 0)
            {
                c = colorKeys[colorKeys.Length - 1].color;
                if (time <= colorKeys[0].time) c = colorKeys[0].color;
                else
                    for (int i = 1; i < colorKeys.Length; i++)
                        if (time <= colorKeys[i].time)
                        {
                            var k0 = colorKeys[i - 1];
                            var k1 = colorKeys[i];
                            float span = k1.time - k0.time;
                            c = Color.Lerp(k0.color, k1.color, span > 0f ? (time - k0.time) / span : 1f);
                            break;
                        }
            }
            float a = 1f;
            if (alphaKeys.Length > 0)
            {
                a = alphaKeys[alphaKeys.Length - 1].alpha;
                if (time <= alphaKeys[0].time) a = alphaKeys[0].alpha;
                else
                    for (int i = 1; i < alphaKeys.Length; i++)
                        if (time <= alphaKeys[i].time)
                        {
                            var k0 = alphaKeys[i - 1];
                            var k1 = alphaKeys[i];
                            float span = k1.time - k0.time;
                            a = Mathf.Lerp(k0.alpha, k1.alpha, span > 0f ? (time - k0.time) / span : 1f);
                            break;
                        }
            }
            c.a = a;
            return c;
        }
    }
}
