// Stand-in for Unity's SystemInfo: this machine's plain facts, and the values of a headless (null-graphics) player.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Hashes only the machine name, where Unity's Windows player hashes hardware
                // identifiers.
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "PC";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// Always 0 here; Unity reports the clock speed in MHz.
        /// </summary>
        public static int processorFrequency => 0;
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "Null Device";
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static string graphicsDeviceVendor => "";
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int graphicsMemorySize => 0;
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }
}
