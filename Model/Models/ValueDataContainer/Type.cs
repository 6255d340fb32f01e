namespace UMUploadFormalizedData.Model.Models.ValueDataContainer
{
    /// <summary>
    /// Kind of a value field: a single value, a range, a ratio, a size, a header, a concept or a time range.
    /// </summary>
    public enum Type
    {
        Value,
        Range,
        Ratio,
        Ratio2,
        Size,
        Header,
        Concept,
        Time_Range
    }
}
