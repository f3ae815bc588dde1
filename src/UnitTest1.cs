/*
 * MSTest cases that print a tab-separated table, check zero-padding of numbers, store and read
 * back a file blob through a MySQL table, and round-trip a protobuf-net message. TestMethod3 and
 * TestMethod4 build the same connection string and use the sources/stgylog folder, so TestMethod4
 * only finds rows once TestMethod3 or another writer has filled wind_stock.stgy_log_stock_factor.
 * FactorRankItem wraps a Factors39RankItem, the one rank class here with a protobuf contract, and
 * its constructor resets every rank to -1 so an unset rank reads -1 rather than 0. The other rank
 * classes are plain field holders, each with its own ResetValue.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;



using MySql.Data.MySqlClient;

using ProtoBuf;
using System.IO;

namespace SLTTest
{
    /// <summary>
    /// The tests print to the console and assert only in TestMethod2 and the protobuf round trip;
    /// TestMethod3 and TestMethod4 need a reachable MySQL server and the files under
    /// sources/stgylog relative to the working directory.
    /// </summary>
    [TestClass]
    public class UnitTest1
    {
        [TestMethod]
        public void TestMethod1()
        {
            // TimeSpan.Parse("09:40") is 9 h 40 min; adding 10 minutes prints 09:50:00.
            Console.WriteLine(TimeSpan.Parse("09:40") + TimeSpan.FromMinutes(10));
            Console.WriteLine(DateTime.Now.ToShortTimeString());

            // Builds one header row and two data rows, each joined with tabs so the columns line
            // up when printed.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("跌停票监控:");

            // Column headers; each data row below must keep the same count and order of values for
            // the columns to match.
            var items = new string[]
                            {
                                "Symbol", "Done", "Reboun", "Second", "OverBB", "SealT", "Sealed", "TSMA", "TSTD", "SSMA", "Trade"
                            };

            sb.AppendLine(string.Join("\t", items));

            // Both rows use the same symbol and differ in the flag, time and price columns,
            // showing short and longer values side by side.
            items = new string[]
                                            {
                                                "600581", "False", "False", "True", "False", "0:00", "False", "7.17", "0.01",
                                                "7.17", "7.17"
                                            };

            sb.AppendLine(string.Join("\t", items));

            items = new string[]
                                            {
                                                "600581", "False", "True", "False", "False", "14:00", "False", "107.17", "0.01",
                                                "107.17", "107.17"
                                            };

            sb.AppendLine(string.Join("\t", items));

            // Output goes only to the console; the test passes unless an exception is thrown.
            Console.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Checks that PadLeft(2, '0') gives two-digit text: one digit gains a leading zero, two
        /// digits stay as they are.
        /// </summary>
        [TestMethod]
        public void TestMethod2()
        {
            var t1 = 9;
            // 9 gives "9", which padded to width 2 becomes "09".
            Assert.AreEqual("09", t1.ToString().PadLeft(2, '0'));

            int t2 = 0;
            Assert.AreEqual("00", t2.ToString().PadLeft(2, '0'));
            // "10" already has length 2, so PadLeft leaves it unchanged.
            Assert.AreEqual("10", 10.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// Reads a local file into a blob parameter and writes it with extra columns into the stock
        /// factor log table.
        /// </summary>
        [TestMethod]
        public void TestMethod3()
        {
            // The server comes from the SLT_DB_SERVER environment variable and falls back to
            // localhost; the pool allows at most five connections and Connection Lifetime=0 puts
            // no age limit on pooled connections.
            string ConnectStr = "server=" + (Environment.GetEnvironmentVariable("SLT_DB_SERVER") ?? "localhost") + ";port=3306;user id=slt_user; "
                  + "password=<password>; pooling=true;"
                  + "Min Pool Size=0;Max Pool Size=5;"
                  + "Connection Lifetime=0;"
                 + "charset=utf8";

            // MySQL REPLACE deletes any row with the same primary or unique key before inserting,
            // so rerunning with the same key values swaps the row instead of failing.
            string sqlStr = "replace into wind_stock.stgy_log_stock_factor " +
                    "(engineId,stgyName,accountID,factorName,factorInfo,beginTime,endTime) " +
                    "values (@engineId,@stgyName,@accountID,@factorName,@factorInfo,@beginTime,@endTime)";

            // Parameters are matched by name, so their order in this array need not follow the
            // column order in the SQL.
            MySqlParameter[] param = new MySqlParameter[7];
            param[0] = new MySqlParameter();
            param[0].ParameterName = "@factorInfo";
            // The type is set to Blob explicitly so the byte array read from the file is sent as
            // binary data.
            param[0].MySqlDbType = MySql.Data.MySqlClient.MySqlDbType.Blob;
            param[0].Value = File.ReadAllBytes("sources/stgylog/Provider.rar");
            // The machine name fills engineId, so runs on different machines write different
            // values.
            param[1] = new MySqlParameter("@engineId", Environment.MachineName);
            param[2] = new MySqlParameter("@stgyName", "test");
            param[3] = new MySqlParameter("@accountID", "test");
            param[4] = new MySqlParameter("@factorName", "qoutes_and_trades");
            // Both times are stored as text from DateTime.Now.ToString(), whose format follows the
            // current culture.
            param[5] = new MySqlParameter("@beginTime", DateTime.Now.ToString());
            param[6] = new MySqlParameter("@endTime", DateTime.Now.ToString());
            
            // MySqlHelper opens a connection from the string, runs the statement and closes it
            // again.
            MySqlHelper.ExecuteNonQuery(ConnectStr, sqlStr,param);
        }

        /// <summary>
        /// Reads every row of the log table and writes the factorInfo blob back to disk.
        /// </summary>
        [TestMethod]
        public void TestMethod4()
        {
            string ConnectStr = "server=" + (Environment.GetEnvironmentVariable("SLT_DB_SERVER") ?? "localhost") + ";port=3306;user id=slt_user; "
                  + "password=<password>; pooling=true;"
                  + "Min Pool Size=0;Max Pool Size=5;"
                  + "Connection Lifetime=0;"
                 + "charset=utf8";

            string sqlStr = "select * from wind_stock.stgy_log_stock_factor";
            // The using block disposes the reader, which also releases its connection.
            using (MySqlDataReader reader = MySqlHelper.ExecuteReader(ConnectStr, sqlStr))
            {
                while (reader.Read())
                {
                    // Calling GetBytes with a null buffer returns the full length of the field,
                    // which sizes the array on the next line.
                    var len = reader.GetBytes(reader.GetOrdinal("factorInfo"), 0, null, 0, 0);
                    var datas = new byte[len];
                    // The second call copies len bytes from offset 0 of the field into datas.
                    len = reader.GetBytes(reader.GetOrdinal("factorInfo"), 0, datas, 0, (int) len);

                    // Every row writes the same path, so the file ends up holding the blob of the
                    // last row read.
                    File.WriteAllBytes("sources/stgylog/Provider_1.rar", datas);
                }
            }
        }

        /// <summary>
        /// Sets two ranks, serializes, rewinds and deserializes, then checks that set values
        /// survive and an untouched rank keeps -1.
        /// </summary>
        [TestMethod]
        public void TestFactorRankItemProtobufRoundTrip()
        {
            // The constructor runs here, so every Factors39RankItem rank starts at -1 before the
            // two assignments.
            var item = new FactorRankItem { Symbol = "600000" };
            item.Factors39RankItem.vratio_rank = 0;
            item.Factors39RankItem.rtn_prepm_rank = 0.5;
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, item);
                // The stream must be rewound to 0, or Deserialize would start at the end and read
                // nothing.
                stream.Position = 0;
                var actual = Serializer.Deserialize<FactorRankItem>(stream);
                Assert.AreEqual("600000", actual.Symbol);
                Assert.AreEqual(0, actual.Factors39RankItem.vratio_rank);
                Assert.AreEqual(0.5, actual.Factors39RankItem.rtn_prepm_rank);
                // turn_cum_rank was never assigned, so it held -1 from ResetValue when serialized;
                // being nonzero it goes on the wire and comes back as -1.
                Assert.AreEqual(-1, actual.Factors39RankItem.turn_cum_rank);
            }
        }

    }

    /// <summary>
    /// Protobuf contract: the ProtoMember numbers are the wire identity, so renumbering or reusing
    /// them breaks data already serialized.
    /// Deserializing skips the constructor, so a rank of 0, which the wire leaves out, is not read
    /// back as the -1 that ResetValue sets.
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
    public class FactorRankItem
    {
        [ProtoMember(1)]
        public string Symbol { get; set; }

        /// <summary>
        /// Member 2 carries the whole nested rank message; after deserialization it is the instance
        /// protobuf-net built from the wire.
        /// </summary>
        [ProtoMember(2)]
        public Factors39RankItem Factors39RankItem { get; set; }


        /// <summary>
        /// Creates the nested rank object first, because ResetValue reaches through it and would
        /// fail on null.
        /// </summary>
        public FactorRankItem()
        {
            Factors39RankItem = new Factors39RankItem();
            ResetValue();
        }

        public void ResetValue()
        {
            Factors39RankItem.ResetValue();
        }
    }


    /// <summary>
    /// Plain integer ranks with no protobuf contract; fields start at 0 until ResetValue sets them
    /// to -1.
    /// </summary>
    public class Factors16RankItem
    {
        public int rtn_low_pre20d_to_open_rank;
        public int askamt_to_amt_rank;
        public int asksize_total_0931_dif_top10_bidsize_rank;
        public int avg_amt_per_trade_intraday_cum_rank;
        public int rtn_diff60m_rank;
        public int rtn_high_0930_to_open_rank;
        public int rtn_preclose_to_dif_to_preclose_rank;
        public int rtn_prepm_last5min_to_rank;
        public int vdiff_to_amt_ma10d_rank;
        public int vdiff_to_mkt_to_price_pre_rank;
        public int amt_1456_rank;
        public int rtn_preclose_diff60d_rank;
        public int rtn_preclose_diffma60d_rank;

        public int val_pb_lf_rank;
        public int beta2_20_rtn_preclose_to_1456_pre_rank;

        public void ResetValue()
        {
            rtn_low_pre20d_to_open_rank = -1;
            askamt_to_amt_rank = -1;
            asksize_total_0931_dif_top10_bidsize_rank = -1;
            avg_amt_per_trade_intraday_cum_rank = -1;
            rtn_diff60m_rank = -1;
            rtn_high_0930_to_open_rank = -1;
            rtn_preclose_to_dif_to_preclose_rank = -1;
            rtn_prepm_last5min_to_rank = -1;
            vdiff_to_amt_ma10d_rank = -1;
            vdiff_to_mkt_to_price_pre_rank = -1;
            amt_1456_rank = -1;
            rtn_preclose_diff60d_rank = -1;
            rtn_preclose_diffma60d_rank = -1;

            val_pb_lf_rank = -1;
            beta2_20_rtn_preclose_to_1456_pre_rank = -1;
        }
    }

    /// <summary>
    /// Another plain integer rank holder with no protobuf contract; some field names match
    /// Factors39RankItem but the type is int, not double.
    /// </summary>
    public class Factors18RankItem
    {
        public int adj_open_cumpsy_1456_pre_rank;
        public int amt_cum_jsyut_rank;
        public int ask_amt_to_amt_jsyut_pre_rank;
        public int asksize_total_0931_dif_top10_bidsize_rank;
        public int avg_amt_per_trade_jsyut_intraday_cum_rank;
        public int bidaskdif_amt_rank;
        public int bidaskdif_amt_to_amt_jsyut_pre_rank;
        public int ma_20_swing_pre1d_rank;
        public int rtn_low_720m_to_1456_pre_rank;
        public int rtn_low_pre1d_to_open_rank;
        public int rtn_open_to_rank;
        public int rtn_preclose_to_rank;
        public int rtn_preclose_to_0931_to_amt_jsyut_pre_rank;
        public int rtn_preclose_to_1456_pre_rank;
        public int rtn_prepm_rank;
        public int swing_pre1d_rank;
        public int turn_cum_rank;
        public int vdiff_to_mkt_to_price_pre_rank;

        public void ResetValue()
        {
            adj_open_cumpsy_1456_pre_rank = -1;
            amt_cum_jsyut_rank = -1;
            ask_amt_to_amt_jsyut_pre_rank = -1;
            asksize_total_0931_dif_top10_bidsize_rank = -1;
            avg_amt_per_trade_jsyut_intraday_cum_rank = -1;
            bidaskdif_amt_rank = -1;
            bidaskdif_amt_to_amt_jsyut_pre_rank = -1;
            ma_20_swing_pre1d_rank = -1;
            rtn_low_720m_to_1456_pre_rank = -1;
            rtn_low_pre1d_to_open_rank = -1;
            rtn_open_to_rank = -1;
            rtn_preclose_to_rank = -1;
            rtn_preclose_to_0931_to_amt_jsyut_pre_rank = -1;
            rtn_preclose_to_1456_pre_rank = -1;
            rtn_prepm_rank = -1;
            swing_pre1d_rank = -1;
            turn_cum_rank = -1;
            vdiff_to_mkt_to_price_pre_rank = -1;
        }
    }

    /// <summary>
    /// Ranks are doubles so fractional values such as 0.5 survive the round trip; members 1 to 39
    /// follow the alphabetical order of the field names.
    /// </summary>
    [ProtoContract]
    public class Factors39RankItem
    {
        [ProtoMember(1)]
        public double abnormal1_price_pre_g10_for_avgvol_cum_jsyut_rank;

        [ProtoMember(2)]
        public double adj_open_cumpsy_1456_pre_rank;

        [ProtoMember(3)]
        public double amt_cum_jsyut_rank;

        [ProtoMember(4)]
        public double amt_cum_jsyut_1456_pre_rank;

        [ProtoMember(5)]
        public double ask_amt_rank;

        [ProtoMember(6)]
        public double ask_amt_to_amt_jsyut_pre_rank;

        [ProtoMember(7)]
        public double asksize_total_0931_dif_top10_bidsize_rank;

        [ProtoMember(8)]
        public double avg_amt_per_trade_jsyut_intraday_cum_rank;

        [ProtoMember(9)]
        public double bid_amt_rank;

        [ProtoMember(10)]
        public double bidaskdif_amt_rank;

        [ProtoMember(11)]
        public double bidaskdif_amt_dif_to_0930_absdiv_rank;

        [ProtoMember(12)]
        public double bidaskdif_amt_to_amt_jsyut_pre_rank;

        [ProtoMember(13)]
        public double ma_20_swing_pre1d_rank;

        [ProtoMember(14)]
        public double rtn_diff60m_rank;

        [ProtoMember(15)]
        public double rtn_low_720m_to_1456_pre_rank;

        [ProtoMember(16)]
        public double rtn_low_pre1d_to_open_rank;

        [ProtoMember(17)]
        public double rtn_open_to_rank;

        [ProtoMember(18)]
        public double rtn_preclose_to_rank;

        [ProtoMember(19)]
        public double rtn_preclose_to_0931_to_amt_jsyut_pre_rank;

        [ProtoMember(20)]
        public double rtn_preclose_to_1456_pre_rank;

        [ProtoMember(21)]
        public double rtn_preclose_to_dif_to_preclose_rank;

        [ProtoMember(22)]
        public double rtn_preclose_to_open_rank;

        [ProtoMember(23)]
        public double rtn_prehigh_to_preclose_rank;

        [ProtoMember(24)]
        public double rtn_prepm_rank;

        [ProtoMember(25)]
        public double rtn_prepm_ma5d_rank;

        [ProtoMember(26)]
        public double swing_ma10d_rank;

        [ProtoMember(27)]
        public double swing_pre1d_rank;

        [ProtoMember(28)]
        public double turn_cum_rank;

        [ProtoMember(29)]
        public double turn_ma10d_rank;

        [ProtoMember(30)]
        public double turn_pre1d_rank;

        [ProtoMember(31)]
        public double vdiff_to_mkt_rank;

        [ProtoMember(32)]
        public double vdiff_to_mkt_dif_to_ma5d_rank;

        [ProtoMember(33)]
        public double vdiff_to_mkt_to_price_pre_rank;

        [ProtoMember(34)]
        public double vratio_rank;

        [ProtoMember(35)]
        public double vratio_dif_to_preclose_rank;

        [ProtoMember(36)]
        public double vratio_ma5m_rank;

        [ProtoMember(37)]
        public double wgt_bid_to_open_rank;

        [ProtoMember(38)]
        public double zs_20_avgvol_cum_jsyut_rank;

        [ProtoMember(39)]
        public double zs_20_bidaskdif_amt_rank;

        /// <summary>
        /// Sets every rank to -1; the Factors39RankItem constructor does not call this, so a new
        /// instance on its own holds 0 until FactorRankItem calls it.
        /// </summary>
        public void ResetValue()
        {
            abnormal1_price_pre_g10_for_avgvol_cum_jsyut_rank = -1;
            adj_open_cumpsy_1456_pre_rank = -1;
            amt_cum_jsyut_rank = -1;
            amt_cum_jsyut_1456_pre_rank = -1;
            ask_amt_rank = -1;
            ask_amt_to_amt_jsyut_pre_rank = -1;
            asksize_total_0931_dif_top10_bidsize_rank = -1;
            avg_amt_per_trade_jsyut_intraday_cum_rank = -1;
            bid_amt_rank = -1;
            bidaskdif_amt_rank = -1;
            bidaskdif_amt_dif_to_0930_absdiv_rank = -1;
            bidaskdif_amt_to_amt_jsyut_pre_rank = -1;
            ma_20_swing_pre1d_rank = -1;
            rtn_diff60m_rank = -1;
            rtn_low_720m_to_1456_pre_rank = -1;
            rtn_low_pre1d_to_open_rank = -1;
            rtn_open_to_rank = -1;
            rtn_preclose_to_rank = -1;
            rtn_preclose_to_0931_to_amt_jsyut_pre_rank = -1;
            rtn_preclose_to_1456_pre_rank = -1;
            rtn_preclose_to_dif_to_preclose_rank = -1;
            rtn_preclose_to_open_rank = -1;
            rtn_prehigh_to_preclose_rank = -1;
            rtn_prepm_rank = -1;
            rtn_prepm_ma5d_rank = -1;
            swing_ma10d_rank = -1;
            swing_pre1d_rank = -1;
            turn_cum_rank = -1;
            turn_ma10d_rank = -1;
            turn_pre1d_rank = -1;
            vdiff_to_mkt_rank = -1;
            vdiff_to_mkt_dif_to_ma5d_rank = -1;
            vdiff_to_mkt_to_price_pre_rank = -1;
            vratio_rank = -1;
            vratio_dif_to_preclose_rank = -1;
            vratio_ma5m_rank = -1;
            wgt_bid_to_open_rank = -1;
            zs_20_avgvol_cum_jsyut_rank = -1;
            zs_20_bidaskdif_amt_rank = -1;
        }
    }

   

    /// <summary>
    /// Unlike the other rank holders, ResetValue here sets every field to 0, not -1, so a reset
    /// rank cannot be told apart from a real rank of 0.
    /// </summary>
    public class FactorsCatBoost21RankItem
    {
        public int ask_amt_to_amt_pre_rank;
        public int bidaskdif_amt_to_amt_pre_rank;
        public int CAT_amt100_neg_rtn_diff10m_rank;
        public int CAT_amt100_pos_rtn_diff10m_rank;
        public int CAT_amt110_pos_rtn_diff10m_rank;
        public int csadj_mean__rtn_preclose_to_0931_rank;
        public int price_pre_rank;
        public int rtn_close_0930_to_open_rank;
        public int rtn_low_pre3d_to_dayopen_rank;
        public int rtn_preclose_to_dayopen_rank;
        /// <summary>
        /// The one double field in this class; the rest are ints.
        /// </summary>
        public double amt_rank;

        public void ResetValue()
        {
            ask_amt_to_amt_pre_rank = 0;
            bidaskdif_amt_to_amt_pre_rank = 0;
            CAT_amt100_neg_rtn_diff10m_rank = 0;
            CAT_amt100_pos_rtn_diff10m_rank = 0;
            CAT_amt110_pos_rtn_diff10m_rank = 0;
            csadj_mean__rtn_preclose_to_0931_rank = 0;
            price_pre_rank = 0;
            rtn_close_0930_to_open_rank = 0;
            rtn_low_pre3d_to_dayopen_rank = 0;
            rtn_preclose_to_dayopen_rank = 0;
            amt_rank = 0;
        }
    }
}
