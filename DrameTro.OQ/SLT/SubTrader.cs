using System;
using System.Collections.Generic;
using DrameTro.OQ.Share;

namespace DrameTro.OQ.SLT
{
    /// <summary>
    /// Merges the producers' signals and sizes them against the account's cash.
    /// </summary>
    public class SubTrader
    {
        private const int BoardLot = 100;

        private double budget;

        public SignalManager SignalManager { get; set; }

        /// <summary>
        /// The money of one copy.
        /// </summary>
        public double BatchBuyAmt { get; set; }

        public AccountInfo AccInfo { get; set; }

        public TraderParam traderParam;

        /// <summary>
        /// One signal a symbol, credited to the first producer that names it; every producer that
        /// names it adds its Weights to the Copies. Returns the signals in first-seen order.
        /// </summary>
        public List<SignalBuyItem> MergeSignals(List<Tuple<long, SignalProducer, List<SignalItem>>> signalProducers)
        {
            var result = new List<SignalBuyItem>();
            var bySymbol = new Dictionary<string, SignalBuyItem>();
            foreach (var tuple in signalProducers)
            {
                var producer = tuple.Item2;
                foreach (var signalItem in tuple.Item3)
                {
                    SignalBuyItem signal;
                    if (bySymbol.TryGetValue(signalItem.Symbol, out signal))
                    {
                        signal.Copies += producer.Weights;
                        continue;
                    }
                    signal = new SignalBuyItem
                    {
                        SignalItem = signalItem,
                        SignalProducerName = producer.GetType().Name,
                        Copies = producer.Weights
                    };
                    bySymbol[signalItem.Symbol] = signal;
                    result.Add(signal);
                }
            }
            return result;
        }

        /// <summary>
        /// Sizes each signal in board lots: at most its Copies, traderParam.MaxCopies and what the
        /// budget pays for. The first call starts the budget at the available cash, later calls go
        /// on from what is left. Signals that get no copy are left out.
        /// </summary>
        public List<SignalBuyItem> AdjustSignal(List<SignalBuyItem> signals, bool isFirst)
        {
            if (isFirst)
            {
                budget = AccInfo.AvailableCash;
            }
            var result = new List<SignalBuyItem>();
            foreach (var signal in signals)
            {
                SignalItem signalItem;
                if (!SignalManager.SignalUniverseDict.TryGetValue(signal.SignalItem.Symbol, out signalItem)
                    || signalItem.LastTick == null)
                {
                    continue;
                }
                var price = signalItem.LastTick.LastPrice;
                var lots = Math.Floor(BatchBuyAmt / (price * BoardLot));
                if (lots <= 0)
                {
                    continue;
                }
                var copyCost = lots * BoardLot * price;
                var copies = Math.Min(Math.Min(signal.Copies, traderParam.MaxCopies), (int)Math.Floor(budget / copyCost));
                if (copies <= 0)
                {
                    continue;
                }
                signal.Copies = copies;
                budget -= copies * copyCost;
                result.Add(signal);
            }
            return result;
        }
    }
}
