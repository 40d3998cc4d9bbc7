/*
 * Selection tool installed by the dialog. Each data button locates the element under the cursor
 * and passes it to Actions.CheckClick, which stores the pick or runs the measurement, and each
 * reset button undoes the last pick through Actions.ResetClick.
 */
using System.Windows.Forms;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.MstnPlatformNET;

namespace roadwidth
{
    class ClickControl : DgnElementSetTool
    {
        public ClickControl()
        {
            
        }

        protected override void OnRestartTool()
        {
            
        }

        public override StatusInt OnElementModify(Element element)
        {
            return StatusInt.Success;
        }

        protected override bool OnDataButton(DgnButtonEvent ev)
        {
            return Actions.CheckClick(DoLocate(ev, true, 0));
        }

        protected override bool OnResetButton(DgnButtonEvent ev)
        {
            return Actions.ResetClick();
        }
    }
}
