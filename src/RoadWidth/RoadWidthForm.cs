/*
 * Dialog that collects the step, the text size and the 2D/3D mode, then starts picking. The OK
 * handler normalises decimal separators, parses both values, passes them to Actions.GetFromDialog,
 * clears earlier picks and installs ClickControl. The key handlers limit both boxes to digits,
 * backspace and a single separator.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Bentley.DgnPlatformNET;
using Bentley.MstnPlatformNET;
using System.Globalization;

namespace roadwidth
{
    public partial class RoadWidthForm : Bentley.MstnPlatformNET.WinForms.Adapter
    {
        public RoadWidthForm()
        {
            InitializeComponent();
        }    

        private void button1_Click(object sender, EventArgs e)
        {
            string decimalSeparator = (CultureInfo.CurrentCulture).NumberFormat.NumberDecimalSeparator;
            
            if (textBox1.Text != string.Empty && textBox2.Text != string.Empty)
            {

                textBox1.Text = textBox1.Text.Replace(",", decimalSeparator);
                textBox1.Text = textBox1.Text.Replace(".", decimalSeparator);
                textBox2.Text = textBox2.Text.Replace(",", decimalSeparator);
                textBox2.Text = textBox2.Text.Replace(".", decimalSeparator);
                


                double step = Convert.ToDouble(textBox1.Text);
                double textSize = Convert.ToDouble(textBox2.Text);

                int dimension;

                // The first radio button is checked by default and selects XY lengths; otherwise
                // labels use 3D lengths.
                if(radioButton1.Checked == true)
                {
                    dimension = 2;
                }
                else
                {
                    dimension = 3;
                }

                Actions.GetFromDialog(step, textSize, dimension);

                // Clearing before the tool is installed makes the first pick go into the
                // centerline slot.
                Actions.ClearElements();

                ClickControl op = new ClickControl();
                op.InstallTool();
            }         
            
            else {

                MessageBox.Show("Define all parameters");

            }

            
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Codes 48 to 57 are the digits and 8 is backspace; every other key except comma and
            // point is swallowed.
            if ((e.KeyChar <= 47 || e.KeyChar >= 58) && 
                 e.KeyChar != 8 && e.KeyChar != ',' && e.KeyChar != '.')
            {      
                e.Handled = true;
            }

            // A second separator of either kind is refused, so the text holds at most one.
            if (e.KeyChar == ',')
            {
                if (textBox1.Text.Contains(".") == true || textBox1.Text.Contains(",") == true)
                {        
                    e.Handled = true;
                }
            }

            if (e.KeyChar == '.')
            {
                if (textBox1.Text.Contains(".") == true || textBox1.Text.Contains(",") == true)
                {              
                    e.Handled = true;
                }
            }
        }

        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar <= 47 || e.KeyChar >= 58) && 
                 e.KeyChar != 8 && e.KeyChar != ',' && e.KeyChar != '.')
            {      
                e.Handled = true;
            }

            // Applies the same single-separator rule as the step box, checking both characters at
            // once.
            if (e.KeyChar == ',' || e.KeyChar == '.')
            {
                if (textBox2.Text.Contains(".") == true || textBox2.Text.Contains(",") == true)
                {        
                    e.Handled = true;
                }
            }
        }
    }
}
