/*
 * Describes the current user and machine as one multi-line text. It lists the user name, domain
 * and user, computer name, first non-loopback IPv4 address, public address and OS version. "N/A"
 * appears wherever an address is not found.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Sockets;

namespace Garrano.Log.UT
{
    public static class UserInfoHelper
    {
        public static string GetUserInfo()
        {
            string Username = Environment.UserName;
            string Userdomainname = Environment.UserDomainName;
            string MachineName = Environment.MachineName;
            var localIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip)) ?.ToString() ?? "N/A";
            var publicIP = GetPublicIp() ?? "N/A";
            var osVersion = Environment.OSVersion.ToString();
            return $"User: {Username}\nDomain: {Userdomainname}\\{Username}\nPC: {MachineName}\nLocalIP: {localIP}" +
                $"\nPublicIP: {publicIP}\nOs Version: {osVersion}";
        }

        private static string GetPublicIp()
        {
            try
            {
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
                // Blocks for up to three seconds on a web service that returns the public IP as
                // text. Any failure yields null, which GetUserInfo shows as "N/A".
                return http.GetStringAsync("https://api.ipify.org").Result.Trim();
            }
            catch
            {
                return null!;
            }
        }

    }
}
