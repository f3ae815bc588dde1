/*
 * Reads one trade day's rows of wind_stock.sphq from MySQL and keeps only the rows whose wind code
 * was asked for. The query filters by day alone, so the code filter runs in memory on every row
 * returned.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;

namespace DrameTro.OQ.SLT.Dao
{
    public static class WindDataManager
    {
        /// <summary>
        /// Built once, when the class is first used; the host comes from SLT_DB_SERVER, or
        /// localhost when that variable is unset.
        /// </summary>
        private static readonly string ConnectStr =
            "server=" + (Environment.GetEnvironmentVariable("SLT_DB_SERVER") ?? "localhost")
            + ";port=3306;user id=slt_user;password=<password>;charset=utf8";

        /// <summary>
        /// Reads the quotes of one trade day (yyyyMMdd) and keeps those whose wind code is in the list.
        /// </summary>
        public static List<Sphq> GetSphqList(string tradeDt, List<string> windCodes)
        {
            var wanted = new HashSet<string>(windCodes);
            var result = new List<Sphq>();
            string sqlStr = "select wind_code,trade_dt,volume from wind_stock.sphq where trade_dt=@trade_dt";
            using (MySqlDataReader reader =
                   MySqlHelper.ExecuteReader(ConnectStr, sqlStr, new MySqlParameter("@trade_dt", tradeDt)))
            {
                while (reader.Read())
                {
                    var sphq = new Sphq
                    {
                        wind_code = reader.GetString("wind_code"),
                        trade_dt = reader.GetString("trade_dt"),
                        volume = reader.GetDouble("volume")
                    };
                    // Example: asking only for 600000.SH keeps that row and drops every other row
                    // of the day after it has been read.
                    if (wanted.Contains(sphq.wind_code))
                    {
                        result.Add(sphq);
                    }
                }
            }
            return result;
        }
    }
}
