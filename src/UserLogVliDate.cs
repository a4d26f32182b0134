using Newtonsoft.Json.Linq;

namespace mdf_md5
{
    /// <summary>
    /// 登录结果: the parsed sign-in answer, or null when none could be read
    /// </summary>
    public delegate void UserLogVliDate(JObject resp);
}
