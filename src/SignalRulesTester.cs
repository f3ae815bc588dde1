/*
 * Unit tests of the signal rules: percentile ranking and the threshold in CalcSignalV1, merging
 * signals by symbol with summed weights, and lot sizing with a budget that carries across
 * AdjustSignal calls. One more test replays a recorded day through SignalTester.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DrameTro.OQ.SLT;
using DrameTro.OQ.Share;

namespace SLTTest
{
    [TestClass]
    public class SignalRulesTester
    {
        [TestMethod]
        public void TestMergeSignalsReplay()
        {
            new SignalTester().TestMergeSignals("20211111");
        }

        [TestMethod]
        public void TestCalcSignalV1KeepsRanksAtThreshold()
        {
            var low = new SignalItem { Symbol = "600000" };
            var high = new SignalItem { Symbol = "000001" };
            low.FactorRankItem.Vdiff2Mkt_Rank = 0.3;
            high.FactorRankItem.Vdiff2Mkt_Rank = 0.7;
            var logged = new List<string>();
            // Passing logged.Add as the log collects the one line CalcSignalV1 writes.
            var producer = new SignalProducer01(new SignalManager(), new TraderParam(), logged.Add);

            // Two items rank 0.5 and 1, so a threshold of 0.5 keeps both.
            producer.CalcSignalV1(0.5, new List<SignalItem> { high, low });

            // FindAll keeps input order, so high comes first because it was listed first, not
            // because it ranks higher.
            Assert.AreEqual("000001,600000", string.Join(",", producer.SignalBuy.ConvertAll(p => p.Symbol)));
            // No score lies below low's 0.3, so its Rank is (1 + 0) / 2 = 0.5, equal to the
            // threshold and kept by the >= test.
            Assert.AreEqual(0.5, low.Rank);
            Assert.AreEqual("SignalProducer01:000001,600000", string.Join(";", logged));
        }

        [TestMethod]
        public void TestMergeSignalsCreditsFirstProducerAndAddsWeights()
        {
            var signalManager = new SignalManager();
            // A null log is allowed here; MergeSignals reads only each producer's Weights and type
            // name.
            var first = new SignalProducer01(signalManager, new TraderParam(), null);
            var second = new SignalProducer02(signalManager, new TraderParam(), null);
            second.Weights = 2;
            var a = new SignalItem { Symbol = "600000" };
            var b = new SignalItem { Symbol = "000001" };

            var merged = new SubTrader().MergeSignals(new List<Tuple<long, SignalProducer, List<SignalItem>>>
            {
                new Tuple<long, SignalProducer, List<SignalItem>>(0, first, new List<SignalItem> { a }),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, second, new List<SignalItem> { b, a }),
            });

            // Trace: a is first seen from first with Copies 1, and b is new from second with 2.
            // Seeing a again adds second's 2 to make 3, but a stays credited to SignalProducer01
            // and stays ahead of b.
            Assert.AreEqual("SignalProducer01_600000_3,SignalProducer02_000001_2", string.Join(",",
                merged.ConvertAll(p => p.SignalProducerName + "_" + p.SignalItem.Symbol + "_" + p.Copies)));
        }

        [TestMethod]
        public void TestAdjustSignalCapsCopiesAndCarriesBudget()
        {
            var signalManager = new SignalManager();
            // AdjustSignal looks prices up here by symbol, so 000001 is present but has no
            // LastTick.
            foreach (var signalItem in new List<SignalItem>
                     {
                         new SignalItem { Symbol = "600000", LastTick = new MyTick { LastPrice = 10 } },
                         new SignalItem { Symbol = "300001", LastTick = new MyTick { LastPrice = 20 } },
                         new SignalItem { Symbol = "000001" },
                     })
                signalManager.SignalUniverseDict[signalItem.Symbol] = signalItem;
            var subTrader = new SubTrader();
            subTrader.SignalManager = signalManager;
            subTrader.BatchBuyAmt = 5000;
            subTrader.AccInfo = new AccountInfo { AvailableCash = 16000 };
            subTrader.traderParam = new TraderParam { MaxCopies = 2 };

            // 600000: one copy costs 5000 and the cash pays for 3, but MaxCopies allows 2; 000001
            // has no tick and 399999 is not in the universe.
            var first = subTrader.AdjustSignal(new List<SignalBuyItem>
            {
                NewSignal("600000", 3), NewSignal("000001", 1), NewSignal("399999", 1),
            }, true);
            // Lots per copy are floor(5000 / (10 * 100)) = 5, so a copy costs 5000, and 16000 - 2
            // * 5000 leaves 6000.
            Assert.AreEqual("600000_2", string.Join(",", first.ConvertAll(p => p.SignalItem.Symbol + "_" + p.Copies)));

            // The second call goes on from the 6000 left: one copy of 4000 fits.
            var second = subTrader.AdjustSignal(new List<SignalBuyItem> { NewSignal("300001", 2) }, false);
            // At price 20 a copy is floor(5000 / 2000) = 2 lots, 4000 in all; floor(6000 / 4000) =
            // 1 copy, which leaves 2000.
            Assert.AreEqual("300001_1", string.Join(",", second.ConvertAll(p => p.SignalItem.Symbol + "_" + p.Copies)));
        }

        private static SignalBuyItem NewSignal(string symbol, int copies)
        {
            return new SignalBuyItem { SignalItem = new SignalItem { Symbol = symbol }, Copies = copies };
        }
    }
}
