using System.Threading.Tasks;

namespace PriviNor.Translate
{
    /// <summary>
    /// 大模型 API 客户端接口，由库的调用方实现并传入，返回接口的原始 JSON 应答
    /// </summary>
    public interface ILlmApiClient
    {
        string AuthKey { get; set; }

        string BaseUrl { get; set; }

        Task<string> SendMessageAsync(string model, string prompt);
    }
}
