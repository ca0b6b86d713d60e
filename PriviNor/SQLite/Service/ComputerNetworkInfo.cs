/*
 * Text holder filled by RealMacAddressHelper.GetRealNetworkInfo; a field may carry a placeholder
 * or an error message instead of an address.
 */
namespace PriviNor.SQLite.Service
{
    /// <summary>
    /// 本机网络信息（主机名、MAC、IPv4）
    /// </summary>
    public class ComputerNetworkInfo
    {
        public string HostName { get; set; } = "";
        public string MacAddress { get; set; } = "";
        public string IPv4Address { get; set; } = "";

        // 可选：提供便捷的输出或日志序列化方法
        public override string ToString()
        {
            return $"主机名: {HostName}\n" +
                   $"MAC地址: {MacAddress}\n" +
                   $"IPv4地址: {IPv4Address}";
        }
    }
}
