namespace DrameTro.OQ.Share
{
    public class TraderParam
    {
        /// <summary>
        /// The most copies one stock may get.
        /// </summary>
        public int MaxCopies { get; set; }
    }
}
