// Stand-in for SimpleDiskUtils' DiskUtils: free space of the disk holding a path, in megabytes, read with System.IO.DriveInfo.
using System.IO;

namespace SimpleDiskUtils
{
    public static class DiskUtils
    {
        public static int CheckAvailableSpace(string path)
        {
            string fullPath = Path.GetFullPath(path);
            DriveInfo best = null;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string root = drive.RootDirectory.FullName;
                if (fullPath.StartsWith(root) && (best == null || root.Length > best.RootDirectory.FullName.Length) && drive.IsReady)
                {
                    best = drive;
                }
            }
            if (best == null)
            {
                throw new IOException("No disk holds " + fullPath);
            }
            return (int)(best.AvailableFreeSpace / (1024 * 1024));
        }
    }
}
