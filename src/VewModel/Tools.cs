/*
 * Two static UI helpers: one reduces a phone string to its digits, the other shows a tray balloon
 * notification.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Manager.VewModel
{
    public static class Tools
    {
        public static string ToCRMPhone(string line)
        {
            string res = line.ToCharArray().Where(c => "0123456789".Contains(c.ToString())).Aggregate("", (current, c) => current + c.ToString());
            // Keeps the last ten digits, e.g. "+1 (234) 567-89-01" gives 12345678901, trimmed to
            // 2345678901; no digits returns "-".
            if (res.Length > 10)
            {
                res = res.Substring(res.Length - 10, 10);
            }
            return res.Length > 0 ? res : "-";
        } 

        public static void BalloonNotify(string text,int time =  5000)
        {
            var icon = new NotifyIcon() { Icon = SystemIcons.Information, BalloonTipText = text, Visible = true };
            icon.BalloonTipClosed += (sender, e) => icon.Dispose();
            icon.BalloonTipClicked += (sender, e) => icon.Dispose();
            icon.ShowBalloonTip(time);
        }
    }

   
}
