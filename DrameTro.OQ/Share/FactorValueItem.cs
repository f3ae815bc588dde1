/*
 * Raw factor values; SignalManager.RankFactors ranks every public property here across the valid
 * items, so each one must be a double with a matching _Rank property.
 */
namespace DrameTro.OQ.Share
{
    /// <summary>
    /// Factor values of a stock; each one has a matching _Rank in FactorRankItem.
    /// </summary>
    public class FactorValueItem
    {
        public double Vratio { get; set; }
        public double VratioDiffPreClose { get; set; }
        public double VratioMa5m { get; set; }
        public double Vratio10Amt { get; set; }
        public double Vdiff { get; set; }
        public double Vdiff2Mkt { get; set; }
        public double VdiffMktDifMa5d { get; set; }
        public double ZsVdiff20d { get; set; }
        public double AbnormalTradesVolume10d { get; set; }
        public double Rtn2High60m { get; set; }
        /// <summary>
        /// This and the next three are copied from SectorFactor by
        /// SignalItem.UpdateFactorValueFromSectorFactor.
        /// </summary>
        public double TurnPre1d { get; set; }
        public double SwingPre1d { get; set; }
        public double RtnPrepm { get; set; }
        public double RtnPrehigh2Preclose { get; set; }
    }
}
