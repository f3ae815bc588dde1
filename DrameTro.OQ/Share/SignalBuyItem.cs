namespace DrameTro.OQ.Share
{
    /// <summary>
    /// A buy signal: the stock, the producer credited with it and the copies to buy.
    /// </summary>
    public class SignalBuyItem
    {
        public SignalItem SignalItem { get; set; }
        public string SignalProducerName { get; set; }
        public int Copies { get; set; }
    }
}
