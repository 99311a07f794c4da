/*
 * Enumerations for the scanner's navigation targets, box states, trade signals and conditions,
 * trade sides, sortable columns, timeframes, tab kinds and market direction. No member sets an
 * explicit value, so each member's number is its position.
 */
namespace DRANOVAN.Scanner.Elements.Code.Data.Enums
{
	public enum Navigation
	{
		Dashboard,
		Etfs,
		Indices,
		Currencies,
		Futures,
		Home,
		Matrix,
		CustomList,
		DynamicList
	}

	public enum BoxValues
	{
		LSTop,
		LSBottom,
		Top,
		Bottom,
		Long,
		Short,
		New,
		NewInside,
		NewAbove,
		NewBelow,
		Neutral
	}

	/// <summary>
	/// NONE is 0, so an unset field reads as no condition.
	/// </summary>
	public enum TradeSignalConditions
	{
		NONE,
		BreakoutWeekly,
		BreakoutDaily,
		BreakdownWeekly,
		BreakdownDaily,

		UptrendSupportPullbackDailyTop,
		UptrendSupportPullbackDailyBottom,
		UptrendSupportPullbackWeeklyTop,
		UptrendSupportInsideWeeklyPullbackDailyTop,
		UptrendSupportInsideWeeklyPullbackDailyBottom,
		UptrendSupportPullbackWeeklyBottom,
		DowntrendResistancePullbackDailyBottom,
		DowntrendResistancePullbackDailyTop,
		DowntrendResistancePullbackWeeklyBottom,
		DowntrendResistanceInsideWeeklyPullbackDailyBottom,
		DowntrendResistanceInsideWeeklyPullbackDailyTop,
		DowntrendResistancePullbackWeeklyTop,

		UptrendReversalWeeklyAboveDailyBreakdown,
		UptrendReversalWeeklyInsideDailyBreakdown,
		DowntrendReversalWeeklyBelowDailyBreakout,
		DowntrendReversalWeeklyInsideDailyBreakout
	}

	public enum TradeSignals
	{
		NONE,
		BreakOut,
		BreakDown,
		UpTrendSupport,
		DownTrendResistance,
		DownTrendReversals,
		UpTrendReversals
	}

	public enum TradeSides
	{
		NONE,
		DLong,
		WLong,
		DShort,
		WShort,
		Long,
		Short
	}

	/// <summary>
	/// The first four members share names and values 0 to 3 with Timeframes, but NULL here is 10,
	/// not 4, so a cast between the two enums keeps its meaning only for those four.
	/// </summary>
	public enum OrderableColumns
	{
		Weekly,
		Daily,
		Minutes240,
		Minutes60,
		RR,
		TradeSide,
		TradeType,
		Beta50,
		RPC,
		QualityScore,
		NULL
	}

	/// <summary>
	/// Members take values from their order, so an uninitialized field defaults to Weekly (0), not
	/// NULL. NULL is 4.
	/// </summary>
	public enum Timeframes
	{
		Weekly,
		Daily,
		Minutes240,
		Minutes60,
		NULL
	}

	public enum TabType
	{
		ETF,
		Index,
		Futures,
		Forex,
		Matrix
	}

	/// <summary>
	/// None is 2, so a default MarketSide is Bullish, not None.
	/// </summary>
	public enum MarketSide
	{
		Bullish,
		Bearish,
		None
	}
}
