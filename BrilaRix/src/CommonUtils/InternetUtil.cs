using System.Net.NetworkInformation;

namespace BrilaRix.CommonUtils
{
    class InternetUtil
    {
        /// <summary>
        /// This method will ping Google's public DNS server (8.8.8.8) to check if there internet connection.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            try
            {
                using (var ping = new Ping())
                {
                    // Blocks the calling thread for up to one second, so calling this on the UI
                    // thread can freeze the window that long.
                    var reply = ping.Send("8.8.8.8", 1000);
                    return reply?.Status == IPStatus.Success;
                }
            }
            catch
            {
                // Any ping failure, including a missing network stack or denied ICMP, is reported
                // as no connection.
                return false;
            }
        }

    }
}
