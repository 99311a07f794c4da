/*
 * Builds the predefined scanner lists. Each one pairs a filter with a market side, short and long
 * titles, a one-sentence description and a longer explanatory text for the user.
 * GenerateDynamicLists is the entry point: it calls six private factory methods in a fixed order
 * and returns their results in a new list. Several factories take their FilterConditions
 * ready-made from Common. Others build them here by filling SortingConditions objects per time
 * frame (weekly, daily, 240-minute) and appending them to a FilterConditions constructed with
 * true. The factories share no state, and each call constructs fresh DynamicList objects.
 */
using System.Collections.Generic;
using System.Linq;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    /// <summary>
    /// A plain data holder with public settable properties and no validation. The static factory
    /// methods below produce instances through object initializers, so whoever receives a list can
    /// still change any property.
    /// </summary>
    public class DynamicList
    {
        /// <summary>
        /// Compact upper-case label such as "BREAK-OUTS", while TitleLong carries the mixed-case
        /// form such as "Breakouts".
        /// </summary>
        public string TitleShort { get; set; }
        public string TitleLong { get; set; }
        /// <summary>
        /// A single-sentence summary, whereas CustomFilterInfo holds the multi-line explanation of
        /// the rules.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Filled from verbatim string literals, so the line breaks, blank lines, bullet characters
        /// and leading spaces written in the source are part of the value. Reindenting those
        /// literals therefore changes the text this property carries.
        /// </summary>
        public string CustomFilterInfo { get; set; }
        /// <summary>
        /// The factories below set Bullish, Bearish or None. For the two reversal lists it is set
        /// opposite to the trend named in the title.
        /// </summary>
        public MarketSide MarketSide { get; set; }
        /// <summary>
        /// The filter that decides which instruments belong to the list, either obtained from
        /// Common or assembled locally from SortingConditions entries.
        /// </summary>
        public FilterConditions Conditions { get; set; }

        /// <summary>
        /// Empty constructor that lets the factories use object-initializer syntax. Until set, the
        /// string and condition properties are null and MarketSide holds its enum's default value.
        /// </summary>
        public DynamicList()
        {
        }

        /// <summary>
        /// Returns a new list with exactly six entries in a fixed order. The three Bullish lists
        /// (Breakouts, Up Trend Support, Down Trend Reversals) come first, then the three Bearish
        /// ones (Breakdowns, Down Trend Resistance, Up Trend Reversals). Anything that relies on
        /// positions in the result depends on this order.
        /// </summary>
        public static List<DynamicList> GenerateDynamicLists()
        {
            // A new List is created on each call, so a caller may add to or remove from the
            // returned collection without affecting later calls.
            List<DynamicList> result = new List<DynamicList>();
            // Each entry in the first half has an opposite three positions later: Breakouts at 0
            // and Breakdowns at 3, Up Trend Support at 1 and Down Trend Resistance at 4, Down
            // Trend Reversals at 2 and Up Trend Reversals at 5.
            result.Add(CreateLongTermBreakoutsList());
            result.Add(CreateUpTrendSupportList());
            result.Add(CreateDownTrendReversalList());
            // Start of the Bearish half of the result.
            result.Add(CreateLongTermBreakdownsList());
            result.Add(CreateDownTrendResistanceList());
            result.Add(CreateUpTrendReversalList());
            return result;
        }

        /// <summary>
        /// Bullish list whose conditions come entirely from Common.GetBreakoutsConditions. The
        /// weekly and daily rules spelled out in CustomFilterInfo only describe those conditions to
        /// the user and are not checked here. A change to the Common method therefore needs a
        /// matching edit to this text.
        /// </summary>
        private static DynamicList CreateLongTermBreakoutsList()
        {
            return new DynamicList()
            {
                Conditions = Common.GetBreakoutsConditions(),
                MarketSide = MarketSide.Bullish,
                TitleLong = "Breakouts",
                TitleShort = "BREAK-OUTS",
                Description = "A dynamic custom list selecting potential breakout opportunities for the long term. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"This custom sort allows the user to see possible BreakOut opportunities considering the following conditions being met on Long Term to Intermediate Term time frames:
   
                     
Weekly Breakouts
    • Price is trading above the DRANOVAN Profiles (balanced areas) on the Weekly time frames

    • This is the first week that this has happened relative to the DRANOVAN Profiles

    • The Price is clear of any calculated noise levels relative to those DRANOVAN Profiles 
      indicating a valid Longer Term Breakout

    • The Price is not at any resistance areas relative to our Intermediate (Daily) 
      DRANOVAN Profile Unfair Highs or Unfair Lows

    • New Daily DRANOVAN Profiles are not appearing, indicating that new demand areas will 
      not be coming into the market anytime soon

Daily Breakouts
    • Price is trading above the DRANOVAN Profiles (balanced areas) on the Daily time frames

    • This is the first day that this has happened relative to the DRANOVAN Profiles

    • The Price is clear of any calculated noise levels relative to those DRANOVAN Profiles
      indicating a valid Intermediate Breakout

    • The Price is not at any resistance areas relative to our Longer Term (Weekly) 
      DRANOVAN Profile Unfair Highs or Unfair Lows

    • New Weekly DRANOVAN Profiles are not appearing, indicating that new demand areas will 
      not be coming into the market anytime soon"
            };
        }

        /// <summary>
        /// Bearish counterpart of the breakouts list, with conditions from
        /// Common.GetBreakdownsConditions. Its text describes trading below the profiles and being
        /// clear of support where the breakouts text speaks of above and resistance.
        /// </summary>
        private static DynamicList CreateLongTermBreakdownsList()
        {
            return new DynamicList()
            {
                Conditions = Common.GetBreakdownsConditions(),
                MarketSide = MarketSide.Bearish,
                TitleLong = "Breakdowns",
                TitleShort = "BREAK-DOWNS",
                Description = "A dynamic custom list selecting potential breakdown opportunities for the long term. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"This custom sort allows the user to see possible BreakDown opportunities considering the following conditions being met on Long Term to Intermediate Term time frames:


Weekly Breakouts
    • Price is trading below the DRANOVAN Profiles (balanced areas) on the Weekly time frames

    • This is the first week that this has happened relative to the DRANOVAN Profiles

    • The Price is clear of any calculated noise levels relative to those DRANOVAN Profiles
      indicating a valid Longer Term BreakDown

    • The Price is not at any support areas relative to our Intermediate (Daily) 
      DRANOVAN Profile Unfair Highs or Unfair Lows

    • New Daily DRANOVAN Profiles are not appearing, indicating that new demand areas will 
      not be coming into the market anytime soon

Daily Breakouts
    • We are trading below the DRANOVAN Profiles (balanced areas) on the Daily time frames

    • This is the first day that this has happened relative to the DRANOVAN Profiles

    • The Price is clear of any calculated noise levels relative to those DRANOVAN Profiles 
      indicating a valid Intermediate BreakDown

    • The Price is not at any support areas relative to our Longer Term (Weekly) 
      DRANOVAN Profile Unfair Highs or Unfair Lows

    • New Weekly DRANOVAN Profiles are not appearing, indicating that new demand areas will 
      not be coming into the market anytime soon"
            };
        }

        /// <summary>
        /// Builds one SortingConditions entry that sets the weekly, daily and 240-minute settings
        /// together. The accompanying text describes these as holding at the same time: above the
        /// profiles on both weekly and daily, and no hint of a breakdown even on the 240 minute.
        /// </summary>
        private static DynamicList CreateStrongUptrendList()
        {
            // The object starts with whatever defaults SortingConditions provides; only the three
            // time frames assigned below are changed.
            SortingConditions sortingConditions;
            sortingConditions = new SortingConditions();

            // The weekly setting accepts only BoxValues.Long and passes 2 and 99999 as extra
            // arguments. This list's text describes the weekly requirement as at least the 2nd
            // consecutive week above the weekly profiles.
            sortingConditions.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Long }, 2, 99999);
            // The daily setting uses the two-argument form, with no extra numbers, and accepts
            // only Long.
            sortingConditions.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Long });
            // The 240-minute setting accepts eight box values: Long, LSTop, Bottom, Neutral,
            // NewInside, NewAbove, NewBelow and Top. Short is not among them.
            sortingConditions.SortBy240 = 
                new SortByValue("Custom sorting",
                new List<BoxValues>() { BoxValues.Long, BoxValues.LSTop, BoxValues.Bottom, BoxValues.Neutral, BoxValues.NewInside, BoxValues.NewAbove, BoxValues.NewBelow, BoxValues.Top });

            // The code appends to SortingConditions.CustomConditions straight after construction.
            // This depends on the true-argument constructor having created both that object and
            // its collection; otherwise the Add throws a NullReferenceException.
            FilterConditions cond = new FilterConditions(true);
            // Only one entry is added, so every rule of this list sits in that single
            // SortingConditions.
            cond.SortingConditions.CustomConditions.Add(sortingConditions);
            return new DynamicList() 
            { 
                Conditions = cond,
                MarketSide = MarketSide.Bullish, 
                TitleLong = "Strong up trend",
                TitleShort = "STRONG UP TREND", 
                Description = "A dynamic custom list finding instruments that are in a strong up-trend. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"The instruments derived from this custom sort meet the criteria for the strongest trending category by trading above DRANOVAN Profiles on both the Weekly and Daily time frames while at the same time not showing any hints of any breakdowns even on the 240 minute.


    • We are into at least the 2nd consecutive week minimum move above Longer Term 
      Weekly DRANOVAN Profiles, while simultaneously trading above Daily DRANOVAN Profiles

    • The Price is clear of any calculated noise levels relative to those DRANOVAN Profiles
      on Weekly and Daily time frames indicating a valid continuation move of upward pressure

    • The Price is not at any resistance areas relative to our Longer Term (Weekly)
      DRANOVAN Profile Unfair Highs or Unfair Lows

    • New Weekly or Daily DRANOVAN Profiles are not appearing, indicating that new supply
      areas will not be coming into the market anytime soon

    • There are no hints of trend changes happening relative to our 240 minute time frames - 
      indicating ultimate strength"

            };
        }
        /// <summary>
        /// Bearish mirror of CreateStrongUptrendList. Long becomes Short on the weekly, daily and
        /// 240-minute settings, and the 240-minute list swaps LSTop for LSBottom while keeping the
        /// other six values unchanged.
        /// </summary>
        private static DynamicList CreateStrongDowntrendList()
        {
            SortingConditions sortingConditions;
            sortingConditions = new SortingConditions();

            // Same 2 and 99999 arguments as the bullish version. The text again speaks of at least
            // the 2nd consecutive week, here below the weekly profiles.
            sortingConditions.SortByWeekly =
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Short }, 2, 99999);
            sortingConditions.SortByDaily =
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Short });
            // Eight accepted values, as in the bullish version, and Long is not among them.
            sortingConditions.SortBy240 =
                new SortByValue("Custom sorting",
                new List<BoxValues>() { BoxValues.Short, BoxValues.LSBottom, BoxValues.Bottom, BoxValues.Neutral, BoxValues.NewInside, BoxValues.NewAbove, BoxValues.NewBelow, BoxValues.Top });

            // As in the up-trend version, this relies on the constructor having created the
            // CustomConditions collection before the single entry is appended.
            FilterConditions cond = new FilterConditions(true);
            cond.SortingConditions.CustomConditions.Add(sortingConditions);

            return new DynamicList() 
            {
                Conditions = cond,
                MarketSide = MarketSide.Bearish,
                TitleLong="Strong down trend",
                TitleShort = "STRONG DOWN TREND",
                Description = "A dynamic custom list finding instruments that are in a strong down-trend. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"The instruments derived from this custom sort meet the criteria for the strongest trending category by trading below DRANOVAN Profiles on both the Weekly and Daily time frames while at the same time not showing any hints of any breakouts even on the 240 minute.


    • We are into at least the 2nd  consecutive week minimum move below Longer Term
      Weekly DRANOVAN Profiles, while simultaneously trading below Daily DRANOVAN Profiles

    • The Price is clear of any calculated noise levels relative to those DRANOVAN Profiles
      on Weekly and Daily time frames indicating a valid continuation move of downward pressure

    • The Price is not at any support areas relative to our Longer Term (Weekly)
      DRANOVAN Profile Unfair Highs or Unfair Lows

    • New Weekly or Daily DRANOVAN Profiles are not appearing, indicating that new demand 
      areas will not be coming into the market anytime soon

    • There are no hints of trend changes happening relative to our 240 minute time frames -
      indicating ultimate weakness"
            };
        }

        /// <summary>
        /// Builds three SortingConditions entries that match the Either/Or structure of its
        /// CustomFilterInfo. The first requires Long on both weekly and daily. The other two each
        /// pair a Neutral setting on one time frame with Long plus 2 and 99999 on the other. None
        /// of the three assigns SortBy240.
        /// </summary>
        private static DynamicList CreateUptrendList()
        {
            SortingConditions sortingConditions;
            sortingConditions = new SortingConditions();

            // First entry: weekly Long with 2 and 99999, and daily Long with no extra arguments.
            sortingConditions.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Long }, 2, 99999);
            sortingConditions.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Long });

            // Second entry: weekly Neutral with the single extra argument 1, paired with daily
            // Long plus 2 and 99999. The text describes this case as trading inside the weekly
            // profiles with the trend still up, plus at least the 2nd consecutive day above the
            // daily profiles.
            SortingConditions sortingConditions2;
            sortingConditions2 = new SortingConditions();
            sortingConditions2.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Neutral }, 1);
            sortingConditions2.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Long }, 2, 99999);

            // Third entry, with the roles of the second swapped: weekly Long with 2 and 99999, and
            // daily Neutral with 1. The text describes this as being inside the daily profiles
            // while the daily trend is still up.
            SortingConditions sortingConditions3;
            sortingConditions3 = new SortingConditions();
            sortingConditions3.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Long }, 2, 99999);
            sortingConditions3.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Neutral }, 1);

            // All three entries are appended in order to the same CustomConditions collection. The
            // text presents them as alternatives, and the first and third share an identical
            // weekly setting.
            FilterConditions cond = new FilterConditions(true);
            cond.SortingConditions.CustomConditions.Add(sortingConditions);
            cond.SortingConditions.CustomConditions.Add(sortingConditions2);
            cond.SortingConditions.CustomConditions.Add(sortingConditions3);

            return new DynamicList() 
            {
                Conditions = cond,
                MarketSide = MarketSide.Bullish, 
                TitleLong = "Up trend",
                TitleShort = "UP TREND",
                Description = "A dynamic custom list finding instruments that are in an up-trend. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"This custom sort finds instruments on a Long Term and Intermediate Term that meet the criteria for either being strong uptrending or trading temporarily within a balanced area within that uptrend.
    

    • The Price is not at any resistance areas relative to our Longer Term (Weekly) DRANOVAN Profile
      Unfair Highs or Unfair Lows

    • New Weekly or Daily DRANOVAN Profiles are not appearing, indicating that new supply areas will
      not be coming into the market anytime soon

      Either
            • We are into at least the 2nd consecutive week minimum move above Longer Term Weekly 
              DRANOVAN Profiles, while the following conditions are being met for our Daily:

                    • We are trading above Daily DRANOVAN Profiles, or

                    • We are trading within the Daily DRANOVAN Profiles (balanced area) yet by definition 
                      of our trend arrows on this time frame are still in an intermediate uptrend
      Or
            • We are trading within the Weekly DRANOVAN Profiles (balanced area) yet our
              trend arrows on this time frame are saying we are still in an uptrend and:

            • We are trading above DRANOVAN Daily Profiles for at least the 2nd consecutive day minimum"

            };
        }

        /// <summary>
        /// Bearish mirror of CreateUptrendList, with Short in place of Long throughout. The single
        /// extra argument on the Neutral settings changes from 1 to -1, while the 2 and 99999 pairs
        /// stay as they are.
        /// </summary>
        private static DynamicList CreateDowntrendList()
        {
            SortingConditions sortingConditions;
            sortingConditions = new SortingConditions();

            sortingConditions.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Short }, 2, 99999);
            sortingConditions.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Short });

            SortingConditions sortingConditions2;
            sortingConditions2 = new SortingConditions();
            // Second entry: weekly Neutral takes -1 where the up-trend version passes 1, and the
            // daily side requires Short with 2 and 99999.
            sortingConditions2.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Neutral }, -1);
            sortingConditions2.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Short }, 2, 99999);

            SortingConditions sortingConditions3;
            sortingConditions3 = new SortingConditions();
            // Third entry: weekly Short with 2 and 99999, and daily Neutral with -1.
            sortingConditions3.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Short }, 2, 99999);
            sortingConditions3.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.Neutral }, -1);

            // Same construction as the up-trend version, with three entries added in the same
            // order.
            FilterConditions cond = new FilterConditions(true);
            cond.SortingConditions.CustomConditions.Add(sortingConditions);
            cond.SortingConditions.CustomConditions.Add(sortingConditions2);
            cond.SortingConditions.CustomConditions.Add(sortingConditions3);
            return new DynamicList() 
            {
                Conditions = cond,
                MarketSide = MarketSide.Bearish, 
                TitleLong = "Down trend",
                TitleShort = "DOWN TREND",
                Description = "A dynamic custom list finding instruments that are in a down-trend. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"This custom sort finds instruments on a Long Term and Intermediate Term that meet the criteria for either being strong downtrending, or temporarily trading within a balanced area within that downtrend.
    

    • The Price is not at any support areas relative to our Longer Term (Weekly) DRANOVAN Profile 
      Unfair Highs or Unfair Lows

    • New Weekly or Daily DRANOVAN Profiles are not appearing, indicating that new demand areas 
      will not be coming into the market anytime soon

    Either
            • We are into at least the 2nd consecutive week minimum move below Longer Term Weekly 
              DRANOVAN Profiles, while the following conditions are being met for our Daily:

                        • We are trading below Daily DRANOVAN Profiles, or

                        • We are trading within the Daily DRANOVAN Profiles (balanced area) yet our trend 
                          arrows on this time frame are saying we are still in an intermediate downtrend
    Or
            • We are trading within the Weekly DRANOVAN Profiles (balanced area) yet our Long Term trend
              arrows on this time frame are still saying we are in a downtrend and:

            • We are trading below DRANOVAN Daily Profiles for at least the 2nd consecutive day minimum"

            };
        }

        /// <summary>
        /// Conditions come from Common.GetUptrendSupportConditions. The text describes two weekly
        /// situations, each followed by three Either/Or support cases: at least two weeks above the
        /// weekly profiles, or inside them with the trend arrow up. That text and the Common
        /// conditions are separate sources that must be kept in step by hand.
        /// </summary>
        private static DynamicList CreateUpTrendSupportList()
        {
            return new DynamicList()
            {
                Conditions = Common.GetUptrendSupportConditions(),
                MarketSide = MarketSide.Bullish,
                TitleLong = "Up Trend Support",
                TitleShort = "UP TREND SUPPORT",
                Description = "A dynamic custom list finding instruments that are in an up trend and currently hitting support area. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"With Uptrend Support we want to first find instruments that are exhibiting some form of Long Term Uptrend pattern, and then catch them on the supportive inflection points of that time frame, even leaving the door open for support being met on lower term time frames.  
    

    • We are into at least the 2nd consecutive week minimum move above Longer Term Weekly DRANOVAN 
      Profiles and

            Either
                • Price is coming back down into the Weekly Unfair Highs (TOP)

            Or
                • Price action has been above Daily DRANOVAN Profiles for at least 2 days and is 
                  coming back down into the Daily Unfair Highs (TOP)

            Or
                • Price has recently come down into the Daily Unfair Lows (BOTTOM) while at 
                  the same time has not been consolidating near these Daily Unfair Lows

    • We are within our Weekly DRANOVAN Profiles yet showing our trend arrow still pointing up and

            Either 
                • Price is coming down into the Weekly Unfair Lows (BOTTOM) while at the same
                  time has not been consolidating near these Weekly Unfair Lows

            Or
                • Price action has been above Daily DRANOVAN Profiles for at least 2 days and is 
                  coming back down into the Daily Unfair High inflection point (TOP)

            Or
                • Price is coming down into our Daily Unfair Lows (BOTTOM) while at the same 
                  time has not been consolidating near these Daily Unfair Lows"
            };
        }

        /// <summary>
        /// Bearish counterpart of the up-trend support list, with conditions from
        /// Common.GetDowntrendResistanceConditions. MarketSide is assigned before Conditions here.
        /// Both are auto-properties, so the order of these initializer assignments has no effect.
        /// </summary>
        private static DynamicList CreateDownTrendResistanceList()
        {
            return new DynamicList()
            {
                MarketSide = MarketSide.Bearish,
                Conditions = Common.GetDowntrendResistanceConditions(),
                TitleLong = "Down Trend Resistance",
                TitleShort = "DOWN TREND RESISTANCE",
                Description = "A dynamic custom list finding instruments that are in a down trend and currently hitting resistance area. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"With DownTrend Resistance we want to first find instruments that are exhibiting some form of Long Term DownTrend pattern, and then catch them on the resistance inflection points of that time frame, even leaving the door open for resistance being met on lower term time frames.


    • We are into at least the 2nd consecutive week minimum move below Longer Term Weekly DRANOVAN Profiles and

        Either
            • Price is moving back up into the Weekly Unfair Lows (BOTTOM) while at the same time
              has not been consolidating near these Weekly Unfair Lows

        Or
            • Price action has been below Daily DRANOVAN Profiles for at least 2 days and is moving 
              back up into the Daily Unfair Lows (BOTTOM)

        Or
            • Price is moving up into the Daily Unfair Highs (TOP) while at the same time has 
              not been consolidating near these Daily Unfair Highs 

    • We are within our Weekly DRANOVAN Profiles yet showing our trend arrow still pointing up and

        Either 
            • Price is moving up into the Weekly Unfair Highs (TOP) while at the same time has
              not been consolidating around these Weekly Unfair Highs
        
        Or
            • Price action has been below Daily DRANOVAN Profiles for at least 2 days and is moving 
              back up into the Daily Unfair Low inflection point (BOTTOM)

        Or
            • Price is moving up into our Daily Unfair Highs (TOP) while at the same time has 
              not been  consolidating around these Daily Unfair Highs"
            };
        }

        /// <summary>
        /// Builds two single-time-frame entries, each accepting NewAbove or NewBelow: the first
        /// sets only SortByWeekly and the second only SortByDaily. The text lists weekly and daily
        /// candidates separately, matching these two entries.
        /// </summary>
        private static DynamicList CreateProfitTakingList()
        {
            SortingConditions sortingConditions;
            sortingConditions = new SortingConditions();

            // Weekly setting with two accepted box values and no numeric arguments.
            sortingConditions.SortByWeekly = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.NewAbove, BoxValues.NewBelow });

            SortingConditions sortingConditions2;
            sortingConditions2 = new SortingConditions();
            // Daily setting with the same two values. SortByWeekly stays at the SortingConditions
            // default in this entry.
            sortingConditions2.SortByDaily = 
                new SortByValue("Custom sorting", new List<BoxValues>() { BoxValues.NewAbove, BoxValues.NewBelow });

            // Two entries are appended, the weekly-only one first and the daily-only one second.
            FilterConditions cond = new FilterConditions(true);
            cond.SortingConditions.CustomConditions.Add(sortingConditions);
            cond.SortingConditions.CustomConditions.Add(sortingConditions2);

            // MarketSide.None here, since the entries accept both NewAbove and NewBelow and the
            // text covers long and short candidates alike.
            return new DynamicList()
            {
                MarketSide = MarketSide.None,
                Conditions = cond,
                TitleLong = "Profit Taking",
                TitleShort = "PROFIT TAKING",
                Description = "A dynamic custom list finding instruments that are in a potential profit taking areas. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"This custom sort picks out instruments which are acting in a manner that leads us to believe that a trend change may not necessarily be happening, but by way of new supply or demand areas attempting to appear we feel that at bare minimum we may be stalling at least temporarily.
    

    • Weekly long candidates that have Green DRANOVAN Profile cells will emit a Yellow Peelback hue

    • Daily long candidates that have Green DRANOVAN Profile cells will emit a Yellow Peelback hue

    • Weekly short candidates that have Red DRANOVAN Profile cells will emit a Yellow Peelback hue

    • Daily short candidates that have Red DRANOVAN Profile cells will emit a Yellow Peelback hue"
            };
        }

        /// <summary>
        /// Conditions come from Common.GetUptrendReversalsConditions, yet MarketSide is Bearish.
        /// The Description calls these instruments in an up trend but likely to reverse, so the
        /// side follows the expected move rather than the current trend.
        /// </summary>
        private static DynamicList CreateUpTrendReversalList()
        {
            return new DynamicList()
            {
                Conditions = Common.GetUptrendReversalsConditions(),
                MarketSide = MarketSide.Bearish,
                TitleLong = "Up Trend Reversals",
                TitleShort = "UP TREND REVERSALS",
                Description = "A dynamic custom list finding instruments that are in an up trend, but likely to reverse. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"Reversal candidates on a Long Term and Intermediate Term are constructed by taking a look at the prevailing trend and finding so called cracks in the armor starting to appear. We will first look at the Weekly trend and then get first time confirmations from our Daily and 240 time frames not being in conflict.


    Either
        • We are into at least the 2nd consecutive week minimum move above Longer Term Weekly 
          DRANOVAN Profiles and not trading within the noise level of the Unfair High which could 
          act as support

        • Price has fallen into the Daily Unfair Lows area within the last 2 days yet no more than 2 days

        • Our 240 minute views are not in conflict with our Daily view by not showing Green (trading 
          above DRANOVAN Profiles)

    Or
        • Price has been within our Weekly DRANOVAN Profiles for at least 2 weeks with the balanced area trend 
          arrow still up and not sitting at Weekly support

        • Price has fallen into the Daily Unfair Lows area within the last 2 days yet no more than 2 days

        • Our 240 minute views are not in conflict with our Daily view by not showing Green (trading
          above DRANOVAN Profiles)"

            };
        }

        /// <summary>
        /// Mirror of CreateUpTrendReversalList, using Common.GetDowntrendReversalsConditions with
        /// MarketSide.Bullish, since the listed instruments are in a down trend described as likely
        /// to reverse. The text swaps Unfair Lows and Green for Unfair Highs and Red.
        /// </summary>
        private static DynamicList CreateDownTrendReversalList()
        {
            return new DynamicList()
            {
                Conditions = Common.GetDowntrendReversalsConditions(),
                MarketSide = MarketSide.Bullish,
                TitleLong = "Down Trend Reversals",
                TitleShort = "DOWN TREND REVERSALS",
                Description = "A dynamic custom list finding instruments that are in a down trend, but likely to reverse. This list is dynamic and constantly changing according to new market conditions.",
                CustomFilterInfo = @"Reversal candidates on a Long Term and Intermediate Term are constructed by taking a look at the prevailing trend and finding so called cracks in the armor starting to appear. We will first look at the Weekly trend and then get first time confirmations from our Daily and 240 time frames not being in conflict.


    Either
        • We are into at least the 2nd consecutive week minimum move below Longer Term Weekly 
          DRANOVAN Profiles and not trading within the noise level of the Unfair Low which could act 
          as resistance

        • Price has risen into the Daily Unfair Highs area within the last 2 days yet no more than 2 days

        • Our 240 minute views are not in conflict with our Daily view by not showing Red (trading 
          below DRANOVAN Profiles)

    Or
        • Price has been within our Weekly DRANOVAN Profiles for at least 2 weeks with the balanced area trend 
          arrow still down and not sitting at Weekly resistance

        • Price has risen into the Daily Unfair Highs area within the last 2 days yet no more than 2 days

        • Our 240 minute views are not in conflict with our Daily view by not showing Red (trading 
          below DRANOVAN Profiles)"

            };
        }
    }
}
