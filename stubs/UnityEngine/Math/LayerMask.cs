// Stand-in for UnityEngine (math): LayerMask (layer names and numbers).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        static readonly object s_Lock = new object();
        static readonly string[] s_Names = new string[32];
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>();

        static LayerMask()
        {
            Define(0, "Default");
            Define(1, "TransparentFX");
            Define(2, "Ignore Raycast");
            Define(4, "Water");
            Define(5, "UI");
        }

        static void Define(int layer, string name) { s_Names[layer] = name; s_Layers[name] = layer; }

        // Built-in names have their fixed numbers; any other name gets the next free user layer (8..31) on first use.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Lock)
            {
                // Unity returns -1 for a name the project does not define, but the loop below
                // claims a free layer instead, so a misspelled name still gets a number and a
                // GetMask bit.
                if (s_Layers.TryGetValue(layerName, out int layer)) return layer;
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null) { Define(i, layerName); return i; }
                }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            lock (s_Lock) return s_Names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
