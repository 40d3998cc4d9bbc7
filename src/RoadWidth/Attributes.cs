/*
 * Holds drawing attributes taken from one of two sources. GetActiveAttributes reads the session's
 * active level, color, line style and weight, and SetAttributes copies the underscore-prefixed
 * values into the typed properties. CreateResult in Actions uses the first path to style its line
 * and labels.
 */
using System;
using Bentley.DgnPlatformNET;
using Bentley.MstnPlatformNET;

namespace roadwidth
{
    class Attributes
    {

        public string _level { get; set; }

        public int _color { get; set; }

        public int _style { get; set; }

        public int _weight { get; set; }

        public string _font { get; set; }

        public double _textHeight { get; set; }

        public double _textWidth { get; set; }

        public LevelId Level { get; private set; }

        public UInt32 Color { get; private set; }

        public int Style { get; private set; }

        public UInt32 Weight { get; private set; }

        public DgnFont Font { get; private set; }

        public double TextHeight { get; private set; }

        public double TextWidth { get; private set; }



        public void GetActiveAttributes()
        {
            DgnFile file = Session.Instance.GetActiveDgnFile();

            Level = Settings.ActiveLevelId;

            Color = (UInt32)Settings.GetActiveColor().Index;

            // The line style is stored as a number, looked up from the active style name in the
            // active file.
            Style = LineStyleManager.GetNumberFromName(Settings.LineStyleName, file);

            Weight = (UInt32)Settings.LineWeight;
        }

        public void SetAttributes()
        {
            // The level is looked up by its name in _level; the other values are copied with a
            // cast.
            Level = Settings.GetLevelIdFromName(_level);

            Color = (UInt32)_color;

            Style = _style;

            Weight = (UInt32)_weight;

            TextHeight = _textHeight;

            TextWidth = _textWidth;

        }

    }
}
