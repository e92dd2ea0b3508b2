/*
 * Paints one or more line series scaled to the largest value, with optional axes, on a MAUI
 * canvas. Draw either shows a centred message when there are no series or computes the maximum
 * value, reserves a margin for axis labels, and draws the axes and then the lines. The y scale
 * comes from GetStepValues, which rounds the maximum up to a tick boundary, and DrawAxes and
 * DrawLineSeries both use the top tick so lines line up with the labels. X positions come from the
 * first series' point count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;
using ValroLio.Mobile.Controls.Graphs.LineSeries.Models;
using Font = Microsoft.Maui.Graphics.Font;

namespace ValroLio.Mobile.Controls
{
    /// <summary>
    /// Until the owning view first copies its settings in, these defaults apply and the null series
    /// list shows the no-data message.
    /// </summary>
    class LineSeriesGraphDrawable : IDrawable
    {
        public List<LineSeriesData> LineSeriesData { get; set; }
        public bool UseDashedLines { get; set; }
        public bool ShowAxes { get; set; } = true;
        public Color AxesColour { get; set; } = Colors.White;
        public float AxisFontSize { get; set; } = 12;
        public string NoDataMessage { get; set; } = "No data";
        public bool ShouldShowNoDataMessage { get; set; } = true;

        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            if (LineSeriesData == null || LineSeriesData.Count == 0)
            {
                if (ShouldShowNoDataMessage)
                {
                    ShowNoDataMessage(canvas, dirtyRect);
                }
                return;
            }

            double maxValue = GetMaxDataValue();
            // The margin is both the left gap for y labels and the bottom gap for x labels;
            // without axes the plot uses the full area.
            float axusSize = ShowAxes ? CalculateAxisSize(canvas) : 0;
            float axesStartX = axusSize;
            float axesStartY = dirtyRect.Height - axusSize;

            if (ShowAxes)
            {
                DrawAxes(canvas, dirtyRect, axusSize, axesStartX, axesStartY);
            }

            DrawLineSeries(canvas, dirtyRect, maxValue, axusSize, axesStartX, axesStartY);
        }

        /// <summary>
        /// Chooses a tick spacing from the ratio of the value to its power of ten; for 350 and
        /// denominator 100 the ratio 3.5 gives 4*100/8 = 50. Values under 10 have denominator 1 and
        /// use a step of 2 from 7 upward, else 1.
        /// </summary>
        private static double GetStepValue(double value, double denominator)
        {
            double stepValue;
            if (denominator > 1)
            {
                double remained = value / denominator;
                stepValue =
                    remained > 4 ? denominator :
                    remained <= 4 && remained > 3 ? 4 * denominator / 8 :
                    remained <= 3 && remained > 2 ? 3 * denominator / 6 :
                    remained <= 2 && remained > 1.5 ? 2 * denominator / 5 :
                    remained <= 1.5 && remained > 1 ? denominator / 5 : denominator;
            }
            else
            {
                stepValue = value >= 7 ? 2 : 1;
            }
            return stepValue;
        }

        /// <summary>
        /// Margin is the widest of the largest value's label and half of the first and last
        /// category labels, plus 20%.
        /// </summary>
        private float CalculateAxisSize(ICanvas canvas)
        {
            List<float> maxSizes = new()
            {
                canvas.GetStringSize(GetMaxDataValue().ToString(), Font.Default, AxisFontSize).Width
            };

            var pointsCollection = LineSeriesData.First().DataSet;
            if (pointsCollection.Count > 0)
            {
                maxSizes.Add(canvas.GetStringSize(pointsCollection.First().Category, Font.Default, AxisFontSize).Width / 2);
                maxSizes.Add(canvas.GetStringSize(pointsCollection.Last().Category, Font.Default, AxisFontSize).Width / 2);
            }

            return maxSizes.Max(x => x) * 1.20f;
        }

        private void DrawLineSeries(ICanvas canvas, RectF dirtyRect, double maxValue, float axesSize, float startX, float startY)
        {
            // Points are spread evenly across the width minus a margin on each side, using the
            // first series' point count for every series.
            float stepX = (dirtyRect.Width - (axesSize * 2)) / (LineSeriesData.First().DataSet.Count - 1);
            // With axes the scale uses the top tick, e.g. 400 for a maximum of 350, so the highest
            // point sits below the top tick; without axes the maximum value reaches the top.
            double stepY = ShowAxes ? (dirtyRect.Height - axesSize) / GetStepValues(maxValue).Max(x => x) : (dirtyRect.Height - axesSize) / maxValue;

            var first = true;
            int dashNumber = 0;
            foreach (var series in LineSeriesData)
            {
                // The first series is drawn without setting a dash pattern; later series get gaps
                // growing by 2 each: {2,2}, then {4,4}, and so on.
                if (UseDashedLines && !first)
                {
                    canvas.StrokeDashPattern = new float[] { dashNumber * 2, dashNumber * 2 };
                }
                canvas.StrokeColor = series.Colour;

                // Joins each point to the next, with y measured upward from the x axis.
                for (int i = 0; i < series.DataSet.Count - 1; i++)
                {
                    canvas.DrawLine(startX + i * stepX,
                                    startY - (float)series.DataSet[i].Value * (float)stepY,
                                    startX + (i + 1) * stepX,
                                    startY - (float)series.DataSet[i + 1].Value * (float)stepY
                                   );
                }

                first = false;
                dashNumber++;
            }
        }

        private void DrawAxes(ICanvas canvas, RectF dirtyRect, float axesSize, float startX, float startY)
        {
            // Category labels are placed 2.5 font sizes below the x axis.
            float axisFontSpace = AxisFontSize * 2.5f;
            var categories = LineSeriesData.First().DataSet.Select(x => x.Category).ToList();
            float stepX = (dirtyRect.Width - (axesSize * 2)) / (categories.Count - 1);
            var yAxisSteps = GetStepValues(GetMaxDataValue());

            canvas.StrokeColor = AxesColour;
            canvas.FontColor = AxesColour;
            canvas.FontSize = AxisFontSize;
            canvas.DrawLine(axesSize, 0, axesSize, dirtyRect.Height - axesSize);
            canvas.DrawLine(axesSize, dirtyRect.Height - axesSize, dirtyRect.Width - axesSize, dirtyRect.Height - axesSize);

            // Ticks divide the axis height evenly, so the last tick lands at the top edge,
            // matching the scale used in DrawLineSeries.
            for (int item = 1; item <= yAxisSteps.Count; item++)
            {
                float stepY = startY - (item * (startY / yAxisSteps.Count));
                canvas.DrawLine(startX, stepY, startX - 3, stepY);
                // Labels end 5 units left of the 3-unit tick and move down by half the font size
                // to sit level with it.
                canvas.DrawString(yAxisSteps[item - 1].ToString(), startX - 5, stepY + (AxisFontSize / 2), HorizontalAlignment.Right);
            }

            for (int item = 0; item < categories.Count; item++)
            {
                float stepX2 = startX + (stepX * item);
                canvas.DrawLine(stepX2, startY, stepX2, startY - 3);
                canvas.DrawString(categories[item], stepX2, startY + axisFontSpace, HorizontalAlignment.Justified);
            }
        }

        /// <summary>
        /// Produces multiples of the step until one reaches past the value; for 350 and step 50 the
        /// loop adds 50 through 400, since 7*50 = 350 still passes the test. For 0 the list is just
        /// [1].
        /// </summary>
        private List<double> GetStepValues(double value)
        {
            var steps = new List<double>();
            // Digit count minus one of the whole part gives the power of ten, e.g. 350 has three
            // digits, so 100.
            int digitCount = Math.Floor(value).ToString().Length - 1;
            double denominator = Math.Pow(10, digitCount);
            double step = GetStepValue(value, denominator);
            int x;
            for (x = 1; (x - 1) * step <= value; x++)
            {
                steps.Add(x * step);
            }
            return steps;
        }

        /// <summary>
        /// Starts from 0, so all-negative data yields 0; null or empty data sets are skipped.
        /// </summary>
        private double GetMaxDataValue()
        {
            double maxLineSeriesValue = 0;
            foreach (var data in LineSeriesData)
            {
                if (data.DataSet != null && data.DataSet.Count > 0)
                {
                    double maxValue = data.DataSet.Max(x => x.Value);
                    maxLineSeriesValue = maxLineSeriesValue < maxValue ? maxValue : maxLineSeriesValue;
                }
            }
            return maxLineSeriesValue;
        }
        private void ShowNoDataMessage(ICanvas canvas, RectF dirtyRect)
        {
            canvas.FontColor = AxesColour;
            canvas.FontSize = AxisFontSize;
            // The message is drawn at the centre of the area in the axes colour and font size.
            canvas.DrawString(NoDataMessage, dirtyRect.Width / 2, dirtyRect.Height / 2, HorizontalAlignment.Center);
        }
    }
}
