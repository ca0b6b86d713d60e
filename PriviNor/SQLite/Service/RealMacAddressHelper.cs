/*
 * Picks one network adapter that looks physical and reports its MAC and IPv4 address together with
 * the machine name. GetRealNetworkInfo filters the adapters with status checks and
 * IsVirtualInterface, ranks the rest, formats the chosen adapter's MAC and picks one of its
 * addresses. Failures become text in the result fields rather than exceptions.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
namespace PriviNor.SQLite.Service;

public static class RealMacAddressHelper
{
    public static ComputerNetworkInfo GetRealNetworkInfo()
    {
        var result = new ComputerNetworkInfo
        {
            HostName = GetHostName()
        };

        // Only adapters that are up, not loopback or tunnel, have 12 hex address characters and
        // pass IsVirtualInterface remain, so each has a positive speed. The fastest wins, and
        // Ethernet then wireless only break ties. Example: 1 Gbps Ethernet against 1 Gbps wireless
        // gives Ethernet, but 100 Mbps Ethernet against 300 Mbps wireless gives wireless.
        try
        {
            // 优先选择以太网，再选无线，且剔除虚拟网卡
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up &&
                              nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                              nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                              !IsVirtualInterface(nic) &&
                              nic.GetPhysicalAddress() != null && nic.GetPhysicalAddress().ToString().Length == 12)
                // 速度优先：物理网卡一般有速度
                .OrderByDescending(nic => nic.Speed > 0 ? nic.Speed : 0)
                .ThenBy(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? 0 : 1) // 次选以太网
                .ThenBy(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? 0 : 1) // 再选无线
                .FirstOrDefault();

            if (nic != null)
            {
                string macRaw = nic.GetPhysicalAddress().ToString();
                result.MacAddress = FormatMacAddress(macRaw, ":");
                // 尝试取 IPv4 地址
                var ipAddr = nic.GetIPProperties().UnicastAddresses
                    .Where(ip => ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    .Where(ip => !System.Net.IPAddress.IsLoopback(ip.Address))
                    .OrderBy(ip => ip.Address.ToString().StartsWith("169.254") ? 1 : 0) // 自动分配地址降权
                    .Select(ip => ip.Address)
                    .FirstOrDefault();
                result.IPv4Address = ipAddr?.ToString() ?? "无IPv4";
            }
            else
            {
                result.MacAddress = "未找到真实网卡";
                result.IPv4Address = "未找到真实网卡";
            }
        }
        catch (Exception ex)
        {
            // Any exception from the adapter queries ends up as text here, so callers cannot tell
            // an address from an error message by its type.
            result.MacAddress = "获取失败: " + ex.Message;
            result.IPv4Address = "获取失败";
        }

        return result;
    }

    public static string GetHostName()
    {
        try
        {
            return Environment.MachineName;
        }
        catch
        {
            return "未知主机名";
        }
    }

    private static string FormatMacAddress(string mac, string format = ":")
    {
        // Input that is not exactly 12 characters comes back unchanged; otherwise 001a2b3c4d5e
        // becomes 00:1A:2B:3C:4D:5E.
        if (string.IsNullOrEmpty(mac) || mac.Length != 12) return mac;
        return string.Join(format, Enumerable.Range(0, 6).Select(i => mac.Substring(i * 2, 2))).ToUpper();
    }

    /// <summary>
    /// An adapter counts as virtual if any of three tests hits. The first is a keyword found as a
    /// substring of its lowercased name or description. The second is its first six MAC hex
    /// characters matching a fixed prefix list. The third is a speed that is zero, negative or
    /// above 10 Gbps.
    /// </summary>
    private static bool IsVirtualInterface(NetworkInterface nic)
    {
        string name = (nic.Name ?? "").ToLowerInvariant();
        string desc = (nic.Description ?? "").ToLowerInvariant();

        // 名称或描述包含以下关键词
        string[] virtualKeywords = new[]
        {
            "virtual", "vmware", "vbox", "virtualbox", "hyper-v",
            "vpn", "tap", "tun", "wireguard", "openvpn",
            "cisco", "pangp", "hamachi", "logmein", "teamviewer",
            "parallels", "wintun", "ndis", "qemu", "docker",
            "virtual adapter", "bluetooth", "microsoft wi-fi direct",
            "teredo", "isatap", "6to4", "wan miniport", "pptp", "l2tp"
        };
        if (virtualKeywords.Any(k => name.Contains(k) || desc.Contains(k)))
            return true;

        // MAC 地址前六位是常见虚拟化厂商的OUI
        var macBytes = nic.GetPhysicalAddress();
        if (macBytes != null && macBytes.ToString().Length >= 6)
        {
            string prefix = macBytes.ToString().Substring(0, 6).ToLowerInvariant();
            string[] virtualOui = new[]
            {
                "000c29", // VMware
                "005056", // VMware
                "080027", // VirtualBox
                "0003ff", // Microsoft
                "001c42", // Parallels
                "000f4b", // Oracle VirtualBox
                "525400"  // QEMU
            };
            if (virtualOui.Contains(prefix))
                return true;
        }

        // 速度超大或异常的接口
        if (nic.Speed > 10000000000L) // 超过 10 Gbps 可能是虚拟
            return true;
        if (nic.Speed <= 0) // 速度未知或为0的接口可能是虚拟或未启用
            return true;

        return false;
    }
}
