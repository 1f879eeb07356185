// Does the platform's part: it creates each indicator as the platform does when a user adds it
// to a chart. Each constructor asks the licence server, and a refused indicator is started no
// further. The stand-in's licence server refuses every licence.
using System;
using NinjaTrader.NinjaScript.Indicators;

static class Program
{
	static void Main()
	{
		Indicator[] indicators = { new SYRINEXPivotFinder(), new SYRINEXPivotFinderGlobal() };
		foreach (Indicator indicator in indicators)
		{
			if (indicator.LicenseRefusal != null)
				Console.WriteLine(indicator.GetType().Name + ": " + indicator.LicenseRefusal + "; not started.");
		}
	}
}
