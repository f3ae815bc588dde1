/*
 * Ranks written by SignalManager.RankFactors, each between 1/n and 1 for n items. RankFactors
 * finds every property here by adding _Rank to a FactorValueItem property name, so a name that
 * fails to match makes that lookup return null and the ranking throw.
 */
namespace DrameTro.OQ.Share
{
    /// <summary>
    /// Percentile ranks of the FactorValueItem values; -1 marks a rank that is not set.
    /// </summary>
    public class FactorRankItem
    {
        public double Vratio_Rank { get; set; }
        public double VratioDiffPreClose_Rank { get; set; }
        public double VratioMa5m_Rank { get; set; }
        public double Vratio10Amt_Rank { get; set; }
        public double Vdiff_Rank { get; set; }
        public double Vdiff2Mkt_Rank { get; set; }
        public double VdiffMktDifMa5d_Rank { get; set; }
        public double ZsVdiff20d_Rank { get; set; }
        public double AbnormalTradesVolume10d_Rank { get; set; }
        public double Rtn2High60m_Rank { get; set; }
        public double TurnPre1d_Rank { get; set; }
        public double SwingPre1d_Rank { get; set; }
        public double RtnPrepm_Rank { get; set; }
        public double RtnPrehigh2Preclose_Rank { get; set; }
    }
}
