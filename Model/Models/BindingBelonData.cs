using System.Collections.Generic;

using UMUploadFormalizedData.Model.Models.Enums;
using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models
{
    /// <summary>
    /// A binding to add between the owning concept and <see cref="Belon"/>, with its link values
    /// and the fields and bindings of the link itself.
    /// </summary>
    public class BindingBelonData : IBinding<IBelonConceptData>
    {
        #region Binding

        public IBelonConceptData Belon { get; set; }

        public BelonDataMode Mode { get; set; }

        public ActionMode Action { get; set; }

        public string Code { get; set; }

        public ushort? Lib { get; set; }

        #endregion
        #region Values

        public double? ValueA { get; set; }

        public double? ValueB { get; set; }

        public double? ValueC { get; set; }

        public double? ValueD { get; set; }

        #endregion
        #region Content

        public List<FieldData> FieldDatas { get; set; } = new List<FieldData>();

        /// <summary>
        /// Holds <see cref="BindingBelonData"/> items.
        /// </summary>
        public List<IBinding> BindingBelonDatas { get; set; } = new List<IBinding>();

        #endregion
    }
}
