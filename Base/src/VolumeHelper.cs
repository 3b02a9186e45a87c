/*
 * Maps drive letters to volume serial numbers through WMI Win32_LogicalDisk. It also unwraps the
 * serial from the JSON-like volume text the catalog stores, so catalog volumes can be matched to
 * local drives.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;

namespace Base
{
    public static class VolumeHelper
    {
        public static Dictionary<string, string> GetAllVolumeSerialNumbers()
        {
            // Only ready drives are queried, since WMI data for empty drives is not read.
            var allDrives = DriveInfo.GetDrives();
            Dictionary<string, string> retVal = new Dictionary<string, string>();

            foreach (var drive in allDrives)
            {
                if (drive.IsReady)
                    retVal.Add(drive.Name[0].ToString(), VolumeHelper.GetVolumeSerialNumber(drive.Name[0]));
            }

            return retVal;
        }

        public static string GetVolumeSerialNumber(char drive)
        {
            string driveLetter = drive.ToString();
            // For example, drive 'D' queries deviceid "D:". Get loads the properties before the
            // indexer reads them.
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + driveLetter + ":\"");
            disk.Get();

            return disk["VolumeSerialNumber"].ToString();
        }

        public static string GetDriveByVolume(string serialNumber)
        {
            var item = VolumeHelper.GetAllVolumeSerialNumbers().Where(w => w.Value == serialNumber).FirstOrDefault();
            // With no match, FirstOrDefault yields a default pair whose Key is null, which is
            // mapped to "?".
            string drive = item.Key != null ? item.Key : "?";

            return drive + ":\\";
        }

        public static string GetSerialNumberFromVolume(string volume)
        {
            // Texts of 24 characters or fewer give null. The wrapper alone is 25 characters, so a
            // wrapped empty serial passes and returns "". Longer texts without the wrapper come
            // back unchanged.
            if (volume.Length > 24)
                return volume.Replace("{\"VolumeSerialNumber\":\"", "").Replace("\"}", "");
            else
                return null;
        }
    }
}
