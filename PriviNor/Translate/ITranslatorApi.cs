/*
 * Declares a translator that holds an ILlmApiClient and asynchronously translates text into a
 * target language, "en" unless given, with an optional glossary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriviNor.Translate
{
    /// <summary>
    /// 翻译器接口，TranslationService 通过它调用大模型翻译
    /// </summary>
    public interface ITranslatorApi
    {
        ILlmApiClient LLMClient { get; set; }

        Task<string> TranslateAsync(string text, string targetLang = "en", Dictionary<string, string> glossary = null);
    }
}
