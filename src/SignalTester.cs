/*
 * Checks the trading signal pipeline against fixture files saved for past trade days under
 * sources/{tradeDay}/. Each scenario loads the full universe and the expected filtered pool from
 * JSON and builds a SignalManager with its symbol dictionary. It then fills the static WindInfo
 * quote dictionaries, checks factor values and ranks item by item, and runs every SignalProducer
 * at one threshold. Each producer's buy list must match the saved raw signals, and
 * SubTrader.MergeSignals and AdjustSignal must reproduce the saved merged and adjusted output.
 * Apart from the static WindInfo dictionaries and the files, tests share no state.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DrameTro.OQ.Common;
using DrameTro.OQ.SLT;
using DrameTro.OQ.SLT.Dao;
using DrameTro.OQ.Share;

#endregion

namespace SLTTest
{
    /// <summary>
    /// Has no fields, so every call rebuilds its SignalManager, SubTrader and fixtures from disk;
    /// only the static WindInfo dictionaries outlive a call.
    /// </summary>
    [TestClass]
    public class SignalTester
    {
        [TestMethod]
        public void TestRound()
        {
            // 0.023 lies below the midpoint and rounds down to two places, giving 0.02.
            Assert.AreEqual(0.02, Math.Round(0.023, 2));
            // 0.025001 lies just above the midpoint, so it rounds up to 0.03 whatever the midpoint
            // mode is.
            Assert.AreEqual(0.03, Math.Round(0.025001, 2));
        }

        [TestMethod]
        public void TestTradeDays()
        {
            // For each day the producer check runs first and the adjust check second, and each
            // loads its own copies of the fixtures.
            var tradeDay = "20211111";
            TestSignalProducer(tradeDay);
            TestAdjustSignals(tradeDay);
  

            // WindInfo.PreSphqDict and Pre2DaySphqDict are never cleared, so entries from 20211111
            // stay unless the same wind_code is written again for this day.
            tradeDay = "20211112";
            TestSignalProducer(tradeDay);
            TestAdjustSignals(tradeDay);

            tradeDay = "20211116";
            TestSignalProducer(tradeDay);
            TestAdjustSignals(tradeDay);
        }

        [TestMethod]
        public void TestTradeDays_modify()
        {
            // Runs only the setup and a single producer at threshold 0.96, with no assertion on
            // the buy list it produces.
            var tradeDay = "20211207";
            TestSignalProducer_modify(tradeDay);
        }

        [TestMethod]
        public void TestPerformance()
        {
            var tradeDay = "20211116";
            var signalItems = GetAllSignalItems(tradeDay);

            // Wall-clock timing over 10000 rounds, with no assertions; the two totals are only
            // printed for comparison.
            var beginTime = DateTime.Now;
            for (var i = 0; i < 10000; i++)
            {
                // The joined string is thrown away; only the cost of ConvertAll plus Join is
                // measured.
                string.Join(",", signalItems.ConvertAll(p => p.Rank));
            }

            Console
                .WriteLine("string join time:" + (DateTime.Now - beginTime).TotalMilliseconds);

            beginTime = DateTime.Now;
            for (var i = 0; i < 10000; i++)
            {
                // ConvertAll already returns a List, so ToList adds one more copy, and that copy
                // is part of the timed cost.
                signalItems.ConvertAll(p => p.Rank).ToList();
            }

            Console.WriteLine("ConvertAll time:" + (DateTime.Now - beginTime).TotalMilliseconds);


            // Serialises a small list of tuples so the JSON shape JsonHelper gives Tuple can be
            // seen in the output.
            var list = new List<Tuple<string, string>>();
            list.Add(new Tuple<string, string>("test", "prodcut"));
            list.Add(new Tuple<string, string>("test1", "prodcut1"));
            list.Add(new Tuple<string, string>("test2", "prodcut2"));
            Console.WriteLine("json:" + JsonHelper.SerializeObject2String(list));
        }

        /// <summary>
        ///     输出收到的全市场tick数据
        /// </summary>
        [TestMethod]
        public void Test()
        {
            // Dumps each item's LastTick from the 20211209 universe into a CSV, one row per
            // SignalItem.
            var tradeDay = "20211209";
            var signalItems = GetAllSignalItems(tradeDay);

            var outputStr = new StringBuilder();
            //输出属性列
            var tickType = typeof(MyTick);
            // The header and the rows both walk tickFields and properties in the same array order,
            // so columns line up with their names.
            var tickFields = tickType.GetFields();
            var nameField = new List<System.Reflection.FieldInfo>();
            nameField.AddRange(tickFields);
            var properties = tickType.GetProperties();
            var propertyList = new List<System.Reflection.PropertyInfo>();
            propertyList.AddRange(properties);
            // The header starts with symbol and date_time, followed by every public field name and
            // then every public property name of MyTick.
            var fieldsnames = "symbol,date_time," +
                              string.Join(",", nameField.ConvertAll(p => p.Name)) +
                              "," + string.Join(",", propertyList.ConvertAll(p => p.Name));
            if (outputStr.Length == 0) outputStr.AppendLine(fieldsnames);
            foreach (var signalItem in signalItems)
            {
                // date_time holds the moment of export from DateTime.Now, not a time read from the
                // tick.
                var tempLine = new StringBuilder(signalItem.Symbol + "," + DateTime.Now.ToString() + ",");
                foreach (var f in tickFields)
                {
                    // With no LastTick the value is left out but the comma is still written, so
                    // the row keeps the same column count as the header.
                    if (signalItem.LastTick != null)
                        tempLine.Append(f.GetValue(signalItem.LastTick));

                    tempLine.Append(",");
                }

                foreach (var p in properties)
                {
                    if (signalItem.LastTick != null)
                        tempLine.Append(p.GetValue(signalItem.LastTick, null));

                    tempLine.Append(",");
                }

                // Each value was followed by a comma, so the last character is cut off; a row with
                // 3 columns is built as "a,b,c," and written as "a,b,c".
                outputStr.AppendLine(tempLine.ToString().Substring(0, tempLine.Length - 1));
            }

            // FileMode.Create replaces any earlier all_ticks.csv for that day.
            Utility.WriteFile("sources/20211209/all_ticks.csv",
                outputStr.ToString(), System.IO.FileMode.Create);
        }


        /// <summary>
        ///     测试信号生产
        /// </summary>
        public void TestSignalProducer(string tradeDay)
        {
            // TestParam supplies the TraderParam and the Pre1Day and Pre2Day dates used to look up
            // earlier quotes.
            var testParam = GetTestParam(tradeDay);
            var allSignalItems = GetAllSignalItems(tradeDay);

            foreach (var signalItem in allSignalItems)
            {
                // Every item is reset and refreshed from its sector factor before the manager sees
                // it, so values saved in the JSON do not leak into the factor checks.
                signalItem.ResetValue();
                signalItem.UpdateFactorValueFromSectorFactor();
            }

            //解析出模拟测试盘中信号
            var rawSignals = GetRawSignals(tradeDay);
            // Later producer checks compare against these raw signals, so an empty fixture would
            // make them pass trivially; it is rejected here.
            Assert.IsTrue(rawSignals.Count>0);

            var validSignalItems = GetValidSignalItems(tradeDay);
            var signalManager = new SignalManager();
            signalManager.SignalUniverse = allSignalItems;
            // Keyed by Symbol; if two items share a symbol, the later one replaces the earlier.
            foreach (var signalItem in signalManager.SignalUniverse)
                signalManager.SignalUniverseDict[signalItem.Symbol] = signalItem;

            var traderParam = testParam.TraderParam;
            signalManager.TraderParam = traderParam;

            // Symbols starting with 6 get ".SH", all others ".SZ"; for example "600123" becomes
            // "600123.SH" and "000123" becomes "000123.SZ".
            var wSymbols = signalManager.SignalUniverse.ConvertAll(p =>
                p.Symbol.StartsWith("6") ? p.Symbol + ".SH" : p.Symbol + ".SZ");
            
            var dateStr1 = testParam.Pre1Day;
            var dateStr2 = testParam.Pre2Day;

            // Quotes for the two prior trade days, requested for the whole universe rather than
            // the valid pool.
            var preSphqList = WindDataManager.GetSphqList(dateStr1, wSymbols);
            var pre2DaySphqList = WindDataManager.GetSphqList(dateStr2, wSymbols);
            
            // Stored by wind_code in static dictionaries; the checks below read ValidSignalItems
            // only after these are filled, so keep this order.
            foreach (var sphq in preSphqList) WindInfo.PreSphqDict[sphq.wind_code] = sphq;

            foreach (var sphq in pre2DaySphqList) WindInfo.Pre2DaySphqDict[sphq.wind_code] = sphq;

            // The expected list comes from a separate file, so it must be a different list object
            // from the one the manager gives.
            Assert.AreNotSame(validSignalItems, signalManager.ValidSignalItems);
            Assert.AreEqual(validSignalItems.Count, signalManager.ValidSignalItems.Count);

            // Joining symbols in sequence makes this check fail on any difference in order, not
            // just in membership.
            var actualSymbols = string.Join(",", signalManager.ValidSignalItems.ConvertAll(p => p.Symbol));
            var expSymbols = string.Join(",", validSignalItems.ConvertAll(p => p.Symbol));
            Assert.AreEqual(expSymbols, actualSymbols);

            // Items are paired by index, which relies on the symbol sequence check above having
            // passed.
            for (var i = 0; i < validSignalItems.Count; i++)
            {
                var expectedItem = validSignalItems[i];
                var actualItem = signalManager.ValidSignalItems[i];

                AssertFactorValue(expectedItem, actualItem);
            }

            // Exactly as many items in the whole universe as in the valid pool must hold a
            // positive Vdiff2Mkt_Rank; for example, 120 valid items require 120 positive ranks
            // among all items.
            Assert.AreEqual(validSignalItems.Count,
                signalManager.SignalUniverse.Where(p => p.FactorRankItem.Vdiff2Mkt_Rank > 0).Count());

            for (var i = 0; i < validSignalItems.Count; i++)
            {
                var expectedItem = validSignalItems[i];
                var actualItem = signalManager.ValidSignalItems[i];
                AssertFactorRank(expectedItem, actualItem);
            }

            // One threshold is shared by every producer below.
            var threshold = 0.98;

            //1.SignalProducer01
            var sp01 = new SignalProducer01(signalManager, new TraderParam(), null);
            // Each producer is given a fresh TraderParam rather than testParam.TraderParam; the
            // manager keeps the test's own parameters.
            AssertSignalProducer(rawSignals, sp01, threshold);

            //2.SignalProducer02
            var sp02 = new SignalProducer02(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp02, threshold);


            //3.SignalProducer03
            var sp03 = new SignalProducer03(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp03, threshold);

            //4.SignalProducer04
            var sp04 = new SignalProducer04(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp04, threshold);

            //5.SignalProducer05
            var sp05 = new SignalProducer05(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp05, threshold);


            //6.SignalProducer06
            var sp06 = new SignalProducer06(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp06, threshold);


            //7.SignalProducer07
            var sp07 = new SignalProducer07(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp07, threshold);

            // The named producers are checked the same way; raw signals are matched by their
            // SignalProducerName against the producer's type name.
            var TurnPre1dPlusVdiffProducer = new TurnPre1dPlusVdiffProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, TurnPre1dPlusVdiffProducer, threshold);


            var VratioMinusRtnPrehigh2PrecloseProducer =
                new VratioMinusRtnPrehigh2PrecloseProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, VratioMinusRtnPrehigh2PrecloseProducer, threshold);


            var RtnPrepmMinusVdiffProducer = new RtnPrepmMinusVdiffProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, RtnPrepmMinusVdiffProducer, threshold);


            var VratioPlusSwingPre1dProducer = new VratioPlusSwingPre1dProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, VratioPlusSwingPre1dProducer, threshold);

            // Built only after every producer has run CalcSignalV1, so each tuple holds the
            // SignalBuy list as it stands after that run. Each first element is 0, and this list
            // order differs from the order in which the producers ran.
            var signalProducers = new List<Tuple<long, SignalProducer, List<SignalItem>>>
            {
                new Tuple<long, SignalProducer, List<SignalItem>>(0, RtnPrepmMinusVdiffProducer,
                    RtnPrepmMinusVdiffProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, VratioMinusRtnPrehigh2PrecloseProducer,
                    VratioMinusRtnPrehigh2PrecloseProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, TurnPre1dPlusVdiffProducer,
                    TurnPre1dPlusVdiffProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, VratioPlusSwingPre1dProducer,
                    VratioPlusSwingPre1dProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp03, sp03.SignalBuy),

                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp01, sp01.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp06, sp06.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp02, sp02.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp05, sp05.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp07, sp07.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp04, sp04.SignalBuy),
            };

            //模拟器组件=============
            var subTrader = new SubTrader();
            subTrader.SignalManager = signalManager;
            // The merge must reproduce the saved raw signals exactly, in count and in symbol
            // order.
            var signalBuyItems = subTrader.MergeSignals(signalProducers);

            Assert.AreEqual(rawSignals.Count, signalBuyItems.Count);
            var expectedSymbols = string.Join(",", rawSignals.ConvertAll(p => p.SignalItem.Symbol));
            var actualSymbols2 = string.Join(",", signalBuyItems.ConvertAll(p => p.SignalItem.Symbol));
            Assert.AreEqual(expectedSymbols, actualSymbols2);
        }

        /// <summary>
        ///     测试信号生产
        /// </summary>
        public void TestSignalProducer_modify(string tradeDay)
        {
            // Same setup as TestSignalProducer, but no raw signals are loaded and factor values
            // are not compared; only ranks are checked.
            var testParam = GetTestParam(tradeDay);
            var allSignalItems = GetAllSignalItems(tradeDay);

            foreach (var signalItem in allSignalItems)
            {
                signalItem.ResetValue();
                signalItem.UpdateFactorValueFromSectorFactor();
            }

           

            var validSignalItems = GetValidSignalItems(tradeDay);
            var signalManager = new SignalManager();
            signalManager.SignalUniverse = allSignalItems;
            foreach (var signalItem in signalManager.SignalUniverse)
                signalManager.SignalUniverseDict[signalItem.Symbol] = signalItem;

            var traderParam = testParam.TraderParam;
            signalManager.TraderParam = traderParam;

            var wSymbols = signalManager.SignalUniverse.ConvertAll(p =>
                p.Symbol.StartsWith("6") ? p.Symbol + ".SH" : p.Symbol + ".SZ");
            
            var dateStr1 = testParam.Pre1Day;
            var dateStr2 = testParam.Pre2Day;

            var preSphqList = WindDataManager.GetSphqList(dateStr1, wSymbols);
            var pre2DaySphqList = WindDataManager.GetSphqList(dateStr2, wSymbols);
            
            foreach (var sphq in preSphqList) WindInfo.PreSphqDict[sphq.wind_code] = sphq;

            foreach (var sphq in pre2DaySphqList) WindInfo.Pre2DaySphqDict[sphq.wind_code] = sphq;

            // The expected pool is still checked by identity, count, symbol order and rank before
            // the producer runs.
            Assert.AreNotSame(validSignalItems, signalManager.ValidSignalItems);
            Assert.AreEqual(validSignalItems.Count, signalManager.ValidSignalItems.Count);

            var actualSymbols = string.Join(",", signalManager.ValidSignalItems.ConvertAll(p => p.Symbol));
            var expSymbols = string.Join(",", validSignalItems.ConvertAll(p => p.Symbol));
            Assert.AreEqual(expSymbols, actualSymbols);

            for (var i = 0; i < validSignalItems.Count; i++)
            {
                var expectedItem = validSignalItems[i];
                var actualItem = signalManager.ValidSignalItems[i];
                AssertFactorRank(expectedItem, actualItem);
            }

            // Lower than the 0.98 used elsewhere, and this producer gets testParam.TraderParam
            // instead of a fresh TraderParam.
            var threshold = 0.96;

            //1.SignalProducer01
            var sp01 = new SignalProducer01(signalManager, testParam.TraderParam, null);
            // The resulting SignalBuy is not checked; the run only has to finish without throwing.
            sp01.CalcSignalV1(threshold, null);
        }


        /// <summary>
        ///     测试盘中判定模块
        /// </summary>
        public void TestMergeSignals(string tradeDay)
        {
            // Same checks as TestSignalProducer up to the producers, but the merged result is
            // printed instead of compared.
            var testParam = GetTestParam(tradeDay);

            var allSignalItems = GetAllSignalItems(tradeDay);
            foreach (var signalItem in allSignalItems)
            {
                signalItem.ResetValue();
                signalItem.UpdateFactorValueFromSectorFactor();
            }

            //解析出模拟测试盘中信号
            
            var rawSignals = GetRawSignals(tradeDay);
            
            // An empty raw-signal fixture would let every producer comparison pass with empty
            // strings.
            Assert.IsTrue(rawSignals.Count>0);

            var validSignalItems = GetValidSignalItems(tradeDay);
            var signalManager = new SignalManager();
            signalManager.SignalUniverse = allSignalItems;
            foreach (var signalItem in signalManager.SignalUniverse)
                signalManager.SignalUniverseDict[signalItem.Symbol] = signalItem;

            var traderParam = testParam.TraderParam;
            signalManager.TraderParam = traderParam;

            var wSymbols = signalManager.SignalUniverse.ConvertAll(p =>
                p.Symbol.StartsWith("6") ? p.Symbol + ".SH" : p.Symbol + ".SZ");
            
            var dateStr1 = testParam.Pre1Day;
            var dateStr2 = testParam.Pre2Day;

            var preSphqList = WindDataManager.GetSphqList(dateStr1, wSymbols);
            var pre2DaySphqList = WindDataManager.GetSphqList(dateStr2, wSymbols);
            
            foreach (var sphq in preSphqList) WindInfo.PreSphqDict[sphq.wind_code] = sphq;

            foreach (var sphq in pre2DaySphqList) WindInfo.Pre2DaySphqDict[sphq.wind_code] = sphq;

            Assert.AreNotSame(validSignalItems, signalManager.ValidSignalItems);
            Assert.AreEqual(validSignalItems.Count, signalManager.ValidSignalItems.Count);

            var actualSymbols = string.Join(",", signalManager.ValidSignalItems.ConvertAll(p => p.Symbol));
            var expSymbols = string.Join(",", validSignalItems.ConvertAll(p => p.Symbol));
            Assert.AreEqual(expSymbols, actualSymbols);

            for (var i = 0; i < validSignalItems.Count; i++)
            {
                var expectedItem = validSignalItems[i];
                var actualItem = signalManager.ValidSignalItems[i];

                AssertFactorValue(expectedItem, actualItem);
            }

            Assert.AreEqual(validSignalItems.Count,
                signalManager.SignalUniverse.Where(p => p.FactorRankItem.Vdiff2Mkt_Rank > 0).Count());

            for (var i = 0; i < validSignalItems.Count; i++)
            {
                var expectedItem = validSignalItems[i];
                var actualItem = signalManager.ValidSignalItems[i];
                AssertFactorRank(expectedItem, actualItem);
            }

            var threshold = 0.98;

            //1.SignalProducer01
            var sp01 = new SignalProducer01(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp01, threshold);

            //2.SignalProducer02
            var sp02 = new SignalProducer02(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp02, threshold);


            //3.SignalProducer03
            var sp03 = new SignalProducer03(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp03, threshold);

            //4.SignalProducer04
            var sp04 = new SignalProducer04(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp04, threshold);

            //5.SignalProducer05
            var sp05 = new SignalProducer05(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp05, threshold);


            //6.SignalProducer06
            var sp06 = new SignalProducer06(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp06, threshold);


            //7.SignalProducer07
            var sp07 = new SignalProducer07(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, sp07, threshold);

            var TurnPre1dPlusVdiffProducer = new TurnPre1dPlusVdiffProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, TurnPre1dPlusVdiffProducer, threshold);


            var VratioMinusRtnPrehigh2PrecloseProducer =
                new VratioMinusRtnPrehigh2PrecloseProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, VratioMinusRtnPrehigh2PrecloseProducer, threshold);


            var RtnPrepmMinusVdiffProducer = new RtnPrepmMinusVdiffProducer(signalManager, new TraderParam(), null);
            AssertSignalProducer(rawSignals, RtnPrepmMinusVdiffProducer, threshold);

            var VratioPlusSwingPre1dProducer = new VratioPlusSwingPre1dProducer(signalManager, new TraderParam(), null);
            // Weights is set before the producer runs, so both its CalcSignalV1 run and the merge
            // see the value 3.
            VratioPlusSwingPre1dProducer.Weights = 3;
            AssertSignalProducer(rawSignals, VratioPlusSwingPre1dProducer, threshold);


            var signalProducers = new List<Tuple<long, SignalProducer, List<SignalItem>>>
            {
                new Tuple<long, SignalProducer, List<SignalItem>>(0, RtnPrepmMinusVdiffProducer,
                    RtnPrepmMinusVdiffProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, VratioMinusRtnPrehigh2PrecloseProducer,
                    VratioMinusRtnPrehigh2PrecloseProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, TurnPre1dPlusVdiffProducer,
                    TurnPre1dPlusVdiffProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, VratioPlusSwingPre1dProducer,
                    VratioPlusSwingPre1dProducer.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp03, sp03.SignalBuy),

                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp01, sp01.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp06, sp06.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp02, sp02.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp05, sp05.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp07, sp07.SignalBuy),
                new Tuple<long, SignalProducer, List<SignalItem>>(0, sp04, sp04.SignalBuy),
            };

            //模拟器组件=============
            var subTrader = new SubTrader();
            subTrader.SignalManager = signalManager;
            // No assertion here; each merged entry is printed as SignalProducerName_Symbol for
            // inspection.
            var signalBuyItems = subTrader.MergeSignals(signalProducers);
            
            Console.WriteLine(string.Join(",",
                signalBuyItems.ConvertAll(p => p.SignalProducerName + "_" + p.SignalItem.Symbol)));
        }

        public void TestAdjustSignals(string tradeDay)
        {
            // SubTrader gets its batch amount, account and trader parameters from the day's
            // TestParam before AdjustSignal is called.
            var subTrader = new SubTrader();
            var param = GetTestParam(tradeDay);

            subTrader.BatchBuyAmt = param.BatchBuyAmt;
            subTrader.AccInfo = param.AccountInfo;
            subTrader.traderParam = param.TraderParam;
            var signalManager = new SignalManager();
            // Here the universe is the filtered valid pool, not the full list of items.
            signalManager.SignalUniverse = GetValidSignalItems(tradeDay);
            foreach (var signalItem in signalManager.SignalUniverse)
                signalManager.SignalUniverseDict[signalItem.Symbol] = signalItem;
            subTrader.SignalManager = signalManager;

            Assert.IsNotNull(subTrader);

            // The saved raw signals are the input; FristAdjustSignals.json holds the expected
            // output of the first adjustment.
            var inputSignals = GetRawSignals(tradeDay);
            var expectedSignals = GetFirstAdjustSignals(tradeDay);
            // The second argument is passed as true; the result is compared with the fixture's
            // first adjustment.
            var actualSignals = subTrader.AdjustSignal(inputSignals, true);

            // Each signal becomes Symbol_Copies, so the check covers order, membership and copy
            // count together.
            var expectedSignalInfo = string.Join(",",
                expectedSignals.ConvertAll(p => p.SignalItem.Symbol + "_" + p.Copies));
            var actualSignalInfo = string.Join(",", actualSignals.ConvertAll(p => p.SignalItem.Symbol + "_" + p.Copies));
            Assert.AreEqual(expectedSignalInfo, actualSignalInfo);
        }

        /// <summary>
        /// Runs the producer, then compares its SignalBuy symbols with the raw signals whose
        /// SignalProducerName equals the producer's type name.
        /// </summary>
        private static void AssertSignalProducer(List<SignalBuyItem> rawSignals, SignalProducer signalProducer,
            double threshold)
        {
            // CalcSignalV1 is called with the threshold and a null second argument; this fills
            // SignalBuy, which the merge tuples later reuse.
            signalProducer.CalcSignalV1(threshold, null);

            // Filtering keeps the file's order, so the producer must emit the same symbols in the
            // same sequence; if it has none, both strings are empty and equal.
            var rawInfo = string.Join(",",
                rawSignals.Where(p => p.SignalProducerName == signalProducer.GetType().Name).ToList().ConvertAll(p =>
                    p.SignalItem.Symbol));
            var signalInfo = string.Join(",", signalProducer.SignalBuy.ConvertAll(p => p.Symbol));
            Assert.AreEqual(rawInfo, signalInfo);
        }


        private static void AssertFactorValue(SignalItem expectedItem, SignalItem actualItem)
        {
            // Every public property of FactorValueItem must hold a double, since the unboxing cast
            // throws for any other type. The property name is used as the failure message.
            foreach (var property in typeof(FactorValueItem).GetProperties())
            {
                Assert.AreEqual(double2int((double) property.GetValue(expectedItem.FactorValueItem)),
                    double2int((double) property.GetValue(actualItem.FactorValueItem)), property.Name);
            }
        }

        /// <summary>
        /// Scales by 10^7 and truncates toward zero, so values match to 7 decimal places:
        /// 0.12345678 and 0.12345671 both give 1234567. Inputs larger than about 214.7 in magnitude
        /// fall outside the int range.
        /// </summary>
        private static int double2int(double a)
        {
            return (int) (a * 10000000);
        }

        public void AssertFactorRank(SignalItem expectedItem, SignalItem actualItem)
        {
            // Compares with Equals; passing the same instance for both arguments fails here.
            Assert.AreNotEqual(expectedItem, actualItem);
            // Ten named ranks are compared exactly; any other rank on FactorRankItem is not
            // checked.
            Assert.AreEqual(expectedItem.FactorRankItem.AbnormalTradesVolume10d_Rank,
                actualItem.FactorRankItem.AbnormalTradesVolume10d_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.Rtn2High60m_Rank, actualItem.FactorRankItem.Rtn2High60m_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.Vdiff_Rank, actualItem.FactorRankItem.Vdiff_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.Vdiff2Mkt_Rank, actualItem.FactorRankItem.Vdiff2Mkt_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.VdiffMktDifMa5d_Rank,
                actualItem.FactorRankItem.VdiffMktDifMa5d_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.Vratio_Rank, actualItem.FactorRankItem.Vratio_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.Vratio10Amt_Rank, actualItem.FactorRankItem.Vratio10Amt_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.VratioDiffPreClose_Rank,
                actualItem.FactorRankItem.VratioDiffPreClose_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.VratioMa5m_Rank, actualItem.FactorRankItem.VratioMa5m_Rank);
            Assert.AreEqual(expectedItem.FactorRankItem.ZsVdiff20d_Rank, actualItem.FactorRankItem.ZsVdiff20d_Rank);
        }

        private List<SignalItem> GetAllSignalItems(string tradeDay)
        {
            // Paths are relative to the test's working directory; every call deserialises new
            // objects, so callers never share instances.
            var json = Utility.ReadFile( $"sources/{tradeDay}/AllSignalItems.json");
            var signalItems = JsonHelper.Deserialize<List<SignalItem>>(json);
            return signalItems;
        }

        //返回当日筛选后的股票池   不用重复计算 使用保存过的数据覆盖对象
        private List<SignalItem> GetValidSignalItems(string tradeDay)
        {
            var json = Utility.ReadFile(
                $"sources/{tradeDay}/ValidSignalItems.json");
            // Read fresh on each call, so the expected pool never shares objects with the items
            // the manager holds.
            var signalItems = JsonHelper.Deserialize<List<SignalItem>>(json);
            return signalItems;
        }

        private List<SignalBuyItem> GetRawSignals(string tradeDay)
        {
            var json = Utility.ReadFile(
                $"sources/{tradeDay}/RawSignals.json");
            // The raw signals carry SignalProducerName and SignalItem, which the producer and
            // merge checks read.
            var signalItems = JsonHelper.Deserialize<List<SignalBuyItem>>(json);
            return signalItems;
        }

        private List<SignalBuyItem> GetFirstAdjustSignals(string tradeDay)
        {
            // Expected output of the first AdjustSignal call, compared by Symbol and Copies.
            var json = Utility.ReadFile(
                $"sources/{tradeDay}/FristAdjustSignals.json");
            var signalItems = JsonHelper.Deserialize<List<SignalBuyItem>>(json);
            return signalItems;
        }

        private TestParam GetTestParam(string tradeDay)
        {
            var json = Utility.ReadFile(
                $"sources/{tradeDay}/TestParam.json");
            // Holds TraderParam, Pre1Day, Pre2Day, BatchBuyAmt and AccountInfo for the given trade
            // day.
            return JsonHelper.Deserialize<TestParam>(json);
        }
    }
}
