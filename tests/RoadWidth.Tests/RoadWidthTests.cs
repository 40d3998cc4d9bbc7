using System;
using System.IO;
using System.Linq;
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
    }
}
