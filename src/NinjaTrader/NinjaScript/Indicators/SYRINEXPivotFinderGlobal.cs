/*
 * Finds recent price pivots on the chart's bar series and draws them as horizontal rays or
 * rectangle zones that reach a week ahead. It then raises popup, sound and optional email alerts
 * when last-trade prices come near those levels. OnBarUpdate and the projection button both call
 * DrawPivots. DrawPivots clears its drawings, scans back from the newest bar for reversal pairs
 * above and below the close, and records each level it draws in LinesAbove and LinesBelow.
 * OnMarketData checks those two arrays on every last-trade tick and passes each level in reach to
 * SendAlert. The ICustomTypeDescriptor members and nested converters shape the property grid,
 * picking template files by bar period and hiding the zone or ray settings that ShowPivotZones
 * makes irrelevant.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.Core;

#endregion

// This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators
{
	// Display Options have control position in the order similar to added order within the code

	// Data Series have control position in the order similar to added order within the code

	// Setup has control position in the order similar to added order within the code

	// 4- Visual have control position in the order similar to added order within the code

	// 5- Plots have control position in the order similar to added order within the code
	
	// 6- Version have control position in the order similar to added order within the code

	[CategoryOrder("Display Options", 20)]
	[CategoryOrder("Data Series", 60)]
	[CategoryOrder("Set up", 70)]
	[CategoryOrder("Visual", 80)]
	[CategoryOrder("Plots", 90)]
	[CategoryOrder("Version", 99)]
	[CategoryOrder("Alert Options", 00)]	
	
	public class SYRINEXPivotFinderGlobal : Indicator, ICustomTypeDescriptor
	{
		
		/// <summary>
		/// Returned by the SYRINEXVersion property, which shows it in the Version group.
		/// </summary>
		private string 			syrinexVersion = "2.3 - 11/22/2019";
		private Grid 			myGrid;
		private Button 			ProjectionButton;
		private Button 			HistoricalButton;
		/// <summary>
		/// Passed as the isGlobal argument of every Draw.Ray and Draw.Rectangle call. The
		/// projection button flips it and redraws, so the lines are recreated with the new setting.
		/// </summary>
		private bool 			IsGlobal    = true;
		private bool 			ShowHistorical;
		
		/// <summary>
		/// Size of both level arrays. Slot 0 is never written because the line counter is raised
		/// before use, so slots 1 to 10 hold levels, matching the 0 to 10 Range on Maxlines.
		/// </summary>
		const int ArrSize = 11;
		private int startBar;
		/// <summary>
		/// Price of each drawn resistance level by its line number, with 0 meaning no level.
		/// DrawPivots fills it and OnMarketData and ResetAlerts read it. LinesBelow holds the
		/// support levels the same way.
		/// </summary>
		private double[] LinesAbove = new double[ArrSize];
		private double[] LinesBelow = new double[ArrSize];
		private string lastInstrument;
		/// <summary>
		/// Time of the last alert that could send mail. It starts at DateTime.MinValue, so the
		/// first alert passes the ReArmSeconds check in SendAlert.
		/// </summary>
		private DateTime LastAlertTime;
		
		public SYRINEXPivotFinderGlobal()
		{
			VendorLicense("VENDOR_NAME_PLACEHOLDER", "SYRINEXPivotFinder", "www.vendor.example", "support@vendor.example", () => true);
		}
		
		protected override void OnStateChange()
		{
			
			if (State == State.SetDefaults)
			{
				// Defaults only. The four template names set here are replaced in DataLoaded for
				// hourly, daily and weekly bars.
				Description											= @"PivotFinder With Global Lines";
				Name												= " SYRINEXPivotFinderGlobal";
				ArePlotsConfigurable								= false;
				Calculate											= Calculate.OnBarClose;
				IsAutoScale											= false;
				IsOverlay											= true;
				DisplayInDataBox									= false;
				DrawOnPricePanel									= true;
				DrawHorizontalGridLines								= true;
				DrawVerticalGridLines								= true;
				PaintPriceMarkers									= true;
				ScaleJustification									= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				IsSuspendedWhileInactive							= false;
				GenerateAlerts										= false;
				AlertSoundFile 										= "Alert4.wav";
				ToEmailAddress 										= "mail@mail.com";
				// 86400 seconds is one day. It serves both as the Alert rearm time and as the
				// minimum gap between emails.
				ReArmSeconds										= 86400;
				AddlTicksForAlert                                   = 0;
				myFont												= new SimpleFont("Arial", 12) {Bold = true};
				// With 2, at most two resistance and two support levels are drawn.
				Maxlines											= 2;
				ResistanceRayTemplateFile							= "HourlyResistance.xml";
				ResistanceZoneTemplateFile							= "HourlyResistance.xml";
				SupportRayTemplateFile								= "HourlySupport.xml";
				SupportZoneTemplateFile								= "HourlySupport.xml";
				ShowPivotZones										= false;
				ZoneWidth											= 0;
				ShowZoneLabel										= false;

			}
			else if (State == State.Configure)
				
			{
				// Clears any drawings this instance already owns before data loads.
				RemoveDrawObjects();
                
			}
			else if (State == State.DataLoaded)
			{		
			    // BarsPeriod is known from here on, so the template names follow the chart's
			    // period. Any other period keeps the names from defaults or the user's choice.
			    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute && BarsPeriod.Value == 60)
			    {
                   ResistanceRayTemplateFile							= "HourlyResistance.xml";
                   ResistanceZoneTemplateFile							= "HourlyResistance.xml";
			       SupportRayTemplateFile								= "HourlySupport.xml";
				   SupportZoneTemplateFile								= "HourlySupport.xml";
                    			        
			    }
			    
			    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Day)
			    {
                   ResistanceRayTemplateFile							= "DailyResistance.xml";
                   ResistanceZoneTemplateFile							= "DailyResistance.xml";
			       SupportRayTemplateFile								= "DailySupport.xml";
				   SupportZoneTemplateFile								= "DailySupport.xml";
                    			        
			    }
			    
			    
			    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Week)
			    {
                   ResistanceRayTemplateFile							= "WeeklyResistance.xml";
                   ResistanceZoneTemplateFile							= "WeeklyResistance.xml";
			       SupportRayTemplateFile								= "WeeklySupport.xml";
				   SupportZoneTemplateFile								= "WeeklySupport.xml";
                    			        
			    }			    
			}
			
			else if (State == State.Historical)
			{	
				// Without a chart there is no WPF host for the buttons.
				if (ChartControl == null)
					return;

				// WPF controls must be created on the chart's UI thread, so the build is queued to
				// its dispatcher.
				ChartControl.Dispatcher.InvokeAsync((Action)(() =>
				{
					if (UserControlCollection.Contains(myGrid)) {
						// exit early, control already exists!
						return;
					}
					
				    // Two-column grid docked at the bottom left, with the projection button in
				    // column 0.
				    myGrid  = new Grid
					{
						Name = "MyCustomGrid",
						HorizontalAlignment 	= System.Windows.HorizontalAlignment.Left,
						VerticalAlignment 		= System.Windows.VerticalAlignment.Bottom,
						Width 					= 350
					};
					
					ColumnDefinition _gridcol1	= new ColumnDefinition();
					ColumnDefinition _gridcol2	= new ColumnDefinition();
					myGrid.ColumnDefinitions.Add(_gridcol1);
					myGrid.ColumnDefinitions.Add(_gridcol2);
								
					ProjectionButton  = new Button
					{
						Name 					= "ProjectionButton",
						Content					= "      Global Pivots On      ",
						FontSize				= 14,
						Foreground				= System.Windows.Media.Brushes.Black,
						Background				= System.Windows.Media.Brushes.Lime,
						HorizontalAlignment 	= System.Windows.HorizontalAlignment.Center
					};
					
					// Styled like the projection button. OnMyButtonClick switches its Content and
					// Background.
					HistoricalButton  = new Button
					{
						Name 					= "HistoricalButton",
						Content					= "Historical Off",
						FontSize				= 14,
						Foreground				= System.Windows.Media.Brushes.Black,
						Background				= System.Windows.Media.Brushes.Lime,
						HorizontalAlignment 	= System.Windows.HorizontalAlignment.Center
					};					

					// Event handler for Button
					ProjectionButton.Click += new System.Windows.RoutedEventHandler(OnMyButtonClick);
					Grid.SetColumn(ProjectionButton, 0);
	
					// Add the Button control to the Grid
					myGrid.Children.Add(ProjectionButton);
	
					
					// Adding a <Grid> to the ChartTrader's .ControlCollection will automatically position it at the bottom of chart tab Grid
					UserControlCollection.Add(myGrid);
				}));
			}
			
			else if (State == State.Terminated)
			{
			
				// Rearms each alert by the same price-string id that SendAlert gives Alert, using
				// the levels still held in the arrays.
				ResetAlerts();

                if (ChartControl == null)
                    return;

                // Removal also runs on the UI thread, since the controls belong to it.
                ChartControl.Dispatcher.InvokeAsync((Action)(() =>
                {
                    if (myGrid != null)
                            {
                                // Clean anything regarding ChartTrader customization here!
                            if (ProjectionButton != null)
							{
								myGrid.Children.Remove(ProjectionButton);
								// Unsubscribing with a new delegate works because delegates with
								// the same target and method compare equal.
								ProjectionButton.Click -= new System.Windows.RoutedEventHandler(OnMyButtonClick);
								ProjectionButton = null;
							}
							                            
							if (HistoricalButton != null)
							{
								myGrid.Children.Remove(HistoricalButton);
								HistoricalButton.Click -= new System.Windows.RoutedEventHandler(OnMyButtonClick);
								HistoricalButton = null;
							}	

							UserControlCollection.Remove(myGrid);
                            }
							
                }));


				
			}  
			
		}
		
		/// <summary>
		/// Handles clicks for both buttons and tells them apart by the Name given at creation.
		/// </summary>
		private void OnMyButtonClick(object sender, System.Windows.RoutedEventArgs rea)
		{
			Button myButton = sender as Button;
			if (myButton == null) {
				return;
			}
				
			if (myButton.Name == "ProjectionButton")					
		     {
				if (IsGlobal == true)
				{
					IsGlobal = false;
					ProjectionButton.Content							= "      Global Pivots Off      ";
				    ProjectionButton.Background							= System.Windows.Media.Brushes.Red;
					// TriggerCustomEvent lets DrawPivots read the bar series from this UI event
					// with its indexes in sync, as inside OnBarUpdate.
					TriggerCustomEvent(o => DrawPivots(), null);
				} else {
					IsGlobal = true;
					ProjectionButton.Content							= "      Global Pivots On      ";
				    ProjectionButton.Background							= System.Windows.Media.Brushes.Lime;
					TriggerCustomEvent(o => DrawPivots(), null);
				}
		  	
		  	}
		  	
		  	if (myButton.Name == "HistoricalButton")					
		  	{
				// This toggle changes only the ShowHistorical flag and the button's text and
				// colour.
				if (ShowHistorical == true)
				{
					ShowHistorical = false;
					HistoricalButton.Content							= "Historical Off";
				    HistoricalButton.Background							= System.Windows.Media.Brushes.Red;
				} else {
					ShowHistorical = true;
					HistoricalButton.Content							= "Historical On";
				    HistoricalButton.Background							= System.Windows.Media.Brushes.Lime;
				}
		  	
		  	}	
			
		}
		
		protected override void OnRender(ChartControl chartControl, ChartScale chartScale)
		{

			// Nothing is painted here. The pivots are drawing objects that DrawPivots makes.
			if (Bars == null || ChartControl == null)
                return;
            
			if (ProjectionButton == null)
                return;

			if (HistoricalButton == null)
                return;	
			
            TriggerCustomEvent(o =>
            {
				
		    }, null);				
				
			
		}

		/// <summary>
		/// Runs once per closed bar because Calculate is OnBarClose. DrawPivots itself decides
		/// whether this bar is the one to draw on.
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Any exception from drawing is written to the output window, so a failed draw that
			// leaves no lines is shown to the user.
			try
			{
				DrawPivots();
			}
			catch (Exception e)
			{
				Print("SYRINEXPivotFinderGlobal could not draw the pivots: " + e.Message);
			}
		}
		
		
		
		
		/// <summary>
		/// Rebuilds every pivot drawing and both level arrays from scratch. Resistance comes from
		/// an up bar followed by a down bar whose open is above the current close. Support comes
		/// from a down bar followed by an up bar whose open is below it. Each side scans from the
		/// newest bar back and stops after Maxlines levels.
		/// </summary>
		private void DrawPivots()
		{	
				// Removes every drawing this instance made, so levels from an earlier scan or a
				// higher Maxlines do not linger.
				RemoveDrawObjects();

				// Only the bar at index Bars.Count - 2 goes past this check. On each earlier
				// historical bar the method returns after clearing, so the scan runs for the
				// newest closed bar rather than once per loaded bar.
				if (CurrentBar != Bars.Count - 2)
					return;
				
				double lastRes = 0;
				double lastSup = 0;
				
					

				// The Draw calls get the template names with .xml removed, so HourlySupport.xml
				// becomes HourlySupport.
				string supRayFileName = SupportRayTemplateFile.Replace(".xml","");
				string resRayFileName = ResistanceRayTemplateFile.Replace(".xml","");
				string supRectFileName = SupportZoneTemplateFile.Replace(".xml","");
				string resRectFileName = ResistanceZoneTemplateFile.Replace(".xml","");


				try	
				{
					
				// Prefix that keeps tags apart by period, such as 60MinuteResistance1 or
				// DailySupport2. For other period types it stays null, which concatenates as an
				// empty string.
				string Tag = null;
				if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute) {
					Tag = BarsPeriod.Value + "Minute";
				}
				if (BarsPeriod.BarsPeriodType == BarsPeriodType.Day) {
					Tag = "Daily";
				}
				if (BarsPeriod.BarsPeriodType == BarsPeriodType.Week) {
					Tag = "Weekly";
				}

				// Every ray and rectangle runs from its pivot bar to seven days past the current
				// clock time.
				DateTime endTime = DateTime.Now;
				endTime = endTime.AddDays(7);
								
				Array.Clear(LinesAbove, 0 , LinesAbove.Length);	
				// Starting at the current close, lastRes is the mark each new resistance must
				// clear, so the levels climb away from price.
				lastRes = Close[0];
				int lineCounter = 0;
				// pos counts bars ago, with 0 as the current bar. Stopping below Count - 2 keeps
				// pos + 1 no further back than CurrentBar.
				for (int pos = 0; pos < Count - 2; pos++) {
										
					// Example: with Close[0]=100, Open[4]=99, Close[4]=101, Open[3]=102 and
					// Close[3]=98, pos 3 matches. That gives a level at max(102, 101) = 102 and
					// sets lastRes to max(102, 99) = 102, so the next level needs an open above
					// 102.
					if (Close[pos+1] >= Open[pos+1] &&
						Open[pos] >= Close[pos] &&
						Open[pos] > Close[0] &&
						Open[pos] > lastRes) {
						
						// Counted before the check, so levels go to slots 1 through Maxlines. With
						// Maxlines 0 the first match breaks out and nothing is drawn.
						lineCounter++;
						if (lineCounter > Maxlines) {
							break;
						}
						//RectangleWidth (ticks)
						if (ShowPivotZones == true)
						{
							double pivotResHigh	= Math.Max(High[pos], High[pos+1]);
							double pivotResLow	= Math.Max(Open[pos], Close[pos+1]);
							double resZoneStop = 0.0;
							// With a width set, the zone hangs that many ticks below the higher of
							// the two highs: high 105, width 4 and TickSize 0.25 give 104 to 105.
							// Without a width, the zone spans from the body top max(Open[pos],
							// Close[pos+1]) up to that high.
							if (ZoneWidth > 0)
							{
								resZoneStop = pivotResHigh - (ZoneWidth * TickSize);
                                Draw.Rectangle(this, Tag + "ResistanceZone" + lineCounter, Time[pos], pivotResHigh, endTime, resZoneStop, IsGlobal, resRectFileName);
                                
							} else 
							{
								resZoneStop = pivotResLow;
                                Draw.Rectangle(this, Tag + "ResistanceZone" + lineCounter, Time[pos], resZoneStop, endTime, pivotResHigh, IsGlobal, resRectFileName);
                                
							}
							
							// Stores the zone's lower edge, the side that price coming from below
							// reaches first, as the alert level.
							LinesAbove[lineCounter] = resZoneStop;
							
						}  else {
						
                        // Uses the same line number as a zone would, with a Resistance prefix
                        // instead of ResistanceZone.
                        Draw.Ray(this, Tag + "Resistance" + lineCounter, Time[pos], Math.Max(Open[pos],Close[pos+1]), endTime, Math.Max(Open[pos],Close[pos+1]), IsGlobal, resRayFileName);
						
                        LinesAbove[lineCounter] = Math.Max(Open[pos],Close[pos+1]);
						
						}

						// Uses both opens rather than the drawn level, so the next pivot must open
						// above this whole pair.
						lastRes = Math.Max(Open[pos], Open[pos+1]);
					}

				} 
						
				
				
			Array.Clear(LinesBelow, 0 , LinesBelow.Length);
			
			// Support mirrors the resistance scan: lastSup starts at the close and each new level
			// must lie below the previous pair of opens.
			lastSup = Close[0];

			lineCounter = 0;
				for (int pos = 0; pos < Count - 2; pos++) {
				/* New local minimum/bottom, search up to find pivot point of the bottom */
					
					if (Close[pos+1] <= Open[pos+1] &&
						Open[pos] <= Close[pos] &&
						Open[pos] < Close[0] &&
						Open[pos] < lastSup) {
						
						lineCounter++;
					    if (lineCounter > Maxlines) {
							break;
						}
					//Rectangle Low
					if (ShowPivotZones == true) {
						// The zone is bounded by the body bottom of the pair and the lower of the
						// two lows.
						double pivotSupHigh = Math.Min(Open[pos], Close[pos+1]);
						double pivotSupLow	= Math.Min(Low[pos], Low[pos+1]);
                    	
						// With a width set, the top moves to that many ticks above the low: low
						// 95, width 4 and TickSize 0.25 give 95 to 96.
						if (ZoneWidth > 0)
						{
							pivotSupHigh = pivotSupLow + (ZoneWidth * TickSize);
                            Draw.Rectangle(this, Tag + "SupportZone" + lineCounter, Time[pos], pivotSupHigh, endTime, pivotSupLow, IsGlobal, supRectFileName);
                            
						} else {

                            Draw.Rectangle(this, Tag + "SupportZone" + lineCounter, Time[pos], pivotSupHigh, endTime, pivotSupLow, IsGlobal, supRectFileName);
                            
							
						}
						
					
						// Stores the upper edge, the side that price coming from above reaches
						// first.
						LinesBelow[lineCounter] = pivotSupHigh;
						
					} else {


                    Draw.Ray(this, Tag + "Support" + lineCounter, Time[pos], Math.Min(Open[pos], Close[pos+1]), endTime, Math.Min(Open[pos], Close[pos+1]), IsGlobal, supRayFileName);
					
                    LinesBelow[lineCounter] = Math.Min(Open[pos], Close[pos+1]);
					
					}

					lastSup = Math.Min(Open[pos], Open[pos+1]);
					}
					

					}
				
				}
				catch (Exception e)
				{
					// Half-filled levels would raise alerts for lines that are not drawn, so none are
					// kept, and the error is shown.
					Array.Clear(LinesAbove, 0 , LinesAbove.Length);
					Array.Clear(LinesBelow, 0 , LinesBelow.Length);
					Print("SYRINEXPivotFinderGlobal could not draw the pivots: " + e.Message);
				}
				
			}
		
		
		/// <summary>
		/// Starts at slot 1 because slot 0 is never filled. Zero entries are skipped as empty.
		/// </summary>
		private void ResetAlerts()
		{	
			for (int cnt = 1; cnt < ArrSize ; cnt++) {
					if (LinesAbove[cnt] != 0) {
					RearmAlert(LinesAbove[cnt].ToString());}
					if (LinesBelow[cnt] != 0) {
						RearmAlert(LinesBelow[cnt].ToString());}
				}
		}
		
		/// <summary>
		/// Compares each last-trade tick with the stored levels, so alerts can fire between bar
		/// closes even though drawing happens on close.
		/// </summary>
		protected override void OnMarketData(MarketDataEventArgs marketDataUpdate)
		{
			// Bid and ask updates are ignored.
			if (marketDataUpdate.MarketDataType != MarketDataType.Last) {
				return;
			}
				
			
			if (GenerateAlerts == false) {
				return;
			}
			
			for (int cnt = 1; cnt < ArrSize ; cnt++) {
			// Resistance alerts fire at or above the level less AddlTicksForAlert ticks: level
			// 102, 2 ticks and TickSize 0.25 alert from 101.5. Support mirrors this above its
			// level. Entries equal to 0 count as empty and never alert.
			if (LinesAbove[cnt] != 0 && marketDataUpdate.Price >= LinesAbove[cnt] - (AddlTicksForAlert * TickSize) )
			{
			   // Called on every qualifying tick. The Alert rearm time and the mail check in
			   // SendAlert limit what the user actually sees.
			   SendAlert(LinesAbove[cnt]);
			 }
			 
			 if (LinesBelow[cnt] != 0 && marketDataUpdate.Price <= LinesBelow[cnt] + (AddlTicksForAlert * TickSize))
			 {
			   SendAlert(LinesBelow[cnt]);
			 }

			}
		}
		
		/// <summary>
		/// Builds a label naming the period, instrument and price, e.g. "60 Minute Pivot Alert ...
		/// (102)". The price text is the alert id, so each level rearms on its own.
		/// </summary>
		private void SendAlert(double PriceLevel)
		{
			
	        string StudyLabel = "Pivot Alert " + Instrument.FullName + " (" + PriceLevel + ")";
			if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute) {
				StudyLabel = BarsPeriod.Value + " Minute" + " Pivot Alert " + Instrument.FullName + " (" + PriceLevel + ")";
				}
			if (BarsPeriod.BarsPeriodType == BarsPeriodType.Day) {
				StudyLabel = "Daily" + " Pivot Alert " + Instrument.FullName + " (" + PriceLevel + ")";
			}
			if (BarsPeriod.BarsPeriodType == BarsPeriodType.Week) {
				StudyLabel = "Weekly" + " Pivot Alert " + Instrument.FullName + " (" + PriceLevel + ")";
			}				
		  	// The sound path joins the platform sounds folder with the chosen file name, the same
		  	// folder SoundFilesList scans.
		  	Alert(PriceLevel.ToString(), Priority.Medium,
			StudyLabel,
			Globals.InstallDir + @"\sounds\" + AlertSoundFile,
			ReArmSeconds,
			Brushes.Yellow,
			Brushes.Black);
		    // Mail goes out at most once per ReArmSeconds across all levels, and not while the
		    // address is still the default from SetDefaults. The timestamp moves on even when no
		    // mail is sent.
		    if (LastAlertTime.AddSeconds(ReArmSeconds) < DateTime.Now) {
				if (ToEmailAddress != "mail@mail.com") {
                    SendMail(ToEmailAddress, "SYRINEXPivotFinderGlobal", StudyLabel);		 
			    }
		    LastAlertTime = DateTime.Now;
		    } 
		}

		
		private double RoundToTickSize(double Price)
		{
			return Instrument.MasterInstrument.RoundToTickSize(Price);
		}	      
		
		/// <summary>
		/// Rounds to the instrument's tick size before formatting, so the text shows a price on the
		/// tick grid.
		/// </summary>
		private string FormatPrice(double Price)
		{
			return Instrument.MasterInstrument.FormatPrice(RoundToTickSize(Price));
		}		
		
		private string FormatPriceMarker(double Price)
		{
			return FormatPrice(Price);
		}
		
		
		
		/// <summary>
		/// The chart label shows the Name alone, with no parameter list.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return Name;
			}
		}
		
        /// <summary>
        /// Marked NinjaScriptProperty, so it is an input of the indicator's generated overloads.
        /// </summary>
        [NinjaScriptProperty]
		[Display(Name="Generate Alerts", Order=1, GroupName="Alert Options")]
		public bool GenerateAlerts { get; set; }
		

		/// <summary>
		/// The converter offers the .wav files found in the platform sounds folder as a drop-down.
		/// </summary>
		[TypeConverter(typeof(SoundFilesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[NinjaScriptProperty]
		[Display(Name="Alerts Sound File:", Order=2, GroupName="Alert Options")]
		public string AlertSoundFile { get; set; }	
		
		[NinjaScriptProperty]
		[Display(Name="Mail Alert Messages To:", Order=3, GroupName="Alert Options")]
		public string ToEmailAddress { get; set; }		
	
		
		[Display(Name="ReArm Alert In Seconds", Order=5, GroupName="Alert Options")]
		public int ReArmSeconds
		{ get; set; }
		
		/// <summary>
		/// In ticks. It moves both the resistance and support alert thresholds toward the current
		/// price.
		/// </summary>
		[Display(Name="Addl Ticks Before Pivot To Generate Alarm", Order=6, GroupName="Alert Options")]
		public int AddlTicksForAlert
		{ get; set; }		
		
		#region Display Stuff

		[Browsable(false)]
		[Display(Name="Text Font", Order=1, GroupName="Display Options")]
		public SimpleFont myFont { get; set; }

		/// <summary>
		/// The upper bound of 10 matches the ten usable slots of the level arrays.
		/// </summary>
		[Display(Name="Number of Levels Shown Above/Below", Order=2, GroupName="Display Options")]
		[Range(0,10)]
		public int Maxlines
		{ get; set; }
		
		
		[Browsable(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Display(Name = "Resistance Lines Template", Order = 11, GroupName = "Display Options")]
		[TypeConverter(typeof(RayTemplatesConverter))]
		public string ResistanceRayTemplateFile
		{ get; set; }
		
		
		
		[RefreshProperties(RefreshProperties.All)]
		[Display(Name = "Support Lines Template", Order = 12, GroupName = "Display Options")]
		[TypeConverter(typeof(RayTemplatesConverter))]
		[Browsable(false)]
		public string SupportRayTemplateFile
		{ get; set; }


		/// <summary>
		/// RefreshProperties.All makes the grid reload its property list when this changes, so
		/// ModifyProperties can swap the ray and zone settings.
		/// </summary>
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Display(Name="Show As Zones", Order=5, GroupName="Display Options")]
		public bool ShowPivotZones
		{ get; set; }
		
		[Browsable(false)]
		[TypeConverter(typeof(RectangleTemplatesConverter))]		
		[Display(Name = "Resistance Zones Template", Order = 21, GroupName = "Display Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ResistanceZoneTemplateFile
		{ get; set; }

		[Browsable(false)]
		[TypeConverter(typeof(RectangleTemplatesConverter))]
		[Display(Name = "Support Zones Template", Order = 22, GroupName = "Display Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string SupportZoneTemplateFile
		{ get; set; }

		/// <summary>
		/// Zero draws zones from the candle bodies to the extreme. A positive value draws zones of
		/// fixed height, that many ticks.
		/// </summary>
		[Browsable(true)]
		[Display(Name="Zone Width in Ticks", Order=23, GroupName="Display Options")]
		public int ZoneWidth
		{ get; set; }

		[Browsable(false)]
		[Display(Name="Show Labels", Order=24, GroupName="Display Options")]
		public bool ShowZoneLabel
		{ get; set; }
		#endregion

		#region Version

		[Display(Name="SYRINEX Version", Order=0, GroupName="Version")]
		[Browsable(true)]
		public string SYRINEXVersion
		{
				get { return syrinexVersion; }
				// The empty setter makes assignments, such as from saved settings, have no effect,
				// so the value shown always comes from syrinexVersion.
				set {}
		}
		#endregion
		
		/// <summary>
		/// Runs each time the grid asks for properties through GetProperties(Attribute[]). It
		/// resets the four template names for hourly, daily and weekly bars. It then removes the
		/// zone settings when ShowPivotZones is off, or the ray templates when it is on, so only
		/// one set is editable.
		/// </summary>
		private void ModifyProperties(PropertyDescriptorCollection col)
		{
						
			// BarsPeriod is null before data is attached, and then no entries are removed.
			if (BarsPeriod == null)
			return;
			
			if (BarsPeriod.BarsPeriodType == BarsPeriodType.Minute && BarsPeriod.Value == 60)
				{
                   ResistanceRayTemplateFile							= "HourlyResistance.xml";
                   ResistanceZoneTemplateFile							= "HourlyResistance.xml";
                   
			       SupportRayTemplateFile								= "HourlySupport.xml";
				   SupportZoneTemplateFile								= "HourlySupport.xml";
				}
			
			    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Day) {
                   ResistanceRayTemplateFile							= "DailyResistance.xml";
                   ResistanceZoneTemplateFile							= "DailyResistance.xml";
                    
			       SupportRayTemplateFile								= "DailySupport.xml";
				   SupportZoneTemplateFile								= "DailySupport.xml";
					}
			
			    if (BarsPeriod.BarsPeriodType == BarsPeriodType.Week) {
                   ResistanceRayTemplateFile							= "WeeklyResistance.xml";
                   ResistanceZoneTemplateFile							= "WeeklyResistance.xml";
			       SupportRayTemplateFile								= "WeeklySupport.xml";
				   SupportZoneTemplateFile								= "WeeklySupport.xml";
					}
				
			if (ShowPivotZones == false) {
				col.Remove(col.Find("ResistanceZoneTemplateFile", true));
				col.Remove(col.Find("SupportZoneTemplateFile", true));
				col.Remove(col.Find("ZoneWidth", true));
				col.Remove(col.Find("ShowZoneLabel", true));
				
				}
				
				
				if (ShowPivotZones == true) {
					col.Remove(col.Find("ResistanceRayTemplateFile", true));
					col.Remove(col.Find("SupportRayTemplateFile", true));
				
				}
				
									
		}

		#region ICUstomTypeDescriptor implementation

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(GetType());
		}

		public String GetClassName()
		{
			return TypeDescriptor.GetClassName(GetType());
		}

		public String GetComponentName()
		{
			return TypeDescriptor.GetComponentName(GetType());
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(GetType());
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(GetType());
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(GetType());
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(GetType(), editorBaseType);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(GetType(), attributes);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(GetType());
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// TypeDescriptor returns a read-only collection, so its descriptors are copied into a
			// new one that ModifyProperties may remove from.
			PropertyDescriptorCollection orig = TypeDescriptor.GetProperties(GetType(), attributes);
			PropertyDescriptor[] arr = new PropertyDescriptor[orig.Count];
			orig.CopyTo(arr, 0);
			PropertyDescriptorCollection col = new PropertyDescriptorCollection(arr);
			ModifyProperties(col);
			return col;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			// This overload skips ModifyProperties and returns every property.
			return TypeDescriptor.GetProperties(GetType());
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// The indicator itself owns every described property.
			return this;
		}
		#endregion
		
		#region TypeConverters
		/// <summary>
		/// Supplies the drop-down for the ray template properties from the names RayTemplatesList
		/// collected.
		/// </summary>
		private class RayTemplatesConverter : TypeConverter
		{
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new StandardValuesCollection(RayTemplatesList.Name);
			}
		}

		/// <summary>
		/// The static constructor runs once, on first use, and scans the user's Ray drawing-tool
		/// templates folder for .xml files. The names keep their extension, which DrawPivots
		/// strips.
		/// </summary>
		private static class RayTemplatesList
		{
			public  static List<string> Name = new List<string>();

			static RayTemplatesList()
			{
				bool pass = false;
				try
				{
					string[]templateFilePath = Directory.GetFiles(Globals.UserDataDir + @"\templates\DrawingTool\Ray", "*.xml");

					foreach (string fileName in templateFilePath)
					{
						Name.Add(Path.GetFileName(fileName));
						pass = true;
					}
				}
				catch (Exception)
				{
					pass = false;
				}
				// Sorted only when at least one file was added without error. After a failure the
				// list keeps whatever it had gathered.
				if (pass) Name.Sort(string.Compare);
			}
		}

		private class RectangleTemplatesConverter : TypeConverter
		{
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new StandardValuesCollection(RectangleTemplatesList.Name);
			}
		}

		/// <summary>
		/// Works like RayTemplatesList, but for Rectangle templates, which back both zone template
		/// properties.
		/// </summary>
		private static class RectangleTemplatesList
		{
			public  static List<string> Name = new List<string>();

			static RectangleTemplatesList()
			{
				bool pass = false;
				try
				{
					string[]templateFilePath = Directory.GetFiles(Globals.UserDataDir + @"\templates\DrawingTool\Rectangle", "*.xml");

					foreach (string fileName in templateFilePath)
					{
						Name.Add(Path.GetFileName(fileName));
						pass = true;
					}
				}
				catch (Exception)
				{
					pass = false;
				}
				if (pass) Name.Sort(string.Compare);
			}
		}
		#endregion

		#region SoundFiles_Converter
		private class SoundFilesConverter : TypeConverter{			
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new StandardValuesCollection(SoundFilesList.Name);
			}
		}
		#region SoundFilesConverter
		/// <summary>
		/// Lists the .wav files of the platform sounds folder once, on first use. SendAlert builds
		/// its sound path from that same folder.
		/// </summary>
		private static class SoundFilesList
		{
			public  static List<string> Name = new List<string>();

			static SoundFilesList()
			{
				bool pass = false;
				try
				{
					string[] MediaFilePath = Directory.GetFiles(Globals.InstallDir + @"\sounds", "*.wav");

					foreach (string fileName in MediaFilePath)
					{
						Name.Add(System.IO.Path.GetFileName(fileName));
						pass = true;
					}
				}
				catch (Exception)
				{
					pass = false;
				}
				if (pass) Name.Sort(string.Compare);
			}
		}
		#endregion
		#endregion
		
	}
}
