/*
 * Checks that the form's timer is running with a 10 ms interval after Show, and that each tick
 * moves curRow forward. With three steps, the fourth tick wraps back to the start.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace DrawCElegansPharynx.Tests
{
    public class PlaybackTests
    {
        [Fact]
        public void TicksAdvanceTheStepAndLoopAfterTheLast()
        {
            using (Form1 form = Tables.Open(3))
            {
                Timer timer = Tables.Get<Timer>(form, "timer1");

                Assert.True(timer.Enabled);

                Assert.Equal(10, timer.Interval);

                // Called through reflection with a null sender, just as the timer would call it.
                Tables.Call(form, "timer1_Tick", null, EventArgs.Empty);

                // A single tick moves curRow from 0 to 1.
                Assert.Equal(1, Tables.Get<int>(form, "curRow"));

                Tables.Call(form, "timer1_Tick", null, EventArgs.Empty);

                Tables.Call(form, "timer1_Tick", null, EventArgs.Empty);

                // The fourth tick draws the first step again.
                Tables.Call(form, "timer1_Tick", null, EventArgs.Empty);

                Assert.Equal(1, Tables.Get<int>(form, "curRow"));
            }
        }
    }
}
