/*
 * Builds one scanner row from raw instrument data and derives a trade setup from it on
 * construction: entry, stop-loss, target, side, signal kind and a risk/reward ratio. The
 * constructor copies and normalizes the inputs, attaches a per-symbol Betas record with rounded
 * RPC values, calls GetTradeSignal, and only then computes QualityScore from the ratio that call
 * produced. GetTradeSignal asks Common.FilterSortingCondition to match this entry against six
 * condition sets in a fixed order, keeps the first result that is not NONE, and runs a matching
 * switch case that sets the levels from daily and weekly Top/Bottom and ATR13. A case may reject
 * its setup through a flag that turns the signal into NONE at the very end, after rounding and the
 * ratio have run. Among the properties, only ParagraphOpen raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    /// <summary>
    /// Marked serializable and implements INotifyPropertyChanged, but only ParagraphOpen raises a
    /// change notification; every other property is a plain auto-property, so a bound view sees
    /// changes to those only if it reads them again.
    /// </summary>
    [Serializable]
    public class DataEntry : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor: true when any entry in the saved-signals list has exactly
        /// the same Symbol string (case-sensitive ordinal equality).
        /// </summary>
        public bool IsSaved { get; set; }
        /// <summary>
        /// The constructor always sets this to false; nothing in this class sets it to true.
        /// </summary>
        public bool IsNewSignal { get; set; }
        /// <summary>
        /// Written by the switch in GetTradeSignal; forced to NONE at the end when the chosen case
        /// rejects its setup, and left unchanged when no case runs.
        /// </summary>
        public TradeSignals TradeSignal { get; set; }
        /// <summary>
        /// Entry, StopLoss and Target are reset to 0 at the start of GetTradeSignal, so they stay 0
        /// when no case matches, when a case's null guard fails, or when a case rejects its setup.
        /// </summary>
        public double Entry { get; set; }
        public double StopLoss { get; set; }
        public double Target { get; set; }
        /// <summary>
        /// Absolute distance from Entry to Target as a percentage of Entry, rounded to 2 decimals,
        /// so long and short setups both give a positive value. Example: Entry 110, Target 116
        /// gives 6 / 110 * 100 = 5.4545, which rounds to 5.45. It returns 0 when either level is 0,
        /// which covers entries with no setup and also avoids dividing by a zero Entry.
        /// </summary>
        public double PctMove
        {
            get
            {
                double r = 0;
                if (this.Target != 0 && this.Entry != 0)
                {
                    r = Math.Round(Math.Abs(this.Target - this.Entry) / this.Entry * 100, 2);
                }
                return r;
            }
        }
        /// <summary>
        /// Computed at the end of GetTradeSignal from the current Price, not from Entry; the
        /// constructor then multiplies it into Betas.QualityScore. GetTradeSignal does not reset
        /// it, so when Price is null it keeps its earlier value (0 on a new instance).
        /// </summary>
        public double RiskRewardRatio { get; set; }
        /// <summary>
        /// Side chosen by the switch case (daily or weekly, long or short); it keeps the case's
        /// value even when the signal is later turned into NONE.
        /// </summary>
        public TradeSides TradeSide { get; set; }
        /// <summary>
        /// Per-symbol record taken from the betas list passed to the constructor, or a new one
        /// holding only the symbol. GetTradeSignal reads its ATR13, and the constructor writes
        /// RPCLong, RPCShort and QualityScore into it.
        /// </summary>
        public Betas Betas { get; set; }
        /// <summary>
        /// IsOrdered, OriginalIndex and Index come from the constructor's index argument: 0 means
        /// unordered (Index becomes -1 and IsOrdered stays false); any other value fills both index
        /// properties and sets IsOrdered.
        /// </summary>
        public bool IsOrdered { get; set; }
        public int OriginalIndex { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Built as "Symbol - Description", for example "XYZ - Sample Corp"; it is set only in the
        /// constructor and does not follow later changes to Symbol or Description.
        /// </summary>
        public string InstrumentDescription { get; set; }
        public string Symbol { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Compared in GetTradeSignal with the literal "Currencies" to decide whether the levels
        /// are rounded to 2 decimals.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Period data for four timeframes. The switch in GetTradeSignal reads only InfoWeekly and
        /// InfoDaily (Top, Bottom, Open, High, Low, Close and the HighBack/LowBack values of the
        /// two previous bars); the whole entry is also passed to Common.FilterSortingCondition.
        /// </summary>
        public PeriodInfo InfoWeekly { get; set; }
        public PeriodInfo InfoDaily { get; set; }
        public PeriodInfo Info240 { get; set; }
        public PeriodInfo Info60 { get; set; }

        public DateTime? Timestamp { get; set; }
        /// <summary>
        /// Holds an empty string when the constructor receives "0", and the given text otherwise.
        /// </summary>
        public string ContractMonth { get; set; }
        /// <summary>
        /// Parsed from a semicolon-separated string; empty pieces are dropped, but the pieces are
        /// not trimmed.
        /// </summary>
        public List<string> Categories { get; set; }
        /// <summary>
        /// Used by the range-width filters and the risk/reward ratio. Because it is nullable, a
        /// null Price makes each lifted comparison such as "range &gt; Price * 0.15" evaluate to
        /// false, so the width filters never reject while Price is null.
        /// </summary>
        public float? Price { get; set; }
        /// <summary>
        /// True when at least one of the three trimmed paragraphs is non-empty; computed once in
        /// the constructor.
        /// </summary>
        public bool ShowParagraph { get; set; }

        /// <summary>
        /// The three paragraph texts are stored trimmed, so a paragraph made only of whitespace is
        /// stored as an empty string.
        /// </summary>
        public string ParagraphLong { get; set; }
        public string ParagraphIntermediate { get; set; }
        public string ParagraphShort { get; set; }

        /// <summary>
        /// Backing field for ParagraphOpen, the only property whose setter raises PropertyChanged.
        /// </summary>
        bool paragraphOpen;
        /// <summary>
        /// Raises PropertyChanged with the name "ParagraphOpen" on every set, even when the value
        /// does not change.
        /// </summary>
        public bool ParagraphOpen { get { return paragraphOpen; } set { paragraphOpen = value; OnPropertyChanged("ParagraphOpen"); } }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Leaves every property at its default and computes no signal. GetTradeSignal needs
        /// InfoDaily, InfoWeekly and Betas to be assigned first, and this constructor assigns none
        /// of them.
        /// </summary>
        public DataEntry() { }

        /// <summary>
        /// Preconditions: the three paragraph strings, categories, betas and savedSignalsList must
        /// be non-null, because Trim, Split, SingleOrDefault and Any are called on them; betas must
        /// hold at most one entry per symbol. The steps run in a fixed order: Betas is attached and
        /// given RPC values, then GetTradeSignal reads Betas.ATR13 and sets RiskRewardRatio, then
        /// QualityScore uses that ratio. Moving QualityScore before GetTradeSignal would multiply
        /// by a ratio of 0.
        /// </summary>
        public DataEntry(string symbol,
                         string description,
                         string type,
                         PeriodInfo infoWeekly,
                         PeriodInfo infoDaily,
                         PeriodInfo info240,
                         PeriodInfo info60,
                         DateTime? timestamp,
                         string contractMonth,
                         string categories,
                         float? price,
                         string paragraphLong,
                         string paragraphIntermediate,
                         string paragraphShort,
                         int index, List<Betas> betas, double? rpcShort, double? rpcLong, List<DataEntry> savedSignalsList)

        {
            // Index 0 marks an unordered entry and is stored as -1; any other value, negative ones
            // included, counts as ordered.
            if (index == 0)
            {
                this.Index = -1;
            }
            else
            {
                this.IsOrdered = true;
                this.OriginalIndex = index;
                this.Index = index;
            }
            this.IsNewSignal = false;
            this.Symbol = symbol;
            this.Description = description;
            this.Type = type;
            this.InfoWeekly = infoWeekly;
            this.InfoDaily = infoDaily;
            this.Info240 = info240;
            this.Info60 = info60;
            this.Timestamp = timestamp;
            // Trim throws NullReferenceException on a null paragraph, so callers have to pass
            // empty strings instead.
            this.ParagraphLong = paragraphLong.Trim();
            this.ParagraphIntermediate = paragraphIntermediate.Trim();
            this.ParagraphShort = paragraphShort.Trim();

            // "0" stands for no contract month and is turned into an empty string; any other
            // value, including null, is kept as given.
            if (contractMonth == "0")
            {
                this.ContractMonth = string.Empty;
            }
            else
            {
                this.ContractMonth = contractMonth;
            }
            this.Price = price;
            // Built from the properties set just above, so it needs Symbol and Description to be
            // assigned first.
            this.InstrumentDescription = string.Format("{0} - {1}", this.Symbol, this.Description);
            // Example: "Tech;;Growth;" gives ["Tech", "Growth"] and an empty string gives an empty
            // list; "A; B" gives "A" and " B" because the pieces are not trimmed. A null
            // categories string throws here.
            this.Categories = categories.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // Checked after trimming, so paragraphs made only of whitespace do not make
            // ShowParagraph true.
            this.ShowParagraph = (!string.IsNullOrEmpty(this.ParagraphLong) ||
                                  !string.IsNullOrEmpty(this.ParagraphIntermediate) ||
                                  !string.IsNullOrEmpty(this.ParagraphShort));
            // Goes through the property setter, so PropertyChanged is raised; no handler can be
            // attached during construction, so the null check in OnPropertyChanged skips the call.
            this.ParagraphOpen = false;
            // SingleOrDefault throws InvalidOperationException when more than one Betas in the
            // list has this symbol, and returns null when none does, which the next check handles.
            this.Betas = betas.SingleOrDefault(x => x.Symbol == this.Symbol);
            if (this.Betas == null)
            {
                // Fallback record that knows only the symbol, so its ATR13 is whatever the Betas
                // constructor leaves there; if that is null, every case in GetTradeSignal fails
                // its null guard and no levels are set.
                this.Betas = new Betas(this.Symbol);
            }

            // RPC values are rounded to 2 decimals before they are stored. Math.Round without a
            // mode rounds midpoints to even, so 1.23456 gives 1.23 and 0.125 gives 0.12.
            if (rpcLong != null)
            {
                rpcLong = Math.Round((double)rpcLong, 2);
            }
            if (rpcShort != null)
            {
                rpcShort = Math.Round((double)rpcShort, 2);
            }
            // Both RPC values are written even when null, which replaces whatever values the found
            // Betas record held before.
            this.Betas.RPCLong = rpcLong;
            this.Betas.RPCShort = rpcShort;

            // Has to run after Betas is assigned, since the cases read Betas.ATR13, and before the
            // next line, which reads the RiskRewardRatio this call sets.
            GetTradeSignal();
            // QualityScore is RiskRewardRatio times RPCShort, rounded to 2 decimals, with a null
            // RPCShort counted as 0. Example: ratio 2.5 and RPCShort 1.2 give 3.0.
            this.Betas.QualityScore = Math.Round(this.RiskRewardRatio * (this.Betas.RPCShort == null ? 0 : (double)this.Betas.RPCShort), 2);
            // Matches saved signals on Symbol only, so a saved entry with the same symbol marks
            // this one as saved whatever its signal or levels.
            this.IsSaved = savedSignalsList.Any(x => x.Symbol == this.Symbol);
        }

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; it is virtual, so a
        /// derived class can add to or replace the notification.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Can be called again after construction (it is internal). It resets the three levels but
        /// not TradeSignal, TradeSide or RiskRewardRatio, so those keep their earlier values when
        /// no case matches. It reads InfoDaily, InfoWeekly, Betas, Price, Type and Symbol, so all
        /// of them must be set before it runs.
        /// </summary>
        internal void GetTradeSignal()
        {
            // Reset the levels so that a case that does not reach its level assignments, or a
            // condition with no case, leaves 0 rather than levels from an earlier call.
            this.Entry = 0;
            this.StopLoss = 0;
            this.Target = 0;
            // Condition sets are tried in a fixed priority: breakouts, breakdowns, downtrend
            // resistance, downtrend reversals, uptrend reversals, uptrend support. Each later set
            // is evaluated only while the result is still NONE, so when several sets would match,
            // the earlier one wins.
            var evaluation = Common.FilterSortingCondition(this, Common.GetBreakoutsConditions().SortingConditions);
            if (evaluation == TradeSignalConditions.NONE)
            {
                evaluation = Common.FilterSortingCondition(this, Common.GetBreakdownsConditions().SortingConditions);
            }
            if (evaluation == TradeSignalConditions.NONE)
            {
                evaluation = Common.FilterSortingCondition(this, Common.GetDowntrendResistanceConditions().SortingConditions);
            }
            if (evaluation == TradeSignalConditions.NONE)
            {
                evaluation = Common.FilterSortingCondition(this, Common.GetDowntrendReversalsConditions().SortingConditions);
            }
            if (evaluation == TradeSignalConditions.NONE)
            {
                evaluation = Common.FilterSortingCondition(this, Common.GetUptrendReversalsConditions().SortingConditions);
            }
            if (evaluation == TradeSignalConditions.NONE)
            {
                evaluation = Common.FilterSortingCondition(this, Common.GetUptrendSupportConditions().SortingConditions);
            }
            // A case sets this flag when its setup is detected but fails a filter; its levels then
            // stay 0. Rounding and the ratio still run, and the signal becomes NONE only at the
            // very end.
            bool setNONE = false;
            // Results without a case here, NONE among them, leave TradeSignal and TradeSide
            // unchanged. Each case first sets the signal and side and then checks that every value
            // it needs is non-null; if that check fails, the signal keeps the case's value with
            // all levels at 0 and the flag unset.
            switch (evaluation)
            {
                // Weekly long breakout: the weekly Top is the breakout level, the stop sits 20% of
                // the weekly range below it and the target is two ATR13 above it, with no cap.
                case TradeSignalConditions.BreakoutWeekly:
                    this.TradeSignal = TradeSignals.BreakOut;
                    this.TradeSide = TradeSides.WLong;
                    if (this.InfoDaily.HighBack2 != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.InfoDaily.Close != null && this.InfoWeekly.Bottom != null &&
                        this.InfoWeekly.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null && this.InfoDaily.HighBack1 != null)
                    {
                        // Rejects a weekly range wider than 15% of Price. Example: Price 100,
                        // weekly Top 120 and Bottom 100 give a range of 20, which is more than 15,
                        // so the setup is rejected.
                        if ((this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value) > (this.Price * 0.15))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Close <= this.InfoDaily.HighBack1 ||
                                 this.InfoDaily.Close <= this.InfoDaily.HighBack2)
                        {
                            // Rejected unless the daily close is strictly above both of the two
                            // previous bars' highs.
                            setNONE = true;
                        }
                        else
                        {
                            // Weekly range, used for the stop distance below.
                            var rangeWeekly = (this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value);
                            // When today's low is above the weekly Top and the previous bar's high
                            // was below it, price gapped over the level without trading at it, so
                            // entry is today's open; otherwise entry is the level itself.
                            if (this.InfoDaily.Low > this.InfoWeekly.Top && this.InfoDaily.HighBack1 < this.InfoWeekly.Top)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoWeekly.Top.Value;
                            }
                            // Example: weekly Top 110, Bottom 100, ATR13 3 give a stop of 110 - 2
                            // = 108 and a target of 110 + 6 = 116.
                            this.StopLoss = this.InfoWeekly.Top.Value - (rangeWeekly * 0.2);
                            this.Target = this.InfoWeekly.Top.Value + (this.Betas.ATR13.Value * 2);
                        }
                    }
                    break;
                // Daily long breakout over the daily Top: the stop sits 20% of the daily range
                // below the level, the target is one ATR13 above it, and the target is then pulled
                // in to a weekly level that lies in the way.
                case TradeSignalConditions.BreakoutDaily:
                    this.TradeSignal = TradeSignals.BreakOut;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.HighBack2 != null &&
                        this.InfoWeekly.Top != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Close != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.Open != null)
                    {
                        
                        // Same 15% maximum-width filter as the weekly case, here on the daily
                        // range.
                        if ((this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value) > (this.Price * 0.15))
                        {
                            setNONE = true;
                        }
                        else if ((this.InfoDaily.HighBack1 > this.InfoDaily.Top &&
                                  this.InfoDaily.LowBack1 < this.InfoDaily.Top) &&
                                 (this.InfoDaily.HighBack2 > this.InfoDaily.Top &&
                                  this.InfoDaily.LowBack2 < this.InfoDaily.Top))
                        {
                            // Rejected when both previous bars straddled the daily Top (high above
                            // it and low below it), meaning price was already trading across the
                            // level.
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Close <= this.InfoDaily.HighBack1 ||
                                 this.InfoDaily.Close <= this.InfoDaily.HighBack2)
                        {
                            // As in the weekly case, the close must be strictly above both
                            // previous highs.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Gap entry at today's open when the previous high was below the daily
                            // Top and today's low is above it; otherwise entry at the daily Top.
                            if (this.InfoDaily.HighBack1 < this.InfoDaily.Top && this.InfoDaily.Low > this.InfoDaily.Top)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Top.Value;
                            }
                            // Stop at 20% of the daily range below the Top; the target starts at
                            // one ATR13 above the Top.
                            this.StopLoss = this.InfoDaily.Top.Value - (range * 0.2);
                            this.Target = this.InfoDaily.Top.Value + (this.Betas.ATR13.Value * 1);
                            // Target cap: each check replaces the target only with a level that
                            // lies between entry and the current target, so the nearest such
                            // weekly level wins whatever the order. Example: entry 100, target
                            // 105, weekly Bottom 102, weekly Top 104: the first check sets 102,
                            // and 104 is not below 102, so the target stays 102.
                            if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                            {
                                Target = this.InfoWeekly.Bottom.Value;
                            }
                            if(this.Entry<this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
                // Weekly short breakdown, the mirror of the weekly breakout: the level is the
                // weekly Bottom, the stop sits above it and the target two ATR13 below, with no
                // cap.
                case TradeSignalConditions.BreakdownWeekly:
                    this.TradeSignal = TradeSignals.BreakDown;
                    this.TradeSide = TradeSides.WShort;
                    if (this.InfoDaily.LowBack2 != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.InfoDaily.Close != null && this.InfoWeekly.Bottom != null &&
                        this.InfoWeekly.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Same 15% maximum-width filter on the weekly range.
                        if ((this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value) > (this.Price * 0.15))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Close >= this.InfoDaily.LowBack1 ||
                                 this.InfoDaily.Close >= this.InfoDaily.LowBack2)
                        {
                            // Rejected unless the daily close is strictly below both of the two
                            // previous bars' lows.
                            setNONE = true;
                        }
                        else
                        {
                            var rangeWeekly = (this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value);
                            // Gap-down case: today's high is under the weekly Bottom while the
                            // previous low was above it, so entry is today's open; otherwise entry
                            // is the weekly Bottom.
                            if (this.InfoDaily.High < this.InfoWeekly.Bottom &&
                                this.InfoDaily.LowBack1 > this.InfoWeekly.Bottom)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoWeekly.Bottom.Value;
                            }
                            // Example: weekly Bottom 100, Top 110, ATR13 3 give a stop of 102 and
                            // a target of 94.
                            this.StopLoss = this.InfoWeekly.Bottom.Value + (rangeWeekly * 0.2);
                            this.Target = this.InfoWeekly.Bottom.Value - (this.Betas.ATR13.Value * 2);
                        }
                    }
                    break;
                // Daily short breakdown below the daily Bottom, with a one-ATR13 target pulled up
                // to any weekly level that lies in the way.
                case TradeSignalConditions.BreakdownDaily:
                    this.TradeSignal = TradeSignals.BreakDown;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoDaily.HighBack1 != null &&
                        this.InfoDaily.HighBack2 != null && this.InfoWeekly.Top != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoDaily.Close != null && this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        
                        // Daily range wider than 15% of Price rejects the setup.
                        if ((this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value) > (this.Price * 0.15))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.HighBack1 > this.InfoDaily.Bottom &&
                                 this.InfoDaily.LowBack1 < this.InfoDaily.Bottom &&
                                 this.InfoDaily.HighBack2 > this.InfoDaily.Bottom &&
                                 this.InfoDaily.LowBack2 < this.InfoDaily.Bottom)
                        {
                            // Rejected when both previous bars straddled the daily Bottom.
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Close >= this.InfoDaily.LowBack1 ||
                                 this.InfoDaily.Close >= this.InfoDaily.LowBack2)
                        {
                            // The close must be strictly below both previous lows.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Gap-down entry at today's open when today's high is below the daily
                            // Bottom and the previous low was above it; otherwise entry at the
                            // daily Bottom.
                            if (this.InfoDaily.High < this.InfoDaily.Bottom && this.InfoDaily.LowBack1 > this.InfoDaily.Bottom)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Bottom.Value;
                            }
                            // Stop at 20% of the daily range above the Bottom; the target starts
                            // one ATR13 below it.
                            this.StopLoss = this.InfoDaily.Bottom.Value + (range * 0.2);
                            this.Target = this.InfoDaily.Bottom.Value - (this.Betas.ATR13.Value);
                            // For shorts, a cap applies when a level lies between entry and
                            // target, that is, below entry and above target. Example: entry 100,
                            // target 95, weekly Top 98, weekly Bottom 96: Top sets 98, and 96 is
                            // not above 98, so the target stays at the nearer 98.
                            if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                        }
                    }
                    break;
                // Long pullback to the daily Top. This case has no width filter; it requires
                // today's bar to reach down to the level and close above it.
                case TradeSignalConditions.UptrendSupportPullbackDailyTop:
                    this.TradeSignal = TradeSignals.UpTrendSupport;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoDaily.HighBack1 != null &&
                        this.InfoDaily.LowBack1 != null && this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoDaily.Bottom != null && this.InfoWeekly.Bottom != null &&
                        this.InfoWeekly.Top != null &&
                        this.InfoDaily.Close != null &&
                        this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejected when both previous bars straddled the daily Top.
                        if ((this.InfoDaily.HighBack1 > this.InfoDaily.Top &&
                             this.InfoDaily.LowBack1 < this.InfoDaily.Top) &&
                            (this.InfoDaily.HighBack2 > this.InfoDaily.Top &&
                             this.InfoDaily.LowBack2 < this.InfoDaily.Top))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Low > this.InfoDaily.Top || this.InfoDaily.Close <= this.InfoDaily.Top)
                        {
                            // Rejected when today's low stayed above the daily Top (no pullback to
                            // it) or the close is at or below it.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the daily Top when today's range strictly spans it;
                            // otherwise at today's open, which includes a low exactly equal to the
                            // Top.
                            if (this.InfoDaily.Low < this.InfoDaily.Top && this.InfoDaily.High > this.InfoDaily.Top)
                            {
                                this.Entry = this.InfoDaily.Top.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop at 20% of the daily range below the Top; the target starts one
                            // ATR13 above it and is capped by the weekly levels as in the daily
                            // breakout.
                            this.StopLoss = this.InfoDaily.Top.Value - (range * 0.2);
                            this.Target = this.InfoDaily.Top.Value + (this.Betas.ATR13.Value * 1);
                            if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                            {
                                Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
                // Long pullback to the daily Bottom, with a minimum-width filter instead of a
                // maximum.
                case TradeSignalConditions.UptrendSupportPullbackDailyBottom:
                    this.TradeSignal = TradeSignals.UpTrendSupport;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Bottom != null && this.InfoWeekly.Top != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        
                        // Rejects a daily range narrower than 5% of Price. Example: Price 100 and
                        // a range of 4 give 4 < 5, so the setup is rejected; as with the other
                        // filters, a null Price never rejects.
                        if ((this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value) < (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else if ((this.InfoDaily.HighBack1 > this.InfoDaily.Bottom &&
                                  this.InfoDaily.LowBack1 < this.InfoDaily.Bottom) &&
                                 (this.InfoDaily.HighBack2 > this.InfoDaily.Bottom &&
                                  this.InfoDaily.LowBack2 < this.InfoDaily.Bottom))
                        {
                            // Rejected when both previous bars straddled the daily Bottom.
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Low > this.InfoDaily.Bottom ||
                                 this.InfoDaily.Close <= this.InfoDaily.Bottom)
                        {
                            // Requires today's low to reach the daily Bottom and the close to end
                            // strictly above it.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the daily Bottom when today's range strictly spans it;
                            // otherwise at today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Bottom && this.InfoDaily.High > this.InfoDaily.Bottom)
                            {
                                this.Entry = this.InfoDaily.Bottom.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop at 20% of the range below the Bottom; the target starts one
                            // ATR13 above the Bottom.
                            this.StopLoss = this.InfoDaily.Bottom.Value - (range * 0.2);
                            this.Target = this.InfoDaily.Bottom.Value + (this.Betas.ATR13.Value * 1);
                            if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                            {
                                Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                            // Unlike the pullback to the daily Top, the daily Top also caps the
                            // target here, since it can lie above a Bottom entry. Example: entry
                            // 100, ATR13 6 giving target 106, daily Top 103: the target becomes
                            // 103.
                            if (this.Entry < this.InfoDaily.Top && this.InfoDaily.Top < this.Target)
                            {
                                this.Target = this.InfoDaily.Top.Value;
                            }
                        }
                    }
                    break;
                // Long pullback to the weekly Top: fewer inputs are needed, there is no width
                // filter, and the two-ATR13 target is not capped.
                case TradeSignalConditions.UptrendSupportPullbackWeeklyTop:
                    this.TradeSignal = TradeSignals.UpTrendSupport;
                    this.TradeSide = TradeSides.WLong;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.InfoWeekly.Bottom != null && this.InfoWeekly.Top != null &&
                        this.Betas.ATR13 != null && this.InfoDaily.Low != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.Open != null)
                    {
                        // Rejected unless today's low reached the weekly Top and the close ended
                        // strictly above it.
                        if (this.InfoDaily.Low > this.InfoWeekly.Top || this.InfoDaily.Close <= this.InfoWeekly.Top)
                        {
                            setNONE = true;
                        }
                        else
                        {
                            var rangeWeekly = (this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value);
                            if (this.InfoDaily.Low > this.InfoWeekly.Top && this.InfoDaily.HighBack1 < this.InfoWeekly.Top)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoWeekly.Top.Value;
                            }
                            // Stop at 20% of the weekly range below the weekly Top; the target is
                            // two ATR13 above it.
                            this.StopLoss = this.InfoWeekly.Top.Value - (rangeWeekly * 0.2);
                            this.Target = this.InfoWeekly.Top.Value + (this.Betas.ATR13.Value * 2);
                        }
                    }
                    break;
                // Same rules and levels as the pullback to the daily Top; only the condition that
                // selects it differs.
                case TradeSignalConditions.UptrendSupportInsideWeeklyPullbackDailyTop:
                    this.TradeSignal = TradeSignals.UpTrendSupport;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoDaily.HighBack1 != null &&
                        this.InfoDaily.LowBack1 != null && this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Bottom != null && this.InfoDaily.Close != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.Betas.ATR13 != null && this.InfoWeekly.Top != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejected when both previous bars straddled the daily Top.
                        if ((this.InfoDaily.HighBack1 > this.InfoDaily.Top &&
                             this.InfoDaily.LowBack1 < this.InfoDaily.Top) &&
                            (this.InfoDaily.HighBack2 > this.InfoDaily.Top &&
                             this.InfoDaily.LowBack2 < this.InfoDaily.Top))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Low > this.InfoDaily.Top || this.InfoDaily.Close <= this.InfoDaily.Top)
                        {
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the Top when today's range strictly spans it; otherwise at
                            // today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Top && this.InfoDaily.High > this.InfoDaily.Top)
                            {
                                this.Entry = this.InfoDaily.Top.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop 20% of the range below the Top; the target is one ATR13 above,
                            // capped by the weekly levels.
                            this.StopLoss = this.InfoDaily.Top.Value - (range * 0.2);
                            this.Target = this.InfoDaily.Top.Value + (this.Betas.ATR13.Value * 1);
                            if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                            {
                                Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
                // Same rules as the pullback to the daily Bottom, including the 5% minimum daily
                // width and the cap by the daily Top.
                case TradeSignalConditions.UptrendSupportInsideWeeklyPullbackDailyBottom:
                    this.TradeSignal = TradeSignals.UpTrendSupport;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.LowBack1 != null && this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Bottom != null && this.InfoDaily.Bottom != null &&
                        this.InfoDaily.Top != null && this.Betas.ATR13 != null && this.InfoWeekly.Top != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Daily range narrower than 5% of Price rejects the setup.
                        if ((this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value) < (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else if ((this.InfoDaily.HighBack1 > this.InfoDaily.Bottom &&
                                  this.InfoDaily.LowBack1 < this.InfoDaily.Bottom) &&
                                 (this.InfoDaily.HighBack2 > this.InfoDaily.Bottom &&
                                  this.InfoDaily.LowBack2 < this.InfoDaily.Bottom))
                        {
                            // Rejected when both previous bars straddled the daily Bottom.
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Low > this.InfoDaily.Bottom ||
                                 this.InfoDaily.Close <= this.InfoDaily.Bottom)
                        {
                            // Today's low must reach the daily Bottom, and the close must end
                            // strictly above it.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the Bottom when today's range strictly spans it; otherwise
                            // at today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Bottom && this.InfoDaily.High > this.InfoDaily.Bottom)
                            {
                                this.Entry = this.InfoDaily.Bottom.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop 20% of the range below the Bottom; the target starts one ATR13
                            // above it.
                            this.StopLoss = this.InfoDaily.Bottom.Value - (range * 0.2);
                            this.Target = this.InfoDaily.Bottom.Value + (this.Betas.ATR13.Value * 1);
                            if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                            {
                                Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                            // The daily Top is the last cap, so the target ends at the nearest of
                            // the weekly Bottom, weekly Top and daily Top that lie between entry
                            // and target.
                            if (this.Entry < this.InfoDaily.Top && this.InfoDaily.Top < this.Target)
                            {
                                this.Target = this.InfoDaily.Top.Value;
                            }
                        }
                    }
                    break;
                // Long pullback to the weekly Bottom: a 5% minimum weekly width, a two-ATR13
                // target and a cap by the weekly Top only.
                case TradeSignalConditions.UptrendSupportPullbackWeeklyBottom:
                    this.TradeSignal = TradeSignals.UpTrendSupport;
                    this.TradeSide = TradeSides.WLong;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.InfoWeekly.Bottom != null && this.InfoWeekly.Top != null &&
                        this.Betas.ATR13 != null && this.InfoDaily.Low != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.Open != null)
                    {
                        // Rejects a weekly range narrower than 5% of Price.
                        if ((this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value) < (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.Low > this.InfoWeekly.Bottom ||
                             this.InfoDaily.Close <= this.InfoWeekly.Bottom)
                        {
                            // Rejected unless today's low reached the weekly Bottom and the close
                            // ended strictly above it.
                            setNONE = true;
                        }
                        else
                        {
                            var rangeWeekly = (this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value);
                            if (this.InfoDaily.Low > this.InfoWeekly.Bottom && this.InfoDaily.HighBack1 < this.InfoWeekly.Bottom)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoWeekly.Bottom.Value;
                            }
                            // Stop at 20% of the weekly range below the weekly Bottom; the target
                            // is two ATR13 above it.
                            this.StopLoss = this.InfoWeekly.Bottom.Value - (rangeWeekly * 0.2);
                            this.Target = this.InfoWeekly.Bottom.Value + (this.Betas.ATR13.Value * 2);
                            // Example: weekly Bottom 100, Top 104, ATR13 3: the target 106 is
                            // capped to 104.
                            if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
                // Short pullback up to the daily Bottom: today's high must reach the level and the
                // close must end below it.
                case TradeSignalConditions.DowntrendResistancePullbackDailyBottom:
                    this.TradeSignal = TradeSignals.DownTrendResistance;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoDaily.Close != null &&
                         this.InfoDaily.HighBack1 != null && this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Top != null && this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejected when both previous bars straddled the daily Bottom.
                        if ((this.InfoDaily.HighBack1 > this.InfoDaily.Bottom &&
                             this.InfoDaily.LowBack1 < this.InfoDaily.Bottom) &&
                            (this.InfoDaily.HighBack2 > this.InfoDaily.Bottom &&
                             this.InfoDaily.LowBack2 < this.InfoDaily.Bottom))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.High < this.InfoDaily.Bottom || this.InfoDaily.Close >= this.InfoDaily.Bottom)
                        {
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the daily Bottom when today's range strictly spans it;
                            // otherwise at today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Bottom && this.InfoDaily.High > this.InfoDaily.Bottom)
                            {
                                this.Entry = this.InfoDaily.Bottom.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop 20% of the daily range above the Bottom; the target starts one
                            // ATR13 below it and is pulled up to the nearer weekly level between
                            // entry and target.
                            this.StopLoss = this.InfoDaily.Bottom.Value + (range * 0.2);
                            this.Target = this.InfoDaily.Bottom.Value - (this.Betas.ATR13.Value * 1);
                            if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                        }
                    }
                    break;
                // Short pullback up to the daily Top, with a 5% minimum daily width.
                case TradeSignalConditions.DowntrendResistancePullbackDailyTop:
                    this.TradeSignal = TradeSignals.DownTrendResistance;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoDaily.HighBack1 != null &&
                        this.InfoDaily.LowBack1 != null && this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoDaily.Close != null &&
                        this.InfoWeekly.Top != null && this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejects a daily range narrower than 5% of Price.
                        if ((this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value) < (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else if ((this.InfoDaily.HighBack1 > this.InfoDaily.Top &&
                                  this.InfoDaily.LowBack1 < this.InfoDaily.Top) &&
                                 (this.InfoDaily.HighBack2 > this.InfoDaily.Top &&
                                  this.InfoDaily.LowBack2 < this.InfoDaily.Top))
                        {
                            // Rejected when both previous bars straddled the daily Top.
                            setNONE = true;
                        }
                        else if (this.InfoDaily.High < this.InfoDaily.Top || this.InfoDaily.Close >= this.InfoDaily.Top)
                        {
                            // Rejected when today's high stayed below the daily Top or the close
                            // did not end strictly below it.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the daily Top when today's range strictly spans it;
                            // otherwise at today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Top && this.InfoDaily.High > this.InfoDaily.Top)
                            {
                                this.Entry = this.InfoDaily.Top.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop 20% of the range above the Top; the target starts one ATR13
                            // below it.
                            this.StopLoss = this.InfoDaily.Top.Value + (range * 0.2);
                            this.Target = this.InfoDaily.Top.Value - (this.Betas.ATR13.Value);
                            // Three caps, the daily Bottom among them; each moves the target up
                            // only to a level between entry and the current target, so the nearest
                            // of the three wins. Example: entry 110, target 104, daily Bottom 106,
                            // weekly Bottom 105: the result is 106.
                            if (this.Entry > this.InfoDaily.Bottom && this.InfoDaily.Bottom > this.Target)
                            {
                                this.Target = this.InfoDaily.Bottom.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                        }
                    }
                    break;
                // Short pullback up to the weekly Bottom: no width filter, and the two-ATR13
                // target is not capped.
                case TradeSignalConditions.DowntrendResistancePullbackWeeklyBottom:
                    this.TradeSignal = TradeSignals.DownTrendResistance;
                    this.TradeSide = TradeSides.WShort;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.InfoWeekly.Bottom != null && this.InfoWeekly.Top != null &&
                        this.Betas.ATR13 != null &&
                        this.InfoDaily.LowBack1 != null && this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejected unless today's high reached the weekly Bottom and the close
                        // ended strictly below it.
                        if (this.InfoDaily.High < this.InfoWeekly.Bottom ||
                                 this.InfoDaily.Close >= this.InfoWeekly.Bottom)
                        {
                            setNONE = true;
                        }
                        else
                        {
                            var rangeWeekly = (this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value);
                            if (this.InfoDaily.LowBack1 > this.InfoWeekly.Bottom && this.InfoDaily.High < this.InfoWeekly.Bottom)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoWeekly.Bottom.Value;
                            }
                            // Stop 20% of the weekly range above the weekly Bottom; the target is
                            // two ATR13 below it.
                            this.StopLoss = this.InfoWeekly.Bottom.Value + (rangeWeekly * 0.2);
                            this.Target = this.InfoWeekly.Bottom.Value - (this.Betas.ATR13.Value * 2);
                        }
                    }
                    break;
                // Same rules and levels as the short pullback to the daily Bottom.
                case TradeSignalConditions.DowntrendResistanceInsideWeeklyPullbackDailyBottom:
                    this.TradeSignal = TradeSignals.DownTrendResistance;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Top != null && this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejected when both previous bars straddled the daily Bottom.
                        if ((this.InfoDaily.HighBack1 > this.InfoDaily.Bottom &&
                             this.InfoDaily.LowBack1 < this.InfoDaily.Bottom) &&
                            (this.InfoDaily.HighBack2 > this.InfoDaily.Bottom &&
                             this.InfoDaily.LowBack2 < this.InfoDaily.Bottom))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.High < this.InfoDaily.Bottom || this.InfoDaily.Close >= this.InfoDaily.Bottom)
                        {
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the Bottom when today's range strictly spans it; otherwise
                            // at today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Bottom && this.InfoDaily.High > this.InfoDaily.Bottom)
                            {
                                this.Entry = this.InfoDaily.Bottom.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop 20% of the range above the Bottom; the target is one ATR13
                            // below it, capped by the weekly levels (checking Bottom before Top
                            // gives the same nearest level).
                            this.StopLoss = this.InfoDaily.Bottom.Value + (range * 0.2);
                            this.Target = this.InfoDaily.Bottom.Value - (this.Betas.ATR13.Value);
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
                // Same rules as the short pullback to the daily Top, including the 5% minimum
                // width and the cap by the daily Bottom.
                case TradeSignalConditions.DowntrendResistanceInsideWeeklyPullbackDailyTop:
                    this.TradeSignal = TradeSignals.DownTrendResistance;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoDaily.Close != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.LowBack1 != null &&
                        this.InfoDaily.HighBack2 != null && this.InfoDaily.LowBack2 != null &&
                        this.InfoWeekly.Top != null && this.InfoDaily.Bottom != null &&
                        this.Betas.ATR13 != null &&
                        this.InfoDaily.Top != null && this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Daily range narrower than 5% of Price rejects the setup.
                        if ((this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value) < (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else if ((this.InfoDaily.HighBack1 > this.InfoDaily.Top &&
                                  this.InfoDaily.LowBack1 < this.InfoDaily.Top) &&
                                 (this.InfoDaily.HighBack2 > this.InfoDaily.Top &&
                                  this.InfoDaily.LowBack2 < this.InfoDaily.Top))
                        {
                            // Rejected when both previous bars straddled the daily Top.
                            setNONE = true;
                        }
                        else if (this.InfoDaily.High < this.InfoDaily.Top || this.InfoDaily.Close >= this.InfoDaily.Top)
                        {
                            // Today's high must reach the daily Top, and the close must end
                            // strictly below it.
                            setNONE = true;
                        }
                        else
                        {
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            // Entry at the Top when today's range strictly spans it; otherwise at
                            // today's open.
                            if (this.InfoDaily.Low < this.InfoDaily.Top && this.InfoDaily.High > this.InfoDaily.Top)
                            {
                                this.Entry = this.InfoDaily.Top.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            // Stop 20% of the range above the Top; the target starts one ATR13
                            // below it and is capped by the weekly Bottom, weekly Top and daily
                            // Bottom.
                            this.StopLoss = this.InfoDaily.Top.Value + (range * 0.2);
                            this.Target = this.InfoDaily.Top.Value - (this.Betas.ATR13.Value);
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                            if (this.Entry > this.InfoDaily.Bottom && this.InfoDaily.Bottom > this.Target)
                            {
                                this.Target = this.InfoDaily.Bottom.Value;
                            }
                        }
                    }
                    break;
                // Short pullback up to the weekly Top: a 5% minimum weekly width and a two-ATR13
                // target capped by the weekly Bottom.
                case TradeSignalConditions.DowntrendResistancePullbackWeeklyTop:
                    this.TradeSignal = TradeSignals.DownTrendResistance;
                    this.TradeSide = TradeSides.WShort;
                    if (this.InfoDaily.High != null &&
                        this.InfoDaily.Close != null && this.InfoDaily.Bottom != null &&
                        this.InfoDaily.Top != null && this.InfoWeekly.Bottom != null &&
                        this.InfoWeekly.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.HighBack1 != null && this.InfoDaily.Open != null)
                    {
                        // Rejects a weekly range narrower than 5% of Price.
                        if ((this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value) <
                            (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else if (this.InfoDaily.High < this.InfoWeekly.Top ||
                                 this.InfoDaily.Close >= this.InfoWeekly.Top)
                        {
                            // Rejected unless today's high reached the weekly Top and the close
                            // ended strictly below it.
                            setNONE = true;
                        }
                        else
                        {
                            var rangeWeekly = (this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value);
                            // Entry at today's open when today's low is above the weekly Top and
                            // the previous high was below it; otherwise at the weekly Top.
                            if (this.InfoDaily.Low > this.InfoWeekly.Top && this.InfoDaily.HighBack1 < this.InfoWeekly.Top)
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoWeekly.Top.Value;
                            }
                            // Example: weekly Top 110, Bottom 104, ATR13 4: the stop is 111.2, and
                            // the target of 102 is pulled up to 104.
                            this.StopLoss = this.InfoWeekly.Top.Value + (rangeWeekly * 0.2);
                            this.Target = this.InfoWeekly.Top.Value - (this.Betas.ATR13.Value * 2);
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                        }
                    }
                    break;
                // Short reversal on a daily breakdown: this case has no rejection filter, so
                // whenever its null guard passes it produces levels and keeps its signal.
                case TradeSignalConditions.UptrendReversalWeeklyAboveDailyBreakdown:
                    this.TradeSignal = TradeSignals.UpTrendReversals;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoWeekly.Top != null &&
                        this.InfoWeekly.Bottom != null && this.InfoDaily.Bottom != null &&
                        this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // The daily range is used only for the stop distance here.
                        var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                        // Entry at the daily Bottom when today's range strictly spans it;
                        // otherwise at today's open.
                        if (this.InfoDaily.Low < this.InfoDaily.Bottom && this.InfoDaily.High > this.InfoDaily.Bottom)
                        {
                            this.Entry = this.InfoDaily.Bottom.Value;
                        }
                        else
                        {
                            this.Entry = this.InfoDaily.Open.Value;
                        }
                        // Stop 20% of the daily range above the Bottom; the target is one ATR13
                        // below it, capped by the nearer weekly level.
                        this.StopLoss = this.InfoDaily.Bottom.Value + (range * 0.2);
                        this.Target = this.InfoDaily.Bottom.Value - (this.Betas.ATR13.Value);
                        if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                        {
                            this.Target = this.InfoWeekly.Bottom.Value;
                        }
                        if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                        {
                            this.Target = this.InfoWeekly.Top.Value;
                        }
                    } 
                    break;
                // Like the case above, but first requires the weekly range to be at least 5% of
                // Price.
                case TradeSignalConditions.UptrendReversalWeeklyInsideDailyBreakdown:
                    this.TradeSignal = TradeSignals.UpTrendReversals;
                    this.TradeSide = TradeSides.DShort;
                    if (this.InfoWeekly.Top != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.Betas.ATR13 != null && this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejects a weekly range narrower than 5% of Price; a null Price makes
                        // this comparison false, so it does not reject.
                        if ((this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value) <
                            (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else
                        {
                            // Levels are built as in the preceding reversal: entry at the daily
                            // Bottom or today's open, a stop 20% of the range above, and a
                            // one-ATR13 target.
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            if (this.InfoDaily.Low < this.InfoDaily.Bottom && this.InfoDaily.High > this.InfoDaily.Bottom)
                            {
                                this.Entry = this.InfoDaily.Bottom.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            this.StopLoss = this.InfoDaily.Bottom.Value + (range * 0.2);
                            this.Target = this.InfoDaily.Bottom.Value - (this.Betas.ATR13.Value);
                            // The target is pulled up to whichever weekly level lies nearest
                            // between entry and target.
                            if (this.Entry > this.InfoWeekly.Bottom && this.InfoWeekly.Bottom > this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry > this.InfoWeekly.Top && this.InfoWeekly.Top > this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
                // Long reversal on a daily breakout above the daily Top; like its short mirror, it
                // has no rejection filter.
                case TradeSignalConditions.DowntrendReversalWeeklyBelowDailyBreakout:
                    this.TradeSignal = TradeSignals.DownTrendReversals;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoWeekly.Top != null &&
                        this.InfoWeekly.Bottom != null && this.InfoDaily.Bottom != null &&
                        this.InfoDaily.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // The daily range sets the stop distance below the Top.
                        var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                        // Entry at the daily Top when today's range strictly spans it; otherwise
                        // at today's open.
                        if (this.InfoDaily.Low < this.InfoDaily.Top && this.InfoDaily.High > this.InfoDaily.Top)
                        {
                            this.Entry = this.InfoDaily.Top.Value;
                        }
                        else
                        {
                            this.Entry = this.InfoDaily.Open.Value;
                        }
                        // Stop 20% of the range below the Top; the target is one ATR13 above it,
                        // capped by the nearer weekly level.
                        this.StopLoss = this.InfoDaily.Top.Value - (range * 0.2);
                        this.Target = this.InfoDaily.Top.Value + (this.Betas.ATR13.Value);
                        if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                        {
                            this.Target = this.InfoWeekly.Bottom.Value;
                        }
                        if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                        {
                            this.Target = this.InfoWeekly.Top.Value;
                        }
                    }
                    break;
                // Like the case above, but only with a weekly range of at least 5% of Price.
                case TradeSignalConditions.DowntrendReversalWeeklyInsideDailyBreakout:
                    this.TradeSignal = TradeSignals.DownTrendReversals;
                    this.TradeSide = TradeSides.DLong;
                    if (this.InfoWeekly.Bottom != null &&
                        this.InfoDaily.Bottom != null && this.InfoDaily.Top != null &&
                        this.InfoWeekly.Top != null && this.Betas.ATR13 != null &&
                        this.InfoDaily.Low != null &&
                        this.InfoDaily.High != null && this.InfoDaily.Open != null)
                    {
                        // Rejects a weekly range narrower than 5% of Price.
                        if ((this.InfoWeekly.Top.Value - this.InfoWeekly.Bottom.Value) < (this.Price * 0.05))
                        {
                            setNONE = true;
                        }
                        else
                        {
                            // Levels are built as in the preceding reversal.
                            var range = (this.InfoDaily.Top.Value - this.InfoDaily.Bottom.Value);
                            if (this.InfoDaily.Low < this.InfoDaily.Top && this.InfoDaily.High > this.InfoDaily.Top)
                            {
                                this.Entry = this.InfoDaily.Top.Value;
                            }
                            else
                            {
                                this.Entry = this.InfoDaily.Open.Value;
                            }
                            this.StopLoss = this.InfoDaily.Top.Value - (range * 0.2);
                            this.Target = this.InfoDaily.Top.Value + (this.Betas.ATR13.Value);
                            // The target is pulled down to whichever weekly level lies nearest
                            // between entry and target.
                            if (this.Entry < this.InfoWeekly.Bottom && this.InfoWeekly.Bottom < this.Target)
                            {
                                this.Target = this.InfoWeekly.Bottom.Value;
                            }
                            if (this.Entry < this.InfoWeekly.Top && this.InfoWeekly.Top < this.Target)
                            {
                                this.Target = this.InfoWeekly.Top.Value;
                            }
                        }
                    }
                    break;
            }
            // Levels are rounded to 2 decimals except for the Currencies type and symbols in the
            // 3-, 4- and 5-decimal exception lists, which keep full precision. Example: 101.2367
            // becomes 101.24. Rounding happens before the ratio, so the ratio is computed from the
            // rounded levels.
            if (this.Type != "Currencies" &&
                !Constants.Application.SymbolExceptions5Decimals.Contains(this.Symbol) &&
                !Constants.Application.SymbolExceptions4Decimals.Contains(this.Symbol) &&
                !Constants.Application.SymbolExceptions3Decimals.Contains(this.Symbol))
            {
                this.StopLoss = Math.Round(this.StopLoss, 2);
                this.Entry = Math.Round(this.Entry, 2);
                this.Target = Math.Round(this.Target, 2);
            }
            // The ratio uses the current Price rather than Entry: |Target - Price| / |Price -
            // StopLoss|. Example: Price 105, Target 116, stop 108 give 11 / 3 = 3.67. The guard
            // avoids dividing by zero when Price equals the stop. When no levels were set, both
            // are 0 and a non-zero Price gives a ratio of 1.
            if (this.Price != null && this.Price != this.Target && this.Price != this.StopLoss)
            {
                double rewardDistance = Math.Abs(this.Target - (double)this.Price);
                double riskDistance = Math.Abs((double)this.Price - this.StopLoss);
                this.RiskRewardRatio = Math.Round(rewardDistance / riskDistance, 2);
            }
            // Applied last, so a rejected setup keeps its TradeSide and the ratio computed from
            // zeroed levels, while its signal is reported as NONE.
            if (setNONE)
            {
                this.TradeSignal = TradeSignals.NONE;
            }
        }
    }
}
