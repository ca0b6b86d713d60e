using System.Linq;

namespace RenvaZa.Email
{
    /// <summary>
    /// 表示使用HKBIM软件时，界面中需要填写的邮件信息
    /// </summary>
    public class EmailFormMemory
    {
        /// <summary>
        /// 附件
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 发件人
        /// </summary>
        public string from { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// 抄送
        /// </summary>
        public string cc { get; set; }

        /// <summary>
        /// 收件人
        /// </summary>
        public string to { get; set; }

        /// <summary>
        /// 邮件主题
        /// </summary>
        public string subject { get; set; }

        /// <summary>
        /// 邮件正文
        /// </summary>
        public string body { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public EmailType emailType;

        /// <summary>
        /// Copies every field from the argument into this instance, so the argument is the source.
        /// Null values are copied too, replacing whatever this instance held.
        /// </summary>
        public void CopyTo(EmailFormMemory emailFormMemory)
        {
            this.emailType= emailFormMemory.emailType;
            this.from= emailFormMemory.from;
            this.password= emailFormMemory.password;
            this.cc= emailFormMemory.cc;
            this.to = emailFormMemory.to;
            this.subject = emailFormMemory.subject;
            this.filePath = emailFormMemory.filePath;
            this.body = emailFormMemory.body;
        }
    }
}
