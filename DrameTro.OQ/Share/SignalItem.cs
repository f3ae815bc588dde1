using System.Reflection;

namespace DrameTro.OQ.Share
{
    /// <summary>
    /// One stock of the signal universe with its factors, ranks and last tick.
    /// </summary>
    public class SignalItem
    {
        public string Symbol { get; set; }
        public SectorFactor SectorFactor { get; set; }
        public FactorValueItem FactorValueItem { get; set; }
        public FactorRankItem FactorRankItem { get; set; }
        public MyTick LastTick { get; set; }
        public double Rank { get; set; }

        public SignalItem()
        {
            SectorFactor = new SectorFactor();
            FactorValueItem = new FactorValueItem();
            FactorRankItem = new FactorRankItem();
        }

        /// <summary>
        /// Sets every factor rank and Rank back to -1, the not-ranked mark.
        /// </summary>
        public void ResetValue()
        {
            foreach (PropertyInfo property in typeof(FactorRankItem).GetProperties())
            {
                property.SetValue(FactorRankItem, -1d);
            }
            Rank = -1;
        }

        /// <summary>
        /// Copies the day-level factors of SectorFactor into FactorValueItem.
        /// </summary>
        public void UpdateFactorValueFromSectorFactor()
        {
            FactorValueItem.TurnPre1d = SectorFactor.pre_turn;
            FactorValueItem.SwingPre1d = SectorFactor.pre_swing;
            FactorValueItem.RtnPrepm = SectorFactor.rtn_prepm;
            FactorValueItem.RtnPrehigh2Preclose = SectorFactor.rtn_prehigh2preclose;
        }
    }
}
