// Stand-in for the trading platform that hosts these indicators: the platform's own types that
// the indicators name, written from their calls. It is not the platform; it only lets the
// indicators' code build and run. WPF's types are WPF's own.
#region Using declarations
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
#endregion

namespace NinjaTrader.Cbi
{
	public class Instrument
	{
		public string FullName { get; set; }
		public MasterInstrument MasterInstrument { get; set; }
	}

	public class MasterInstrument
	{
		public double TickSize { get; set; }

		public double RoundToTickSize(double price)
		{
			return Math.Round(price / TickSize) * TickSize;
		}

		/// <summary>
		/// The price is shown with as many decimals as the tick size has, so 0.25 gives 2.
		/// </summary>
		public string FormatPrice(double price)
		{
			string tick = ((decimal)TickSize).ToString(CultureInfo.InvariantCulture) + ".";
			return price.ToString("F" + tick.Split('.')[1].Length);
		}
	}
}

namespace NinjaTrader.Data
{
	/// <summary>
	/// The numbers are the ones the indicators' SYRINEXPivotFinderBarTypes casts depend on.
	/// </summary>
	public enum BarsPeriodType
	{
		Minute = 4,
		Day = 5,
		Week = 6,
		Month = 7,
		Year = 8
	}

	public class BarsPeriod
	{
		public BarsPeriodType BarsPeriodType { get; set; }
		public int Value { get; set; }

		// A type known only by its number, such as 21, is named by that number.
		public string BarsPeriodTypeName
		{
			get { return BarsPeriodType.ToString(); }
		}
	}

	/// <summary>
	/// One bars series, oldest bar first, as the platform loads it.
	/// </summary>
	public class Bars
	{
		public Bars(BarsPeriod barsPeriod)
		{
			BarsPeriod = barsPeriod;
		}

		public BarsPeriod BarsPeriod { get; private set; }
		public readonly List<DateTime> Times = new List<DateTime>();
		public readonly List<double> Opens = new List<double>();
		public readonly List<double> Highs = new List<double>();
		public readonly List<double> Lows = new List<double>();
		public readonly List<double> Closes = new List<double>();

		public int Count
		{
			get { return Closes.Count; }
		}
	}

	public enum MarketDataType
	{
		Last
	}

	public class MarketDataEventArgs : EventArgs
	{
		public MarketDataType MarketDataType { get; set; }
		public double Price { get; set; }
	}
}

namespace NinjaTrader.Gui
{
	public enum DashStyleHelper
	{
		Solid,
		Dash
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CategoryOrderAttribute : Attribute
	{
		public CategoryOrderAttribute(string category, int order)
		{
			Category = category;
			Order = order;
		}

		public string Category { get; private set; }
		public int Order { get; private set; }
	}

	/// <summary>
	/// Brushes are saved as XAML, so any WPF brush comes back as it was.
	/// </summary>
	public static class Serialize
	{
		public static string BrushToString(Brush brush)
		{
			return XamlWriter.Save(brush);
		}

		public static Brush StringToBrush(string text)
		{
			return (Brush)XamlReader.Parse(text);
		}
	}
}

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification
	{
		Right
	}

	/// <summary>
	/// The chart an indicator is on. Its Dispatcher is the WPF dispatcher of the thread that made it.
	/// </summary>
	public class ChartControl : DispatcherObject
	{
	}

	public class ChartScale
	{
	}
}

namespace NinjaTrader.Gui.Tools
{
	public class SimpleFont
	{
		public SimpleFont(string family, double size)
		{
			Family = family;
			Size = size;
		}

		public string Family { get; set; }
		public double Size { get; set; }
		public bool Bold { get; set; }
	}
}

namespace NinjaTrader.Core
{
	public static class Globals
	{
		// The stand-in's install folder is the folder of the running program, and its user data
		// folder is the user's documents folder.
		public static readonly string InstallDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
		public static readonly string UserDataDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
	}
}

// Namespaces that the indicators' usings name and that hold nothing they call.
namespace NinjaTrader.Core.FloatingPoint { }
namespace NinjaTrader.Gui.NinjaScript { }
namespace NinjaTrader.NinjaScript.BarsTypes { }
