// Stand-in for UnityEngine.LayerMask: the built-in layer names, and a number from 8 up for each other name asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly List<string> names = new List<string>();

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }

        /// <summary>
        /// Unity gives -1 for undefined names; this stub assigns each new name the next free layer,
        /// 8 to 31.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int i = System.Array.IndexOf(builtIn, layerName);
            if (i >= 0 && layerName != "") return i;
            i = names.IndexOf(layerName);
            if (i < 0)
            {
                if (names.Count >= 24 || string.IsNullOrEmpty(layerName)) return -1;
                names.Add(layerName);
                i = names.Count - 1;
            }
            return 8 + i;
        }

        internal static void Reset() { names.Clear(); }
    }
}
