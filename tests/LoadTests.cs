/*
 * Checks that showing a Form1 loads each table into its private fields: the four step matrices,
 * the x and r arrays, and the particle matrix. The tables are read under a comma-decimal culture,
 * and every value is compared with Tables.Value or Tables.Particle.
 */
using System.Globalization;
using Xunit;

namespace DrawCElegansPharynx.Tests
{
    public class LoadTests
    {
        // Values are compared to 12 decimal places: Mono's parse of a round-trip string can miss the
        // last bit.
        [Fact]
        public void EachTableGetsOneRowPerStepLine()
        {
            // Loaded under a culture whose decimal separator is a comma: the tables' point still reads as one.
            CultureInfo culture = CultureInfo.CurrentCulture;

            // In the German culture a comma is the decimal separator, so parsing that depends on
            // culture would misread the tables' values.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            using (Form1 form = Tables.Open(3))
            {
                // Open has already shown the form and run Load, so the culture can be restored
                // here.
                CultureInfo.CurrentCulture = culture;

                // Each pair names a private matrix field and the table it is read from.
                var matrices = new[] { ("VmMatrix", "Vm"), ("calciumMatrix", "CaCell"), ("CFMatrix", "CF"), ("lumenMatrix", "z") };

                foreach (var (field, table) in matrices)
                {
                    double[,] matrix = Tables.Get<double[,]>(form, field);

                    // There is one row per step line; the header, x and r lines add no rows.
                    Assert.Equal(3, matrix.GetLength(0));

                    for (int t = 0; t < 3; ++t)
                    {
                        for (int i = 0; i < Tables.N; ++i)
                        {
                            Assert.Equal(Tables.Value(table, t, i), matrix[t, i], 12);
                        }
                    }
                }

                // x and r come from the second and third lines, which are the same in every table.
                double[] x = Tables.Get<double[]>(form, "x");

                double[] r = Tables.Get<double[]>(form, "r");

                for (int i = 0; i < Tables.N; ++i)
                {
                    Assert.Equal(Tables.Value("x", 0, i), x[i], 12);

                    Assert.Equal(Tables.Value("r", 0, i), r[i], 12);
                }

                double[,] particles = Tables.Get<double[,]>(form, "particlesMatrix");

                // The particle header line adds no row, so three step lines give three rows of
                // five.
                Assert.Equal(3, particles.GetLength(0));

                for (int t = 0; t < 3; ++t)
                {
                    for (int k = 0; k < 5; ++k)
                    {
                        Assert.Equal(Tables.Particle(t, k), particles[t, k], 12);
                    }
                }
            }
        }
    }
}
