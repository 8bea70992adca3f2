/*
 * Builds a MailMessage from an Email object and sends it over SMTP, working out the server host
 * and the login name from the sender address. Send(Email) forwards to Send(Email, bool) with a
 * synchronous send. The asynchronous path hands the message to SmtpClient.SendAsync, and
 * SendMailCompleted reports the result later. The outcome text goes to the static Result property.
 * Every call and every completion callback overwrites it, so it holds only the most recent event
 * across all callers.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace Light.Utility
{
    /// <summary>
    /// 发送电子邮件
    /// </summary>
    public class EmailHelper
    {
        /// <summary>
        /// One value for the whole process: whichever send or callback writes last decides what
        /// Result shows.
        /// </summary>
        private static string result;
        public static string Result
        {
            get { return result; }
            set { result = value; }
        }
        /// <summary>
        /// 发送电子邮件
        /// </summary>
        /// <param name="email">邮件内容</param>
        /// <returns>发送是否成功</returns>
        public static bool Send(Email email, bool isAsync)
        {
            MailMessage mail = new MailMessage();

            // FromAddress must be a valid address containing '@'. MailAddress throws
            // FormatException otherwise, and this happens before the try block, so the exception
            // reaches the caller.
            mail.From = new MailAddress(email.FromAddress);

            foreach (string address in email.ToAddresses)
            {
                mail.To.Add(address);
            }

            // Each path is opened as a file attachment here, so a missing file throws before any
            // SMTP work and outside the try block.
            foreach (string file in email.Attachments)
            {
                mail.Attachments.Add(new Attachment(file));
            }

            mail.Subject = email.Title;
            mail.Body = email.Content;
            mail.BodyEncoding = Encoding.UTF8;
            mail.IsBodyHtml = email.IsBodyHtml;
            mail.Priority = MailPriority.High;

            SmtpClient stmp = new SmtpClient();
            string[] tempAddress = email.FromAddress.Split('@');
            // The SMTP host is "smtp." before the sender's whole domain, e.g. smtp.mail.example.cn.
            string serverType = tempAddress[1];
            if (string.IsNullOrEmpty(email.UserName))
            {
                // Writes back into the caller's Email object, so after the call its UserName stays
                // set to the local part, "user" in the example above.
                email.UserName = tempAddress[0];
            }
            stmp.Credentials = new NetworkCredential(email.UserName, email.Password);
            // With port 25 and EnableSsl set, SmtpClient upgrades the plain connection with
            // STARTTLS rather than opening an implicit TLS connection.
            stmp.Port = 25;
            stmp.Host = "smtp." + serverType.ToLower();
            stmp.EnableSsl = true;
            
            try
            {
                // For an asynchronous send, returning true only means the send was started;
                // success or failure shows up in Result once SendMailCompleted runs.
                if (isAsync)
                {
                    stmp.SendCompleted += new SendCompletedEventHandler(SendMailCompleted);
                    // The message itself is passed as the user token so the callback can read its
                    // subject from e.UserState.
                    stmp.SendAsync(mail, mail);
                }
                else
                {
                    stmp.Send(mail);
                    Result = "发送成功!";
                }
                return true;
            }
            catch (SmtpException smtpEx)
            {
                // Only SmtpException becomes false; any other exception from Send or SendAsync
                // propagates to the caller.
                Result = smtpEx.Message;
                return false;
            }
        }
        /// <summary>
        /// 发送电子邮件
        /// </summary>
        /// <param name="email">邮件内容</param>
        /// <returns>发送是否成功</returns>
        public static bool Send(Email email)
        {
            return Send(email, false);
        }
        static void SendMailCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // UserState is the MailMessage passed to SendAsync above, so this cast holds for
            // handlers attached by Send.
            MailMessage email = (MailMessage)e.UserState;
            string subject = email.Subject;
            if (e.Cancelled)
            {
                Result = subject + " 被取消。";
            }
            else if (e.Error != null)
            {
                // Error.ToString includes the exception type and stack trace, not only the
                // message.
                Result = "错误：" + e.Error.ToString() + "。";
            }
            else
            {
                Result = "邮件发送成功。";
            }
        }

    }
    /// <summary>
    /// 邮件对象
    /// </summary>
    public class Email
    {
        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string fromAddress;

        public string FromAddress
        {
            get { return fromAddress; }
            set { fromAddress = value; }
        }

        /// <summary>
        /// Both lists start empty, so Send can iterate them when the caller adds nothing; assigning
        /// null through the setter would make Send throw.
        /// </summary>
        private List<string> toAddresses = new List<string>();

        public List<string> ToAddresses
        {
            get { return toAddresses; }
            set { toAddresses = value; }
        }

        private bool isBodyHtml;

        public bool IsBodyHtml
        {
            get { return isBodyHtml; }
            set { isBodyHtml = value; }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private List<string> attachments = new List<string>();
        /// <summary>
        /// 附件全路径集合
        /// </summary>
        public List<string> Attachments
        {
            get { return attachments; }
            set { attachments = value; }
        }
    }
}
