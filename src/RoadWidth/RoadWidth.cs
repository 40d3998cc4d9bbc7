/*
 * Add-in entry point. The constructor stores the loaded instance for myAddin, which the dialog
 * needs to attach as a top-level form. Run opens a dialog named MS_RoadWidth, the name
 * FormIsOpened searches for, without checking whether one is already open.
 */
using System;
using System.Windows.Forms;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.MstnPlatformNET;
using Bentley.GeometryNET;
using Bentley.ResourceManagement;

namespace roadwidth
{
    [AddInAttribute(MdlTaskID = "roadwidth")]
    internal sealed class RoadWidth : AddIn
    {
        static RoadWidth s_addin;

        private RoadWidth(IntPtr mdlDesc) : base(mdlDesc)
        {
            s_addin = this;
        }

        internal static RoadWidth myAddin
        {
            get
            {
                return s_addin;
            }

        }

        protected override int Run(string[] commandLine)
        {
            RoadWidthForm dlg = new RoadWidthForm();

            dlg.Name = "MS_RoadWidth";

            dlg.AttachAsTopLevelForm(myAddin, true);
            dlg.Show();

            return 0;
        }
    }
}
