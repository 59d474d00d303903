/*
 * Maps the cn object of a transcription result, whose words sit at st.rt[].ws[].cw[].w. The result
 * property is not read from the JSON; IFlyWebSocketContent.getContent fills it with those words
 * joined.
 */
using System.Collections.Generic;

namespace s2t_expert.Model
{
    /// <summary>
    /// 讯飞实时语音转写的识别结果
    /// </summary>
    public class Cn
    {
        public St st { get; set; }
        public string result { get; set; }
    }

    public class St
    {
        //0 最终结果，1 中间结果
        public string type { get; set; }
        public List<Rt> rt { get; set; }
    }

    public class Rt
    {
        public List<Ws> ws { get; set; }
    }

    public class Ws
    {
        public List<Cw> cw { get; set; }
    }

    public class Cw
    {
        public string w { get; set; }
    }
}
