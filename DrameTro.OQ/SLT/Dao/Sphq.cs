namespace DrameTro.OQ.SLT.Dao
{
    /// <summary>
    /// One row of wind_stock.sphq: a stock's quote on one trade day.
    /// </summary>
    public class Sphq
    {
        public string wind_code { get; set; }
        public string trade_dt { get; set; }
        public double volume { get; set; }
    }
}
