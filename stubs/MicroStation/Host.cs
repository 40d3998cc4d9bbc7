// Stand-in for MicroStation itself: opens a design file, loads add-ins with "mdl load", takes typed key-ins
// and data points, and prints what MicroStation would show in its view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.GeometryNET;
using Bentley.ResourceManagement;

namespace Bentley.MstnPlatformNET
{
    public static class Host
    {
        // How far from an element, in master units and in plan, a data point still picks it.
        internal const double LocateTolerance = 1;

        public static DgnElementSetTool ActiveTool { get; internal set; }

        static Control ui;
        static readonly List<string> loaded = new List<string>();
        static readonly Dictionary<string, MethodInfo> keyins = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        [STAThread]
        public static void Main(string[] args)
        {
            Open(args[0]);
            string line;
            while ((line = Console.ReadLine()) != null && !line.Trim().Equals("exit", StringComparison.OrdinalIgnoreCase))
            {
                KeyIn(line);
            }
            Environment.Exit(0);
        }

        // A design file: "UorPerMaster N", then one element a line, its type name and its points x,y,z in master
        // units; the components of a Complex Chain are parted by "|".
        public static void Open(string path)
        {
            DgnFile file = new DgnFile();
            DgnModel model = file.Model;
            foreach (string[] words in File.ReadAllLines(path).Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Trim().Split(' ')))
            {
                if (words[0] == "UorPerMaster")
                {
                    model.Info.UorPerMaster = double.Parse(words[1], CultureInfo.InvariantCulture);
                    continue;
                }
                int first = Array.FindIndex(words, w => w.Contains(","));
                CurveVector curve = new CurveVector();
                curve.AddRange(string.Join(" ", words.Skip(first)).Split('|')
                    .Select(part => new CurvePrimitive(part.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Point(p, model)))));
                model.Elements.Add(new Element { Model = model, TypeName = string.Join(" ", words.Take(first)), Curve = curve });
            }
            Session.Instance.File = file;
            // Opening a file resets the active tool, level, color, style and weight to fixed
            // values. MicroStation takes the active settings saved in the design file.
            ActiveTool = null;
            Settings.ActiveLevelId = new LevelId("Default");
            Settings.ActiveColor = new ColorIndex();
            Settings.LineStyleName = "0";
            Settings.LineWeight = 0;
            if (ui == null)
            {
                StartUi();
            }
        }

        static DPoint3d Point(string text, DgnModel model)
        {
            double[] c = text.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture) * model.Info.UorPerMaster).ToArray();
            return new DPoint3d(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }

        // The dialogs and the key-ins run on one UI thread, as in MicroStation.
        static void StartUi()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                ui = new Control();
                ui.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        public static void Do(Action action)
        {
            ui.Invoke(action);
        }

        public static void KeyIn(string line)
        {
            Do(() => Dispatch(line.Trim()));
        }

        static void Dispatch(string keyin)
        {
            string command = keyin.ToLowerInvariant();
            string value = keyin.Substring(keyin.IndexOf('=') + 1);
            string addInKeyin = keyins.Keys.FirstOrDefault(k => (command + " ").StartsWith(k.ToLowerInvariant() + " "));
            if (command.StartsWith("mdl load "))
            {
                // The add-in is found only as a DLL of that name in the host's own folder.
                // MicroStation searches the folders named by MS_MDLAPPS.
                Load(keyin.Substring(9).Trim());
            }
            else if (command == "reset")
            {
                ActiveTool?.ResetButton(new DgnButtonEvent());
            }
            else if (command.StartsWith("xy="))
            {
                ActiveTool?.DataButton(new DgnButtonEvent { Point = Point(value, Session.Instance.GetActiveDgnModel()) });
            }
            else if (command.StartsWith("lv="))
            {
                Settings.ActiveLevelId = new LevelId(value);
            }
            else if (command.StartsWith("co="))
            {
                Settings.ActiveColor = new ColorIndex { Index = int.Parse(value) };
            }
            else if (command.StartsWith("wt="))
            {
                Settings.LineWeight = int.Parse(value);
            }
            else if (command.StartsWith("lc="))
            {
                Settings.LineStyleName = value;
            }
            else if (addInKeyin != null)
            {
                keyins[addInKeyin].Invoke(null, new object[] { keyin.Substring(addInKeyin.Length).Trim() });
            }
            else
            {
                Show("Unknown command: " + keyin);
            }
        }

        static void Load(string taskId)
        {
            if (loaded.Contains(taskId.ToLowerInvariant()))
            {
                Show(taskId + " is already loaded");
                return;
            }
            Type type = AddInResources.FindAddIn(taskId, AppDomain.CurrentDomain.BaseDirectory);
            if (type == null)
            {
                Show("Cannot find " + taskId);
                return;
            }
            loaded.Add(taskId.ToLowerInvariant());
            AddInResources.ReadKeyins(type.Assembly, keyins);
            // The add-in is given IntPtr.Zero as its descriptor. MicroStation passes the handle of
            // the loaded MDL application.
            AddIn addIn = (AddIn)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero }, null);
            addIn.Start(new string[0]);
        }

        internal static void Show(string line)
        {
            Console.WriteLine(line);
        }
    }
}

namespace Bentley.ResourceManagement
{
    // Finds an add-in's assembly, named as it is loaded, and in it the AddIn class with that MdlTaskID;
    // reads the key-in table the add-in embeds as CommandTable.xml.
    public static class AddInResources
    {
        public static Type FindAddIn(string taskId, string folder)
        {
            string file = Directory.GetFiles(folder, "*.dll").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(taskId, StringComparison.OrdinalIgnoreCase));
            return file == null ? null : Assembly.LoadFrom(file).GetTypes()
                .FirstOrDefault(t => taskId.Equals(t.GetCustomAttribute<Bentley.MstnPlatformNET.AddInAttribute>()?.MdlTaskID, StringComparison.OrdinalIgnoreCase));
        }

        // Each KeyinHandler's key-in, with the static method its Function names.
        public static void ReadKeyins(Assembly assembly, IDictionary<string, MethodInfo> keyins)
        {
            Stream table = assembly.GetManifestResourceStream("CommandTable.xml");
            if (table == null)
            {
                return;
            }
            foreach (XElement handler in XDocument.Load(table).Descendants().Where(e => e.Name.LocalName == "KeyinHandler"))
            {
                string function = (string)handler.Attribute("Function");
                int dot = function.LastIndexOf('.');
                keyins[(string)handler.Attribute("Keyin")] = assembly.GetType(function.Substring(0, dot))
                    .GetMethod(function.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            }
        }
    }
}
