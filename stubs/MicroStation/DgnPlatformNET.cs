// Stand-in for MicroStation's Bentley.DgnPlatformNET: only the members RoadWidth calls; file, model, agenda and tool keep plain state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bentley.DgnPlatformNET.Elements;
using Bentley.GeometryNET;
using Bentley.MstnPlatformNET;

namespace Bentley.DgnPlatformNET
{
    public enum StatusInt { Success, Error }

    public struct LevelId
    {
        internal string Name;

        internal LevelId(string name)
        {
            Name = name;
        }
    }

    public class DgnFont
    {
    }

    public class LineStyleParameters
    {
    }

    public class DgnFile
    {
        internal DgnModel Model = new DgnModel();

        internal List<string> LineStyleNames = new List<string>();
    }

    public class ModelInfo
    {
        public double UorPerMaster { get; internal set; } = 1;
    }

    public class DgnModel
    {
        internal ModelInfo Info = new ModelInfo();

        internal List<Element> Elements = new List<Element>();

        public ModelInfo GetModelInfo()
        {
            return Info;
        }
    }

    public static class LineStyleManager
    {
        // Styles 0 to 7 are the standard ones; a named style takes the next number in the file's table.
        public static int GetNumberFromName(string name, DgnFile file)
        {
            int number;
            if (int.TryParse(name, out number))
            {
                return number;
            }
            if (!file.LineStyleNames.Contains(name))
            {
                file.LineStyleNames.Add(name);
            }
            return 8 + file.LineStyleNames.IndexOf(name);
        }
    }

    public class ElementPropertiesSetter
    {
        LevelId level;
        uint color, weight;
        int style;

        public void SetColor(uint value) { color = value; }

        public void SetLevel(LevelId value) { level = value; }

        public void SetWeight(uint value) { weight = value; }

        /// <summary>
        /// The parameters argument is ignored here. MicroStation's setter also applies the
        /// modifiers it carries, such as scale and width.
        /// </summary>
        public void SetLinestyle(int value, LineStyleParameters parameters) { style = value; }

        public void Apply(Element element)
        {
            element.Level = level; element.Color = color; element.Weight = weight; element.Style = style;
        }
    }

    // The host prints what MicroStation would highlight in its view.
    public class ElementAgendaDisplayable
    {
        List<Element> elements = new List<Element>();

        public void Insert(Element element, bool atHead)
        {
            elements.Insert(atHead ? 0 : elements.Count, element);
        }

        public void Hilite()
        {
            elements.ForEach(e => Host.Show("hilite " + e));
        }

        public void ClearHilite()
        {
            elements.ForEach(e => Host.Show("unhilite " + e));
        }

        public void Empty(bool releaseElements)
        {
            elements.Clear();
        }
    }

    public static class CurvePathQuery
    {
        public static CurveVector ElementToCurveVector(Element element)
        {
            return element.Curve;
        }
    }

    public enum TextStyleProperty { Height, Width, JustificationType }

    public class DgnTextStyle
    {
        internal Dictionary<TextStyleProperty, object> Properties = new Dictionary<TextStyleProperty, object>();

        /// <summary>
        /// Name and file are ignored, so each style here starts empty and belongs to no file.
        /// MicroStation makes a text style of that name for the file.
        /// </summary>
        public DgnTextStyle(string name, DgnFile file)
        {
        }

        public void SetProperty(TextStyleProperty property, object value)
        {
            Properties[property] = value;
        }
    }

    public class TextBlock
    {
        internal DgnModel Model;
        internal Dictionary<TextStyleProperty, object> Style;
        internal string Text = "";
        internal DMatrix3d Orientation = DMatrix3d.XYRotation(new Angle());
        internal DPoint3d Origin;

        // The block takes a copy of the style as it is now.
        public TextBlock(DgnTextStyle style, DgnModel model)
        {
            Style = new Dictionary<TextStyleProperty, object>(style.Properties);
            Model = model;
        }

        public void AppendText(string text) { Text += text; }

        public void SetOrientation(DMatrix3d orientation) { Orientation = orientation; }

        public void SetUserOrigin(DPoint3d origin) { Origin = origin; }
    }

    public static class TextHandlerBase
    {
        /// <summary>
        /// The template is ignored, so the text takes no header or symbology from it. MicroStation
        /// copies these from a template element when one is given.
        /// </summary>
        public static Element CreateElement(Element template, TextBlock block)
        {
            return new TextElement(block);
        }
    }

