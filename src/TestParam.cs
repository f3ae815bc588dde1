using DrameTro.OQ.Share;

namespace SLTTest
{
    /// <summary>
    /// The recorded parameters of one trade day's replay.
    /// </summary>
    public class TestParam
    {
        /// <summary>
        /// The previous trade day, yyyyMMdd.
        /// </summary>
        public string Pre1Day { get; set; }

        /// <summary>
        /// The trade day before Pre1Day, yyyyMMdd.
        /// </summary>
        public string Pre2Day { get; set; }

        public TraderParam TraderParam { get; set; }

        public double BatchBuyAmt { get; set; }

        public AccountInfo AccountInfo { get; set; }
    }
}
