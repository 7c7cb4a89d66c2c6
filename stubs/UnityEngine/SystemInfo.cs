// Stand-in for the Unity engine's SystemInfo (facts about the device).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string deviceId;

        // A hex string that stays the same for this machine and user, as the device id stays the same for a phone.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    using (var md5 = MD5.Create())
                    {
                        var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        var sb = new StringBuilder();
                        foreach (var b in hash)
                        {
                            sb.Append(b.ToString("x2"));
                        }
                        deviceId = sb.ToString();
                    }
                }
                return deviceId;
            }
        }
    }
}
