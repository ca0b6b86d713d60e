/*
 * Holds the user name and authorisation code for a default email account; the constructor sets
 * both, and both stay settable afterwards.
 */
namespace RenvaZa.Email
{
    //表示默认的邮箱类型的邮箱
    public class DefaultEmail
    {
        public DefaultEmail(string userName, string sq_Code)
        {
            UserName = userName;
            SQ_Code = sq_Code;
        }
        /// <summary>
        /// 授权码
        /// </summary>
        public string SQ_Code { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
    }
}
