// Stand-in for the trading platform that hosts these indicators: its Draw methods, written from
// the indicators' calls. Each keeps a drawing object with what it was given under its tag on
// the indicator, where the platform would render it. It is not the platform and renders nothing.
#region Using declarations
using System;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.Indicators;
#endregion

namespace NinjaTrader.NinjaScript.DrawingTools
{
	/// <summary>
	/// A point of a drawing, anchored either a number of bars ago or at a time.
	/// </summary>
	public class ChartAnchor
	{
		public ChartAnchor(int barsAgo, double price)
		{
			BarsAgo = barsAgo;
			Price = price;
		}

		public ChartAnchor(DateTime time, double price)
		{
			Time = time;
			Price = price;
		}

		public int? BarsAgo { get; private set; }
		public DateTime? Time { get; private set; }
		public double Price { get; private set; }
	}

	public class DrawingTool
	{
		public string Kind { get; set; }
		public string Tag { get; set; }
		public ChartAnchor StartAnchor { get; set; }
		public ChartAnchor EndAnchor { get; set; }
		public bool IsAutoScale { get; set; }
		public Brush Stroke { get; set; }
		public Brush AreaBrush { get; set; }
		public int AreaOpacity { get; set; }
		public DashStyleHelper DashStyle { get; set; }
		public int Width { get; set; }
		public bool IsGlobal { get; set; }
		public string TemplateName { get; set; }
		public string Text { get; set; }
		public Brush TextBrush { get; set; }
		public TextPosition TextPosition { get; set; }
		public SimpleFont Font { get; set; }
	}

	public static class Draw
	{
		// A drawing replaces the one already kept under its tag.
		private static DrawingTool Keep(Indicator owner, DrawingTool tool)
		{
			owner.DrawObjects[tool.Tag] = tool;
			return tool;
		}

		private static DrawingTool Anchored(Indicator owner, string kind, string tag, ChartAnchor start, ChartAnchor end, bool isAutoScale, Brush stroke, DashStyleHelper dashStyle, int width)
		{
			return Keep(owner, new DrawingTool { Kind = kind, Tag = tag, StartAnchor = start, EndAnchor = end, IsAutoScale = isAutoScale, Stroke = stroke, DashStyle = dashStyle, Width = width });
		}

		private static DrawingTool Zone(Indicator owner, string tag, ChartAnchor start, ChartAnchor end, bool isAutoScale, Brush brush, Brush areaBrush, int areaOpacity)
		{
			return Keep(owner, new DrawingTool { Kind = "Rectangle", Tag = tag, StartAnchor = start, EndAnchor = end, IsAutoScale = isAutoScale, Stroke = brush, AreaBrush = areaBrush, AreaOpacity = areaOpacity });
		}

		/// <summary>
		/// Only the template's name and the global flag are kept here. The platform would give the
		/// drawing the look of that saved template and, when isGlobal is set, show it on every
		/// chart of the instrument. This stub reads no template and shows the drawing nowhere else.
		/// </summary>
		private static DrawingTool Templated(Indicator owner, string kind, string tag, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
		{
			return Keep(owner, new DrawingTool { Kind = kind, Tag = tag, StartAnchor = new ChartAnchor(startTime, startY), EndAnchor = new ChartAnchor(endTime, endY), IsGlobal = isGlobal, TemplateName = templateName });
		}

		public static DrawingTool Ray(Indicator owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush, DashStyleHelper dashStyle, int width)
		{
			return Anchored(owner, "Ray", tag, new ChartAnchor(startBarsAgo, startY), new ChartAnchor(endBarsAgo, endY), isAutoScale, brush, dashStyle, width);
		}

		public static DrawingTool Ray(Indicator owner, string tag, DateTime startTime, double startY, DateTime endTime, double endY, Brush brush, DashStyleHelper dashStyle, int width)
		{
			return Anchored(owner, "Ray", tag, new ChartAnchor(startTime, startY), new ChartAnchor(endTime, endY), false, brush, dashStyle, width);
		}

		public static DrawingTool Ray(Indicator owner, string tag, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
		{
			return Templated(owner, "Ray", tag, startTime, startY, endTime, endY, isGlobal, templateName);
		}

		public static DrawingTool Line(Indicator owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush, DashStyleHelper dashStyle, int width)
		{
			return Anchored(owner, "Line", tag, new ChartAnchor(startBarsAgo, startY), new ChartAnchor(endBarsAgo, endY), isAutoScale, brush, dashStyle, width);
		}

		public static DrawingTool Line(Indicator owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, Brush brush, DashStyleHelper dashStyle, int width)
		{
			return Anchored(owner, "Line", tag, new ChartAnchor(startTime, startY), new ChartAnchor(endTime, endY), isAutoScale, brush, dashStyle, width);
		}

		public static DrawingTool Rectangle(Indicator owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush, Brush areaBrush, int areaOpacity)
		{
			return Zone(owner, tag, new ChartAnchor(startBarsAgo, startY), new ChartAnchor(endBarsAgo, endY), isAutoScale, brush, areaBrush, areaOpacity);
		}

		public static DrawingTool Rectangle(Indicator owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, Brush brush, Brush areaBrush, int areaOpacity)
		{
			return Zone(owner, tag, new ChartAnchor(startTime, startY), new ChartAnchor(endTime, endY), isAutoScale, brush, areaBrush, areaOpacity);
		}

		public static DrawingTool Rectangle(Indicator owner, string tag, DateTime startTime, double startY, DateTime endTime, double endY, bool isGlobal, string templateName)
		{
			return Templated(owner, "Rectangle", tag, startTime, startY, endTime, endY, isGlobal, templateName);
		}

		public static DrawingTool TextFixed(Indicator owner, string tag, string text, TextPosition textPosition, Brush textBrush, SimpleFont font, Brush outlineBrush, Brush areaBrush, int areaOpacity)
		{
			return Keep(owner, new DrawingTool { Kind = "TextFixed", Tag = tag, Text = text, TextPosition = textPosition, TextBrush = textBrush, Font = font, Stroke = outlineBrush, AreaBrush = areaBrush, AreaOpacity = areaOpacity });
		}
	}
}
