/*
 * Names four mail providers; as an enum they take values 0 to 3.
 */
namespace RenvaZa.Email
{
    /// <summary>
    /// 邮箱类型，决定发送邮件时使用的SMTP服务器
    /// </summary>
    public enum EmailType
    {
        bravelix,
        qq,
        gmail,
        outlook
    }
}
