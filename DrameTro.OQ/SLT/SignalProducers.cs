/*
 * Concrete producers that score a stock from one or two of its factor ranks in FactorRankItem.
 * SignalProducer.CalcSignalV1 calls Score on every item, ranks the scores with PercentileRank and
 * keeps those at or above its threshold, so only the order of the scores matters, not their scale.
 * The ranks must already be filled, as SignalManager.ValidSignalItems does on its first read.
 */
using System;
using DrameTro.OQ.Share;

namespace DrameTro.OQ.SLT
{
    public class SignalProducer01 : SignalProducer
    {
        public SignalProducer01(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        /// <summary>
        /// Re-ranking a percentile rank over the same items keeps both order and ties, so when
        /// CalcSignalV1 uses the manager's valid items each Rank equals Vdiff2Mkt_Rank.
        /// </summary>
        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.Vdiff2Mkt_Rank;
        }
    }

    public class SignalProducer02 : SignalProducer
    {
        public SignalProducer02(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        /// <summary>
        /// Same single-factor pattern as SignalProducer01, on VratioDiffPreClose.
        /// </summary>
        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.VratioDiffPreClose_Rank;
        }
    }

    public class SignalProducer03 : SignalProducer
    {
        public SignalProducer03(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.VratioMa5m_Rank;
        }
    }

    public class SignalProducer04 : SignalProducer
    {
        public SignalProducer04(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.Vratio10Amt_Rank;
        }
    }

    public class SignalProducer05 : SignalProducer
    {
        public SignalProducer05(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.VdiffMktDifMa5d_Rank;
        }
    }

    public class SignalProducer06 : SignalProducer
    {
        public SignalProducer06(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.ZsVdiff20d_Rank;
        }
    }

    public class SignalProducer07 : SignalProducer
    {
        public SignalProducer07(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            return signalItem.FactorRankItem.AbnormalTradesVolume10d_Rank;
        }
    }

    public class TurnPre1dPlusVdiffProducer : SignalProducer
    {
        public TurnPre1dPlusVdiffProducer(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            // The sum lies between 2/n and 2 for n ranked items. Example: ranks 0.5 and 1 give
            // 1.5, which beats an item with 0.9 and 0.5 at 1.4. TurnPre1d holds the copied
            // pre_turn, set by SignalItem.UpdateFactorValueFromSectorFactor, which has to run
            // before the ranks are built.
            return signalItem.FactorRankItem.TurnPre1d_Rank + signalItem.FactorRankItem.Vdiff_Rank;
        }
    }

    public class VratioMinusRtnPrehigh2PrecloseProducer : SignalProducer
    {
        public VratioMinusRtnPrehigh2PrecloseProducer(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            // The difference lies between 1/n - 1 and 1 - 1/n. Example: 0.9 - 0.2 = 0.7 beats 1 -
            // 0.5 = 0.5, so a high Vratio rank with a low RtnPrehigh2Preclose rank scores best.
            return signalItem.FactorRankItem.Vratio_Rank - signalItem.FactorRankItem.RtnPrehigh2Preclose_Rank;
        }
    }

    public class RtnPrepmMinusVdiffProducer : SignalProducer
    {
        public RtnPrepmMinusVdiffProducer(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            // This favours a high RtnPrepm rank paired with a low Vdiff rank. Example: 0.8 - 0.1 =
            // 0.7.
            return signalItem.FactorRankItem.RtnPrepm_Rank - signalItem.FactorRankItem.Vdiff_Rank;
        }
    }

    public class VratioPlusSwingPre1dProducer : SignalProducer
    {
        public VratioPlusSwingPre1dProducer(SignalManager signalManager, TraderParam traderParam, Action<string> log)
            : base(signalManager, traderParam, log)
        {
        }

        protected override double Score(SignalItem signalItem)
        {
            // A plain sum, as in TurnPre1dPlusVdiffProducer, so only the total order across items
            // counts.
            return signalItem.FactorRankItem.Vratio_Rank + signalItem.FactorRankItem.SwingPre1d_Rank;
        }
    }
}
