/*
 * Declares a global-namespace enum of bar-type choices with explicit numbers, so reordering
 * members never changes their values.
 */
#region Using declarations
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.BarsTypes;
using NinjaTrader.Core.FloatingPoint;
#endregion

public enum SYRINEXPivotFinderBarTypes
{
    Minute = 4,
    Day = 5,
    Week = 6,
    Month = 7,
    Year = 8,
    /// <summary>
    /// Declared last but numbered 2, so it sorts before Minute by value.
    /// </summary>
    SYRINEXNoGapRangeBars = 2
}
