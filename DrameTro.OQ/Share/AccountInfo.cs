/*
 * Account figures; AdjustSignal takes AvailableCash as its budget on a first call.
 */
namespace DrameTro.OQ.Share
{
    public class AccountInfo
    {
        public double AvailableCash { get; set; }
    }
}
