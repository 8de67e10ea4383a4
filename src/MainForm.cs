using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace CybeTra
{
    /// <summary>
    /// Hosts the web front end; the window, icon and content folder are fixed in the constructor
    /// before the browser starts.
    /// </summary>
    public class MainForm : Form
    {
        private WebView2 webView;
        private string distDir;
        private string appDir = AppDomain.CurrentDomain.BaseDirectory;

        public MainForm()
        {
            this.Text = "حساب - سامانه یکپارچه مالی، حسابداری و مدیریت ماژولار";
            this.Size = new System.Drawing.Size(1280, 820);
            this.MinimumSize = new System.Drawing.Size(960, 600);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = System.Drawing.Color.FromArgb(15, 23, 42); // Slate 900

            // Icon setting
            string iconPath = Path.Combine(appDir, "src-tauri", "icons", "icon.ico");
            // Tries the nested icons folder first, then an icon beside the executable; with
            // neither, the default form icon stays.
            if (!File.Exists(iconPath)) iconPath = Path.Combine(appDir, "icon.ico");
            if (File.Exists(iconPath))
            {
                // A present but unreadable icon file is ignored so startup continues.
                try { this.Icon = new System.Drawing.Icon(iconPath); } catch { }
            }

            distDir = Path.Combine(appDir, "dist");
            // The dist folder beside the executable wins; only when it is absent does the path
            // resolve to a sibling Website folder one level up.
            if (!Directory.Exists(distDir))
            {
                // Fallback if executing in development context from within WindowsDesktopNative
                distDir = Path.GetFullPath(Path.Combine(appDir, "..", "Website"));
            }

            InitWebView();
        }

        /// <summary>
        /// async void means exceptions escaping the try are not observed by the caller; the
        /// constructor returns before the browser is ready, so nothing may assume CoreWebView2 is
        /// set after InitWebView returns.
        /// </summary>
        private async void InitWebView()
        {
            webView = new WebView2();
            webView.Dock = DockStyle.Fill;
            // The control is added before initialization so it fills the window while the engine
            // starts.
            this.Controls.Add(webView);

            try
            {
                // Configure WebView2 to use a local user data folder
                string userDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BraleliaNativeDesktopData");
                var options = new CoreWebView2EnvironmentOptions();
                var env = await CoreWebView2Environment.CreateAsync(null, userDataPath, options);
                // CoreWebView2 stays null until this await completes; the Settings and mapping
                // calls below depend on that ordering.
                await webView.EnsureCoreWebView2Async(env);

                var settings = webView.CoreWebView2.Settings;
                settings.AreDefaultContextMenusEnabled = false; // Disable native right click context menu for a professional desktop feel
                settings.IsStatusBarEnabled = false;
                settings.AreDevToolsEnabled = true; // Keep dev tools for debugging
                settings.IsZoomControlEnabled = false; // Prevent arbitrary zoom operations
                settings.IsBuiltInErrorPageEnabled = false;

                // Map a virtual host name to the local dist folder using HTTPS protocol for service worker and API compatibility
                webView.CoreWebView2.SetVirtualHostNameToFolderMapping(
                    "app.bralelia.local", 
                    distDir, 
                    CoreWebView2HostResourceAccessKind.Allow
                );

                // Navigate to the local URL
                webView.CoreWebView2.Navigate("https://app.bralelia.local/index.html");
            }
            catch (Exception ex)
            {
                MessageBox.Show("خطا در مقداردهی موتور نیتیو WebView2:\n" + ex.Message, "خطای سامانه", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// WinForms and WebView2 need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
