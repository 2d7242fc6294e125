/*
 * Checks startup and closing by running the program's real entry point and by clicking the close
 * button on a fresh Form1.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Data_Collection.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainOpensTheWindowWithItsTitleAndIcon()
        {
            string title = null;
            System.Drawing.Icon icon = null;
            // Every 200 ms this looks for an open Form1, records its title and icon, then closes
            // it, so the blocking entry-point call can return.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<Form1>().LastOrDefault();
                if (form == null) return;
                // Stopping first keeps later ticks from reading a closed form.
                timer.Stop();
                title = form.Text;
                icon = form.Icon;
                form.Close();
            };
            timer.Start();
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            Assert.Equal("Data Collection V_3.06", title);
            Assert.NotNull(icon);
        }

        [Fact]
        public void CloseButtonClosesTheWindow()
        {
            var form = new Form1();
            form.Show();
            var close = (Button)form.Controls["button1"];
            close.PerformClick();
            // Closing a non-modal shown form disposes it, so IsDisposed shows the click closed it.
            Assert.True(form.IsDisposed);
        }
    }
}
