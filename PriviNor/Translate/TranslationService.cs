/*
 * Wraps an ITranslatorApi with a term table. Each TranslateAsync call passes on only the terms
 * whose keys occur in the input, and the setters change the endpoint and key on the translator's
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriviNor.Translate
{
    /// <summary>
    /// 翻译业务服务，依赖翻译器接口和术语表
    /// </summary>
    public class TranslationService
    {
        private ITranslatorApi _translator;
        private Dictionary<string, string> _glossary;

        // 构造函数通过依赖注入接收翻译器和术语表
        public TranslationService(ITranslatorApi translator, Dictionary<string, string> glossary)
        {
            _translator = translator;
            _glossary = glossary ?? new Dictionary<string, string>();
        }

        // 更新 API 密钥
        public void SetApiKey(string apiKey)
        {
            _translator.LLMClient.AuthKey = apiKey;
        }

        // 更新 API URL
        public void SetURL(string apiUrl)
        {
            _translator.LLMClient.BaseUrl = apiUrl;
        }

        /// <summary>
        /// 执行翻译，自动筛选并传递与输入文本相关的术语
        /// </summary>
        public async Task<string> TranslateAsync(string originalRoomName, string targetLang = "en")
        {
            // Blank or whitespace-only input returns an empty string without calling the
            // translator.
            if (string.IsNullOrWhiteSpace(originalRoomName))
            {
                return string.Empty;
            }
            // 筛选输入文本中包含的术语，只将相关术语传递给翻译器
            var filteredGlossary = new Dictionary<string, string>();
            // Keys are matched as ordinal substrings: with terms X and Z, the input XY sends only
            // X.
            foreach (var kvp in _glossary)
            {
                // 如果输入文本包含该中文术语键，则加入过滤后的术语表
                if (originalRoomName.Contains(kvp.Key))
                {
                    filteredGlossary[kvp.Key] = kvp.Value;
                }
            }
            // 如果没有任何相关术语，传 null，这样翻译器内部就不会添加术语注入
            var glossaryToUse = filteredGlossary.Count > 0 ? filteredGlossary : null;
            string result = await _translator.TranslateAsync(originalRoomName, targetLang, glossaryToUse);
            return result;
        }

        public void RefreshGlossary(Dictionary<string, string> newGlossary)
        {
            // Replaces the whole table; the next TranslateAsync call filters against the new one.
            _glossary = newGlossary;
        }
    }
}
