/*
 * Turns one uploaded FieldData item into at most one FieldsUMKB record through UMKBFieldExtension,
 * then records it in AddFieldCache so the same item is not created twice. Both GetFields overloads
 * follow the same path. Each one skips items already created and resolves the field definition and
 * its code from CacheContainer, by numeric id first and then by code. It checks that the field
 * belongs to the given seroid, then picks a writer by the definition's Level and the runtime type
 * of the data. The first overload attaches the record to a parent FieldsUMKB; the second addresses
 * it by a library id pair.
 */
using System.Collections.Generic;
using SMCore.Utility;
using SMLite.Models;
using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMUploadFormalizedData.Core.Methods;
using UMUploadFormalizedData.Core.Models.Cache;
using UMUploadFormalizedData.Core.Models.Extensions.Modelling;
using UMUploadFormalizedData.Model.Models;

// ReSharper disable once CheckNamespace
namespace UMUploadFormalizedData.Core.Models.Extensions.UMUFDModels
{
    /// <summary>
    /// The methods are extension methods on FieldData; the shared AddFieldCache and the ref counter
    /// carry state between successive calls made by the caller.
    /// </summary>
    public static class FieldDataExtension
    {
        /// <summary>
        /// Returns either an empty list or a single-element list, so the caller can concatenate
        /// results without a null check.
        /// </summary>
        public static List<FieldsUMKB> GetFields(this FieldData fieldData, CacheContainer cacheContainer,
            AddFieldCache addFieldCache,
            UMKBFieldExtension _umkbFieldExtension, Belon seroid, FieldsUMKB belonField,
            ref int counter)
        {
            // Duplicate guard: an item already registered in AddFieldCache yields nothing, so
            // repeated calls for the same FieldData do not add a second record.
            if (addFieldCache.GetIsCreated(fieldData))
            {
                return new List<FieldsUMKB>();
            }

            FieldsUMKB newField = null;
            Belon field = null;
            // In the lookup below, the single & (not &&) runs both TryGetValue calls, so field and
            // fieldCode are each assigned even when the other misses. Example: ULongId is 5,
            // Fields holds 5 but FieldCodes does not, so the negated result is true and the search
            // by fieldData.Code is tried; if that search also fails, fieldCode stays null and
            // nothing is written.
            string fieldCode = null;

            // Может попасть в кеш полей
            if (fieldData.ULongId == null ||
                !(cacheContainer.Fields.TryGetValue(fieldData.ULongId.Value, out field) &
                cacheContainer.FieldCodes.TryGetValue(fieldData.ULongId.Value, out fieldCode)))
            {
                // Может попасть по поисковой выборке 
                if (cacheContainer.GetField(fieldData.Code, ref field))
                {
                    // The data's own code becomes the field code only when the search by code
                    // succeeded.
                    fieldCode = fieldData.Code;
                }
            }

            // All three conditions must hold: a field that is not found, has no code, or is not
            // part of the seroid leaves newField null, and the method returns an empty list.
            if (field != null && !string.IsNullOrEmpty(fieldCode) && cacheContainer.CheckContainsFieldInSeroid(field, seroid))
            {
                // Тут запишем double
                if (field.Level == 32)
                {
                    // A Level match alone is not enough: if the data's runtime type differs, for
                    // example a VarCharField against a Level 32 definition, no record is made.
                    if (fieldData is DoubleField doubleField)
                    {
                        // The number is formatted with ParseUtils.ENCultureInfo rather than the
                        // thread culture, so the string sent does not depend on the machine's
                        // locale settings.
                        newField = _umkbFieldExtension.AddDoubleField(belonField, fieldCode, 
                            doubleField.Value.ToString(ParseUtils.ENCultureInfo), (int) fieldData.Mode);
                    }
                }

                // Тут запишем строку (символьное поле)
                else if (field.Level == 31)
                {
                    if (fieldData is VarCharField varCharField)
                    {
                        newField = _umkbFieldExtension.AddVarCharField(belonField, fieldCode, 
                            varCharField.Value, (int) fieldData.Mode);
                    }
                }

                // Тут запишем дату
                else if (field.Level == 33)
                {
                    if (fieldData is DateField dateField)
                    {
                        // Only the date part is kept, as a four-digit year, then month, then day.
                        newField = _umkbFieldExtension.AddDateField(belonField, fieldCode, 
                            dateField.Value.ToString("yyyy-MM-dd", ParseUtils.ENCultureInfo), (int) fieldData.Mode);
                    }
                }

                // Тут запишем логическое зачение
                else if (field.Level == 35)
                {
                    if (fieldData is BooleanField booleanField)
                    {
                        // Booleans are sent as "1" for true and "0" for false.
                        newField = _umkbFieldExtension.AddBooleanField(belonField, fieldCode, 
                            booleanField.Value ? "1" : "0", (int) fieldData.Mode);
                    }
                }

                // Значение
                else if (field.Level == 34)
                {
                    if (fieldData is ValueField valueField)
                    {
                        // All eight parts start as null and stay null when the source part is
                        // missing, so AddValueField receives null rather than empty text.
                        string lib1 = null;
                        string id1 = null;
                        string lib2 = null;
                        string id2 = null;
                        string value1 = null;
                        string value2 = null;
                        string value3 = null;
                        string value4 = null;

                        // ConceptLib and ConceptId are taken as a pair: either both are set or
                        // both stay null.
                        if (valueField.Value.Lib_1 != null)
                        {
                            lib1 = valueField.Value.Lib_1.ConceptLib.ToString();
                            id1 = valueField.Value.Lib_1.ConceptId.ToString();
                        }

                        if (valueField.Value.Lib_2 != null)
                        {
                            lib2 = valueField.Value.Lib_2.ConceptLib.ToString();
                            id2 = valueField.Value.Lib_2.ConceptId.ToString();
                        }

                        // Blank values are normalised to null: "" or "  " becomes null, while " a
                        // " is passed unchanged with its spaces.
                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_1))
                        {
                            value1 = valueField.Value.Value_1;
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_2))
                        {
                            value2 = valueField.Value.Value_2;
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_3))
                        {
                            value3 = valueField.Value.Value_3;
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_4))
                        {
                            value4 = valueField.Value.Value_4;
                        }

