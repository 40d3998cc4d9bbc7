/*
 * Measures road width at fixed stations along a picked centerline. The user picks a centerline and
 * then an edge line; the next data click walks the centerline in steps, cuts it with a plane
 * perpendicular to the current segment, and draws the shortest crossing to the edge with a width
 * label and a station label. All state is held in static fields shared by the tool and the dialog:
 * GetFromDialog stores the settings, CheckClick and ResetClick fill and empty the two picks, and
 * Process consumes the picks and clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.MstnPlatformNET;
using Bentley.GeometryNET;

namespace roadwidth
{
    class Actions
    {
        /// <summary>
        /// Slot 0 holds the centerline and slot 1 the edge; AddElement fills them in that order and
        /// ResetClick empties them in reverse.
        /// </summary>
        public static Element[] elements = new Element[2];
        /// <summary>
        /// Two means labels show XY lengths, three means full 3D lengths; set by the dialog.
        /// </summary>
        public static int dimension0;
        /// <summary>
        /// Station spacing in UORs, converted from master units in GetFromDialog.
        /// </summary>
        public static double step0;
        /// <summary>
        /// Label height in master units; CreateResult scales it by Uor.
        /// </summary>
        public static double textSize0;

        /// <summary>
        /// One agenda per picked element, so each pick can be highlighted and un-highlighted on its
        /// own.
        /// </summary>
        public static ElementAgendaDisplayable elAgenda0 = new ElementAgendaDisplayable();
        public static ElementAgendaDisplayable elAgenda1 = new ElementAgendaDisplayable();

        /// <summary>
        /// Resets both picks; called before a tool run and after Process, so the next pick goes
        /// into the centerline slot again.
        /// </summary>
        public static void ClearElements()
        {
            elements[0] = null;
            elements[1] = null;
            elAgenda0.ClearHilite();
            elAgenda1.ClearHilite();
            elAgenda0.Empty(true);
            elAgenda1.Empty(true);
        }

        /// <summary>
        /// Accepts only lines, line strings and complex chains with a non-zero wire length;
        /// anything else shows a message and is refused, so nothing is stored.
        /// </summary>
        public static bool CheckElement(Element element)
        {
            if(element.TypeName == "Line" || element.TypeName == "Line String" || element.TypeName == "Complex Chain")
            {
                double length;
                DPoint3d centroid;
                CurvePathQuery.ElementToCurveVector(element).WireCentroid(out length, out centroid);

                if (length == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Element is not valid");
                    return false;
                }
                
                return true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Element is not valid");
                return false;
            }
        }

        /// <summary>
        /// UORs per master unit in the active model, used to convert between dialog values and
        /// model coordinates.
        /// </summary>
        public static double Uor()
        {
            return Session.Instance.GetActiveDgnModel().GetModelInfo().UorPerMaster;
        }

        /// <summary>
        /// Fills the first empty slot. CheckClick processes instead of adding once both slots are
        /// set, so slot 1 is not overwritten through that path.
        /// </summary>
        public static void AddElement(Element element)
        {
           if(elements[0] == null)
            {
                elAgenda0.Insert(element, false);
                elAgenda0.Hilite();
                elements[0] = element;
            }
           else
            {
                elAgenda1.Insert(element, false);
                elAgenda1.Hilite();
                elements[1] = element;
            }
            
        }

        /// <summary>
        /// Builds a fresh vertex list for the centerline because Result consumes the list it is
        /// given.
        /// </summary>
        public static void Process()
        {
            List<DPoint3d> vertices = GetVertices(elements[0]);

            Result(ref vertices, step0, dimension0);
            
            ClearElements();
        }

        /// <summary>
        /// A data click with both elements already picked runs the measurement instead of picking.
        /// Otherwise the element under the cursor is validated and stored, and false is returned
        /// when nothing was located or the element was refused.
        /// </summary>
        public static bool CheckClick(HitPath hitPath)
        {
            if (elements[0] != null && elements[1] != null)
            {
                Process();
                return true;
            }
            else
            {
                if (hitPath != null)
                {
                    Element element = hitPath.GetCursorElement();

                    if (CheckElement(element))
                    {
                        AddElement(element);
                        return true;
                    }
                    else return false;
                }
                else return false;
            }

        }

        /// <summary>
        /// Undoes the most recent pick: the edge first if it is set, otherwise the centerline;
        /// returns false when nothing is picked.
        /// </summary>
        public static bool ResetClick()
        {
            if (elements[1] != null)
            {
                elements[1] = null;
                elAgenda1.ClearHilite();
                elAgenda1.Empty(true);
                return true;
            }
            else if (elements[0] != null)
            {
                elements[0] = null;
                elAgenda0.ClearHilite();
                elAgenda0.Empty(true);
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Opens the dialog only when no form named MS_RoadWidth is open; the argument is not read.
        /// </summary>
        public static void ShowDialog(string unparsed)
        {
            if (!FormIsOpened())
            {
                RoadWidthForm dlg = new RoadWidthForm();
                dlg.Name = "MS_RoadWidth";
                dlg.AttachAsTopLevelForm(RoadWidth.myAddin, true);
                dlg.Show();
            }
        }

        /// <summary>
        /// Matches on Form.Name, which is why the dialog's name is set before it is shown.
        /// </summary>
        public static bool FormIsOpened()
        {
            foreach (Form frm in Application.OpenForms)
            {
                if (frm.Name == "MS_RoadWidth")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects points primitive by primitive: line-string points where the primitive yields
        /// any, otherwise the start and end of a single line.
        /// </summary>
        public static List<DPoint3d> GetVertices(Element element)
        {
            CurveVector curveVector = CurvePathQuery.ElementToCurveVector(element);
            List<DPoint3d> vertices = new List<DPoint3d>();
            List<DPoint3d> vert = new List<DPoint3d>();

            for (int i = 0; i < curveVector.Count; i++)
            {
                CurvePrimitive primitive = curveVector.GetPrimitive(i);

                primitive.TryGetLineString(vert);

                if (vert.Count == 0)
                {
                    DSegment3d segment = new DSegment3d();
                    primitive.TryGetLine(out segment);
                    vertices.Add(segment.StartPoint);
                    vertices.Add(segment.EndPoint);
                }

                vertices.AddRange(vert);
            }

            // Distinct drops every repeated point, not only shared endpoints of consecutive
            // primitives, so a path that returns to an earlier point loses the later occurrence.
            return (vertices.Distinct()).ToList();
        }

        /// <summary>
        /// Consumes the vertex list from the front. stepMod is the distance still needed from
        /// vertices[0] to the next station, and picket is the station value in UORs. The first
        /// station sits at the start with picket 0.
        /// </summary>
        public static void Result(ref List<DPoint3d> vertices, double step, int dimension)
        {
            double picket = 0;
            double stepMod = step;
            DSegment3d lineSegment = new DSegment3d();
            DSegment3d widthSegment = new DSegment3d();
            DVector3d planeNormal;

            List<DSegment3d> edgeSegments = GetEdgeSegments(elements[1]);

            lineSegment.StartPoint = vertices[0];
            lineSegment.EndPoint = vertices[1];
            
            if (GetWidth(lineSegment, edgeSegments, 0, out widthSegment, out planeNormal))
            {
                CreateResult(widthSegment, picket, textSize0, dimension0, planeNormal);
            }

            // Example with step 10 and vertices (0,0), (4,0), (20,0): the 4-long segment is
            // shorter than 10, so it is dropped and stepMod becomes 6. On the last segment a
            // station is placed 6 along at (10,0) with picket 10, and that point becomes the new
            // start. The remaining length of 10 is not greater than 10, so the loop ends and the
            // endpoint gets no station.
            while (true)
            {
                // The segment is too short to reach the next station, so it is skipped and the
                // leftover distance carries to the next segment; more than two vertices keeps
                // vertices[1] valid after removal.
                if (lineSegment.Length < stepMod && vertices.Count > 2)
                {
                    vertices.RemoveAt(0);
                    stepMod -= lineSegment.Length;

                    lineSegment.StartPoint = vertices[0];
                    lineSegment.EndPoint = vertices[1];                
                }
                else if (vertices.Count > 2)
                {
                    // picket grows by the full step because each station lies exactly one step
                    // beyond the previous one along the path.
                    picket += step;
                    if(GetWidth(lineSegment, edgeSegments, stepMod, out widthSegment, out planeNormal)){
                        CreateResult(widthSegment, picket, textSize0, dimension0, planeNormal);
                    }                    

                    // The station point replaces the first vertex, so the next step is measured
                    // from it; GetWidth sets that start point even when it finds no edge crossing.
                    vertices.RemoveAt(0);
                    vertices.Insert(0, widthSegment.StartPoint);
                    stepMod = step;

                    lineSegment.StartPoint = vertices[0];
                    lineSegment.EndPoint = vertices[1];
                }
                else
                {
                    // On the final segment, stations are placed only while the remaining length is
                    // strictly greater than stepMod; the walk advances only when step is positive.
                    if (lineSegment.Length > stepMod)
                    {
                        
                        {
                            picket += step;
                            if (GetWidth(lineSegment, edgeSegments, stepMod, out widthSegment, out planeNormal))
                            {
                                CreateResult(widthSegment, picket, textSize0, dimension0, planeNormal);
                            }

                            vertices.RemoveAt(0);
                            vertices.Insert(0, widthSegment.StartPoint);
                            stepMod = step;

                            lineSegment.StartPoint = vertices[0];
                            lineSegment.EndPoint = vertices[1];
                        }
                    }
                    else break;
                }

            }
        }

        /// <summary>
        /// Draws one station: the width line, the width label near its middle, and the station
        /// label beyond its edge end, all using the active level, color, weight and line style.
        /// </summary>
        public static void CreateResult(DSegment3d widthSegment, double picket, double textSize, int dimension, DVector3d planeNormal)
        {
            DgnModel model = Session.Instance.GetActiveDgnModel();
            DgnFile file = Session.Instance.GetActiveDgnFile();
            
            Attributes attributes = new Attributes();

            attributes.GetActiveAttributes();

            ElementPropertiesSetter attributesSetter = new ElementPropertiesSetter();
            LineStyleParameters lineStyleParameters = null;

            attributesSetter.SetColor(attributes.Color);
            attributesSetter.SetLevel(attributes.Level);
            attributesSetter.SetWeight(attributes.Weight);
            attributesSetter.SetLinestyle(attributes.Style, lineStyleParameters);

            
            // planeNormal runs along the centerline segment, so rotating by its XY angle minus a
            // quarter turn sets the text baseline across the centerline in XY.
            Angle ang = planeNormal.AngleXY;
            Angle piPer2 = Angle.PI * -0.5;

            DMatrix3d orientation = DMatrix3d.XYRotation(ang + piPer2);

            // Offsets are fractions of the text size in UORs: a quarter along the centerline for
            // the width label, and a third along the width line for the station label.
            double widthTextOffset = (textSize/4)*Uor();
            double stationTextOffset = (textSize/3)*Uor();
            double scaleParm;
            DVector3d widthTextVector;

            

            planeNormal.TryScaleToLength(widthTextOffset, out widthTextVector, out scaleParm);
            
            
            DPoint3d textPoint1 = widthSegment.PointAtFraction(0.5);
            textPoint1.X = textPoint1.X + widthTextVector.X;
            textPoint1.Y = textPoint1.Y + widthTextVector.Y;


            DVector3d stationTextVector;
            DVector3d vector = new DVector3d(widthSegment.StartPoint, widthSegment.EndPoint);

            vector.TryScaleToLength(stationTextOffset, out stationTextVector, out scaleParm);

            DPoint3d textPoint2 = new DPoint3d(widthSegment.EndPoint.X + stationTextVector.X, widthSegment.EndPoint.Y + stationTextVector.Y, widthSegment.EndPoint.Z + stationTextVector.Z);

            string text1, text2;

            // Mode 3 labels the true 3D length and any other mode labels the XY length; both are
            // converted to master units and rounded to two decimals.
            if (dimension == 3)
            {
                text1 = string.Format("{0:0.00}", Math.Round((widthSegment.Length / Uor()), 2));
            }
            else
            {
                text1 = string.Format("{0:0.00}", Math.Round((widthSegment.LengthXY / Uor()), 2));
            }

            // Produces a label such as +120.00 for a picket of 120 master units.
            text2 = "+" + string.Format("{0:0.00}", Math.Round((picket / Uor()), 2));

            LineElement lineElement = new LineElement(model, null, widthSegment);

            attributesSetter.Apply(lineElement);
            lineElement.AddToModel();

            // A style named RoadWidth is built on the active file on every call and reused for
            // both labels, with only the justification changed for the second.
            DgnTextStyle textStyle1 = new DgnTextStyle("RoadWidth", file);

            textSize = textSize * Uor();
            uint widthTextJustification = 8u;

            textStyle1.SetProperty(TextStyleProperty.Height, textSize);
            textStyle1.SetProperty(TextStyleProperty.Width, textSize);
            textStyle1.SetProperty(TextStyleProperty.JustificationType, widthTextJustification);

            TextBlock textBlock1 = new TextBlock(textStyle1, model);

            textBlock1.AppendText(text1);
            textBlock1.SetOrientation(orientation);
            textBlock1.SetUserOrigin(textPoint1);
            Element textElement1 = TextHandlerBase.CreateElement(null, textBlock1);

            attributesSetter.Apply(textElement1);

            textElement1.AddToModel();

            // The sign of the XY angle from the centerline direction to the width direction shows
            // which side of the centerline the edge lies on, and picks the station label's
            // justification code.
            Angle edgeSideAngle = planeNormal.AngleToXY(stationTextVector);
            uint stationTextJustification;

            if (edgeSideAngle.Degrees < 0)
            {
                stationTextJustification = 1u;
            }
            else
            {
                stationTextJustification = 13u;
            }


            textStyle1.SetProperty(TextStyleProperty.Height, textSize);
            textStyle1.SetProperty(TextStyleProperty.Width, textSize);
            textStyle1.SetProperty(TextStyleProperty.JustificationType, stationTextJustification);

            TextBlock textBlock2 = new TextBlock(textStyle1, model);

            textBlock2.AppendText(text2);
            textBlock2.SetOrientation(orientation);
            textBlock2.SetUserOrigin(textPoint2);

            Element textElement2 = TextHandlerBase.CreateElement(null, textBlock2);

            attributesSetter.Apply(textElement2);

            textElement2.AddToModel();           
        }

        /// <summary>
        /// Places a point at distance length along lineSegment and intersects the plane through it,
        /// perpendicular to the segment, with every edge segment. Crossings inside a segment
        /// (parameter 0 to 1) become candidates from the station point, and the shortest is
        /// returned; crossings 3 and 7 away give width 3. With no crossing it returns false, and
        /// width still starts at the station point.
        /// </summary>
        public static bool GetWidth(DSegment3d lineSegment, List<DSegment3d> edgeSegments, double length, out DSegment3d width, out DVector3d planeNormal)
        {
            DSegment3d widthSegment = new DSegment3d(0, 0, 0, 0, 0, 0);
            List<DSegment3d> widthArr = new List<DSegment3d>();

            // Converts the distance to a fraction of the segment, e.g. 6 along a 16-long segment
            // gives 0.375.
            double fraction = length / lineSegment.Length;

            DPoint3d pointAtFraction = lineSegment.PointAtFraction(fraction);
            DVector3d lineVector = new DVector3d(lineSegment.StartPoint, lineSegment.EndPoint);
            DPlane3d plane = new DPlane3d(pointAtFraction, lineVector);

            planeNormal = plane.Normal;


            widthSegment.StartPoint = pointAtFraction;


            foreach (DSegment3d elSegment3d in edgeSegments)
            {
                double param;
                DPoint3d intersectionPoint;
                DPlane3d.Intersect(plane, elSegment3d, out param, out intersectionPoint);

                if (param >= 0 && param <= 1)
                {

                    widthSegment.EndPoint = intersectionPoint;

                    widthArr.Add(widthSegment);
                }
            }

            if (widthArr.Count == 0)
            {
                width = widthSegment;
                return false;
            }
            else
            {
                width = widthArr[0];

                for (int i = 0; i < widthArr.Count; i++)
                {
                    if (widthArr[i].Length < width.Length)
                    {
                        width = widthArr[i];
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Called by the dialog before the tool is installed; only the step is converted to UORs
        /// here.
        /// </summary>
        public static void GetFromDialog(double step, double textSize, int dimension)
        {
            dimension0 = dimension;
            step0 = step * Uor();
            textSize0 = textSize;
        }

        /// <summary>
        /// Turns the edge's points into consecutive segments: n points give n-1 segments, and fewer
        /// than two points give none.
        /// </summary>
        public static List<DSegment3d> GetEdgeSegments(Element element)
        {
            List<DPoint3d> vertices = GetVertices(element);

            List<DSegment3d> elSegments = new List<DSegment3d>();
            DSegment3d elSegment = new DSegment3d();

            for (int i = 0; i < vertices.Count-1; i++)
            {
                elSegment.StartPoint = vertices[i];
                elSegment.EndPoint = vertices[i+1];

                elSegments.Add(elSegment);
            }

            return elSegments;
        }


    }
}
