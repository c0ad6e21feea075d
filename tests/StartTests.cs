/*
 * Runs Program.Main on its own STA thread and polls Application.OpenForms until a Form1 is
 * visible. It then reads the window's title, icon, client size and TopMost on the form's own
 * thread and closes it. Finally it waits for Main to return and checks that it threw nothing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DrawCElegansPharynx.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainOpensThePharynxWindow()
        {
            // Two steps are written so that Load has tables to read.
            Tables.Write(2);

            MethodInfo main = typeof(Form1).Assembly.GetType("DrawCElegansPharynx.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

            Exception failure = null;

            // Any exception from Main is stored so the test thread can assert on it.
            var program = new Thread(() =>
            {
                try
                {
                    main.Invoke(null, null);
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });

            // Windows Forms needs a single-threaded apartment.
            program.SetApartmentState(ApartmentState.STA);

            program.Start();

            // Wait for the loaded window, then read it and close it on its own thread.
            Form1 form = null;

            // Polls at most 300 times, 100 ms apart, for about 30 seconds, and stops early on
            // failure.
            for (int i = 0; i < 300 && failure == null && (form == null || !form.Visible); ++i)
            {
                Thread.Sleep(100);

                form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
            }

            Assert.Null(failure);

            Assert.NotNull(form);

            string text = null;

            Icon icon = null;

            Size size = Size.Empty;

            bool topMost = false;

            // Invoke runs this on the thread that created the form, as Windows Forms requires.
            form.Invoke((Action)(() =>
            {
                text = form.Text;

                icon = form.Icon;

                size = form.ClientSize;

                topMost = form.TopMost;

                form.Close();
            }));

            // Closing the window must let Main return within 30 seconds.
            Assert.True(program.Join(30000));

            Assert.Null(failure);

            Assert.Equal("Pharynx", text);

            Assert.Equal(new Size(16, 16), icon.Size);

            Assert.Equal(new Size(1600, 600), size);

            Assert.True(topMost);
        }
    }
}
