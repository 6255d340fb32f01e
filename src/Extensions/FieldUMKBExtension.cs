/*
 * Converts the fields record between the UMKBRequests type and the FieldsUMKB type from the shared
 * request models, in both directions and for single objects or whole lists. Each direction copies
 * the same named properties one by one, so a property added to either type is dropped until it is
 * assigned in both object initializers. The list overloads share one name, and the element type of
 * the list picks the direction.
 */
using System.Linq;
using UMKBCoreAPI.Models.Api.Requests.Shared;

namespace UMUploadFormalizedData.Core.Extensions
{
    public static class FieldUMKBExtension
    {
        /// <summary>
        /// Builds a new FieldsUMKB from the UMKBRequests record. Each value is read through a cast
        /// of the argument to the target type, so the result carries whatever that conversion
        /// exposes for each property.
        /// </summary>
        public static FieldsUMKB ToFieldUMKB(this UMKBRequests.FieldsUMKB obj)
        {
            // Every property is assigned only in this initializer, so a name missing here keeps
            // the default value of the new object.
            return new FieldsUMKB()
            {
                Action = ((FieldsUMKB)obj).Action,
                Mode = ((FieldsUMKB)obj).Mode,
                Model = ((FieldsUMKB)obj).Model,
                User = ((FieldsUMKB)obj).User,
                Lib = ((FieldsUMKB)obj).Lib,
                Where = ((FieldsUMKB)obj).Where,
                CsvId = ((FieldsUMKB)obj).CsvId,
                Id = ((FieldsUMKB)obj).Id,
                CsvParentId = ((FieldsUMKB)obj).CsvParentId,
                ParentId = ((FieldsUMKB)obj).ParentId,
                Sort = ((FieldsUMKB)obj).Sort,
                Level = ((FieldsUMKB)obj).Level,
                Nature = ((FieldsUMKB)obj).Nature,
                Code = ((FieldsUMKB)obj).Code,
                CsvIdA = ((FieldsUMKB)obj).CsvIdA,
                LibA = ((FieldsUMKB)obj).LibA,
                IdA = ((FieldsUMKB)obj).IdA,
                CsvIdB = ((FieldsUMKB)obj).CsvIdB,
                LibB = ((FieldsUMKB)obj).LibB,
                IdB = ((FieldsUMKB)obj).IdB,
                Sex = ((FieldsUMKB)obj).Sex,
                ValueA = ((FieldsUMKB)obj).ValueA,
                ValueB = ((FieldsUMKB)obj).ValueB,
                ValueC = ((FieldsUMKB)obj).ValueC,
                ValueD = ((FieldsUMKB)obj).ValueD,
                Ratio = ((FieldsUMKB)obj).Ratio,
                Confirmed = ((FieldsUMKB)obj).Confirmed,
                Count = ((FieldsUMKB)obj).Count,
                Flag = ((FieldsUMKB)obj).Flag,
                CsvMasterId = ((FieldsUMKB)obj).CsvMasterId,
                MasterId = ((FieldsUMKB)obj).MasterId,
                Lang = ((FieldsUMKB)obj).Lang,
                Field = ((FieldsUMKB)obj).Field,
                FieldLib = ((FieldsUMKB)obj).FieldLib,
                FieldId = ((FieldsUMKB)obj).FieldId,
                LinkLib = ((FieldsUMKB)obj).LinkLib,
                LinkId = ((FieldsUMKB)obj).LinkId,
                Text = ((FieldsUMKB)obj).Text,
                Weight = ((FieldsUMKB)obj).Weight,
                Popularity = ((FieldsUMKB)obj).Popularity,
                Value = ((FieldsUMKB)obj).Value,
                SourceId = ((FieldsUMKB)obj).SourceId,
                Row = ((FieldsUMKB)obj).Row,
                Column = ((FieldsUMKB)obj).Column,
                Type = ((FieldsUMKB)obj).Type,
                Value1 = ((FieldsUMKB)obj).Value1,
                Value2 = ((FieldsUMKB)obj).Value2,
                Value3 = ((FieldsUMKB)obj).Value3,
                Value4 = ((FieldsUMKB)obj).Value4,
                Lib1 = ((FieldsUMKB)obj).Lib1,
                Id1 = ((FieldsUMKB)obj).Id1,
                Lib2 = ((FieldsUMKB)obj).Lib2,
                Id2 = ((FieldsUMKB)obj).Id2,
                Fs = ((FieldsUMKB)obj).Fs,
                UserId = ((FieldsUMKB)obj).UserId,
                SelfRating = ((FieldsUMKB)obj).SelfRating,
                NotConfirmed = ((FieldsUMKB)obj).NotConfirmed,
                Comment = ((FieldsUMKB)obj).Comment,
                StrayField = ((FieldsUMKB)obj).StrayField,
                Kluch = ((FieldsUMKB)obj).Kluch
            };
        }

