/*
 * Keeps a byte grid of how far each cell of the global map is explored, from 0 (hidden) to 255
 * (fully open), resolution wide and half as high. During main gameplay, Update reveals a disc
 * around the ship's virtual point on the map each frame, and cells only ever brighten. Saving
 * copies the grid out as bytes. Loading accepts the same bytes, a 32×16 float grid that is
 * resampled, or a version-0 stream that also carries a position. The static initialized flag
 * follows whether the singleton instance is alive.
 */
using System;
using System.IO;
using UnityEngine;

namespace SimpleFogOfWar
{
    public class FogOfWarSystem : SingletonMonoBehaviour<FogOfWarSystem>
    {
        public const int DefaultResolution = 128;
        private const int OldWidth = 32;
        private const int OldHeight = 16;

        public static bool initialized;

        public float RevealRadiusCells = 4f;

        private int width;
        private int height;
        private byte[] explored = new byte[0];

        public int Resolution { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            SetResolution(DefaultResolution);
            initialized = true;
        }

        void OnDestroy()
        {
            // The Instance check keeps a destroyed duplicate from clearing the flag of the live
            // instance.
            if (Instance == this)
                initialized = false;
        }

        public void SetResolution(int resolution)
        {
            if (resolution < 2)
                throw new ArgumentException("Fog resolution too small: " + resolution);
            // Any real change of resolution allocates a new, fully hidden grid, so explored data
            // is lost; the same resolution with a matching buffer keeps it.
            if (resolution == Resolution && explored.Length == width * height)
                return;
            Resolution = resolution;
            width = resolution;
            // For 128, the grid is 128 × 64 = 8192 bytes.
            height = resolution / 2;
            explored = new byte[width * height];
        }

        public byte[] GetPersistentData()
        {
            // A copy is returned, so changing it does not change the live grid.
            return (byte[])explored.Clone();
        }

        public void LoadPersistentData(byte[] data)
        {
            // The data must match the current size, so SetResolution has to come first, as
            // LoadFromSaveVersion does.
            if (data.Length != explored.Length)
                throw new ArgumentException("Fog data has " + data.Length + " bytes, expected " + explored.Length);
            Array.Copy(data, explored, data.Length);
        }

        public void LoadFromOldData(float[] cells)
        {
            if (cells.Length != OldWidth * OldHeight)
                throw new ArgumentException("Old fog data has " + cells.Length + " cells, expected " + OldWidth * OldHeight);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Nearest-cell resampling: on a 128×64 grid, cell (64, 32) reads old cell (16,
                    // 8). The old value counts fog, so it is inverted: fog 0.25 becomes 191.
                    float fog = Mathf.Clamp01(cells[(y * OldHeight / height) * OldWidth + x * OldWidth / width]);
                    explored[y * width + x] = (byte)Mathf.RoundToInt((1f - fog) * 255f);
                }
            }
        }

        public void LoadFromSaveVersion(int version, BinaryReader reader, ref float x, ref float z)
        {
            // Only version 0 is read, in this order: x, z, resolution, byte count, bytes. If the
            // stream ends early, ReadBytes returns fewer bytes and the size check in
            // LoadPersistentData throws.
            if (version != 0)
                throw new InvalidDataException("Unknown fog save version " + version);
            x = reader.ReadSingle();
            z = reader.ReadSingle();
            SetResolution(reader.ReadInt32());
            int length = reader.ReadInt32();
            LoadPersistentData(reader.ReadBytes(length));
        }

        public void ClearPersistenFog()
        {
            Array.Clear(explored, 0, explored.Length);
        }

        public float CalculateOpennedPercentage()
        {
            if (explored.Length == 0)
                return 0f;
            long sum = 0;
            foreach (byte b in explored)
                sum += b;
            // Openness as a percentage of the maximum: half the cells at 255 and the rest at 0
            // gives 50.
            return sum * 100f / (255f * explored.Length);
        }

        private void Reveal(float mapX, float mapZ)
        {
            float gridX = (mapX + NewGlobalMap.GLOBAL_OFFSET.x) / NewGlobalMap.GLOBAL_SCALE_DOWN.x;
            float gridY = (mapZ + NewGlobalMap.GLOBAL_OFFSET.z) / NewGlobalMap.GLOBAL_SCALE_DOWN.z;
            // The map position is converted to grid units through the global offset and scale,
            // then spread over a 140 × 70 span of cells; at width 128, grid x 70 lands on cell 64.
            float cx = gridX / 140f * width;
            float cy = gridY / 70f * height;
            // The radius is scaled the same way: 4 / 140 × 128 is about 3.66 cells.
            float radius = RevealRadiusCells / 140f * width;
            int minX = Mathf.Max(0, Mathf.FloorToInt(cx - radius));
            int maxX = Mathf.Min(width - 1, Mathf.CeilToInt(cx + radius));
            int minY = Mathf.Max(0, Mathf.FloorToInt(cy - radius));
            int maxY = Mathf.Min(height - 1, Mathf.CeilToInt(cy + radius));
            for (int y = minY; y <= maxY; y++)
            {
                for (int x = minX; x <= maxX; x++)
                {
                    float dx = x + 0.5f - cx;
                    float dy = y + 0.5f - cy;
                    float distance = Mathf.Sqrt(dx * dx + dy * dy);
                    if (distance > radius)
                        continue;
                    // Cells within half the radius open fully, and openness falls linearly to 0 at
                    // the edge: at 0.75 of the radius the value is 128.
                    byte open = (byte)Mathf.RoundToInt(255f * Mathf.Clamp01((radius - distance) / (radius * 0.5f)));
                    int index = y * width + x;
                    // Taking the maximum means a pass never darkens a cell that was already
                    // explored.
                    if (open > explored[index])
                        explored[index] = open;
                }
            }
        }

        void Update()
        {
            if (!H_Core.Main_Gameplay || NewGlobalMap.singletone == null)
                return;
            Vector3 ship = NewGlobalMap.singletone.ShipPointVirtual;
            Reveal(ship.x, ship.z);
        }
    }
}
