using System.Configuration;

namespace mdf_md5
{
    static class ToolUtil
    {
        // 登录地址, from appSettings "adres1" of App.config
        public static string adres1 = ConfigurationManager.AppSettings["adres1"];
        public static string cookie;
        public static string loginId;
    }
}
