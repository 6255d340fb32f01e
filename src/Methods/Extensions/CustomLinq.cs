/*
 * Maps each element of a list through the given function into a new list with the same length and
 * order.
 */
using System;
using System.Collections.Generic;


namespace UMUploadFormalizedData.Core.Methods.Extensions
{
    public static class CustomLinq
    {
        public static List<TOutput> ToList<TInput, TOutput>(this List<TInput> list, Func<TInput, TOutput> func)
        {
            var result = new List<TOutput>();
            foreach (var item in list)
            {
                result.Add(func.Invoke(item));
            }

            return result;
        }
    }
}
