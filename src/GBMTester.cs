/*
 * Tests for the GBM signal producers. OpenCSV reads rows of factors from CSV files, and each
 * column is copied into a SectorFactor field or FactorValueItem property of a SignalItem in a
 * fixed order. The tests then check that the producer's CreateDataByPropertyGetter returns the
 * same values in that order. Another test fills every member by reflection and compares CreateData
 * with CreateDataByPropertyGetter for both producers, and a timing test runs each method 1000
 * times. Each producer gets InitializeForUnitTest before any data is produced, and CSV paths are
 * relative to the working directory.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DrameTro.OQ.SLT;
using DrameTro.OQ.Share;
using DrameTro.OQ.Common;
using System.Reflection;
using System.IO;

namespace SLTTest
{
   /// <summary>
   ///Unit tests for the GBM signal producers.
   ///</summary>
   [TestClass()]
   public class GBMTester
   {
      /// <summary>
      /// Backing field for TestContext, which the test framework assigns before tests run.
      /// </summary>
      private TestContext testContextInstance;

      /// <summary>
      ///Gets or sets the test context which provides
      ///information about and functionality for the current test run.
      ///</summary>
      public TestContext TestContext
      {
         get
         {
            return testContextInstance;
         }
         set
         {
            testContextInstance = value;
         }
      }

      #region NDA16 
      [TestMethod]
      public void TestGBMSignal17FactorsProducer()
      {
         string file = "sources/gbm/2021-11-18/X.csv";
         // A limit of 2 lines means the header plus one data row, so [0] is the first data row
         // with its leading column already dropped by OpenCSV.
         var data = OpenCSV(file, 2)[0];
         SignalItem item = new SignalItem();

         // Column k of the CSV goes to the member the producer emits k-th; expected is built in
         // plain column order, so any swapped assignment makes the assertion fail.
         item.SectorFactor.pre_swing = data[0];
         item.FactorValueItem.VratioDiffPreClose = data[1];
         item.FactorValueItem.AbnormalTradesVolume10d = data[2];
         item.FactorValueItem.VdiffMktDifMa5d = data[3];
         item.SectorFactor.rtn_pm_ma5d = data[4];
         item.FactorValueItem.Vdiff2Mkt = data[5];
         item.SectorFactor.pre_turn = data[6];
         item.FactorValueItem.Vdiff = data[7];
         item.FactorValueItem.Rtn2High60m = data[8];
         item.FactorValueItem.VratioMa5m = data[9];
         item.SectorFactor.rtn_prepm = data[10];
         item.FactorValueItem.ZsVdiff20d = data[11];
         item.SectorFactor.swing_ma10d = data[12];
         item.SectorFactor.turn_ma10d = data[13];
         item.FactorValueItem.Vratio = data[14];
         item.FactorValueItem.Vratio10Amt = data[15];
         item.SectorFactor.rtn_prehigh2preclose = data[16];

         SignalManager signalManager = new SignalManager();
         signalManager.ValidSignalItems = new System.Collections.Generic.List<SignalItem>();
         signalManager.ValidSignalItems.Add(item);
         var producer = new GBMSignal17FactorsProducer(signalManager);
         producer.InitializeForUnitTest();
         var actual = producer.CreateDataByPropertyGetter(signalManager.ValidSignalItems)[0];
         // Expected has one entry per CSV column, so a file with more or fewer columns than the
         // producer emits also fails the comparison.
         float[] expected = new float[data.Length];
         for (int i = 0; i < data.Length; i++)
         {
            expected[i] = (float)data[i];
         }
         // Comparing joined strings checks count, order and every value at once; the doubles are
         // cast to float first, so the test passes only if actual's elements print the same as
         // these float values.
         Assert.AreEqual(string.Join(",", expected), string.Join(",", actual));
      }

      [TestMethod]
      public void TestGBMSignal16FactorsProducer()
      {
         // The 16-factor model reads its own file and leaves rtn_prehigh2preclose unset, so this
         // X.csv row must hold exactly 16 factor columns for the strings to match.
         string file = "sources/gbm/model_16factors_2021-11-30/X.csv";
         var data = OpenCSV(file, 2)[0];
         SignalItem item = new SignalItem();

         item.SectorFactor.pre_swing = data[0];
         item.FactorValueItem.VratioDiffPreClose = data[1];
         item.FactorValueItem.AbnormalTradesVolume10d = data[2];
         item.FactorValueItem.VdiffMktDifMa5d = data[3];
         item.SectorFactor.rtn_pm_ma5d = data[4];
         item.FactorValueItem.Vdiff2Mkt = data[5];
         item.SectorFactor.pre_turn = data[6];
         item.FactorValueItem.Vdiff = data[7];
         item.FactorValueItem.Rtn2High60m = data[8];
         item.FactorValueItem.VratioMa5m = data[9];
         item.SectorFactor.rtn_prepm = data[10];
         item.FactorValueItem.ZsVdiff20d = data[11];
         item.SectorFactor.swing_ma10d = data[12];
         item.SectorFactor.turn_ma10d = data[13];
         item.FactorValueItem.Vratio = data[14];
         item.FactorValueItem.Vratio10Amt = data[15];

         SignalManager signalManager = new SignalManager();
         signalManager.ValidSignalItems = new System.Collections.Generic.List<SignalItem>();
         signalManager.ValidSignalItems.Add(item);
         var producer = new GBMSignal16FactorsProducer(signalManager);
         producer.InitializeForUnitTest();
         var actual = producer.CreateDataByPropertyGetter(signalManager.ValidSignalItems)[0];
         float[] expected = new float[data.Length];
         for (int i = 0; i < data.Length; i++)
         {
            expected[i] = (float)data[i];
         }
         Assert.AreEqual(string.Join(",", expected), string.Join(",", actual));
      }

      [TestMethod]
      public void TestPerformance()
      {
         string file = "sources/gbm/2021-11-18/X.csv";
         // A limit of 4001 gives the header plus up to 4000 rows, each mapped with the same
         // 17-column layout as the single-row test.
         var dataset = OpenCSV(file, 4001);
         System.Collections.Generic.List<SignalItem> list = new System.Collections.Generic.List<SignalItem>();

         for (int j = 0; j < dataset.Length; j++)
         {
            var data = dataset[j];
            SignalItem item = new SignalItem();

            item.SectorFactor.pre_swing = data[0];
            item.FactorValueItem.VratioDiffPreClose = data[1];
            item.FactorValueItem.AbnormalTradesVolume10d = data[2];
            item.FactorValueItem.VdiffMktDifMa5d = data[3];
            item.SectorFactor.rtn_pm_ma5d = data[4];
            item.FactorValueItem.Vdiff2Mkt = data[5];
            item.SectorFactor.pre_turn = data[6];
            item.FactorValueItem.Vdiff = data[7];
            item.FactorValueItem.Rtn2High60m = data[8];
            item.FactorValueItem.VratioMa5m = data[9];
            item.SectorFactor.rtn_prepm = data[10];
            item.FactorValueItem.ZsVdiff20d = data[11];
            item.SectorFactor.swing_ma10d = data[12];
            item.SectorFactor.turn_ma10d = data[13];
            item.FactorValueItem.Vratio = data[14];
            item.FactorValueItem.Vratio10Amt = data[15];
            item.SectorFactor.rtn_prehigh2preclose = data[16];
            list.Add(item);
         }


         SignalManager signalManager = new SignalManager();
         signalManager.ValidSignalItems = list;
         var producer = new GBMSignal17FactorsProducer(signalManager);
         producer.InitializeForUnitTest();

         // DateTime.Now differences measure wall-clock time; results are discarded, and both loops
         // run on the same items and producer so the two timings are comparable.
         var time1 = DateTime.Now;

         for (int i = 0; i < 1000; i++)
         {

            var actual = producer.CreateData(signalManager.ValidSignalItems);

         }
         // The first printed time is for CreateData and the second, though labelled the same, is
         // for CreateDataByPropertyGetter.
         Console.WriteLine("string join time:" + (DateTime.Now - time1).TotalMilliseconds);

         time1 = DateTime.Now;

         for (int i = 0; i < 1000; i++)
         {

            var actual = producer.CreateDataByPropertyGetter(signalManager.ValidSignalItems);

         }
         Console.WriteLine("string join time:" + (DateTime.Now - time1).TotalMilliseconds);
      }


      [TestMethod]
      public void TestCreateDataMatchesPropertyGetter()
      {
         SignalItem item = new SignalItem();
         // Value is bumped before each assignment, so members get 0.2, 0.3, 0.4 and so on; every
         // member differs, so a mapping that reads the wrong member shows up as a mismatch.
         double value = 0.1;
         foreach (var field in typeof(SectorFactor).GetFields())
         {
            // FieldInfo.SetValue with a boxed double throws ArgumentException for any field not
            // typed to accept a double.
            field.SetValue(item.SectorFactor, value += 0.1);
         }
         foreach (var property in typeof(FactorValueItem).GetProperties())
         {
            property.SetValue(item.FactorValueItem, value += 0.1);
         }
         // A default SignalItem is added after the filled one, so both methods must also agree on
         // unset values and on row order.
         var items = new System.Collections.Generic.List<SignalItem> { item, new SignalItem() };
         SignalManager signalManager = new SignalManager();
         // Both producers share one manager, and items are passed in directly rather than through
         // ValidSignalItems.
         foreach (GBMSignalProducer producer in new GBMSignalProducer[] { new GBMSignal17FactorsProducer(signalManager), new GBMSignal16FactorsProducer(signalManager) })
         {
            producer.InitializeForUnitTest();
            // Rows are joined with semicolons and values with commas, so one string comparison
            // covers row count, row order and each value.
            Assert.AreEqual(string.Join(";", producer.CreateData(items).ConvertAll(p => string.Join(",", p))),
               string.Join(";", producer.CreateDataByPropertyGetter(items).ConvertAll(p => string.Join(",", p))));
         }
      }

      #endregion

      [TestMethod]
      public void TestPythonInput16Factors()
      {

      }

      [TestMethod]
      public void TestTypeProperty()
      {
         // Only prints each public property's type name; there is no assertion, so the test passes
         // unless reflection throws.
         Type t = typeof(FactorValueItem);
         PropertyInfo[] propertyInfos = t.GetProperties();
         foreach (var item in propertyInfos)
         {
            Console.WriteLine(item.PropertyType.Name);
         }
      }

      /// <summary>
      /// Returns one array per data row: the first line (header) is dropped, and so is the first
      /// cell of every remaining line. For example, a limit of 2 returns a single row. An empty
      /// file leaves count at 0, and GetRange(1, -1) then throws ArgumentOutOfRangeException.
      /// </summary>
      public static double[][] OpenCSV(string filePath, int limit = 4000)
      {
         using FileStream fileStream = new FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
         using StreamReader sr = new StreamReader(fileStream, System.Text.Encoding.UTF8);

         string strLine = "";
         int count = 0;
         System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
         // ReadLine runs before the count check, so once limit is reached one more line is read
         // and discarded.
         while ((strLine = sr.ReadLine()) != null && count < limit)
         {
            list.Add(strLine);
            count += 1;
         }
         // Drops the header line; the remaining count - 1 lines become rows.
         list = list.GetRange(1, count - 1);
         double[][] result = new double[list.Count][];
         int i = 0;
         foreach (var content in list)
         {

            var factors = new System.Collections.Generic.List<double>();
            var lineItems = content.Split(',');
            for (int j = 1; j < lineItems.Length; j++)
            {
               factors.Add(Convert.ToDouble( lineItems[j]));
            }
            result[i++] = factors.ToArray();
         }
         sr.Close();
         fileStream.Close();
         return result;
      }

      private TestParam GetTestParam(string tradeDay)
      {
         // Loads TestParam.json from the tradeDay subfolder of a fixed absolute directory and
         // deserializes it into a TestParam.
         var json = Utility.ReadFile(string.Format(@"D:\Users\admin\Documents\VSProjects\SLTTest\sources\{0}\TestParam.json", tradeDay));
         return JsonHelper.Deserialize<TestParam>(json);
      }
   }
}