                        // The value's data type is mapped through the static
                        // UMKBFieldExtension.GetType, not through the instance passed in as
                        // _umkbFieldExtension.
                        var relDataType = UMUploadFormalizedData.Core.Models.Extensions.Modelling.UMKBFieldExtension.GetType(valueField.Value.DataType);

                        // counter is passed by ref, so any change AddValueField makes to it is
                        // seen by the caller and by later calls that share the same variable.
                        newField = _umkbFieldExtension.AddValueField(belonField, fieldCode, 
                            relDataType, (int) fieldData.Mode,
                            ref counter, valueField.Value.Column.ToString(), valueField.Value.Row.ToString(), 
                            lib1, id1, lib2, id2, value1, value2, value3, value4);
                    }
                }
                // Тут Описания НМПП
                else if (field.Level == 9)
                {
                    if (fieldData is DescriptionField descriptionField)
                    {
                        // Only the description's Text is sent, with Mode cast to int as in every
                        // other branch.
                        newField = _umkbFieldExtension.AddDescriptionsField(belonField, fieldCode, descriptionField.Text, (int) fieldData.Mode);
                    }
                }
            }

            if (newField != null)
            {
                // Registering the new record here is what makes the guard at the top skip this
                // item next time; a call that produced no record registers nothing, so the item
                // can be tried again.
                addFieldCache.AddFieldUMKB(fieldData, newField);
                return new List<FieldsUMKB>{newField};
            }
            
            // Reached when the definition was not found or not in the seroid, when the Level has
            // no branch here, or when the data type did not match that Level.
            return new List<FieldsUMKB>();
        }
        
        /// <summary>
        /// Uses the same lookup and Level dispatch as the overload above, but each writer takes the
        /// target as libId.Id and libId.Lib instead of a parent FieldsUMKB.
        /// </summary>
        public static List<FieldsUMKB> GetFields(this FieldData fieldData, CacheContainer cacheContainer,
            AddFieldCache addFieldCache,
            UMKBFieldExtension _umkbFieldExtension, Belon seroid, LibId libId,
            ref int counter)
        {
            // An item registered by either overload in the same AddFieldCache is skipped here as
            // well.
            if (addFieldCache.GetIsCreated(fieldData))
            {
                return new List<FieldsUMKB>();
            }

            FieldsUMKB newField = null;
            Belon field = null;
            // Uses the same id-then-code lookup as above: both dictionary lookups always run, and
            // the search by code is the fallback when either one misses.
            string fieldCode = null;

            // Может попасть в кеш полей
            if (fieldData.ULongId == null ||
                !(cacheContainer.Fields.TryGetValue(fieldData.ULongId.Value, out field) &
                cacheContainer.FieldCodes.TryGetValue(fieldData.ULongId.Value, out fieldCode)))
            {
                // Может попасть по поисковой выборке 
                if (cacheContainer.GetField(fieldData.Code, ref field))
                {
                    fieldCode = fieldData.Code;
                }
            }

            // If this check fails, newField stays null and the empty list at the end is returned.
            if (field != null && !string.IsNullOrEmpty(fieldCode) && cacheContainer.CheckContainsFieldInSeroid(field, seroid))
            {
                // Тут запишем double
                if (field.Level == 32)
                {
                    if (fieldData is DoubleField doubleField)
                    {
                        // Uses the same culture-independent number formatting as the first
                        // overload; only the target addressing differs.
                        newField = _umkbFieldExtension.AddDoubleFieldMasterId(libId.Id, libId.Lib, fieldCode, 
                            doubleField.Value.ToString(ParseUtils.ENCultureInfo), (int) fieldData.Mode);
                    }
                }

                // Тут запишем строку (слвольняк)
                else if (field.Level == 31)
                {
                    if (fieldData is VarCharField varCharField)
                    {
                        newField = _umkbFieldExtension.AddVarCharFieldMasterId(libId.Id, libId.Lib, fieldCode, 
                            varCharField.Value, (int) fieldData.Mode);
                    }
                }

                // Тут запишем дату
                else if (field.Level == 33)
                {
                    if (fieldData is DateField dateField)
                    {
                        newField = _umkbFieldExtension.AddDateFieldMasterId(libId.Id, libId.Lib, fieldCode, 
                            dateField.Value.ToString("yyyy-MM-dd", ParseUtils.ENCultureInfo), (int) fieldData.Mode);
                    }
                }

                // Тут запишем логическое зачение
                else if (field.Level == 35)
                
                {
                    if (fieldData is BooleanField booleanField)
                    {
                        newField = _umkbFieldExtension.AddBooleanFieldMasterId(libId.Id, libId.Lib, fieldCode, 
                            booleanField.Value ? "1" : "0", (int) fieldData.Mode);
                    }
                }

                // Значение
                else if (field.Level == 34)
                {
                    if (fieldData is ValueField valueField)
                    {
                        string lib1 = null;
                        string id1 = null;
                        string lib2 = null;
                        string id2 = null;
                        string value1 = null;
                        string value2 = null;
                        string value3 = null;
                        string value4 = null;

                        if (valueField.Value.Lib_1 != null)
                        {
                            lib1 = valueField.Value.Lib_1.ConceptLib.ToString();
                            id1 = valueField.Value.Lib_1.ConceptId.ToString();
                        }

                        if (valueField.Value.Lib_2 != null)
                        {
                            lib2 = valueField.Value.Lib_2.ConceptLib.ToString();
                            id2 = valueField.Value.Lib_2.ConceptId.ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_1))
                        {
                            value1 = valueField.Value.Value_1;
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_2))
                        {
                            value2 = valueField.Value.Value_2;
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_3))
                        {
                            value3 = valueField.Value.Value_3;
                        }

                        if (!string.IsNullOrWhiteSpace(valueField.Value.Value_4))
                        {
                            value4 = valueField.Value.Value_4;
                        }

                        var relDataType = UMUploadFormalizedData.Core.Models.Extensions.Modelling.UMKBFieldExtension.GetType(valueField.Value.DataType);
                        
                        // The argument order differs from AddValueField: Column and Row come last
                        // here, after the four values, so a change to either writer's signature
                        // must be matched in its own call.
                        newField = _umkbFieldExtension.AddValueFieldMasterId(libId.Id, libId.Lib, fieldCode, 
                            relDataType, (int) fieldData.Mode,
                            ref counter, lib1, id1, lib2, id2, value1, value2, value3, value4, valueField.Value.Column.ToString(), valueField.Value.Row.ToString());
                    }
                }

                // Тут Описания НМПП
                else if (field.Level == 9)
                {
                    if (fieldData is DescriptionField descriptionField)
                    {
                        newField = _umkbFieldExtension.AddDescriptionsFieldMasterId(libId.Id, libId.Lib, fieldCode, 
                            descriptionField.Text, (int) fieldData.Mode);
                    }
                }
            }

            if (newField != null)
            {
                // Registering here makes the guard at the top of both overloads skip this
                // FieldData on later calls that share this cache.
                addFieldCache.AddFieldUMKB(fieldData, newField);
                return new List<FieldsUMKB>{newField};
            }
            
            // Covers the same no-record cases as the first overload: lookup failure, an unhandled
            // Level, or a type mismatch.
            return new List<FieldsUMKB>();
        }
    }
}
