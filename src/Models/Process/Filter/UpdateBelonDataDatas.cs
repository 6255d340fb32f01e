/*
 * Wraps one UpdateBelonData and exposes its field data and LibId through virtual getters that read
 * the wrapped object on each access.
 */
using SMLite.Models;
using System.Collections.Generic;
using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models.Process.Filter
{
    public class UpdateBelonDataDatas
    {
        public UpdateBelonData UpdateBelonData { get; set; }
        /// <summary>
        /// While UpdateBelonData is unset, this getter throws a NullReferenceException.
        /// </summary>
        public virtual List<FieldData> Fields { get => ((BelonData)UpdateBelonData).FieldDatas; }
        public virtual LibId LibId { get => UpdateBelonData.LibId; }
    }
}
