using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Bentley.MstnPlatformNET;
using Xunit;

namespace roadwidth.Tests
{
    // Drives RoadWidth through the MicroStation stand-in's key-ins, on the sample design file.
    public class RoadWidthTests
    {
        static int Dialogs()
        {
            int count = 0;
            // Host.Do runs the count on the UI thread through Control.Invoke, which waits for it.
            // This means count is set before it is returned.
            Host.Do(() => count = Application.OpenForms.Cast<Form>().Count(f => f.Name == "MS_RoadWidth"));
            return count;
        }

        static StringWriter Load()
        {
            Host.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.txt"));
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Host.KeyIn("mdl load roadwidth");
            return output;
        }

        static StringWriter Ok(string step, string textSize, string dimension)
        {
            StringWriter output = Load();
            Host.Do(() =>
            {
                Form dialog = Application.OpenForms["MS_RoadWidth"];
                dialog.Controls["textBox1"].Text = step;
                dialog.Controls["textBox2"].Text = textSize;
                ((RadioButton)dialog.Controls[dimension == "3D" ? "radioButton2" : "radioButton1"]).Checked = true;
                ((Button)dialog.Controls["button1"]).PerformClick();
            });
            return output;
        }

        // Picks the sample's axis, then the edge at the given point, and accepts.
        static StringWriter Draw(string step, string dimension, string edge, params string[] settings)
        {
            StringWriter output = Ok(step, "2", dimension);
            // Settings key-ins go before the picks so the drawn elements take them. The point 10,0
            // lies on the axis line string 0,0 25,0 25,30. The edge point picks the element within
            // one master unit of it in plan, and 0,0 accepts.
            foreach (string keyin in settings.Concat(new[] { "xy=10,0", "xy=" + edge, "xy=0,0" }))
            {
                Host.KeyIn(keyin);
            }
            return output;
        }

        static string Texts(StringWriter output)
        {
            // Collects the strings of added Text elements in print order, as in "6.00 +0.00 6.00
            // +10.00".
            return string.Join(" ", Regex.Matches(output.ToString(), "add Text \"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void MdlLoadOpensTheDialog()
        {
            Load();
            Assert.Equal(1, Dialogs());
        }

        [Fact]
        public void OkInstallsTheTool()
        {
            Ok("10", "2", "3D");
            Assert.Equal("ClickControl", Host.ActiveTool.GetType().Name);
        }

        [Fact]
        public void DrawsWidthsAndStationsAlongTheAxis()
        {
            StringWriter output = Draw("10", "2D", "31,10", "lv=Road", "co=3", "wt=2", "lc=2");
            Assert.Contains("hilite Line String 0,0,0 25,0,0 25,30,0", output.ToString());
            Assert.Contains("hilite Complex Chain 0,-6,8 31,-6,8 | 31,-6,8 31,30,8", output.ToString());
            // The edge runs at x = 31 and 8 higher than the axis at x = 25. Station +30 lies 25
            // along the first axis segment plus 5 up the second, so its width line goes from
            // 25,5,0 to 31,5,8 with the active level, color, weight and style.
            Assert.Contains("add Line 25,5,0 31,5,8 level Road color 3 weight 2 style 2", output.ToString());
            Assert.Contains("add Text \"+30.00\" at 31.4,5,8.5333 height 2 width 2", output.ToString());
            // The axis is 25 + 30 = 55 long, so a step of 10 gives stations +0 to +50. Each
            // station has a plan width of 31 - 25 = 6.
            Assert.Equal("6.00 +0.00 6.00 +10.00 6.00 +20.00 6.00 +30.00 6.00 +40.00 6.00 +50.00", Texts(output));
        }

        [Fact]
        public void WidthIn3DIsTheTrueLength()
        {
            // In 3D the width is the true length of the offset: sqrt(6 * 6 + 8 * 8) = 10. With a
            // step of 25 along the 55-long axis, the stations are +0.00, +25.00 and +50.00.
            StringWriter output = Draw("25", "3D", "31,10");
            Assert.Equal("10.00 +0.00 10.00 +25.00 10.00 +50.00", Texts(output));
        }

        [Fact]
        public void ResetUnpicksTheEdgeThenTheAxis()
        {
            // Only the axis and the edge are picked here, with no accept point, so the two resets
            // act on a tool that still holds both picks.
            StringWriter output = Ok("25", "2", "2D");
            Host.KeyIn("xy=10,0");
            Host.KeyIn("xy=31,10");
            Host.KeyIn("reset");
            Host.KeyIn("reset");
            // Each reset unhilites the latest pick first, so the chain is unhilited before the
            // axis. Replace drops carriage returns so the check holds on any line ending.
            Assert.EndsWith("unhilite Complex Chain 0,-6,8 31,-6,8 | 31,-6,8 31,30,8\nunhilite Line String 0,0,0 25,0,0 25,30,0\n", output.ToString().Replace("\r", ""));
            // The picks are taken again in reverse order, chain first. The drawn line then starts
            // on the chain at 31,13,8 and ends on the line string at 25,13,0.
            Host.KeyIn("xy=31,10");
            Host.KeyIn("xy=10,0");
            Host.KeyIn("xy=0,0");
            Assert.Contains("add Line 31,13,8 25,13,0 ", output.ToString());
        }

        [Fact]
        public void StationWithoutCrossingKeepsTheNumbering()
        {
            StringWriter output = Draw("10", "2D", "19,4");
            Assert.Equal("4.00 +20.00", Texts(output));
        }

        [Fact]
        public void RoadwidthDialogKeyinReopensOneDialog()
        {
            Load();
            Host.Do(() => Application.OpenForms["MS_RoadWidth"].Close());
            Assert.Equal(0, Dialogs());
            Host.KeyIn("roadwidth dialog");
            Assert.Equal(1, Dialogs());
            Host.KeyIn("ROADWIDTH DIALOG");
            Assert.Equal(1, Dialogs());
        }
    }
}
