using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Model.Models.ValueDataContainer
{
    /// <summary>
    /// Content of a value field: up to four values, two concepts (such as units) and the cell it came from.
    /// </summary>
    public class ValueData
    {
        #region Values

        public string Value_1 { get; set; }

        public string Value_2 { get; set; }

        public string Value_3 { get; set; }

        public string Value_4 { get; set; }

        public Type DataType { get; set; }

        #endregion
        #region Concepts

        public IConceptData Lib_1 { get; set; }

        public IConceptData Lib_2 { get; set; }

        #endregion
        #region Position

        public int Column { get; set; }

        public int Row { get; set; }

        #endregion
    }
}
