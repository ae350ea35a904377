// Stand-in for UnityEngine.Random (seeded System.Random).
namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = System.Environment.TickCount;
        static System.Random s_rng = new System.Random(s_seed);

        public static int seed
        {
            get { return s_seed; }
            // A given seed yields System.Random's sequence here, not the numbers Unity's own
            // generator gives for that seed.
            set { s_seed = value; s_rng = new System.Random(value); }
        }
        public static void InitState(int value) { seed = value; }

        /// <summary>Integer in [min, max) (returns min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
        /// <summary>Float in [min, max] inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static float value { get { return (float)s_rng.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
