/*
 * Sends one email over SMTP from an EmailFormMemory request. SendEmail maps the request's email
 * type to an SMTP host and builds a MailMessage with the sender, the recipients and an optional
 * attachment. The attachment is first checked by CheckFileSize; SendEmail then sends the message
 * and disposes both client and message. Every outcome comes back as a bool, and failures are
 * logged through LogHelper rather than thrown. The instance constructors only fill a dictionary of
 * account entries keyed by EmailType.
 */
using RenvaZa.Excel;
using RenvaZa.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace RenvaZa.Email
{
    /// <summary>
    /// 实现发送邮件的类
    /// </summary>
    public class SendEmailClass
    {
        /// <summary>
        /// Leaves the dictionary as the field initializer made it: empty.
        /// </summary>
        public SendEmailClass()
        {

        }
        /// <summary>
        /// Registers the account under EmailType.qq only, replacing the dictionary made by the
        /// field initializer.
        /// </summary>
        public SendEmailClass(string emailUserName, string emailSQ_Code)
        {
            this.dic_EmailTypeToCodes = new Dictionary<EmailType, DefaultEmail>();
            this.dic_EmailTypeToCodes.Add(EmailType.qq, new DefaultEmail(emailUserName, emailSQ_Code));
        }
        /// <summary>
        /// Holds one entry per EmailType, so adding a second entry for the same key would throw
        /// ArgumentException.
        /// </summary>
        Dictionary<EmailType, DefaultEmail> dic_EmailTypeToCodes = new Dictionary<EmailType, DefaultEmail>();

        /// <summary>
        /// 检查文件大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="maxsize"></param>
        /// <returns></returns>
        public static bool CheckFileSize(string filePath, int maxsize = 25)
        {
            // For a missing file, FileInfo.Length throws; the catch logs the error and the method
            // falls through to false, so a missing file is treated like one that is too large.
            try
            {
                var fileFullPath = new FileInfo(filePath);
                // Converts bytes to megabytes in floating point. With the default of 25, a file of
                // 26,214,400 bytes is exactly 25.0 and passes, while one more byte fails.
                if (fileFullPath.Length / (1024.0 * 1024.0) > maxsize)
                { return false; }
                return true;
            }
            catch (System.Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "检查文件大小时出错：" + ex.Message,"RenvaZa");
            }
            return false;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="sendEmailNeedInfo">邮件信息</param>
        /// <param name="isBodyHtml">邮件内容是否为html格式</param>
        /// <returns></returns>
        public static bool SendEmail(EmailFormMemory sendEmailNeedInfo, bool isBodyHtml)
        {
            try
            {
                string type = "";
                // Port 587 with EnableSsl means STARTTLS, the only TLS mode SmtpClient supports.
                int port = 587;
                // An EmailType with no case here leaves type empty. Sending is then skipped and
                // the method reaches the failure log after the if block.
                switch (sendEmailNeedInfo.emailType)
                {
                    case EmailType.bravelix:
                        {
                            type = "exmail.qq";
                            break;
                        }
                    case EmailType.qq:
                        {
                            type = "qq";
                            break;
                        }
                    case EmailType.gmail:
                        {
                            type = "gmail";
                            break;
                        }
                    case EmailType.outlook:
                        {
                            type = "outlook";
                            break;
                        }
                    default:
                        { break; }
                }
                if (!string.IsNullOrEmpty(type))
                {
                    // The host is built from the type: "exmail.qq" gives smtp.exmail.qq.com.
                    var smtp = new SmtpClient($"smtp.{type}.com", port)
                    {
                        Credentials = new NetworkCredential(sendEmailNeedInfo.from, sendEmailNeedInfo.password),
                        EnableSsl = true
                    };
                    // MailAddress throws FormatException for a malformed sender address. The outer
                    // catch then logs it at Error level and returns false.
                    var mail = new MailMessage()
                    {
                        From = new MailAddress(sendEmailNeedInfo.from),
                        Subject = sendEmailNeedInfo.subject,
                        Body = sendEmailNeedInfo.body,
                        IsBodyHtml = isBodyHtml
                    };
                    // If neither To nor CC is set, Send throws and the inner catch returns false.
                    if (!string.IsNullOrEmpty(sendEmailNeedInfo.to))
                    {
                        // Add accepts several addresses separated by commas.
                        mail.To.Add(sendEmailNeedInfo.to);
                    }
                    if (!string.IsNullOrEmpty(sendEmailNeedInfo.cc))
                    {
                        mail.CC.Add(sendEmailNeedInfo.cc);
                    }
                    if (!string.IsNullOrEmpty(sendEmailNeedInfo.filePath))
                    {
                        // An oversized or unreadable file is only logged. The message is still
                        // sent, without the attachment.
                        if (CheckFileSize(sendEmailNeedInfo.filePath))
                        {
                            // The content type is text/plain whatever the file holds.
                            var attachment = new Attachment(sendEmailNeedInfo.filePath, "text/plain");//文件地址
                            mail.Attachments.Add(attachment);
                        }
                        else
                        {
                            LogHelper.WirteLog(Config.MyLog_Path, "所选附件太大","RenvaZa");
                        }

                    }

                    //执行发送邮件

                    #region 发送邮件
                    try
                    {
                        // Send blocks until the server accepts or rejects the message. Any
                        // exception here becomes a false result, logged at Info level.
                        smtp.Send(mail);

                        LogHelper.Info($"邮件发送成功！");
                        // The finally block below still runs before this value reaches the caller.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info($"邮件发送失败：" + ex.Message);
                        return false;
                    }
                    finally
                    {
                        // Disposing the message also closes the attached file.
                        mail.Dispose();
                        smtp.Dispose();
                    }
                    #endregion
                }

                // Reached only when no host type was chosen for the email type.
                LogHelper.Info($"邮件发送失败：没有选择对应的邮箱！");
                return false;
            }
            catch (System.Exception ex)
            {
                // Errors from setting up the message land here and are logged at Error level.
                // Failures during Send itself are logged at Info level instead.
                LogHelper.Error(ex.Message, ex);
                return false;
            }
        }
    }
}
