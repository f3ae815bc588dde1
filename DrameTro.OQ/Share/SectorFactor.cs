namespace DrameTro.OQ.Share
{
    /// <summary>
    /// Day-level factors of a stock, known before the session opens.
    /// </summary>
    public class SectorFactor
    {
        public double pre_swing;
        public double pre_turn;
        public double rtn_prepm;
        public double rtn_pm_ma5d;
        public double swing_ma10d;
        public double turn_ma10d;
        public double rtn_prehigh2preclose;
    }
}
