namespace ValneVio
{
    public static class Global
    {
        /// <summary>
        /// 当前会话 Token，空字符串表示未登录
        /// </summary>
        public static string UserToken { get; set; } = "";
    }
}
