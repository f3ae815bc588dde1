using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DrameTro.OQ.SLT.Dao;
using DrameTro.OQ.Share;

namespace DrameTro.OQ.SLT
{
    /// <summary>
    /// Holds the signal universe and the stocks of it that may trade today.
    /// </summary>
    public class SignalManager
    {
        private List<SignalItem> validSignalItems;

        public List<SignalItem> SignalUniverse { get; set; }
        public Dictionary<string, SignalItem> SignalUniverseDict { get; set; } = new Dictionary<string, SignalItem>();
        public TraderParam TraderParam { get; set; }

        /// <summary>
        /// The universe items that traded on both previous days, in universe order, with every
        /// factor ranked among them. Built on the first read unless it was set.
        /// </summary>
        public List<SignalItem> ValidSignalItems
        {
            get
            {
                if (validSignalItems == null)
                {
                    validSignalItems = SignalUniverse.Where(p => HasVolume(WindInfo.PreSphqDict, p.Symbol)
                                                                 && HasVolume(WindInfo.Pre2DaySphqDict, p.Symbol)).ToList();
                    RankFactors(validSignalItems);
                }
                return validSignalItems;
            }
            set { validSignalItems = value; }
        }

        /// <summary>
        /// (1 + number of values strictly smaller) / count: ties share the lowest place and a
        /// unique largest value gets 1.
        /// </summary>
        internal static double PercentileRank(List<double> values, double value)
        {
            return (1.0 + values.Count(p => p < value)) / values.Count;
        }

        private static bool HasVolume(Dictionary<string, Sphq> sphqDict, string symbol)
        {
            var windCode = symbol.StartsWith("6") ? symbol + ".SH" : symbol + ".SZ";
            Sphq sphq;
            return sphqDict.TryGetValue(windCode, out sphq) && sphq.volume > 0;
        }

        private static void RankFactors(List<SignalItem> signalItems)
        {
            foreach (PropertyInfo valueProperty in typeof(FactorValueItem).GetProperties())
            {
                PropertyInfo rankProperty = typeof(FactorRankItem).GetProperty(valueProperty.Name + "_Rank");
                var values = signalItems.ConvertAll(p => (double)valueProperty.GetValue(p.FactorValueItem));
                for (int i = 0; i < signalItems.Count; i++)
                {
                    rankProperty.SetValue(signalItems[i].FactorRankItem, PercentileRank(values, values[i]));
                }
            }
        }
    }
}
