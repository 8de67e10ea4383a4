/*
 * Tests MainForm's window setup: its title, sizes, colour and start position, which folder the
 * page is loaded from, the WebView2 settings it applies, and which icon file it uses. Each test
 * writes fixture files relative to the AppDomain base directory through Write, and Dispose deletes
 * them after every test. Page checks rely on the stub WebView2, which shows the navigated file's
 * raw text, so a one-byte page proves which file was loaded.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace CybeTra.Tests
{
    // One class: every test writes beside the exe (the AppDomain base directory) and removes it after.
    public class MainFormTests : IDisposable
    {
        private static readonly string appDir = AppDomain.CurrentDomain.BaseDirectory;

        private static void Write(string path, byte[] data)
        {
            path = Path.Combine(appDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// Builds the bytes of an .ico file whose width is the given size, so a test can tell which
        /// icon file the form picked from form.Icon.Width.
        /// </summary>
        private static byte[] IconOf(int size)
        {
            var stream = new MemoryStream();
            Icon.FromHandle(new Bitmap(size, size).GetHicon()).Save(stream);
            return stream.ToArray();
        }

        public void Dispose()
        {
            // Deletion is recursive, so whole fixture folders go, including ../Website, which sits
            // beside the base directory.
            foreach (var dir in new[] { "dist", "src-tauri", "../Website" })
                if (Directory.Exists(Path.Combine(appDir, dir))) Directory.Delete(Path.Combine(appDir, dir), true);
            File.Delete(Path.Combine(appDir, "icon.ico"));
        }

        [Fact]
        public void WindowShowsTheDistPageWithItsSettings()
        {
            Write("dist/index.html", new byte[] { (byte)'d' });
            using (var form = new MainForm())
            {
                Assert.StartsWith("حساب", form.Text);
                Assert.Equal(new Size(1280, 820), form.Size);
                Assert.Equal(new Size(960, 600), form.MinimumSize);
                Assert.Equal(FormStartPosition.CenterScreen, form.StartPosition);
                Assert.Equal(Color.FromArgb(15, 23, 42), form.BackColor);
                var view = (WebView2)form.Controls[0];
                // "d" is the single byte written to dist/index.html, so the view was navigated to
                // the dist page.
                Assert.Equal("d", view.Text);
                var settings = view.CoreWebView2.Settings;
                // All four of these settings must be turned off by the form, while dev tools stay
                // on.
                Assert.False(settings.AreDefaultContextMenusEnabled || settings.IsStatusBarEnabled
                    || settings.IsZoomControlEnabled || settings.IsBuiltInErrorPageEnabled);
                Assert.True(settings.AreDevToolsEnabled);
            }
        }

        [Fact]
        public void WithoutDistThePageComesFromWebsite()
        {
            // No dist folder exists here, so the form must fall back to ../Website.
            Write("../Website/index.html", new byte[] { (byte)'w' });
            using (var form = new MainForm())
                Assert.Equal("w", form.Controls[0].Text);
        }

        [Fact]
        public void NestedIconWinsAndAnUnreadableOneIsIgnored()
        {
            Write("icon.ico", new byte[] { 1, 2, 3 });
            using (var form = new MainForm())
            {
                form.Show();
                // The default icon of a new Form is expected, so the three invalid bytes in
                // icon.ico must leave the form's icon unchanged.
                Assert.Same(new Form().Icon, form.Icon);
            }
            Write("icon.ico", IconOf(48));
            Write("src-tauri/icons/icon.ico", IconOf(24));
            // The root icon is 48 wide and the nested one 24, so a width of 24 shows that
            // src-tauri/icons/icon.ico is preferred.
            using (var form = new MainForm())
                Assert.Equal(24, form.Icon.Width);
        }
    }
}
