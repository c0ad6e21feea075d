using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Form1 and the working folder are shared by the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrawCElegansPharynx.Tests
{
    /// <summary>
    /// Small simulation tables in the layout that Form1_Load reads, and reflection on Form1's private
    /// members.
    /// </summary>
    static class Tables
    {
        public const int N = 3660;

        static readonly string[] Names = { "Vm", "CaCell", "CF", "z" };

        /// <summary>
        /// The value that a table holds for a time step and a ring; r and x are the rows 2 and 1 of
        /// every table.
        /// </summary>
        public static double Value(string table, int step, int ring)
        {
            switch (table)
            {
                case "x": return 40 + ring / 40.0;

                case "r": return 10;

                case "Vm": return -70 + step / 10.0 + ring / 10000.0;

                case "CaCell": return 0.0001 * (step + 1) + ring * 1e-9;

                case "CF": return 1 + step / 100.0 + ring * 1e-6;

                default: return 2 + ring * 1e-4;
            }
        }

        /// <summary>
        /// The position of a particle at a time step: away from the rings, to the left and the right.
        /// </summary>
        public static double Particle(int step, int particle)
        {
            return new[] { 10, 20, 30, 150, 160 }[particle] + step * 0.01;
        }

        /// <summary>
        /// Writes the five tables with the given number of steps into
        /// C:/VisualStudio_pharynxAnimation/ below a new temporary folder, and makes that the working
        /// folder (MONO_IOMAP=all maps Form1's path there). vm, where given, replaces the Vm values.
        /// </summary>
        public static void Write(int steps, Func<int, int, double> vm = null)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            string data = Path.Combine(folder, "C:", "VisualStudio_pharynxAnimation");

            Directory.CreateDirectory(data);

            // Every table starts with the same header, x and r lines.
            string[] head = { Line(N, i => i), Line(N, i => Value("x", 0, i)), Line(N, i => Value("r", 0, i)) };

            foreach (string table in Names)
            {
                Func<int, int, double> value = table == "Vm" && vm != null ? vm : (t, i) => Value(table, t, i);

                var lines = head.Concat(Enumerable.Range(0, steps).Select(t => Line(N, i => value(t, i))));

                File.WriteAllLines(Path.Combine(data, table + "_sphericalCo_500ms.csv"), lines);
            }

            var particles = new[] { "anode,child,petit,unc-13,uev-1" }
                .Concat(Enumerable.Range(0, steps).Select(t => Line(5, k => Particle(t, k))));

            File.WriteAllLines(Path.Combine(data, "Particles_sphericalCo_500ms.csv"), particles);

            Environment.CurrentDirectory = folder;
        }

        /// <summary>
        /// Writes the tables and shows a new Form1, so that its Load reads them.
        /// </summary>
        public static Form1 Open(int steps, Func<int, int, double> vm = null)
        {
            Write(steps, vm);

            Form1 form = new Form1();

            form.Show();

            return form;
        }

        static string Line(int count, Func<int, double> value)
        {
            return string.Join(",", Enumerable.Range(0, count).Select(i => value(i).ToString("R", CultureInfo.InvariantCulture)));
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        public static void Call(object target, string name, params object[] arguments)
        {
            target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
        }
    }
}
