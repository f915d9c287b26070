// Stand-in for Unity's LayerMask: a bit mask plus the project's layer-name table (names set by the host).
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        static readonly string[] names = new string[32];
        static LayerMask() { ResetNames(); }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>Layer index of a named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < names.Length; i++)
                if (names[i] == layerName) return i;
            return -1;
        }

        /// <summary>Host-facing: names a layer as the project's tag manager would.</summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= 32) throw new System.ArgumentOutOfRangeException(nameof(layer));
            names[layer] = name;
        }

        /// <summary>Back to Unity's built-in layers only.</summary>
        internal static void ResetNames()
        {
            System.Array.Clear(names);
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }
    }
}
