/*
 * Latest tick; AdjustSignal sizes board lots from LastPrice.
 */
using System;

namespace DrameTro.OQ.Share
{
    public class MyTick
    {
        public double LastPrice;
        public long Volume;

        public DateTime Time { get; set; }
    }
}
