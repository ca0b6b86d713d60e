/*
 * Translates a room name through a chat-completion client. TranslateAsync builds a Chinese
 * instruction prompt with optional glossary lines, sends it with the configured model name, and
 * returns the first choice's message text.
 */
using RenvaZa.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PriviNor.Translate
{
    /// <summary>
    /// 通义千问实现
    /// </summary>
    public class QwenTranslator : ITranslatorApi
    {

        private readonly ILlmApiClient _llmClient;
        private readonly string _modelName;

        public QwenTranslator(ILlmApiClient llmClient, string modelName = "Qwen/Qwen3-8B")
        {
            _llmClient = llmClient ?? throw new ArgumentNullException(nameof(llmClient));
            _modelName = modelName;
        }

        public ILlmApiClient LLMClient
        {
            get => _llmClient;
            // The client fixed in the constructor stays in place and setting this property always
            // throws, though the client's own AuthKey and BaseUrl can still be changed through the
            // getter.
            set => throw new NotSupportedException("不允许更换底层 API 客户端实例");
        }

        public async Task<string> TranslateAsync(string text, string targetLang = "en", Dictionary<string, string> glossary = null)
        {
            // 1. 构建提示词 (Prompt)
            string prompt = BuildTranslationPrompt(text, targetLang, glossary);

            // 2. 调用大模型
            string response = await _llmClient.SendMessageAsync(_modelName, prompt);

            // 3. 解析返回结果并返回
            return ParseResponse(response);
        }
        private string BuildTranslationPrompt(string text, string targetLang, Dictionary<string, string> glossary)
        {
            string prompt = $"请将以下中的建筑房间名称翻译为 {targetLang}：\"{text}\"\n\n";
            if (glossary != null && glossary.Count > 0)
            {
                prompt += $"【强制要求】请严格使用以下行业术语进行翻译：\n";
                foreach (var term in glossary)
                {
                    // Each entry adds one line, so a glossary entry mapping A to B becomes "- A ->
                    // B".
                    prompt += $"- {term.Key} -> {term.Value}\n";
                }
            }
            prompt += "注意：单词首字母大写，但是单位不受此影响。\n";
            prompt += "只返回翻译结果，不要任何多余的解释。";
            return prompt;
        }

        private string ParseResponse(string jsonString)
        {
            JObject json = JObject.Parse(jsonString);
            // Expects OpenAI-style choices[0].message.content; a missing part gives an empty
            // string, while text that is not JSON makes JObject.Parse throw out of TranslateAsync.
            return json["choices"]?[0]?["message"]?["content"]?.ToString().Trim() ?? string.Empty;

        }
    }
}