    public class DgnButtonEvent
    {
        internal DPoint3d Point;
    }

    public class HitPath
    {
        Element element;

        internal HitPath(Element element)
        {
            this.element = element;
        }

        public Element GetCursorElement()
        {
            return element;
        }
    }

    public abstract class DgnElementSetTool
    {
        public void InstallTool()
        {
            Host.ActiveTool = this;
        }

        // The curve element of the active model nearest the data point in plan, within the locate tolerance.
        protected HitPath DoLocate(DgnButtonEvent ev, bool newSearch, int complexComponent)
        {
            // Here newSearch and complexComponent are ignored, so every call searches anew among
            // whole elements. In MicroStation a call with newSearch false steps on to the next
            // candidate.
            DgnModel model = Session.Instance.GetActiveDgnModel();
            // The tolerance is a fixed plan distance in master units, turned into UORs here.
            // MicroStation's locate tolerance is set in screen pixels, so there it depends on the
            // view's zoom.
            var hit = model.Elements.Where(e => e.Curve != null)
                .Select(e => new { Element = e, Distance = e.Curve.SelectMany(p => p.Segments).Min(s => DistanceXY(s, ev.Point)) })
                .Where(h => h.Distance <= Host.LocateTolerance * model.GetModelInfo().UorPerMaster)
                .OrderBy(h => h.Distance).FirstOrDefault();
            return hit == null ? null : new HitPath(hit.Element);
        }

        static double DistanceXY(DSegment3d s, DPoint3d p)
        {
            double dx = s.EndPoint.X - s.StartPoint.X, dy = s.EndPoint.Y - s.StartPoint.Y, length2 = dx * dx + dy * dy;
            double f = length2 == 0 ? 0 : ((p.X - s.StartPoint.X) * dx + (p.Y - s.StartPoint.Y) * dy) / length2;
            return new DSegment3d { StartPoint = p, EndPoint = s.PointAtFraction(Math.Max(0, Math.Min(1, f))) }.LengthXY;
        }

        protected abstract bool OnDataButton(DgnButtonEvent ev);

        protected abstract bool OnResetButton(DgnButtonEvent ev);

        protected abstract void OnRestartTool();

        public abstract StatusInt OnElementModify(Element element);

        internal bool DataButton(DgnButtonEvent ev) { return OnDataButton(ev); }

        internal bool ResetButton(DgnButtonEvent ev) { return OnResetButton(ev); }
    }
}

namespace Bentley.DgnPlatformNET.Elements
{
    public class Element
    {
        internal DgnModel Model;
        internal CurveVector Curve;
        internal LevelId Level;
        internal uint Color, Weight;
        internal int Style;

        public string TypeName { get; internal set; }

        public void AddToModel()
        {
            Model.Elements.Add(this);
            Host.Show(string.Format("add {0} level {1} color {2} weight {3} style {4}", this, Level.Name, Color, Weight, Style));
        }

        // In master units, as MicroStation shows them.
        internal string Master(double uors)
        {
            return Math.Round(uors / Model.GetModelInfo().UorPerMaster, 4).ToString(CultureInfo.InvariantCulture);
        }

        internal string Master(DPoint3d p)
        {
            return Master(p.X) + "," + Master(p.Y) + "," + Master(p.Z);
        }

        public override string ToString()
        {
            return TypeName + " " + string.Join(" | ", Curve.Select(c => string.Join(" ", c.Points.Select(Master))));
        }
    }

    public class LineElement : Element
    {
        public LineElement(DgnModel model, Element template, DSegment3d segment)
        {
            Model = model;
            TypeName = "Line";
            Curve = new CurveVector { new CurvePrimitive(new[] { segment.StartPoint, segment.EndPoint }) };
        }
    }

    class TextElement : Element
    {
        TextBlock block;

        internal TextElement(TextBlock block)
        {
            this.block = block;
            Model = block.Model;
            TypeName = "Text";
        }

        public override string ToString()
        {
            double[] m = block.Orientation.M;
            return string.Format(CultureInfo.InvariantCulture, "Text \"{0}\" at {1} height {2} width {3} justification {4} rotation {5:0.##}", block.Text, Master(block.Origin),
                Master(Convert.ToDouble(block.Style[TextStyleProperty.Height])), Master(Convert.ToDouble(block.Style[TextStyleProperty.Width])),
                block.Style[TextStyleProperty.JustificationType], Math.Atan2(m[3], m[0]) * 180 / Math.PI);
        }
    }
}
