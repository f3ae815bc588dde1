using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DrameTro.OQ.Share;

namespace DrameTro.OQ.SLT
{
    /// <summary>
    /// Turns signal items into the feature rows of a GBM model, one float a feature.
    /// </summary>
    public abstract class GBMSignalProducer
    {
        // "Part.Member" of SignalItem, in the model's column order.
        private static readonly string[] AllFeatures =
        {
            "SectorFactor.pre_swing", "FactorValueItem.VratioDiffPreClose", "FactorValueItem.AbnormalTradesVolume10d",
            "FactorValueItem.VdiffMktDifMa5d", "SectorFactor.rtn_pm_ma5d", "FactorValueItem.Vdiff2Mkt",
            "SectorFactor.pre_turn", "FactorValueItem.Vdiff", "FactorValueItem.Rtn2High60m",
            "FactorValueItem.VratioMa5m", "SectorFactor.rtn_prepm", "FactorValueItem.ZsVdiff20d",
            "SectorFactor.swing_ma10d", "SectorFactor.turn_ma10d", "FactorValueItem.Vratio",
            "FactorValueItem.Vratio10Amt", "SectorFactor.rtn_prehigh2preclose"
        };

        private readonly string[][] features;
        private List<Func<SignalItem, float>> getters;

        protected GBMSignalProducer(SignalManager signalManager, int featureCount)
        {
            features = AllFeatures.Take(featureCount).Select(p => p.Split('.')).ToArray();
        }

        /// <summary>
        /// Compiles a getter for each feature; no model is loaded.
        /// </summary>
        public void InitializeForUnitTest()
        {
            getters = new List<Func<SignalItem, float>>();
            foreach (var feature in features)
            {
                var item = Expression.Parameter(typeof(SignalItem), "item");
                var member = Expression.PropertyOrField(Expression.PropertyOrField(item, feature[0]), feature[1]);
                getters.Add(Expression.Lambda<Func<SignalItem, float>>(Expression.Convert(member, typeof(float)), item)
                    .Compile());
            }
        }

        /// <summary>
        /// One feature row an item, read through the compiled getters.
        /// </summary>
        public List<float[]> CreateDataByPropertyGetter(List<SignalItem> signalItems)
        {
            return signalItems.ConvertAll(p => getters.Select(getter => getter(p)).ToArray());
        }

        /// <summary>
        /// The same rows as CreateDataByPropertyGetter, read through reflection on every call.
        /// </summary>
        public List<float[]> CreateData(List<SignalItem> signalItems)
        {
            return signalItems.ConvertAll(p =>
                features.Select(feature => Convert.ToSingle(GetMemberValue(GetMemberValue(p, feature[0]), feature[1])))
                    .ToArray());
        }

        private static object GetMemberValue(object obj, string name)
        {
            var property = obj.GetType().GetProperty(name);
            return property != null ? property.GetValue(obj) : obj.GetType().GetField(name).GetValue(obj);
        }
    }

    public class GBMSignal17FactorsProducer : GBMSignalProducer
    {
        public GBMSignal17FactorsProducer(SignalManager signalManager)
            : base(signalManager, 17)
        {
        }
    }

    public class GBMSignal16FactorsProducer : GBMSignalProducer
    {
        public GBMSignal16FactorsProducer(SignalManager signalManager)
            : base(signalManager, 16)
        {
        }
    }
}
