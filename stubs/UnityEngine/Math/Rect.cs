// Stand-in for Unity's Rect: a 2D rectangle by position and size, with min/max edges.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Rect : IEquatable<Rect>
    {
        [SerializeField, JsonProperty("x")] private float m_XMin;
        [SerializeField, JsonProperty("y")] private float m_YMin;
        [SerializeField, JsonProperty("width")] private float m_Width;
        [SerializeField, JsonProperty("height")] private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public void Set(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }

        /// <summary>
        /// xMin, yMin, xMax and yMax are read-only here; in Unity each also has a setter that moves
        /// that edge and keeps the opposite one.
        /// </summary>
        public float xMin => Math.Min(m_XMin, m_XMin + m_Width);

        public float yMin => Math.Min(m_YMin, m_YMin + m_Height);

        public float xMax => Math.Max(m_XMin, m_XMin + m_Width);

        public float yMax => Math.Max(m_YMin, m_YMin + m_Height);

        public bool Equals(Rect other) => m_XMin == other.m_XMin && m_YMin == other.m_YMin && m_Width == other.m_Width && m_Height == other.m_Height;
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
