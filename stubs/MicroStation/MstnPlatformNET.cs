// Stand-in for MicroStation's Bentley.MstnPlatformNET: only the members RoadWidth calls.
using System;
using System.Windows.Forms;
using Bentley.DgnPlatformNET;

namespace Bentley.MstnPlatformNET
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AddInAttribute : Attribute
    {
        public string MdlTaskID { get; set; }
    }

    public abstract class AddIn
    {
        protected AddIn(IntPtr mdlDesc)
        {
        }

        protected abstract int Run(string[] commandLine);

        internal int Start(string[] commandLine) { return Run(commandLine); }
    }

    public class Session
    {
        public static Session Instance { get; } = new Session();

        internal DgnFile File;

        public DgnFile GetActiveDgnFile() { return File; }

        public DgnModel GetActiveDgnModel() { return File.Model; }
    }

    public class ColorIndex
    {
        public int Index { get; internal set; }
    }

    // The active settings that the key-ins lv=, co=, wt= and lc= set.
    public static class Settings
    {
        public static LevelId ActiveLevelId { get; internal set; }

        internal static ColorIndex ActiveColor;

        public static ColorIndex GetActiveColor() { return ActiveColor; }

        public static string LineStyleName { get; internal set; }

        public static int LineWeight { get; internal set; }

        /// <summary>
        /// Any name gives a level in this stub. MicroStation gives an invalid id for a level the
        /// file lacks.
        /// </summary>
        public static LevelId GetLevelIdFromName(string name) { return new LevelId(name); }
    }
}

namespace Bentley.MstnPlatformNET.WinForms
{
    public class Adapter : Form
    {
        // The stand-in has no main window to dock into: the form stays a top-level window of its own.
        public void AttachAsTopLevelForm(AddIn addIn, bool useDefaultPosition)
        {
        }
    }
}
