/*
 * Declares two enums for drawing tools: five text anchor positions, displayed through a converter
 * named by string, and an internal choice between time and price region highlighting.
 */
#region Using declarations
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Data;

#endregion

namespace NinjaTrader.NinjaScript.DrawingTools
{
    [TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
    public enum TextPosition
    {
        BottomLeft,
        BottomRight,
        Center,
        TopLeft,
        TopRight
    }

    internal enum RegionHighlightMode
    {
        Time,
        Price
    }
}
