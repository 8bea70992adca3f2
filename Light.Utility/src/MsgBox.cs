/*
 * Wraps MessageBox.Show with fixed captions, buttons and icons for delete, information, question
 * and warning prompts. Each method returns the DialogResult, so callers test for Yes or OK.
 */
namespace Light.Utility
{
    using System.Windows.Forms;

    public class MsgBox
    {
        /// <summary>
        /// Returns DialogResult.Yes only when the user confirms the default delete prompt.
        /// </summary>
        public static DialogResult Delete()
        {
            return Delete("确定要删除吗?");
        }

        public static DialogResult Delete(string msg)
        {
            return MessageBox.Show(msg, "删除提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// OK is the only button, so the result is OK or, if the box is closed another way,
        /// whatever MessageBox reports.
        /// </summary>
        public static DialogResult Information(string msg)
        {
            return MessageBox.Show(msg, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Question(string msg)
        {
            return MessageBox.Show(msg, "操作确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult Warning(string msg)
        {
            return MessageBox.Show(msg, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
}
