/*
 * Collects facts about the local machine: OS name and bitness, an IPv4 address, CPU and disk
 * identifiers, an Ethernet MAC and the system's internet connection state. GetHardwareCode joins
 * the CPU ID with the first non-USB disk serial, and uses the MAC only when both are empty. Most
 * lookups catch their own exceptions, log them and return an empty string. GetPhysicsNetworkCardIP
 * and IsConnect have no catch, so their failures reach the caller.
 */
using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;

namespace IxroVo.CoreLibrary.PublicLib
{
    public static class ComputerHelper
    {
        /// <summary>
        /// dwFlag receives bit flags matching the INTERNET_CONNECTION constants below.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winInet.dll ")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;
        private const int INTERNET_CONNECTION_PROXY = 4;
        private const int INTERNET_CONNECTION_MODEM_BUSY = 8;

        /// <summary>
        /// 获取windows操作系统名称
        /// </summary>
        internal static string GetWindowsVersion()
        {
            string windowsVersion = string.Empty;
            try
            {
                // A missing key leaves the empty default. A missing ProductName makes GetValue
                // return null, whose ToString throws; that exception is logged and the result
                // stays empty.
                RegistryKey subKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion");
                if (subKey != null)
                {
                    windowsVersion = subKey.GetValue("ProductName").ToString();
                }
            }
            catch (Exception ex) 
            {
                LogHelper.Error(ex);
            }
            return windowsVersion;
        }

        /// <summary>
        /// 的到用户当前的系统是32位还是64位
        /// </summary>
        internal static string GetOSArchitectrueInfo()
        {
            string result = string.Empty;
            try
            {
                result = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
            }
            catch (Exception ex) 
            {
                LogHelper.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// 得到本机的局域网IP地址
        /// </summary>
        /// <returns></returns>
        internal static string GetLanIP()
        {
            try
            {
                string IP = "";
                // Takes the first IPv4 address the resolver lists for this host name, so on a
                // machine with several adapters the choice follows resolver order. The result is
                // empty when no address is IPv4.
                string hostname = System.Net.Dns.GetHostName();
                IPAddress[] ipList = System.Net.Dns.GetHostAddresses(hostname);
                foreach (IPAddress address in ipList)
                {
                    if (address.AddressFamily.Equals(AddressFamily.InterNetwork))
                    {
                        IP = address.ToString();
                        break;
                    }
                }
                return IP;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取CPUID，在此用作序列号
        /// </summary>
        /// <returns></returns>
        internal static string GetCpuID()
        {
            try
            {
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                // Stays null when WMI returns no processor. Only the first processor's ID is kept,
                // and a null ProcessorId throws, which is logged and gives empty.
                string strCpuID = null;
                foreach (ManagementObject mo in moc)
                {
                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                return strCpuID;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        internal static string GetHardDiskID()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_DiskDrive");
                string id = string.Empty;
                foreach (ManagementObject mo in searcher.Get())
                {
                    // The first drive whose InterfaceType isn't "USB" supplies the serial. A null
                    // InterfaceType or SerialNumber makes ToString throw, which is logged and
                    // gives empty.
                    if (mo["InterfaceType"].ToString().Trim() != "USB")
                    {
                        id = mo["SerialNumber"].ToString().Trim();
                        break;
                    }
                }
                return id.Trim();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }

        ///<summary>
        /// 获取mac地址
        ///</summary>
        internal static string GetMacByNetworkInterface()
        {
            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                if (interfaces == null || interfaces.Length == 0)
                {
                    return String.Empty;
                }

                foreach (NetworkInterface ni in interfaces)
                {
                    // Returns the first Ethernet interface in enumeration order, whether or not it
                    // is up. A machine with only wireless adapters gets empty.
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        return ni.GetPhysicalAddress().ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return String.Empty;
        }

        /// <summary>
        /// 获取硬件码
        /// </summary>
        /// <returns></returns>
        public static string GetHardwareCode()
        {
            // The two IDs are concatenated: a CPU ID "A" and a disk serial "B" give "AB". The MAC
            // is used only when both pieces are empty or null.
            string cpuID = GetCpuID() + GetHardDiskID();
            if (string.IsNullOrEmpty(cpuID))
            {
                cpuID = GetMacByNetworkInterface();
            }
            return cpuID;
        }

        /// <summary>
        /// 获取操作系统信息
        /// </summary>
        /// <returns></returns>
        public static string GetOSVersion()
        {
            // Two spaces separate the OS name from the bitness; either part may be empty on
            // failure.
            return GetWindowsVersion() + "  " + GetOSArchitectrueInfo();
        }

        /// <summary>
        /// 获取网卡IP
        /// </summary>
        public static string GetPhysicsNetworkCardIP()
        {
            string IP = string.Empty;
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            // Keeps only interfaces that are up and are neither loopback nor tunnel.
            interfaces = interfaces.Where(s => s.OperationalStatus == OperationalStatus.Up && s.NetworkInterfaceType != NetworkInterfaceType.Loopback && s.NetworkInterfaceType != NetworkInterfaceType.Tunnel).ToArray();

            foreach (var info in interfaces)
            {
                // Each interface's Connection subkey is found under this class path by the
                // interface Id. Interfaces with no such subkey are skipped.
                string reg = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + info.Id + @"\Connection";
                RegistryKey key = Registry.LocalMachine.OpenSubKey(reg, false);

                if (key == null)
                {
                    continue;
                }

                //判断是[本地连接] 
                string PnpInstanceID = key.GetValue("PnpInstanceID", string.Empty).ToString();
                int MediaSubType = Convert.ToInt32(key.GetValue("MediaSubType", 0));

                // Skips an interface only when its PnpInstanceID doesn't start with "PCI" and its
                // MediaSubType is 1. A "USB\..." ID with subtype 1 is skipped, while the same ID
                // with subtype 2 is kept. An ID of 3 characters or fewer counts as not starting
                // with "PCI".
                if ((PnpInstanceID.Length <= 3 || PnpInstanceID.Substring(0, 3) != "PCI") && MediaSubType == 0x01)
                {
                    continue;
                }

                foreach (var ipinfo in info.GetIPProperties().UnicastAddresses)
                {
                    if (ipinfo.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        IP = ipinfo.Address.ToString();
                        break;
                    }
                }

                // Stops at the first interface that passes the filters, even if it has no IPv4
                // address and IP stays empty.
                break;
            }

            return IP;
        }

        /// <summary>
        /// 判断能否可以连接互联网
        /// </summary>
        /// <returns></returns>
        public static bool IsConnect()
        {
            int i = 0;
            string description = string.Empty;
            // The result is this call's return value alone; false is returned before any flag is
            // examined.
            if (!InternetGetConnectedState(ref i, 0))
            {
                return false;
            }

            if ((i & INTERNET_CONNECTION_MODEM) != 0)
            {
                description += " 采用调治解调器上网 \n";
            }

            if ((i & INTERNET_CONNECTION_LAN) != 0)
            {
                description += " 采用网卡上网  \n";
            }

            if ((i & INTERNET_CONNECTION_PROXY) != 0)
            {
                description += " 采用代理上网  \n";
            }

            if ((i & INTERNET_CONNECTION_MODEM_BUSY) != 0)
            {
                description += " MODEM被其他非INTERNET连接占用  \n";
            }

            return true;
        }
    }
}
