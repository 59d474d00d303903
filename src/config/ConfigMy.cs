/*
 * Reads the iFlytek transcription settings from the appSettings of App.config once, when the class
 * is first used; a missing key leaves its field null. The chunk size works out as 16000 samples ×
 * 2 bytes × 0.04 s = 1280 bytes.
 */
using System.Configuration;

namespace s2t_expert.config
{
    /// <summary>
    /// 配置：讯飞实时语音转写的 APPID、SECRET_KEY、地址，读自 App.config
    /// </summary>
    public class ConfigMy
    {
        public static string APPID = ConfigurationManager.AppSettings["APPID"];
        public static string SECRET_KEY = ConfigurationManager.AppSettings["SECRET_KEY"];
        public static string BASE_URL = ConfigurationManager.AppSettings["BASE_URL"];
        //每次发送的音频字节数：16k采样、16位、单声道的40ms
        public const int CHUNCKED_SIZE = 1280;
    }
}
