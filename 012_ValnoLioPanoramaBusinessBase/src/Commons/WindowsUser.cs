/*
 * Looks for open top-level windows whose title exactly matches one of two fixed camera names.
 * FindAllApps starts at the first window on the Z-order level of the given handle and steps
 * through its siblings with GetWindow. It reads each title through GetWindowTextLength and
 * GetWindowText and collects the matching handles. Window handles are carried as int, so most
 * user32 imports here take and return int instead of IntPtr.
 */
namespace ValnoLio.Panorama.Business.Base.Commons
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    public class WindowsUser
    {
        private const int GW_HWNDFIRST = 0;
        private const int GW_HWNDNEXT = 2;
        private const int GWL_STYLE = -16;
        private const int WS_VISIBLE = 268435456;
        private const int WS_BORDER = 8388608;
        private const int WS_MINIMIZEBOX = 131072;
        private const int WS_MAXIMIZEBOX = 65536;
        public const int WM_CLOSE = 16;

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        [DllImport("User32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("IpHlpApi.dll")]
        public static extern uint GetIfTable(byte[] pIfTable, ref uint pdwSize, bool bOrder);

        [DllImport("User32")]
        private static extern int GetWindow(int hWnd, int wCmd);

        [DllImport("User32")]
        private static extern int GetWindowLongA(int hWnd, int wIndx);

        [DllImport("user32.dll")]
        private static extern bool GetWindowText(int hWnd, StringBuilder title, int maxBufSize);

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        /// <summary>
        /// 是否存在全景制作应用程序
        /// </summary>
        /// <param name="Handle"></param>
        /// <returns></returns>
        public static List<int> FindAllApps(int Handle)
        {
            List<int> list = new List<int>();
            // GetWindow with 0 (GW_HWNDFIRST) returns the first window on the same Z-order level
            // as Handle, and 2 (GW_HWNDNEXT) returns the next one below it. The loop ends when
            // GetWindow returns 0 after the last window, so passing any top-level window scans all
            // top-level windows.
            for (int i = GetWindow(Handle, GW_HWNDFIRST); i > 0; i = GetWindow(i, GW_HWNDNEXT))
            {
                int styleMask = WS_VISIBLE | WS_BORDER | WS_MINIMIZEBOX | WS_MAXIMIZEBOX;
                int style = GetWindowLongA(i, GWL_STYLE);
                bool hasStyle = (style & styleMask) == styleMask;
                int windowTextLength = GetWindowTextLength(new IntPtr(i));
                // GetWindowText copies at most maxBufSize - 1 characters plus a terminating null,
                // so the added 1 keeps the last title character. A window with no title gets
                // capacity 1 and yields an empty string, which the check below skips.
                StringBuilder title = new StringBuilder((2 * windowTextLength) + 1);
                GetWindowText(i, title, title.Capacity);
                string windowTitle = title.ToString();
                if (!string.IsNullOrEmpty(windowTitle))
                {
                    if ((windowTitle == "HERO4 Silver") || (windowTitle == "HERO3+ Black Edition"))
                    {
                        // Handles are added in Z-order, topmost first. The list is empty when no
                        // title matches.
                        list.Add(i);
                    }
                }
            }
            return list;
        }
    }
}
