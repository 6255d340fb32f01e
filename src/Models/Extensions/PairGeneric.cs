/*
 * A mutable holder that pairs one value of each of two types.
 */
using System.Collections.Concurrent;

namespace UMUploadFormalizedData.Core.Models.Extensions
{
    public class PairGeneric<TFirst, TSecond>
    {
        public TFirst First { get; set; }
        public TSecond Second { get; set; }
    }
}
