// Stand-in for the knowledge-base server: one stored entry of the in-memory base (see InMemoryKnowledgeBase).
using System.Collections.Generic;
using SMLite.Models;

namespace KnowledgeBase
{
    /// <summary>
    /// An entry of the in-memory base: a concept, or a link when it has both ends. Its names and
    /// stored field values live with it.
    /// </summary>
    public class Entry
    {
        #region Identity

        public ushort Lib { get; set; }

        public uint Id { get; set; }

        public ulong ULongId
        {
            get
            {
                return LibId.GetULongId(Lib, Id);
            }
        }

        #endregion

        #region Content

        public ushort Level { get; set; }

        /// <summary>
        /// Combined id of the parent entry, if any.
        /// </summary>
        public ulong? Parent { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Values A to D.
        /// </summary>
        public double?[] Values { get; } = new double?[4];

        /// <summary>
        /// Combined ids of the A and B ends; both are set for a link.
        /// </summary>
        public ulong? EndA { get; set; }

        public ulong? EndB { get; set; }

        public bool IsLink
        {
            get
            {
                return EndA.HasValue && EndB.HasValue;
            }
        }

        /// <summary>
        /// Names as text, language and weight.
        /// </summary>
        public List<(string Text, string Lang, string Weight)> Names { get; } = new List<(string Text, string Lang, string Weight)>();

        /// <summary>
        /// Stored field values, one UMKBCoreAPI.Models.DataBase row object each.
        /// </summary>
        public List<object> FieldValues { get; } = new List<object>();

        #endregion
    }
}
