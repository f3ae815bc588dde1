using System;
using System.Collections.Generic;
using DrameTro.OQ.Share;

namespace DrameTro.OQ.SLT
{
    /// <summary>
    /// Ranks the valid stocks by a score and signals a buy for those ranked at or above a threshold.
    /// </summary>
    public abstract class SignalProducer
    {
        protected readonly SignalManager signalManager;
        private readonly Action<string> log;

        protected SignalProducer(SignalManager signalManager, TraderParam traderParam, Action<string> log)
        {
            this.signalManager = signalManager;
            this.log = log;
        }

        /// <summary>
        /// The stocks signalled by the last CalcSignalV1.
        /// </summary>
        public List<SignalItem> SignalBuy { get; private set; } = new List<SignalItem>();

        /// <summary>
        /// The copies this producer's signal is worth in a merge.
        /// </summary>
        public int Weights { get; set; } = 1;

        protected abstract double Score(SignalItem signalItem);

        /// <summary>
        /// Ranks the items (the manager's valid items when null) by score into Rank and keeps in
        /// SignalBuy those whose Rank reaches the threshold.
        /// </summary>
        public void CalcSignalV1(double threshold, List<SignalItem> signalItems)
        {
            var items = signalItems ?? signalManager.ValidSignalItems;
            var scores = items.ConvertAll(Score);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Rank = SignalManager.PercentileRank(scores, scores[i]);
            }
            SignalBuy = items.FindAll(p => p.Rank >= threshold);
            if (log != null)
            {
                log(GetType().Name + ":" + string.Join(",", SignalBuy.ConvertAll(p => p.Symbol)));
            }
        }
    }
}
