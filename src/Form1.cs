using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DrawCElegansPharynx
{
    public partial class Form1 : Form
    {
        private double[,] VmMatrix;

        private double[,] calciumMatrix;

        private double[,] CFMatrix;

        private double[,] lumenMatrix;

        private double[,] particlesMatrix;

        const int N = 3660; // Number of values in each row of the input matrix.

        const int N_MOUTH = 85; // Index of circle closest to mouth.

        const int N_ORIGIN = 1881; // Index of circle closest to origin on X-axis.

        const int N_TB_PEAK = 3401; // Index of the circle closest to anterior bulb peak.

        const float EPSILON = 5f;// Space between consecutive time steps on the x-axis in the Vm graph.

        const int IMAGE_WIDTH_IN_PIXELS = 1600; // Image width in pixels.

        const float SIZE_FACTOR = 5f; // Peace size factor for graph lines.

        const double IMAGE_WIDTH_IN_CMS = 366; // Image width in cm.

        const double IMAGE_WIDTH_FACTOR = IMAGE_WIDTH_IN_PIXELS / IMAGE_WIDTH_IN_CMS; // Take value when distance from screen is 10cm.

        const int IMAGE_WIDTH_CENTER = 800;// Position of middle of the image, based on its width.

        const int IMAGE_HEIGHT_IN_PIXELS = 600; // Image height in pixels.

        const int IMAGE_HEIGHT_IN_CMS = 80; // Image height in cm.

        const double IMAGE_HEIGHT_FACTOR = IMAGE_WIDTH_IN_PIXELS / IMAGE_WIDTH_IN_CMS; // Take this value when distance from screen is 10cm.

        const double IMAGE_HEIGHT_CENTER = IMAGE_HEIGHT_IN_PIXELS / 2; // Position of middle of image, based on its height.

        const double DISTANCE_FROM_SCREEN = 500; // Distance from the screen where we look at the picture.

        private double[] x;

        private double[] r;

        private int curRow; // Current row of the input matrix.

        private int particlesNum = 5; // particles=(anode,child,petit,unc-13,uev-1)

        private Bitmap bmp;

        private Graphics bmg;

        // Range of membrane potential in mV.
        const double Vmin = -80.03856995;

        const double Vmax = 34.61463213;

        const int CIRCLE_POINTS = 6;

        const int LUMEN_POINTS = 6;

        const int PARTICLE_POINTS = 6;

        public Form1()
        {
            InitializeComponent();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Redraw();

            Invalidate();
        }

        private void Form1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmp, 0, 0);
        }

        private float PerspectiveX(double x, double z)
        {
            // Simple perspective: x is scaled by D / (z + D) with D = 500, then by SIZE_FACTOR,
            // and shifted to 900 pixels; a z of -500 divides by zero.
            return (float)((x / (z + DISTANCE_FROM_SCREEN)) * DISTANCE_FROM_SCREEN * SIZE_FACTOR + IMAGE_WIDTH_CENTER + 100); // Position circle on larger x-axis.
        }

        private float PerspectiveY(double y, double z)
        {
            // Same perspective for y, shifted to 800 - 650 = 150 pixels from the top.
            return (float)((y / (z + DISTANCE_FROM_SCREEN)) * DISTANCE_FROM_SCREEN * SIZE_FACTOR + IMAGE_WIDTH_CENTER - 650);
        }

        private void Redraw()
        {
            bmg.Clear(Color.White);

            if (VmMatrix == null)
            {
                return;
            }

            // Wraps the row index so playback loops back to the first row after the last recorded
            // step; Redraw increments curRow at its end, so without this the next frame would
            // index past the matrix.
            curRow %= VmMatrix.GetLength(0);

            using (Font font = new Font("Arial", 12, FontStyle.Regular))
            {
                bmg.DrawString(curRow.ToString(), font, Brushes.Black, 10, 10);

                bmg.DrawString("Membrane potential", font, Brushes.Black, 10, 305);

                bmg.DrawString("Intracellular calcium", font, Brushes.Black, 10, 395);

                bmg.DrawString("CF level", font, Brushes.Black, 10, 500);
            }

            PointF[] po = new PointF[CIRCLE_POINTS + 1];

            PointF[] pl = new PointF[LUMEN_POINTS + 1]; // Lumen points.

            PointF[] pu = new PointF[3]; // For unc-86 and UEV-1 lines.

            // For the membrane potential lines.
            PointF[] pVmLine = new PointF[curRow + 1];

            // For the calcium insentity lines.
            PointF[] pCalciumLine = new PointF[curRow + 1];

            // For the CF inencity lines.
            PointF[] pCFLine = new PointF[curRow + 1];

            PointF[] pC = new PointF[PARTICLE_POINTS + 1];

            for (int i = 0; i < N; ++i)
            {
                // Row is the time step and column i is one ring along the organ; all five tables
                // share this layout.
                double Vm = VmMatrix[curRow, i]; // Take membrane potential; all positions are the same for all computing the figure.

                double x1 = x[i] - 100;

                double lumen = lumenMatrix[curRow, i];

                double radius = r[i];

                for (int j = 0; j < CIRCLE_POINTS + 1; ++j)
                {
                    double theta = 2 * j / (double)CIRCLE_POINTS * Math.PI;

                    double Cos = Math.Cos(theta);

                    double Sin = Math.Sin(theta);

                    // Move circle point on the larger x-axis.
                    po[j].X = PerspectiveX(x1, Sin * radius);

                    po[j].Y = PerspectiveY(Cos * radius, Sin * radius);

                    pl[j].X = PerspectiveX(x1, Sin * lumen);

                    pl[j].Y = PerspectiveY(Cos * lumen, Sin * lumen);
                }

                for (int j = 0; j < LUMEN_POINTS + 1; ++j)
                {
                    // Rebuilds every lumen point, so the pl values set in the circle loop above
                    // are overwritten; this pass starts half a turn on and wraps j back to 0 so
                    // the last point closes the outline.
                    double theta = 2 * (j % LUMEN_POINTS) / (double)LUMEN_POINTS * Math.PI + Math.PI;

                    double Cos = Math.Cos(theta);

                    double Sin = Math.Sin(theta);

                    pl[j].X = PerspectiveX(x1, Sin * lumen);

                    pl[j].Y = PerspectiveY(Cos * lumen, Sin * lumen);
                }

                // Only the three landmark rings get a marker and time traces; the traces are built
                // here because po[0] for this ring is known only now.
                if (i == N_MOUTH || i == N_ORIGIN || i == N_TB_PEAK)
                {
                    pu[0].X = po[0].X - SIZE_FACTOR;

                    pu[1].X = po[0].X;

                    pu[2].X = po[0].X + SIZE_FACTOR;

                    int pump = 12; // The green pump.

                    // Drawing the black line for cells with the pump.
                    if (i == N_TB_PEAK) // Neurons have different pump.
                    {
                        pump = 6;
                    }

                    // The marker is a V whose arms drop SIZE_FACTOR * pump pixels below the ring
                    // point: 60 pixels, or 30 at N_TB_PEAK.
                    pu[0].Y = po[0].Y + SIZE_FACTOR * pump;

                    pu[1].Y = po[0].Y;

                    pu[2].Y = po[0].Y + SIZE_FACTOR * pump;

                    // Prepare the lines to draw.
                    for (int t = curRow; t >= 0; --t)
                    {
                        // Time runs right to left: the newest sample sits at the landmark ring's
                        // x, and each older row moves one third of a pixel left (SIZE_FACTOR / 15
                        // = 5 / 15), so 300 rows span 100 pixels.
                        pVmLine[t].X = po[0].X - (curRow - t) * SIZE_FACTOR / 15;

                        pCalciumLine[t].X = pVmLine[t].X;

                        pCFLine[t].X = pVmLine[t].X;

                        // Voltage trace is centred on y = 300 and scaled by 5 / 11 pixels per mV,
                        // so Vmax of about 34.6 mV lies about 16 pixels above the centre and Vmin
                        // of about -80 mV about 36 pixels below.
                        pVmLine[t].Y = (float)(IMAGE_HEIGHT_CENTER - VmMatrix[t, i] * SIZE_FACTOR / 11);

                        // Calcium values are tiny, so the scale is 5 * 100000 = 500000 pixels per
                        // unit, with baseline 430; a level of 0.0001 rises 50 pixels.
                        pCalciumLine[t].Y = (float)(430 - calciumMatrix[t, i] * SIZE_FACTOR * 100000);

                        pCFLine[t].Y = (float)(540 - CFMatrix[t, i] * SIZE_FACTOR * 11);

                        if (curRow == 100 && i == N_TB_PEAK)
                        {
                            Console.WriteLine(pVmLine[t]);
                        }
                    }
                }

                int alpha = (int)(0.6 * 100); // The color of the lines.

                int red = 0;

                int green = 255;

                // Maps Vm linearly onto 0..255, Vmin giving 0 and Vmax giving 255; a Vm outside
                // that range gives a value outside 0..255 and Color.FromArgb throws.
                green = (int)Math.Round(255 * (Vm - Vmin) / (Vmax - Vmin));

                int blue = 255 - green;

                // Prepare pen colors.
                Pen circleLinePen = new Pen(Color.FromArgb(alpha, blue, green, red));

                Pen lumenLinePen = new Pen(Color.Gray);

                Pen blackLinePen = new Pen(Color.Black);

                bmg.DrawClosedCurve(circleLinePen, po);

                bmg.DrawLines(lumenLinePen, pl);

                // Start painting lines from the second row.
                if (curRow > 0)
                {
                    // Only the three landmark points get black contour lines.
                    if (i == N_MOUTH || i == N_ORIGIN || i == N_TB_PEAK)
                    {
                        bmg.DrawLines(blackLinePen, pu);

                        // Color range between min and max.
                        using (Brush brushVoltage = new LinearGradientBrush(new Point(0, (int)IMAGE_HEIGHT_CENTER - 24), new Point(0, (int)IMAGE_HEIGHT_CENTER + 39), Color.SpringGreen, Color.Red)) // Increase color sensitivity.
                        {
                            // Prepare the lines for the firing.
                            using (Pen colorPen = new Pen(brushVoltage))
                            {
                                bmg.DrawLines(colorPen, pVmLine);
                            }
                        }

                        bmg.DrawLines(blackLinePen, pCalciumLine);

                        bmg.DrawLines(blackLinePen, pCFLine);
                    }
                }

                // Every ring makes its own pens on every frame, so their GDI+ handles are released here.
                circleLinePen.Dispose();

                lumenLinePen.Dispose();

                blackLinePen.Dispose();
            }

            // Particle movement.
            for (int i = 0; i < particlesNum; ++i)
            {
                for (int t = 0; t < PARTICLE_POINTS + 1; ++t)
                {
                    double theta = 2 * (t % PARTICLE_POINTS) / (double)PARTICLE_POINTS * Math.PI + Math.PI;

                    double Cos = Math.Cos(theta);

                    double Sin = Math.Sin(theta);

                    double r1 = 0.26;

                    // Particle tables have one row per time step and one column per particle; they
                    // must have at least as many rows as the voltage table, or this index runs
                    // past the end.
                    double x1 = particlesMatrix[curRow, i] - 100;

                    pC[t].X = PerspectiveX(x1, 0.5 * r1);

                    pC[t].Y = PerspectiveY(Cos * r1, 0.5 * r1);
                }

                Color color = Color.Purple;

                if (i == 1)
                {
                    color = Color.Green; // child
                }

                if (i == 2)
                {
                    color = Color.Brown; // petit
                }

                if (i == 3)
                {
                    color = Color.DarkBlue; // unc-13
                }

                if (i == 4)
                {
                    color = Color.Orange; // uev-1
                }

                Pen coloredLinePen = new Pen(color, 3);

                // The first two particles appear only after rows 178 and 128 respectively; the
                // others are drawn on every frame.
                if (i == 0 && curRow > 178)
                {
                    bmg.DrawClosedCurve(coloredLinePen, pC); // draw anode
                }
                else if (i == 1 && curRow > 128)
                {
                    bmg.DrawClosedCurve(coloredLinePen, pC); // draw child1
                }
                else if (i > 1)
                {
                    bmg.DrawClosedCurve(coloredLinePen, pC); // draw petit, unc-13, uev-1
                }

                coloredLinePen.Dispose();
            }

            curRow++;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Double buffering with user painting stops flicker when the whole form is redrawn
            // from the bitmap on every tick.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            ClientSize = new Size(IMAGE_WIDTH_IN_PIXELS, IMAGE_HEIGHT_IN_PIXELS);

            StreamReader VmFile = File.OpenText(@"C:\VisualStudio_pharynxAnimation\Vm_sphericalCo_500ms.csv");

            List<string> inputs = new List<string>();

            while (!VmFile.EndOfStream)
            {
                inputs.Add(VmFile.ReadLine());
            }

            VmFile.Close();

            x = new double[N];

            r = new double[N];

            // Each file has a header line, then the x positions and radii, then one line per time
            // step; the first three lines are skipped and each kept line must hold at least N
            // comma-separated values.
            VmMatrix = new double[inputs.Count - 3, N];

            // Every table is read with the same rows as ring positions x and radii r, taken only
            // from the voltage file.
            string[] values = inputs[1].Split(',');

            for (int i = 0; i < N; ++i)
            {
                // The tables write a point as decimal separator, whatever the machine's culture.
                x[i] = double.Parse(values[i], CultureInfo.InvariantCulture);
            }

            values = inputs[2].Split(',');

            for (int i = 0; i < N; ++i)
            {
                r[i] = double.Parse(values[i], CultureInfo.InvariantCulture);
            }

            for (int m = 3; m < inputs.Count; ++m)
            {
                values = inputs[m].Split(',');

                for (int i = 0; i < N; ++i)
                {
                    VmMatrix[m - 3, i] = double.Parse(values[i], CultureInfo.InvariantCulture);
                }
            }

            // Calcium
            VmFile = File.OpenText(@"C:\VisualStudio_pharynxAnimation\CaCell_sphericalCo_500ms.csv");

            inputs = new List<string>();

            while (!VmFile.EndOfStream)
            {
                inputs.Add(VmFile.ReadLine());
            }

            VmFile.Close();

            calciumMatrix = new double[inputs.Count - 3, N];

            for (int m = 3; m < inputs.Count; ++m)
            {
                values = inputs[m].Split(',');

                for (int i = 0; i < N; ++i)
                {
                    calciumMatrix[m - 3, i] = double.Parse(values[i], CultureInfo.InvariantCulture);
                }
            }

            // CF
            VmFile = File.OpenText(@"C:\VisualStudio_pharynxAnimation\CF_sphericalCo_500ms.csv");

            inputs = new List<string>();

            while (!VmFile.EndOfStream)
            {
                inputs.Add(VmFile.ReadLine());
            }

            VmFile.Close();

            CFMatrix = new double[inputs.Count - 3, N];

            for (int m = 3; m < inputs.Count; ++m)
            {
                values = inputs[m].Split(',');

                for (int i = 0; i < N; ++i)
                {
                    CFMatrix[m - 3, i] = double.Parse(values[i], CultureInfo.InvariantCulture);
                }
            }

            // Lumen
            VmFile = File.OpenText(@"C:\VisualStudio_pharynxAnimation\z_sphericalCo_500ms.csv");

            inputs = new List<string>();

            while (!VmFile.EndOfStream)
            {
                inputs.Add(VmFile.ReadLine());
            }

            VmFile.Close();

            lumenMatrix = new double[inputs.Count - 3, N];

            for (int m = 3; m < inputs.Count; ++m)
            {
                values = inputs[m].Split(',');

                for (int i = 0; i < N; ++i)
                {
                    lumenMatrix[m - 3, i] = double.Parse(values[i], CultureInfo.InvariantCulture);
                }
            }

            // Particles
            VmFile = File.OpenText(@"C:\VisualStudio_pharynxAnimation\Particles_sphericalCo_500ms.csv");

            inputs = new List<string>();

            while (!VmFile.EndOfStream)
            {
                inputs.Add(VmFile.ReadLine());
            }

            VmFile.Close();

            // The particle file has one header line and no position rows, so only line 0 is
            // skipped.
            particlesMatrix = new double[inputs.Count - 1, particlesNum];

            for (int m = 1; m < inputs.Count; ++m)
            {
                values = inputs[m].Split(',');

                for (int i = 0; i < particlesNum; ++i)
                {
                    particlesMatrix[m - 1, i] = double.Parse(values[i], CultureInfo.InvariantCulture);
                }
            }

            bmp = new Bitmap(ClientSize.Width, ClientSize.Height);

            bmg = Graphics.FromImage(bmp);

            // Bitmap and Graphics must exist before the timer starts, because each tick draws into
            // them.
            timer1.Start();

            timer1.Interval = 10;
        }
    }
}
