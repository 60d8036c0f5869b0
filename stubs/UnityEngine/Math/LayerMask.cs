// Stand-in for Unity's LayerMask: a bit mask of layers, with Unity's built-in layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        private static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < LayerNames.Length ? LayerNames[layer] : "";

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return Array.IndexOf(LayerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