        /// <summary>
        /// Converts each element with the single-object overload above and keeps the input order.
        /// An empty list gives an empty list, and a null list makes Select throw
        /// ArgumentNullException.
        /// </summary>
        public static System.Collections.Generic.List<FieldsUMKB> ToFieldsUMKB(this System.Collections.Generic.List<UMKBRequests.FieldsUMKB> obj)
        {
            // Because x is typed as the UMKBRequests record, this call binds to the first
            // ToFieldUMKB overload and not to the reverse one.
            return new System.Collections.Generic.List<FieldsUMKB>(obj.Select(x => ToFieldUMKB(x)));
        }

        /// <summary>
        /// Reverse of the first overload. It reads each property straight from the argument without
        /// a cast, so a null argument throws NullReferenceException on the first property access.
        /// </summary>
        public static UMKBRequests.FieldsUMKB ToFieldUMKB(this FieldsUMKB obj)
        {
            // The property list matches the forward initializer name for name. If the two lists
            // are kept in step, a record converted there and back keeps every listed value.
            return new UMKBRequests.FieldsUMKB
            {
                Action = obj.Action,
                Mode = obj.Mode,
                Model = obj.Model,
                User = obj.User,
                Lib = obj.Lib,
                Where = obj.Where,
                CsvId = obj.CsvId,
                Id = obj.Id,
                CsvParentId = obj.CsvParentId,
                ParentId = obj.ParentId,
                Sort = obj.Sort,
                Level = obj.Level,
                Nature = obj.Nature,
                Code = obj.Code,
                CsvIdA = obj.CsvIdA,
                LibA = obj.LibA,
                IdA = obj.IdA,
                CsvIdB = obj.CsvIdB,
                LibB = obj.LibB,
                IdB = obj.IdB,
                Sex = obj.Sex,
                ValueA = obj.ValueA,
                ValueB = obj.ValueB,
                ValueC = obj.ValueC,
                ValueD = obj.ValueD,
                Ratio = obj.Ratio,
                Confirmed = obj.Confirmed,
                Count = obj.Count,
                Flag = obj.Flag,
                CsvMasterId = obj.CsvMasterId,
                MasterId = obj.MasterId,
                Lang = obj.Lang,
                Field = obj.Field,
                FieldLib = obj.FieldLib,
                FieldId = obj.FieldId,
                LinkLib = obj.LinkLib,
                LinkId = obj.LinkId,
                Text = obj.Text,
                Weight = obj.Weight,
                Popularity = obj.Popularity,
                Value = obj.Value,
                SourceId = obj.SourceId,
                Row = obj.Row,
                Column = obj.Column,
                Type = obj.Type,
                Value1 = obj.Value1,
                Value2 = obj.Value2,
                Value3 = obj.Value3,
                Value4 = obj.Value4,
                Lib1 = obj.Lib1,
                Id1 = obj.Id1,
                Lib2 = obj.Lib2,
                Id2 = obj.Id2,
                Fs = obj.Fs,
                UserId = obj.UserId,
                SelfRating = obj.SelfRating,
                NotConfirmed = obj.NotConfirmed,
                Comment = obj.Comment,
                StrayField = obj.StrayField,
                Kluch = obj.Kluch
            };
        }

        /// <summary>
        /// Counterpart of the list overload above for the opposite direction, resolved by the
        /// element type of the list. It keeps order and length: three elements in give three
        /// converted elements in the same positions.
        /// </summary>
        public static System.Collections.Generic.List<UMKBRequests.FieldsUMKB> ToFieldsUMKB(this System.Collections.Generic.List<FieldsUMKB> obj)
        {
            // Here x is a FieldsUMKB, so overload resolution picks the reverse single-object
            // method. Any null element reaches that method and throws there.
            return new System.Collections.Generic.List<UMKBRequests.FieldsUMKB>(obj.Select(x => ToFieldUMKB(x)));
        }
    }
}
