/*
 * Holds one list for each of six field kinds: dates, values, doubles, booleans, varchars and
 * descriptions.
 */
using System.Collections.Generic;
using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models.Process.Filter
{
    public class FieldsContainer
    {
        /// <summary>
        /// Each list starts empty rather than null, so callers can add or enumerate at once unless
        /// a setter replaces it.
        /// </summary>
        public List<DateField> DateFields { get; set; } = new List<DateField>();
        public List<ValueField> ValueFields { get; set; } = new List<ValueField>();
        public List<DoubleField> DoubleFields { get; set; } = new List<DoubleField>();
        public List<BooleanField> BooleanFields { get; set; } = new List<BooleanField>();
        public List<VarCharField> VarCharFields { get; set; } = new List<VarCharField>();
        public List<DescriptionField> DescriptionFields { get; set; } = new List<DescriptionField>();
    }
}
