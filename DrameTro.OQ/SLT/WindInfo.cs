using System.Collections.Generic;
using DrameTro.OQ.SLT.Dao;

namespace DrameTro.OQ.SLT
{
    /// <summary>
    /// Quotes of the two previous trade days, keyed by wind code.
    /// </summary>
    public static class WindInfo
    {
        public static Dictionary<string, Sphq> PreSphqDict = new Dictionary<string, Sphq>();
        public static Dictionary<string, Sphq> Pre2DaySphqDict = new Dictionary<string, Sphq>();
    }
}
