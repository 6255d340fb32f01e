// Stand-in for the outside library UMKBCoreAPI: a stored date row, written from this project's callers.

using System;

namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// A stored date value of a field.
    /// </summary>
    public class FieldsDate
    {
        public string Field { get; set; }

        public DateTime Value { get; set; }
    }
}
