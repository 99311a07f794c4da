/*
 * Holds per-symbol beta values for lookbacks 2 through 10 and 50, plus ATR13, RPC and quality
 * score fields. It also derives an active beta and that beta's difference from Beta50. The full
 * constructor rounds each given beta to two decimals and then calls SetActiveBeta, which picks one
 * beta by its number and computes BetaDifference. The two short constructors put -1 in every beta
 * and in ATR13 and do not compute the derived pair. No constructor sets RPCShort, RPCLong or
 * QualityScore.
 */
using System;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class Betas
    {
        public string Symbol { get; set; }
        public double? Beta2 { get; set; }
        public double? Beta3 { get; set; }
        public double? Beta4 { get; set; }
        public double? Beta5 { get; set; }
        public double? Beta6 { get; set; }
        public double? Beta7 { get; set; }
        public double? Beta8 { get; set; }
        public double? Beta9 { get; set; }
        public double? Beta10 { get; set; }
        public double? Beta50 { get; set; }

        public double? ATR13 { get; set; }
        public double? RPCShort { get; set; }
        public double? RPCLong { get; set; }
        public double? QualityScore { get; set; }

        public double? ActiveBeta { get; set; }
        public double? BetaDifference { get; set; }

        /// <summary>
        /// Every beta and ATR13 start at -1. ActiveBeta and BetaDifference stay null until
        /// SetActiveBeta runs.
        /// </summary>
        public Betas()
        {
            Symbol = "";
            Beta2 = -1;
            Beta3 = -1;
            Beta4 = -1;
            Beta5 = -1;
            Beta6 = -1;
            Beta7 = -1;
            Beta8 = -1;
            Beta9 = -1;
            Beta10 = -1;
            Beta50 = -1;
            ATR13 = -1;
        }

        public Betas(string symbol)
        {
            Symbol = symbol;
            Beta2 = -1;
            Beta3 = -1;
            Beta4 = -1;
            Beta5 = -1;
            Beta6 = -1;
            Beta7 = -1;
            Beta8 = -1;
            Beta9 = -1;
            Beta10 = -1;
            Beta50 = -1;
            ATR13 = -1;
        }

        public Betas(string symbol, double? beta2, double? beta3, 
            double? beta4, double? beta5, double? beta6, double? beta7,
            double? beta8, double? beta9, double? beta10, 
            double? beta50, double? atr13, int activebeta)
        {
            Symbol = symbol;
            Beta2 = beta2;
            Beta3 = beta3;
            Beta4 = beta4;
            Beta5 = beta5;
            Beta6 = beta6;
            Beta7 = beta7;
            Beta8 = beta8;
            Beta9 = beta9;
            Beta10 = beta10;
            Beta50 = beta50;
            ATR13 = atr13;

            // Each non-null beta is rounded to two places, e.g. 1.2367 becomes 1.24, and null
            // values pass through unchanged. Math.Round uses its default round-half-to-even rule
            // at midpoints. ATR13 is not rounded.
            if (Beta2.HasValue)
            {
                Beta2 = Math.Round(Beta2.Value, 2);
            }
            if (Beta3.HasValue)
            {
                Beta3 = Math.Round(Beta3.Value, 2);
            }
            if (Beta4.HasValue)
            {
                Beta4 = Math.Round(Beta4.Value, 2);
            }
            if (Beta5.HasValue)
            {
                Beta5 = Math.Round(Beta5.Value, 2);
            }
            if (Beta6.HasValue)
            {
                Beta6 = Math.Round(Beta6.Value, 2);
            }
            if (Beta7.HasValue)
            {
                Beta7 = Math.Round(Beta7.Value, 2);
            }
            if (Beta8.HasValue)
            {
                Beta8 = Math.Round(Beta8.Value, 2);
            }
            if (Beta9.HasValue)
            {
                Beta9 = Math.Round(Beta9.Value, 2);
            }
            if (Beta10.HasValue)
            {
                Beta10 = Math.Round(Beta10.Value, 2);
            }
            if (Beta50.HasValue)
            {
                Beta50 = Math.Round(Beta50.Value, 2);
            }

            SetActiveBeta(activebeta);
        }

        /// <summary>
        /// The beta argument picks Beta2 through Beta10 by number; any other value, such as 50 or
        /// 0, leaves ActiveBeta at -1. The difference is Beta50 minus the active beta, e.g. Beta50
        /// 1.20 with beta 5 and Beta5 0.85 gives 0.35. With no match, Beta50 1.20 gives 2.20.
        /// Nullable subtraction yields null when either side is null, and rounding is then skipped.
        /// </summary>
        internal void SetActiveBeta(int beta)
        {
            ActiveBeta = -1;
            switch (beta)
            {
                case (2) :
                    ActiveBeta = Beta2;
                    break;
                case (3) :
                    ActiveBeta = Beta3;
                    break;
                case (4) :
                    ActiveBeta = Beta4;
                    break;
                case (5) :
                    ActiveBeta = Beta5;
                    break;
                case (6) :
                    ActiveBeta = Beta6;
                    break;
                case (7) :
                    ActiveBeta = Beta7;
                    break;
                case (8) :
                    ActiveBeta = Beta8;
                    break;
                case (9) :
                    ActiveBeta = Beta9;
                    break;
                case (10) :
                    ActiveBeta = Beta10;
                    break;
            }

            // Subtracting two rounded doubles can leave binary residue such as
            // 0.35000000000000003, so the result is rounded again to two places.
            BetaDifference = Beta50 - ActiveBeta;
            if (BetaDifference.HasValue)
            {
                BetaDifference = Math.Round(BetaDifference.Value, 2);
            }
        }
    }
}
