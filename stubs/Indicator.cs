// Stand-in for the trading platform that hosts these indicators: the Indicator base that the
// platform gives every indicator, written from the indicators' calls. It holds the bars the
// platform feeds in and keeps what the indicators draw, alert and mail. It is not the platform.
#region Using declarations
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
#endregion

namespace NinjaTrader.NinjaScript
{
	public enum State
	{
		SetDefaults,
		Configure,
		DataLoaded,
		Historical,
		Terminated
	}

	public enum Calculate
	{
		OnBarClose
	}

	public enum Priority
	{
		Medium,
		High
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute
	{
	}

	/// <summary>
	/// One value of each bar of a bars series, read with the bar being processed at index 0 and
	/// older bars at higher indices.
	/// </summary>
	public class Series<T>
	{
		private readonly Indicators.Indicator owner;
		private readonly int barsIndex;
		private readonly List<T> values;

		public Series(Indicators.Indicator owner, int barsIndex, List<T> values)
		{
			this.owner = owner;
			this.barsIndex = barsIndex;
			this.values = values;
		}

		public T this[int barsAgo]
		{
			get { return values[owner.CurrentBars[barsIndex] - barsAgo]; }
		}
	}

	public class AlertEntry
	{
		public string Id { get; set; }
		public Priority Priority { get; set; }
		public string Message { get; set; }
		public string SoundFile { get; set; }
		public Brush BackBrush { get; set; }
		public Brush ForeBrush { get; set; }
	}
}

namespace NinjaTrader.NinjaScript.Indicators
{
	public class Indicator
	{
		// An alert id is held back until this time, unless RearmAlert re-arms it sooner.
		private readonly Dictionary<string, DateTime> alertHeldUntil = new Dictionary<string, DateTime>();

		public string Name { get; set; }
		public string Description { get; set; }
		public Calculate Calculate { get; set; }
		public bool ArePlotsConfigurable { get; set; }
		public bool IsOverlay { get; set; }
		public bool IsAutoScale { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool DrawHorizontalGridLines { get; set; }
		public bool DrawVerticalGridLines { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public ScaleJustification ScaleJustification { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }

		public State State { get; set; }
		// Set by VendorLicense when the licence server refuses; the platform starts nothing then.
		public string LicenseRefusal { get; private set; }
		public Instrument Instrument { get; set; }
		public ChartControl ChartControl { get; set; }
		public readonly List<UIElement> UserControlCollection = new List<UIElement>();
		public readonly Dictionary<string, DrawingTool> DrawObjects = new Dictionary<string, DrawingTool>();
		public readonly List<AlertEntry> Alerts = new List<AlertEntry>();

		// Series 0 is the chart's own bars; AddDataSeries adds the next.
		public readonly List<Bars> BarsArray = new List<Bars>();
		public readonly List<int> CurrentBars = new List<int>();
		public readonly List<Series<DateTime>> Times = new List<Series<DateTime>>();
		public readonly List<Series<double>> Opens = new List<Series<double>>();
		public readonly List<Series<double>> Highs = new List<Series<double>>();
		public readonly List<Series<double>> Lows = new List<Series<double>>();
		public readonly List<Series<double>> Closes = new List<Series<double>>();
		public int BarsInProgress { get; set; }

		public Bars Bars
		{
			get { return BarsArray.Count > 0 ? BarsArray[0] : null; }
		}

		public BarsPeriod BarsPeriod
		{
			get { return Bars == null ? null : Bars.BarsPeriod; }
		}

		public int Count { get { return BarsArray[BarsInProgress].Count; } }
		public int CurrentBar { get { return CurrentBars[BarsInProgress]; } }
		public Series<DateTime> Time { get { return Times[BarsInProgress]; } }
		public Series<double> Open { get { return Opens[BarsInProgress]; } }
		public Series<double> High { get { return Highs[BarsInProgress]; } }
		public Series<double> Low { get { return Lows[BarsInProgress]; } }
		public Series<double> Close { get { return Closes[BarsInProgress]; } }

		public double TickSize
		{
			get { return Instrument.MasterInstrument.TickSize; }
		}

		public virtual string DisplayName
		{
			get { return Name; }
		}

		protected virtual void OnStateChange() { }
		protected virtual void OnBarUpdate() { }
		protected virtual void OnMarketData(MarketDataEventArgs marketDataUpdate) { }
		protected virtual void OnRender(ChartControl chartControl, ChartScale chartScale) { }

		/// <summary>
		/// The stand-in's licence server refuses every licence, whatever the callback says.
		/// </summary>
		protected void VendorLicense(string vendor, string product, string url, string email, Func<bool> verify)
		{
			LicenseRefusal = "the licence of " + vendor + " for " + product + " was refused";
		}

		protected void AddDataSeries(BarsPeriodType barsPeriodType, int barsPeriodValue)
		{
			AddBars(new Bars(new BarsPeriod { BarsPeriodType = barsPeriodType, Value = barsPeriodValue }));
		}

		public void AddBars(Bars bars)
		{
			int index = BarsArray.Count;
			BarsArray.Add(bars);
			CurrentBars.Add(-1);
			Times.Add(new Series<DateTime>(this, index, bars.Times));
			Opens.Add(new Series<double>(this, index, bars.Opens));
			Highs.Add(new Series<double>(this, index, bars.Highs));
			Lows.Add(new Series<double>(this, index, bars.Lows));
			Closes.Add(new Series<double>(this, index, bars.Closes));
		}

		public void RemoveDrawObject(string tag)
		{
			DrawObjects.Remove(tag);
		}

		public void RemoveDrawObjects()
		{
			DrawObjects.Clear();
		}

		protected void Alert(string id, Priority priority, string message, string soundFile, int rearmSeconds, Brush backBrush, Brush foreBrush)
		{
			DateTime heldUntil;
			if (alertHeldUntil.TryGetValue(id, out heldUntil) && DateTime.Now < heldUntil)
				return;
			alertHeldUntil[id] = DateTime.Now.AddSeconds(rearmSeconds);
			Alerts.Add(new AlertEntry { Id = id, Priority = priority, Message = message, SoundFile = soundFile, BackBrush = backBrush, ForeBrush = foreBrush });
		}

		protected void RearmAlert(string id)
		{
			alertHeldUntil.Remove(id);
		}

		// There is no mail server here, so the mail is written to the console.
		protected void SendMail(string to, string subject, string text)
		{
			Console.WriteLine("Mail to " + to + ": " + subject + Environment.NewLine + text);
		}

		// There is no output window here, so the text is written to the console.
		protected void Print(object value)
		{
			Console.WriteLine(value);
		}

		protected void TriggerCustomEvent(Action<object> callback, object state)
		{
			callback(state);
		}
	}
}
