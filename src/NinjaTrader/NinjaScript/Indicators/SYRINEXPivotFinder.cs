/*
 * Draws support and resistance levels on a price chart from candle colour changes, on the chart's
 * own bars and, if enabled, on a second, higher-period series added in Configure. OnBarUpdate
 * waits until the bar index reaches Count - 2. It then clears and rebuilds the drawings for the
 * series being updated: ShowCurrent and ShowCurrentMTF scan back from the newest bar for a
 * staircase of unbroken levels, and ShowHistorical and ShowHistoricalMTF draw each past level up
 * to the bar that closed through it. ShowCurrent leaves the nearest levels in LastHigh and
 * LastLow, which CheckForBrokenPivots reads on the next pass to raise alerts. The class also acts
 * as its own type descriptor, so the property grid hides settings that the current toggles make
 * irrelevant.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// The grid sorts groups by these numbers, not by declaration order, so the higher time frame
	/// group (3) shows before Pivot Alerts (4) and Immediate Pivots (10).
	/// </summary>
	[CategoryOrder("Higher Time Frame Data Series", 2)]
	[CategoryOrder("HTF Line Parameters", 3)]
	[CategoryOrder("Set up", 30)]
	[CategoryOrder("Pivot Alerts", 4)]
	[CategoryOrder("Plots", 50)]
	[CategoryOrder("Immediate Pivots", 10)]
	[CategoryOrder("Visual", 40)]
	[CategoryOrder("Data Series", 20)]
	
    public class SYRINEXPivotFinder : Indicator, ICustomTypeDescriptor
    {
		public SYRINEXPivotFinder()
		{
			VendorLicense("TorteLio", "SYRINEXPivotFinder", "www.contoso-pivots.example", "support@contoso-pivots.example", () =>
			{
			  return true;
			});
		}

		[Display(Name="SYRINEX Version", Order = 0, GroupName = "Version")]
		[Browsable(true)]
		public string SYRINEXVersion
		{
		    get { return syrinexVersion; }
		    set {  }
		}

		/// <summary>
		/// Prunes the property list the grid is about to show. For Day, Week, Month and Year series
		/// it forces barPeriod to 1 and removes that row, so those types load one-unit bars.
		/// Turning a feature toggle off removes the rows that only matter while it is on. Because
		/// the toggles carry RefreshProperties.All, flipping one makes the grid ask again and the
		/// rows come back. This runs on every grid query, so the barPeriod write happens there too,
		/// not only when the user edits the value.
		/// </summary>
		private void ModifyProperties(PropertyDescriptorCollection col)
        {
			if(barType == SYRINEXPivotFinderBarTypes.Day || barType == SYRINEXPivotFinderBarTypes.Week || 
					barType == SYRINEXPivotFinderBarTypes.Month || barType == SYRINEXPivotFinderBarTypes.Year)
			{
				barPeriod = 1;
				col.Remove(col.Find("barPeriod", true));
			}
			if(!ShowImmediatePivots)
			{
				col.Remove(col.Find("PHColor", true));
				col.Remove(col.Find("PHDashStyle", true));
				col.Remove(col.Find("PHWidth", true));
				col.Remove(col.Find("PLColor", true));
				col.Remove(col.Find("PLDashStyle", true));
				col.Remove(col.Find("PLWidth", true));
				col.Remove(col.Find("MaxLines", true));
				col.Remove(col.Find("ShowHistoricalSwitch", true));
				col.Remove(col.Find("ShowPivotZones", true));
				col.Remove(col.Find("ZoneColorOpacity", true));
				col.Remove(col.Find("ZoneWidth", true));
			}
			if(!ShowPivotZones)
			{
				col.Remove(col.Find("ZoneColorOpacity", true));
				col.Remove(col.Find("ZoneWidth", true));
			}
			if(!ShowMTFPivots)
			{
				col.Remove(col.Find("barType", true));
				col.Remove(col.Find("barPeriod", true));
				col.Remove(col.Find("PHColorMTF", true));
				col.Remove(col.Find("PHDashStyleMTF", true));
				col.Remove(col.Find("PHWidthMTF", true));
				col.Remove(col.Find("PLColorMTF", true));
				col.Remove(col.Find("PLDashStyleMTF", true));
				col.Remove(col.Find("PLWidthMTF", true));
				col.Remove(col.Find("MaxLinesMTF", true));
				col.Remove(col.Find("ShowHistoricalSwitchMTF", true));
				col.Remove(col.Find("ShowPivotZonesMTF", true));
				col.Remove(col.Find("ZoneColorOpacityMTF", true));
				col.Remove(col.Find("ZoneWidthMTF", true));
				col.Remove(col.Find("ShowWarnings", true));
				col.Remove(col.Find("ShowHistoricalMTFSwitch", true));
			}
			if(!ShowPivotZonesMTF)
			{
				col.Remove(col.Find("ZoneColorOpacityMTF", true));
				col.Remove(col.Find("ZoneWidthMTF", true));
			}
        }
        /// <summary>
        /// These interface members forward to TypeDescriptor for the class type; only the
        /// GetProperties overload that takes attribute filters adds its own step.
        /// </summary>
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(GetType()); }
        public string GetClassName() { return TypeDescriptor.GetClassName(GetType()); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(GetType()); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(GetType());  }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(GetType()); }
        public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(GetType()); }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(GetType(), editorBaseType); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(GetType(), attributes); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(GetType()); }
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            // The descriptors are copied into a new collection built from an array, so
            // ModifyProperties can remove entries from it without touching the collection
            // TypeDescriptor returned.
            PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(GetType(), attributes);
            PropertyDescriptor[] arr = new PropertyDescriptor[coll.Count];
            coll.CopyTo(arr, 0);
            var retColl = new PropertyDescriptorCollection(arr);
            ModifyProperties(retColl);
            return retColl;
        }
        public PropertyDescriptorCollection GetProperties() { return  TypeDescriptor.GetProperties(GetType());  }
        /// <summary>
        /// Returning this tells the grid that the indicator instance owns the properties, so edits
        /// are written straight onto it.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

		public override string DisplayName
		{
			get { return Name; }
		}

		#region Properties

	   private string syrinexVersion = @"2.3 - 11/22/2019";

        /// <summary>
        /// Scan state shared by ShowCurrent and ShowCurrentMTF. PrevHigh and PrevLow hold the last
        /// level accepted during a backward scan and are reset at the start of each scan, so the
        /// two scans do not disturb each other.
        /// </summary>
        private double PrevHigh;
        private double PrevLow;
        /// <summary>
        /// Nearest level on each side from the last ShowCurrent pass; 0 means that side found no
        /// level. CheckForBrokenPivots reads these before the next pass overwrites them.
        /// </summary>
        private double LastHigh;
        private double LastLow;
        /// <summary>
        /// Number of levels found so far on the side being scanned, compared against Maxlines or
        /// MaxlinesMTF.
        /// </summary>
        private int linecount;
        private bool GenerateAlert;
        /// <summary>
        /// Lets CheckForNewPivots skip its first run, so the first qualifying bar after load raises
        /// no alert.
        /// </summary>
        private bool FirstTime = true;

      
		/// <summary>
		/// Master switch for drawing on the chart's own bars. RefreshProperties.All makes the grid
		/// query again after a change, so ModifyProperties can hide or show the rows below it.
		/// </summary>
		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Show Immediate Pivots", Description = "Show Immediate Pivots", Order = 0, GroupName = "Immediate Pivots")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ShowImmediatePivots
		{ get; set; }

		[NinjaScriptProperty]
		[Browsable(true)]
		[XmlIgnore]
		[Display(Name = "Pivot High Color", Description = "Pivot High Line Color", Order = 1, GroupName = "Immediate Pivots")]
		public Brush PHColor
		{
			get { return pHColor; }
			set { pHColor = value; }
		}

		/// <summary>
		/// Brush values are marked XmlIgnore, so this hidden string form, built with
		/// Serialize.BrushToString, is what gets saved and restored. The other *Serialize
		/// properties follow the same pattern.
		/// </summary>
		[Browsable(false)]
		public string PHColorSerialize
		{
			get { return Serialize.BrushToString(PHColor); }
			set { PHColor = Serialize.StringToBrush(value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot High Line Style", Description = "Pivot High Line Style", Order = 2, GroupName = "Immediate Pivots")]
		public DashStyleHelper PHDashStyle
		{
			get { return pHDashStyle; }
			set { pHDashStyle = value; }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot High Line Width", Description = "Pivot High Line Width", Order = 3, GroupName = "Immediate Pivots")]
		public int PHWidth
		{
			get { return pHWidth; }
			// Negative widths are clamped to 0 here, while the higher time frame widths clamp to
			// at least 1.
			set { pHWidth = Math.Max(0, value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[XmlIgnore]
		[Display(Name = "Pivot Low Color", Description = "Pivot Low Line Color", Order = 4, GroupName = "Immediate Pivots")]
		public Brush PLColor
		{
			get { return pLColor; }
			set { pLColor = value; }
		}

		[Browsable(false)]
		public string PLColorSerialize
		{
			get { return Serialize.BrushToString(PLColor); }
			set { PLColor = Serialize.StringToBrush(value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot Low Line Style", Description = "Pivot Low Line Style", Order = 5, GroupName = "Immediate Pivots")]
		public DashStyleHelper PLDashStyle
		{
			get { return pLDashStyle; }
			set { pLDashStyle = value; }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot Low Line Width", Description = "Pivot Low Line Width", Order = 6, GroupName = "Immediate Pivots")]
		public int PLWidth
		{
			get { return pLWidth; }
			set { pLWidth = Math.Max(0, value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Number of lines shown above/below price", Description = "Maximum number of lines above and below current price", Order = 7, GroupName = "Immediate Pivots")]
		[Range(0, 10)]
		public int Maxlines
		{
			// The upper bound of 10 matches the removal loop in ShowCurrent, which clears tags 1
			// through 10. With 0 nothing is drawn, but the first level on each side is still found
			// and stored in LastHigh and LastLow for the broken-pivot check.
			get { return maxlines; }
			set { maxlines = Math.Max(0, value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Show Historical Pivot Lines:", Description = "Show Historical Pivot Lines.", Order = 9, GroupName = "Immediate Pivots")]
		public bool ShowHistoricalSwitch
		{
			get { return showHistoricalSwitch; }
			set { showHistoricalSwitch = value; }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Show As Pivot Zones:", Description = "Show Pivot Zones.", Order = 10, GroupName = "Immediate Pivots")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ShowPivotZones
		{get; set;}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Zone Color Opacity:", Description = "Zone Color Opacity.", Order = 11, GroupName = "Immediate Pivots")]
		public int ZoneColorOpacity
		{ get; set; }

		/// <summary>
		/// At 0 a zone spans from the pivot level to the wick extreme of the two pivot bars. Above
		/// 0 it is a band of roughly this many ticks centred on the level (see ShowCurrent).
		/// </summary>
		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Zone Width in Ticks:", Description = "Zone Width in Ticks:", Order = 12, GroupName = "Immediate Pivots")]
		public int ZoneWidth
		{ get; set; }

		
		[NinjaScriptProperty]
		[Display(Name = "Show Higher Time Frame Pivots", Order = 0, GroupName = "HTF Line Parameters")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.All)]
		public bool ShowMTFPivots
		{ get; set; }
		
		/// <summary>
		/// Configure casts these enum values straight to BarsPeriodType, so each member's number
		/// must match the platform's bar type number. The no-gap range member is the one exception,
		/// and it is mapped to 21.
		/// </summary>
		[NinjaScriptProperty]
		[Display(Name = "Bar Type", GroupName = "HTF Line Parameters",Order = 1)]		
		[RefreshProperties(RefreshProperties.All)]		
		public SYRINEXPivotFinderBarTypes barType { get; set; }		
		
		/// <summary>
		/// Forced to 1 and hidden for Day, Week, Month and Year bar types by ModifyProperties.
		/// </summary>
		[NinjaScriptProperty]
		[Display(Name = "Bar Period", GroupName = "HTF Line Parameters", Order = 2)]	
		[Range(1, int.MaxValue)]				
		public int barPeriod { get; set; }

		[NinjaScriptProperty]
		[Browsable(true)]
		[XmlIgnore]
		[Display(Name = "Pivot High Color", Description = "Pivot High Line Color", Order = 11, GroupName = "HTF Line Parameters")]
		public Brush PHColorMTF
		{
			get { return pHColorMTF; }
			set { pHColorMTF = value; }
		}

		[Browsable(false)]
		public string PHColorMTFSerialize
		{
			get { return Serialize.BrushToString(PHColorMTF); }
			set { PHColorMTF = Serialize.StringToBrush(value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot High Line Style", Description = "Pivot High Line Style", Order = 12, GroupName = "HTF Line Parameters")]
		public DashStyleHelper PHDashStyleMTF
		{
			get { return pHDashStyleMTF; }
			set { pHDashStyleMTF = value; }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot High Line Width", Description = "Pivot High Line Width", Order = 13, GroupName = "HTF Line Parameters")]
		public int PHWidthMTF
		{
			get { return pHWidthMTF; }
			set { pHWidthMTF = Math.Max(1, value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[XmlIgnore]
		[Display(Name = "Pivot Low Color", Description = "Pivot Low Line Color", Order = 14, GroupName = "HTF Line Parameters")]
		public Brush PLColorMTF
		{
			get { return pLColorMTF; }
			set { pLColorMTF = value; }
		}

		[Browsable(false)]
		public string PLColorMTFSerialize
		{
			get { return Serialize.BrushToString(PLColorMTF); }
			set { PLColorMTF = Serialize.StringToBrush(value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot Low Line Style", Description = "Pivot Low Line Style", Order = 15, GroupName = "HTF Line Parameters")]
		public DashStyleHelper PLDashStyleMTF
		{
			get { return pLDashStyleMTF; }
			set { pLDashStyleMTF = value; }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Pivot Low Line Width", Description = "Pivot Low Line Width", Order = 16, GroupName = "HTF Line Parameters")]
		public int PLWidthMTF
		{
			get { return pLWidthMTF; }
			set { pLWidthMTF = Math.Max(1, value); }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Number of lines shown above/below price", Description = "Maximum number of lines above/below current price", Order = 17, GroupName = "HTF Line Parameters")]
		[Range(0, 10)]
		public int MaxlinesMTF
		{
			get { return maxlinesMTF; }
			set { maxlinesMTF = Math.Max(0, value); }
		}

		/// <summary>
		/// Controls only the corner text drawn when the loaded higher time frame data yields fewer
		/// levels than MaxlinesMTF.
		/// </summary>
		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Show Warnings", Description = "Show warnings if not enough data is loaded in chart to draw all pivots", Order = 18, GroupName = "HTF Line Parameters")]
		public bool ShowWarnings
		{ get; set; }

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Show Historical HTF Pivot Lines:", Description = "Show Historical HTF Pivot Lines.", Order = 19, GroupName = "HTF Line Parameters")]
		public bool ShowHistoricalMTFSwitch
		{
			get { return showHistoricalMTFSwitch; }
			set { showHistoricalMTFSwitch = value; }
		}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Show As Pivot Zones:", Description = "Show Pivot Zones.", Order = 20, GroupName = "HTF Line Parameters")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ShowPivotZonesMTF
		{get; set;}

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Zone Color Opacity:", Description = "Zone Color Opacity.", Order = 21, GroupName = "HTF Line Parameters")]
		public int ZoneColorOpacityMTF
		{ get; set; }

		[NinjaScriptProperty]
		[Browsable(true)]
		[Display(Name = "Zone Width in Ticks:", Description = "Zone Width in Ticks:", Order = 22, GroupName = "HTF Line Parameters")]
		public int ZoneWidthMTF
		{ get; set; }
		

		/// <summary>
		/// The alert settings are hidden from the grid and default to off, so alerts fire only when
		/// these flags are set to true some other way.
		/// </summary>
		[NinjaScriptProperty]
		[Browsable(false)]
		[Display(Name = "Alert when new pivot is formed:", Description = "Alert when new pivot line is created.", Order = 1, GroupName = "Pivot Alerts")]
		public bool NewPivotAlert
		{
			get { return newPivotAlert; }
			set { newPivotAlert = value; }
		}

		[NinjaScriptProperty]
		[Browsable(false)]
		[Display(Name = "Alert when pivot is broken:", Description = "Alert when pivot line is broken.", Order = 2 , GroupName = "Pivot Alerts")]
		public bool BrokenPivotAlert
		{
			get { return brokenPivotAlert; }
			set { brokenPivotAlert = value; }
		}


		/// <summary>
		/// The converter offers the .wav names found in the platform sounds folder. When an alert
		/// fires, the chosen name is appended to that folder path.
		/// </summary>
		[NinjaScriptProperty]
		[TypeConverter(typeof(SoundFilesConverter))]
		[Browsable(false)]
		[Display(Name = "Alerts Sound File:", Description = "Name of sound file from the NinjaTrader sound directory to use for alert.", Order = 3, GroupName = "Pivot Alerts")]
		[RefreshProperties(RefreshProperties.All)]
		public string AlertSoundFile
		{
			get { return alertSoundFile; }
			set { alertSoundFile = value; }
		}

		/// <summary>
		/// The literal text None turns mail off; any other value is passed to SendMail as the
		/// recipient.
		/// </summary>
		[NinjaScriptProperty]
		[Browsable(false)]
		[Display(Name = "Mail Alert Messages To:", Description = "Enter email address to send alert message to.  'None' if not needed.", Order = 4, GroupName = "Pivot Alerts")]
		public string ToEmailAddress
		{
			get { return toEmailAddress; }
			set { toEmailAddress = value; }
		}

		// FIELDS

		private bool newPivotAlert;
		private bool brokenPivotAlert;
		private string alertSoundFile = "Alert4.wav";
		private string toEmailAddress = "None";

		#region DrawImmediatePivots Properties
		private bool showHistoricalSwitch;
		private bool showHistoricalMTFSwitch;
		private Brush pHColor = Brushes.Maroon;
		private Brush pLColor = Brushes.DarkSlateGray;
		private DashStyleHelper pHDashStyle;
		private DashStyleHelper pLDashStyle;
		private int pHWidth = 2;
		private int pLWidth = 2;
		private int maxlines = 2;
		#endregion

		#region DrawMTFPivots Properties
		private Brush pHColorMTF = Brushes.Red;
		private Brush pLColorMTF = Brushes.Green;
		private DashStyleHelper pHDashStyleMTF = DashStyleHelper.Dash;
		private DashStyleHelper pLDashStyleMTF = DashStyleHelper.Dash;
		private int pHWidthMTF = 3;
		private int pLWidthMTF = 3;
		private int maxlinesMTF = 2;
		#endregion

		#endregion
		
		/// <summary>
		/// SetDefaults fills in the initial property values. Configure adds the second series,
		/// which becomes BarsInProgress 1 and index 1 in Closes, Opens, Highs, Lows and Times. The
		/// series is added even when ShowMTFPivots is off, so its data always loads.
		/// </summary>
		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"Contoso Academy Pivot Finder";
				Name										= " SYRINEXPivotFinder";
				// With OnBarClose, OnBarUpdate runs once per finished bar, so index 0 in the scans
				// is the last closed bar.
				Calculate									= Calculate.OnBarClose;
				ArePlotsConfigurable						= false;
				IsOverlay									= true;
				IsAutoScale									= false;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= false;
				DrawHorizontalGridLines						= true;
				DrawVerticalGridLines						= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				PaintPriceMarkers							= true;
				ShowMTFPivots								= false;
				ShowWarnings								= false;
				ShowImmediatePivots							= true;
				ShowPivotZones								= false;
				ZoneColorOpacity							= 20;
				ZoneWidth									= 0;
				ZoneColorOpacityMTF							= 20;
				ZoneWidthMTF								= 0;
				// Default higher time frame is 60-minute bars; it only loads with this period when
				// the user leaves these values unchanged.
				barType										= SYRINEXPivotFinderBarTypes.Minute;
				barPeriod									= 60;
			}
			else if (State == State.Configure)
			{
				// This member is mapped to bar type number 21, the same number
				// CheckForBrokenPivots and CheckForNewPivots label as NoGapRange in messages.
				if(barType == SYRINEXPivotFinderBarTypes.SYRINEXNoGapRangeBars)
				{
					AddDataSeries((BarsPeriodType)21, barPeriod);
				}
				else
					AddDataSeries((BarsPeriodType)barType, barPeriod);   // add a new data series									
			}			
		}

		/// <summary>
		/// Both checks compare the updating series' bar index with Count - 2, and any other bar
		/// returns at once. During loading this means the whole-chart scans below run only when the
		/// data is nearly all in, not once per historical bar. BarsInProgress 1 is the higher time
		/// frame series and 0 the chart's own.
		/// </summary>
		protected override void OnBarUpdate()
		{
			if(CurrentBars[BarsInProgress] != Count - 2)
				return;
			if(CurrentBar != Count - 2)
				return;
			
			if (BarsInProgress == 1)
			{
				if (ShowHistoricalMTFSwitch)
					ShowHistoricalMTF();

				if (ShowMTFPivots)
					ShowCurrentMTF();
			}
			

			if (BarsInProgress == 0 && ShowImmediatePivots) 
			{
				
				// Runs before ShowCurrent so it tests this bar's close against LastHigh and
				// LastLow from the previous pass, before ShowCurrent replaces them with levels
				// that may no longer include the broken one.
				CheckForBrokenPivots();
				
				if (ShowHistoricalSwitch)
					ShowHistorical();

				if (ShowImmediatePivots)
					ShowCurrent();
					
				// Runs last because it only compares the two newest bars and does not depend on
				// the scan results.
				CheckForNewPivots();
			}
		}
		
		#region Private methods

		/// <summary>
		/// Flags a break when the bar closes beyond the nearest stored level on either side.
		/// Example: LastHigh 105.25 and Close[0] 105.50 raise an alert, while LastHigh 0 never
		/// does. GenerateAlert is reset first because CheckForNewPivots also uses it.
		/// </summary>
		private void CheckForBrokenPivots()
		{
			GenerateAlert = false;

			 		
			// Zero means the last scan found no pivot on that side, so it must not count as a break.
			if (Close[0] > LastHigh && LastHigh != 0)
				GenerateAlert = true;
			
			if (Close[0] < LastLow && LastLow != 0)
				GenerateAlert = true;
			
			if (BrokenPivotAlert && GenerateAlert)
			{
				// The enum name is replaced by the fixed label NoGapRange when the series reports
				// bar type name 19 or 21.
				string bartype_ = BarsPeriod.BarsPeriodType.ToString();
				
				if(BarsPeriod.BarsPeriodTypeName == "19")
					bartype_ = "NoGapRange";
				
				if(BarsPeriod.BarsPeriodTypeName == "21")
					bartype_ = "NoGapRange";
				
				// The alert id is the current millisecond (0 to 999) as text and the rearm time is
				// 0 seconds. The sound path is the install folder's sounds directory plus
				// AlertSoundFile, the same folder SoundFilesList reads.
				Alert( DateTime.Now.Millisecond.ToString(), Priority.High, "Pivot Line Broken on " + BarsPeriod.Value + " " + bartype_, NinjaTrader.Core.Globals.InstallDir+@"\sounds\" + AlertSoundFile,
				0, Brushes.Yellow, Brushes.Black);
			
				if (ToEmailAddress != "None")
					SendMail(ToEmailAddress, "SYRINEXPivotFinder", "Pivot Line Broken on " + Instrument.FullName + " - " + BarsPeriod.Value + " " + bartype_);
			}
		}
		
		/// <summary>
		/// Flags a new pivot when the newest closed bar and the one before it have opposite
		/// colours: up after down, or down after up. Both tests are strict, so a bar whose close
		/// equals its open never triggers either one.
		/// </summary>
		private void CheckForNewPivots()
		{
			if (FirstTime) 
			{
				FirstTime = false;
				return;
			}
			
			GenerateAlert = false;
			 		
			if (Close[0] > Open[0] && Close[1] < Open[1])
				GenerateAlert = true;
			
			if (Close[0] < Open[0] && Close[1] > Open[1])
				GenerateAlert = true;
			
			if (NewPivotAlert && GenerateAlert)
			{
				string bartype_ = BarsPeriod.BarsPeriodType.ToString();
				
				if(BarsPeriod.BarsPeriodTypeName == "19")
					bartype_ = "NoGapRange";
				
				if(BarsPeriod.BarsPeriodTypeName == "21")
					bartype_ = "NoGapRange";
				
				Alert( DateTime.Now.Millisecond.ToString(), Priority.High, "New Pivot Line Formed on " + BarsPeriod.Value + " " + bartype_, NinjaTrader.Core.Globals.InstallDir+@"\sounds\" + AlertSoundFile,
				0, Brushes.Yellow, Brushes.Black);
			
				if (ToEmailAddress != "None")
					SendMail(ToEmailAddress, "SYRINEXPivotFinder", "New Pivot Line Formed on " + Instrument.FullName + " - " + BarsPeriod.Value + " " + bartype_);
			}
		}

		/// <summary>
		/// Rebuilds up to Maxlines resistance levels above the last close and as many support
		/// levels below it. Scanning from the newest bar back, a high pivot is an up bar followed
		/// by a down bar whose open sits above both Close[0] and the last accepted level. Its level
		/// is the larger of the down bar's open and the up bar's close. Because PrevHigh rises with
		/// each accepted level, each older line is higher than the one before it.
		/// </summary>
		private void ShowCurrent()
		{
			// Remove current pivot draw objects
			for (int i = 1; i < 11; i++)
			{
				RemoveDrawObject("PivotHigh" + i);
				RemoveDrawObject("PivotLow" + i);
				RemoveDrawObject("PHZone" + i);
				RemoveDrawObject("PLZone" + i);				
			}
			
			// Any exception ends the scan silently and keeps whatever was drawn so far.
			try
			{
				// Check for pivot down 
			    PrevHigh = Close[0];	
				linecount = 0;
				LastHigh = 0;

				// i is bars ago, so i + 1 is the older bar of the pair; stopping at Count - 2
				// keeps i + 1 inside the loaded bars.
				for (int i = 0; i < Count - 2; i++)
				{
					// Look for a pivot   
					if (Close[i + 1] >= Open[i + 1] && Open[i] >= Close[i] && Open[i] > Close[0] && Open[i] > PrevHigh)
					{ 
						// Example: Close[0] is 100, bar 4 is up (101 to 104) and bar 3 is down
						// (105 to 102). 105 is above 100 and above PrevHigh 100, so rank 1 sits at
						// max(105, 104) = 105, and older candidates must now open above 105.
						linecount += 1;
						
						if(linecount <= Maxlines)
						{
							if (ShowPivotZones)
							{
	
								// Start of Pivot Rectangle (UpPt) and Pivot Close (DownPt)
								var UpPt = Math.Max(Open[i], Close[i + 1]);
								// The band is centred on UpPt using integer halving: ZoneWidth 5
								// gives 5 / 2 = 2 ticks each side, a 4-tick band, and a width of 1
								// halves to 0, a flat zone. The end bar -20 places the right edge
								// 20 bars to the right of the current bar.
								if (ZoneWidth > 0) {
									Draw.Rectangle(this, "PHZone" + linecount, false, i+1, UpPt + ZoneWidth/2 * TickSize,-20, UpPt - ZoneWidth/2 * TickSize, Brushes.Transparent, PHColor, ZoneColorOpacity);
								}
								else
									Draw.Rectangle(this, "PHZone" + linecount, false, i+1, UpPt,-20, Math.Max(High[i], High[i + 1]), Brushes.Transparent, PHColor, ZoneColorOpacity);				
							}
							else
								Draw.Ray(this, "PivotHigh" + linecount, false, i + 1, Math.Max(Open[i], Close[i + 1]), 0, Math.Max(Open[i], Close[i + 1]), PHColor, PHDashStyle, PHWidth);
						}
						
						// The level is stored even past Maxlines so the staircase test keeps
						// working; LastHigh keeps only the nearest one.
						PrevHigh = Math.Max(Open[i], Close[i + 1]);
						if (linecount == 1)
							LastHigh = PrevHigh;
						
						// Setting i to Count ends the loop once one level beyond the limit has
						// been found.
						if (linecount > Maxlines)
							i = Count;			
					}
				}
			
				// Check for pivot up
			    PrevLow = Close[0];	
				// Mirror scan for support: a down bar followed by an up bar whose open is below
				// Close[0] and below the last accepted level. The level is the smaller of that
				// open and the older bar's close, so each older line is lower.
				linecount = 0;
				LastLow = 0;

				for (int i = 0; i < Count - 2; i++)
				{
					
					// Look for a pivot   
					if (Close[i + 1] <= Open[i + 1] && Open[i] <= Close[i] && Open[i] < Close[0] && Open[i] < PrevLow)
					{ 
						linecount += 1;
						
						if(linecount <= Maxlines)
						{
						
						
							if (ShowPivotZones)
							{
								// Start of Pivot Rectangle (DownPt) and Pivot Close (UpPt)
								var DownPt = Math.Min(Open[i], Close[i + 1]);
								// Same centring and integer halving as the high zone; without a
								// width the zone reaches down to the lower low of the two bars.
								if (ZoneWidth > 0) {
									Draw.Rectangle(this, "PLZone" + linecount, false, i+1, DownPt + ZoneWidth/2 * TickSize,-20, DownPt - ZoneWidth/2 * TickSize, Brushes.Transparent, PLColor, ZoneColorOpacity);
								}
								else
									Draw.Rectangle(this, "PLZone" + linecount, false, i+1, DownPt,-20, Math.Min(Low[i], Low[i + 1]), Brushes.Transparent, PLColor, ZoneColorOpacity);									
							}
							else
								Draw.Ray(this, "PivotLow" + linecount, false, i + 1, Math.Min(Open[i], Close[i + 1]), 0, Math.Min(Open[i], Close[i + 1]), PLColor, PLDashStyle, PLWidth);
						}
						
						
						PrevLow = Math.Min(Open[i], Close[i + 1]);
						if (linecount == 1)
							LastLow = PrevLow;

						if (linecount > Maxlines)
							i = Count;
					}	
				}			
			}
			catch {  }
		}
		/// <summary>
		/// Runs the same staircase scan as ShowCurrent on series 1, anchoring objects by time so
		/// they land on the right place among the chart's own bars. After each side, corner text
		/// warns when fewer than MaxlinesMTF levels turned up, and it is removed otherwise. This
		/// method never sets LastHigh or LastLow, so broken-pivot alerts follow only the chart's
		/// own levels.
		/// </summary>
		private void ShowCurrentMTF()
		{
			// Remove current pivot draw objects
			
			for (int i = 1; i < 11; i++)
			{
				RemoveDrawObject("MTFPivotHigh" + i);
				RemoveDrawObject("MTFPivotLow" + i);
				RemoveDrawObject("MTFPHZone" + i);
				RemoveDrawObject("MTFPLZone" + i);
			}
			
			try
			{
				// The right edge of every ray and zone is a time seven days past the local clock,
				// so the objects extend beyond the last bar.
				DateTime endTime = DateTime.Now;
				endTime = endTime.AddDays(7) ;

				// Check for pivot down 
			    PrevHigh = Closes[1][0];	
				linecount = 0;

				for (int i = 0; i < Count - 2; i++)
				{
					// Look for a pivot   
					if (Closes[1][i + 1] >= Opens[1][i + 1] && Opens[1][i] >= Closes[1][i] && Opens[1][i] > Closes[1][0] && Opens[1][i] > PrevHigh)
					{ 
						linecount += 1;
						if(linecount <= MaxlinesMTF)
						{
							if (ShowPivotZonesMTF)
							{
								var zoneTop = Math.Max(Highs[1][i], Highs[1][i + 1]);
								var anchor = Math.Max(Opens[1][i], Closes[1][i + 1]);
								// Unlike the immediate zones, this band is not centred: it hangs
								// ZoneWidthMTF ticks down from the higher high. For example, a
								// high of 110.00 with width 4 and tick size 0.25 gives a bottom at
								// 109.00. Without a width the zone spans from that high down to
								// the pivot level.
								if (ZoneWidthMTF > 0) {
									anchor = zoneTop - ZoneWidthMTF * TickSize;
									Draw.Rectangle(this, "MTFPHZone" + linecount, false, Times[1][i], zoneTop, endTime, anchor, Brushes.Transparent, PHColorMTF, ZoneColorOpacityMTF);
								}
								else
									Draw.Rectangle(this, "MTFPHZone" + linecount, false, Times[1][i], zoneTop, endTime, anchor, Brushes.Transparent, PHColorMTF, ZoneColorOpacityMTF);
																
							}
							else
								Draw.Ray(this, "MTFPivotHigh" + linecount, Times[1][i], Math.Max(Opens[1][i], Closes[1][i + 1]), endTime, Math.Max(Opens[1][i], Closes[1][i + 1]), PHColorMTF, PHDashStyleMTF, PHWidthMTF);
						}
						
						PrevHigh = Math.Max(Opens[1][i], Opens[1][i + 1]);

						if (linecount > MaxlinesMTF)
							i = Count;
					}
				}
				// After the loop linecount is at most MaxlinesMTF + 1, so a value below
				// MaxlinesMTF means the loaded data ran out before enough levels were found.
				if(linecount < MaxlinesMTF)
				{
					SimpleFont drawFont = new SimpleFont("Ariel", 12) { Size = 12, Bold = true };
					if(ShowWarnings)
						Draw.TextFixed(this, "MTFDataMsgAbove", "PivotFinder Warning - Chart requires more data to see "+MaxlinesMTF+" pivots above.\n", TextPosition.BottomRight, PHColorMTF, drawFont, Brushes.Transparent, Brushes.Transparent, 100);
				}
				else
				{	
					RemoveDrawObject("MTFDataMsgAbove");
				}
				
				// Check for pivot up
			    PrevLow = Closes[1][0];	
				linecount = 0;

				for (int i = 0; i < Count - 2; i++)
				{
					
					// Look for a pivot   
					if (Closes[1][i + 1] <= Opens[1][i + 1] && Opens[1][i] <= Closes[1][i] && Opens[1][i] < Closes[1][0] && Opens[1][i] < PrevLow)
					{ 
						linecount += 1;

						if(linecount <= MaxlinesMTF)
						{
							if (ShowPivotZonesMTF)
							{
								var anchor = Math.Min(Opens[1][i], Closes[1][i + 1]);
								var zoneBottom = Math.Min(Lows[1][i], Lows[1][i + 1]);
								if (ZoneWidthMTF > 0) {
									// Mirror of the high zone: the band rises ZoneWidthMTF ticks
									// from the lower low, or without a width reaches up to the
									// pivot level.
									anchor = zoneBottom + ZoneWidthMTF * TickSize;
									Draw.Rectangle(this, "MTFPLZone" + linecount, false, Times[1][i], anchor, endTime, zoneBottom, Brushes.Transparent, PLColorMTF, ZoneColorOpacityMTF);
								}
								else
									Draw.Rectangle(this, "MTFPLZone" + linecount, false, Times[1][i], anchor, endTime, zoneBottom, Brushes.Transparent, PLColorMTF, ZoneColorOpacityMTF);									
							}
							else
								Draw.Ray(this, "MTFPivotLow" + linecount, Times[1][i], Math.Min(Opens[1][i], Closes[1][i + 1]), endTime, Math.Min(Opens[1][i], Closes[1][i + 1]), PLColorMTF, PLDashStyleMTF, PLWidthMTF);
						}
						
						PrevLow = Math.Min(Opens[1][i], Opens[1][i + 1]);

						if (linecount > MaxlinesMTF)
							i = Count;
					}	
				}	
				if(linecount < MaxlinesMTF)
				{
					SimpleFont dwarningFont = new SimpleFont("Ariel", 12) { Size = 12, Bold = true };
					if(ShowWarnings)
						Draw.TextFixed(this, "MTFDataMsgBelow", "PivotFinder Warning - Chart requires more data to see "+MaxlinesMTF+" pivots below.", TextPosition.BottomRight, PLColorMTF, dwarningFont, Brushes.Transparent, Brushes.Transparent, 100);
				}
				else
				{	
					RemoveDrawObject("MTFDataMsgBelow");
				}
			}
			catch {  }
		}
	
		/// <summary>
		/// Draws every past pivot on the chart's own bars, each from its bar to the first later bar
		/// that closed beyond the down bar's open, or as a ray to the right if no bar has. Tags
		/// carry the bars-ago index, so the first loop clears the tags from the previous pass
		/// before anything is redrawn.
		/// </summary>
		private void ShowHistorical()
		{
			for (int i = 0; i < Count - 2; i++)
			{
				RemoveDrawObject("HPivotHigh" + i);
				RemoveDrawObject("HPivotLow" + i);
			}
			
			try
			{		
				// i counts bars ago starting from the oldest loaded bar. That bar has no older
				// neighbour for the two-bar test, so it is handled on its own: a line at its open
				// up to the first bar that closes above it.
				for (int i = CurrentBar; i > 0; i--)
				{
					// Historical Pivot Up Selection
					if (i == CurrentBar)
					{
						for (int j = i - 1; j > -1; j--)
						{
							if (Close[j] > Open[i] || j == 0)
							{
								Draw.Line(this, "HPivotHigh" + i, false, i, Open[i], j + 1, Open[i], PHColor, PHDashStyle, PHWidth);		
								j = 0;
							}
						}
					}
					
					else  if (Close[i + 1] >= Open[i + 1] && Open[i] >= Close[i])
					{
						// j walks forward in time (fewer bars ago) to find the break. Setting j to
						// 0 ends the inner loop after the draw, and reaching j == 0 without a
						// break also draws.
						for (int j = i - 1; j > -1; j--)
						{
							if (Close[j] > Open[i] || j == 0)
							{
								// Picks which close joins the down bar's open in the level. Open
								// 50, close 48 and older close 51 give Offset 1 and a level of
								// max(50, 51) = 51. With an older close of 47, Offset is 0 and the
								// level is max(50, 48) = 50.
								int Offset = 0;
									
								if(Close[i + 1] >= Close[i])
									Offset = 1;
								else
									Offset = 0;
								
								
								// Unbroken levels become rays so they keep extending as bars
								// arrive; broken ones end at the breaking bar j.
								if (j == 0)
									Draw.Ray(this, "HPivotHigh" + i, false, i + 1, Math.Max(Open[i], Close[i + Offset]), 0, Math.Max(Open[i], Close[i + Offset]), PHColor, PHDashStyle, PHWidth);
								else
									Draw.Line(this, "HPivotHigh" + i, false, i + 1, Math.Max(Open[i], Close[i + Offset]), j, Math.Max(Open[i], Close[i + Offset]), PHColor, PHDashStyle, PHWidth);		
								j = 0;
							}
						}
					}
				}
			
				// Mirror pass for support: the level ends at the first later bar that closes below
				// the up bar's open.
				for (int i = CurrentBar; i > 0; i--)
				{
					// Historical Pivot Down Selection
					if (i == CurrentBar)
					{
						for (int j = i - 1; j > -1; j--)
						{
							if (Close[j] < Open[i] || j == 0)
							{						
								Draw.Line(this, "HPivotLow" + i, false, i, Open[i], j + 1, Open[i], PLColor, PLDashStyle, PLWidth);		
								j = 0;
							}
						}
					}
					
					else if (Close[i+1] <= Open[i+1] && Open[i] <= Close[i])
					{
					
						for (int j = i - 1; j > -1; j--)
						{
							if (Close[j] < Open[i] || j == 0)
							{
								int Offset = 0;
									
								// Mirror of the high case: an older close at or below this bar's
								// close moves the level to the older close when that is lower than
								// the open.
								if(Close[i + 1] <= Close[i])
									Offset = 1;
								else
									Offset = 0;
								
								if (j == 0)
									Draw.Ray(this, "HPivotLow" + i, false, i + 1, Math.Min(Open[i], Close[i + Offset]), 0, Math.Min(Open[i], Close[i + Offset]), PLColor, PLDashStyle, PLWidth);
								else
									Draw.Line(this, "HPivotLow" + i, false, i + 1, Math.Min(Open[i], Close[i + Offset]), j, Math.Min(Open[i], Close[i + Offset]), PLColor, PLDashStyle, PLWidth);		
								j = 0;
							}
						}
					}
				}
			}
			catch {  }
		}

		/// <summary>
		/// Makes the same walk as ShowHistorical over series 1, with anchors given as Times[1]
		/// values so the lines match the chart's bars. Unbroken rays point at the chart's latest
		/// bar time, Times[0][0]. Nothing is removed beforehand; drawing with an existing tag
		/// replaces that object.
		/// </summary>
		private void ShowHistoricalMTF()
		{
			try
			{		
				for (int i = CurrentBars[1]; i > 0; i--)
				{
					// Historical Pivot Up Selection
					if (i == CurrentBars[1])
					{
						for (int j = i - 1; j > -1; j--)
						{
							if (Closes[1][j] > Opens[1][i] || j == 0)
							{
								Draw.Line(this, "HMTFPivotHigh" + i, false, Times[1][i], Opens[1][i], Times[1][j], Opens[1][i], PHColorMTF, PHDashStyleMTF, PHWidthMTF);
								j = 0;
							}
						}
					}
					else  if (Closes[1][i + 1] >= Opens[1][i + 1] && Opens[1][i] >= Closes[1][i])
					{
						for (int j = i - 1; j > -1; j--)
						{
							if (Closes[1][j] > Opens[1][i] || j == 0)
							{
								int Offset = 0;
									
								if(Closes[1][i + 1] >= Closes[1][i])
									Offset = 1;
								else
									Offset = 0;
								if (j == 0)
									Draw.Ray(this, "HMTFPivotHigh" + i, Times[1][i], Math.Max(Opens[1][i], Closes[1][i + Offset]), Times[0][0], Math.Max(Opens[1][i], Closes[1][i + Offset]), PHColorMTF, PHDashStyleMTF, PHWidthMTF);
								else
									Draw.Line(this, "HMTFPivotHigh" + i, false, Times[1][i], Math.Max(Opens[1][i], Closes[1][i + Offset]), Times[1][j], Math.Max(Opens[1][i], Closes[1][i + Offset]), PHColorMTF, PHDashStyleMTF, PHWidthMTF);		
								j = 0;
							}
						}
					}

						
				}
			
				for (int i = CurrentBars[1]; i > 0; i--)
				{
				
					// Historical Pivot Down Selection
					if (i == CurrentBars[1])
					{
						for (int j = i - 1; j > -1; j--)
						{
							if (Closes[1][j] < Opens[1][i] || j == 0)
							{						
								Draw.Line(this, "HMTFPivotLow" + i, false, Times[1][i], Opens[1][i], Times[1][j], Opens[1][i], PLColorMTF, PLDashStyleMTF, PLWidthMTF);
								j = 0;
							}
						}
					} 
					else  if (Closes[1][i + 1] <= Opens[1][i + 1] && Opens[1][i] <= Closes[1][i])
					{
						for (int j = i - 1; j > -1; j--)
						{
							if (Closes[1][j] < Opens[1][i] || j == 0)
							{
								int Offset = 0;
									
								if(Closes[1][i + 1] <= Closes[1][i])
									Offset = 1;
								else
									Offset = 0;
								if (j == 0)								
									Draw.Ray(this, "HMTFPivotLow" + i, Times[1][i], Math.Min(Opens[1][i], Closes[1][i + Offset]), Times[0][0], Math.Min(Opens[1][i], Closes[1][i + Offset]), PLColorMTF, PLDashStyleMTF, PLWidthMTF);
								else
									Draw.Line(this, "HMTFPivotLow" + i, false, Times[1][i], Math.Min(Opens[1][i], Closes[1][i + Offset]), Times[1][j], Math.Min(Opens[1][i], Closes[1][i + Offset]), PLColorMTF, PLDashStyleMTF, PLWidthMTF);		
								j = 0;
							}
						}
					}
				}		
			}
			catch {  }
		}        
	
        /// <summary>
        /// Supplies the drop-down choices for AlertSoundFile from SoundFilesList.
        /// GetStandardValuesExclusive is not overridden, so the base converter's non-exclusive
        /// answer applies.
        /// </summary>
        private class SoundFilesConverter : TypeConverter
	    {  
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
			
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		    {  
				return new StandardValuesCollection(SoundFilesList.Name);
			}

	    }
		#endregion
		
		/// <summary>
		/// Filled once by the static constructor with the .wav file names, without folder, found in
		/// the platform sounds directory. The list is sorted only when files were added and no
		/// exception occurred. If the folder cannot be read, the list stays empty or partly filled
		/// and unsorted.
		/// </summary>
		private static class SoundFilesList
		{
			public static List<string> Name = new List<string>();

			static SoundFilesList()
			{
				bool checkFiles = false;

				try
				{
					string[] files = Directory.GetFiles(NinjaTrader.Core.Globals.InstallDir+@"\sounds", "*.wav");
					foreach (string file in files)
					{
						Name.Add(Path.GetFileName(file));
						checkFiles = true;
					}
				}
				catch(Exception) { checkFiles = false; }
				if (checkFiles)
					Name.Sort(string.Compare);
			}
		}
    }
}
