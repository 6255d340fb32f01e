// Stand-in for the outside library UMKBCoreAPI: one modelling operation, written from this project's callers.

namespace UMKBCoreAPI.Models.Api.Requests.Shared
{
    /// <summary>
    /// One modelling operation: the action and mode, the target and all the data it may carry.
    /// </summary>
    public class FieldsUMKB
    {
        public string Action { get; set; }

        public int Mode { get; set; }

        public string Model { get; set; }

        public string User { get; set; }

        public ushort Lib { get; set; }

        public string Where { get; set; }

        public string CsvId { get; set; }

        public uint Id { get; set; }

        public string CsvParentId { get; set; }

        public string ParentId { get; set; }

        public string Sort { get; set; }

        public string Level { get; set; }

        public string Nature { get; set; }

        public string Code { get; set; }

        public string CsvIdA { get; set; }

        public string LibA { get; set; }

        public string IdA { get; set; }

        public string CsvIdB { get; set; }

        public string LibB { get; set; }

        public string IdB { get; set; }

        public string Sex { get; set; }

        public string ValueA { get; set; }

        public string ValueB { get; set; }

        public string ValueC { get; set; }

        public string ValueD { get; set; }

        public string Ratio { get; set; }

        public string Confirmed { get; set; }

        public string Count { get; set; }

        public string Flag { get; set; }

        public string CsvMasterId { get; set; }

        public string MasterId { get; set; }

        public string Lang { get; set; }

        public string Field { get; set; }

        public string FieldLib { get; set; }

        public string FieldId { get; set; }

        public string LinkLib { get; set; }

        public string LinkId { get; set; }

        public string Text { get; set; }

        public string Weight { get; set; }

        public string Popularity { get; set; }

        public string Value { get; set; }

        public string SourceId { get; set; }

        public string Row { get; set; }

        public string Column { get; set; }

        public string Type { get; set; }

        public string Value1 { get; set; }

        public string Value2 { get; set; }

        public string Value3 { get; set; }

        public string Value4 { get; set; }

        public string Lib1 { get; set; }

        public string Id1 { get; set; }

        public string Lib2 { get; set; }

        public string Id2 { get; set; }

        public string Fs { get; set; }

        public string UserId { get; set; }

        public string SelfRating { get; set; }

        public string NotConfirmed { get; set; }

        public string Comment { get; set; }

        public string StrayField { get; set; }

        public string Kluch { get; set; }
    }
}
