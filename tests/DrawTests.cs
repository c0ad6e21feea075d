/*
 * Checks what Form1 draws by calling its private Redraw through reflection and then reading its
 * private bitmap pixel by pixel. Each test writes small tables with Tables.Open, or builds a bare
 * form, and sets private fields such as curRow to choose the step to draw. Across turns a ring or
 * particle position into a pixel column, and Drawn checks a box of pixels for anything that is not
 * white. One test also captures Console output to check what a step prints.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace DrawCElegansPharynx.Tests
{
    public class DrawTests
    {
        /// <summary>
        /// Reads a private static field of Form1, such as Vmax or Vmin, and unboxes it as a double.
        /// </summary>
        static double Constant(string name)
        {
            return (double)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        // Redraw puts ring or particle position x at about 5 * (x - 100) + 900 pixels across.
        static int Across(double x)
        {
            // Example: ring 900 has x = 40 + 900 / 40 = 62.5, which gives 5 * (62.5 - 100) + 900 =
            // 712.5. Math.Round rounds halves to even, so the column is 712.
            return (int)Math.Round(5 * (x - 100) + 900);
        }

        // Whether anything but white lies in the box from (left, top) to (right, bottom).
        static bool Drawn(Bitmap bmp, int left, int top, int right, int bottom)
        {
            // Both bounds are inclusive. ARGB values are compared because Color equality also
            // compares names, and GetPixel returns an unnamed colour.
            for (int px = left; px <= right; ++px)
            {
                for (int py = top; py <= bottom; ++py)
                {
                    if (bmp.GetPixel(px, py).ToArgb() != Color.White.ToArgb())
                    {
                        return true;
                    }
                }
            }

            // A box with left > right or top > bottom holds no pixels, so it also gives false.
            return false;
        }

        [Fact]
        public void RingsAreColouredByTheirMembranePotential()
        {
            // The first half of the rings stand at Vmax, the second half at Vmin.
            using (Form1 form = Tables.Open(1, (t, i) => i < Tables.N / 2 ? Constant("Vmax") : Constant("Vmin")))
            {
                Tables.Call(form, "Redraw");

                Bitmap bmp = Tables.Get<Bitmap>(form, "bmp");

                // Above the lumen, in the middle of each half.
                Color high = bmp.GetPixel(Across(Tables.Value("x", 0, 900)), 110);

                // Ring 2700 lies past N / 2 = 1830, so it is in the Vmin half; its x is 107.5,
                // which gives column 938.
                Color low = bmp.GetPixel(Across(Tables.Value("x", 0, 2700)), 110);

                // A ring at Vmax should be mainly green and a ring at Vmin mainly red.
                Assert.True(high.G > 200 && high.R < 100 && high.B < 100, "Vmax: " + high);

                Assert.True(low.R > 200 && low.G < 100 && low.B < 100, "Vmin: " + low);
            }
        }

        [Fact]
        public void LandmarkTracesAppearFromTheSecondStep()
        {
            using (Form1 form = Tables.Open(2))
            {
                Bitmap bmp = Tables.Get<Bitmap>(form, "bmp");

                // Below the landmark markers and right of the labels, around the three landmark rings.
                int left = Across(Tables.Value("x", 0, 85)) - 10;

                // Ring 85 has x = 42.125, giving column 611, and ring 3401 has x = 125.025, giving
                // column 1025. With the margins the box runs from 601 to 1035.
                int right = Across(Tables.Value("x", 0, 3401)) + 10;

                Tables.Call(form, "Redraw");

                // After the first Redraw the trace box is still all white.
                Assert.False(Drawn(bmp, left, 265, right, 599));

                Tables.Call(form, "Redraw");

                Assert.True(Drawn(bmp, left, 265, right, 599));
            }
        }

        [Fact]
        public void RedrawBeforeLoadLeavesAWhiteFrame()
        {
            // The form is never shown, so Load does not run and no tables are read.
            using (Form1 form = new Form1())
            {
                // The bitmap is painted black so that a clear to white can be seen.
                Bitmap bmp = new Bitmap(20, 20);

                Graphics bmg = Graphics.FromImage(bmp);

                bmg.Clear(Color.Black);

                Tables.Set(form, "bmp", bmp);

                Tables.Set(form, "bmg", bmg);

                Tables.Call(form, "Redraw");

                // The whole 20 by 20 bitmap must now be white.
                Assert.False(Drawn(bmp, 0, 0, 19, 19));

                // Redraw without tables leaves curRow at 0.
                Assert.Equal(0, Tables.Get<int>(form, "curRow"));
            }
        }

        [Fact]
        public void ParticlesShowFromTheirSteps()
        {
            // With 180 steps, step 179, the last case, still has a row.
            using (Form1 form = Tables.Open(180))
            {
                Bitmap bmp = Tables.Get<Bitmap>(form, "bmp");

                // Particle 0 shows after step 178, particle 1 after step 128, the others always.
                var cases = new[] { (128, false, false), (129, false, true), (178, false, true), (179, true, true) };

                // Example: at step 128, particle 0 sits at 10 + 1.28 = 11.28, giving column 456,
                // and the box runs from 453 to 459 and rows 147 to 153.
                foreach (var (step, first, second) in cases)
                {
                    Tables.Set(form, "curRow", step);

                    Tables.Call(form, "Redraw");

                    bool[] shown = Enumerable.Range(0, 5)
                        .Select(k => Drawn(bmp, Across(Tables.Particle(step, k)) - 3, 147, Across(Tables.Particle(step, k)) + 3, 153))
                        .ToArray();

                    // Particles 2, 3 and 4 must show at every listed step.
                    Assert.Equal(new[] { first, second, true, true, true }, shown);
                }
            }
        }

        [Fact]
        public void Step100PrintsTheTerminalBulbVmTrace()
        {
            using (Form1 form = Tables.Open(101))
            {
                // The console writer is kept so the finally block can restore it.
                TextWriter console = Console.Out;

                StringWriter printed = new StringWriter();

                Console.SetOut(printed);

                try
                {
                    // Drawing step 99 must print nothing.
                    Tables.Set(form, "curRow", 99);

                    Tables.Call(form, "Redraw");

                    Assert.Equal("", printed.ToString());

                    Tables.Call(form, "Redraw");
                }
                finally
                {
                    // Restoring here, even when an assertion fails, keeps later tests writing to
                    // the real console.
                    Console.SetOut(console);
                }

                // One point a step, newest first, at the terminal-bulb ring's Vm.
                string[] points = printed.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                // 101 points cover steps 0 to 100.
                Assert.Equal(101, points.Length);

                // Vm at step 100, ring 3401 is -70 + 10 + 0.3401 = -59.6599, so y = 300 +
                // 27.118... ≈ 327.118.
                float y = (float)(300 - Tables.Value("Vm", 100, 3401) * 5 / 11);

                Assert.EndsWith("Y=" + y + "}", points[0]);
            }
        }
    }
}
