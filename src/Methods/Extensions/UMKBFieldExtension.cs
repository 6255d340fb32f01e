/*
 * Builds FieldsUMKB records, one per call, each a new object filled with an action, a mode, a
 * model string and identifiers. Private builders stack on each other. A base sets action, mode,
 * lib and field. Id variants add master_id and/or csv_master_id, and value or text variants add
 * the payload. Public typed methods then set the model. Records that need their own number take a
 * shared int counter by ref, store its current value as csv_id and advance it. Later records can
 * then point at earlier ones through csv_master_id, csv_parent_id or csv_id_a/csv_id_b before any
 * stored id exists.
 */
using System;
using UMKBCoreAPI;
using UMKBNeedStuff;
using SMCore.Utility;
using System.Security.Cryptography;
using System.Transactions;

namespace UMUploadFormalizedData.Core.Methods.Extensions
{
    /// <summary>
    /// Holds only constants and static builders, with no instance state. Every method returns a
    /// newly created FieldsUMKB; of the arguments it only changes the ref counter, which it
    /// advances, and it only reads fields from any record it is given.
    /// </summary>
    public class UMKBFieldExtension
    {

        /// <summary>
        /// Strings written to the action field. Every builder in this class uses AddAction except
        /// RemoveBelon, which writes DeleteAction.
        /// </summary>
        public const string AddAction = "add";
        public const string UpdateAction = "updat";
        public const string DeleteAction = "delet";
        /// <summary>
        /// Strings written to the model field. Each public region sets one of them at the end. In
        /// this class the date, double, boolean and varchar models carry their data in value, while
        /// descriptions and names carry it in text.
        /// </summary>
        public const string BelonModel = "bel";
        public const string ConceptModel = "concept";
        public const string NamesModel = "names";
        public const string DescriptionsModel = "descriptions";
        public const string VarCharModel = "varchar";
        public const string DoubleModel = "double";
        public const string DateModel = "date";
        public const string BooleanModel = "boolean";
        public const string ValueModel = "value";
        public const string FileModel = "file";
        public const string OpinionModel = "opinion";
        public const string Dyn_Model = "dyn_";

        /// <summary>
        /// Strings for the type field of value-model records. The value builders copy their type
        /// argument into that field unchanged and do not check it against this list.
        /// </summary>
        public const string Value_ValueType = "value";
        public const string Range_ValueType = "range";
        public const string Ratio_ValueType = "ratio";
        public const string Ratio2_ValueType = "ratio2";
        public const string Size_ValueType = "size";
        public const string Header_ValueType = "header";
        public const string Concept_ValueType = "concept";

        #region interno para establecer campos bases
        /// <summary>
        /// Innermost builder that every private helper starts from. It sets the add action, mode,
        /// lib and field name, and leaves all identifiers and payload for the calling layer to
        /// fill.
        /// </summary>
        static FieldsUMKB AddField(ushort lib, string field, int mode)
        {
            return new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                lib = lib,
                field = field
            };
        }
        /// <summary>
        /// Sets both the stored master id and the csv master id, for a parent known both ways.
        /// </summary>
        static FieldsUMKB AddField(string master_Id, string csv_master_id, ushort lib, string field, int mode)
        {
            var f = AddField(lib, field, mode);
            f.csv_master_id = csv_master_id;
            f.master_id = master_Id;
            return f;
        }
        /// <summary>
        /// Value payload variant. The date, double, boolean and varchar builders call it and then
        /// set model on the result.
        /// </summary>
        static FieldsUMKB AddFieldValue(string master_Id, string csv_master_id, ushort lib, string field, string value, int mode)
        {
            var f = AddField(master_Id, csv_master_id, lib, field, mode);
            f.value = value;
            return f;
        }
        /// <summary>
        /// Text payload variant, used by the descriptions builders. text and value are separate
        /// fields, so a record built here has no value set.
        /// </summary>
        static FieldsUMKB AddFieldText(string master_Id, string csv_master_id, ushort lib, string field, string text, int mode)
        {
            var f = AddField(master_Id, csv_master_id, lib, field, mode);
            f.text = text;
            return f;
        }
        /// <summary>
        /// Converts both uint ids to their decimal strings, so 15 becomes "15", then fills the same
        /// two fields as the string overload. A zero id is still written, as "0".
        /// </summary>
        static FieldsUMKB AddField(uint master_Id, uint csv_master_id, ushort lib, string field, int mode)
        {
            var f = AddField(lib, field, mode);
            f.csv_master_id = csv_master_id.ToString();
            f.master_id = master_Id.ToString();
            return f;
        }
        /// <summary>
        /// Same as the string value variant once the ids are converted by the overload above.
        /// </summary>
        static FieldsUMKB AddFieldValue(uint master_Id, uint csv_master_id, ushort lib, string field, string value, int mode)
        {
            var f = AddField(master_Id, csv_master_id, lib, field, mode);
            f.value = value;
            return f;
        }
        /// <summary>
        /// Same as the string text variant once the ids are converted by the overload above.
        /// </summary>
        static FieldsUMKB AddFieldText(uint master_Id, uint csv_master_id, ushort lib, string field, string text, int mode)
        {
            var f = AddField(master_Id, csv_master_id, lib, field, mode);
            f.text = text;
            return f;
        }
        /// <summary>
        /// Sets only csv_master_id, for a parent that so far exists only as an earlier record in
        /// the same batch, known by its csv_id.
        /// </summary>
        static FieldsUMKB AddFieldCSVMasterId(string csv_master_id, ushort lib, string field, int mode)
        {
            var f = AddField(lib, field, mode);
            f.csv_master_id = csv_master_id;
            return f;
        }
        /// <summary>
        /// Adds the value payload on top of the csv-only reference.
        /// </summary>
        static FieldsUMKB AddFieldValueCSVMasterId(string csv_master_id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldCSVMasterId(csv_master_id, lib, field, mode);
            f.value = value;
            return f;
        }
        /// <summary>
        /// Adds the text payload on top of the csv-only reference.
        /// </summary>
        static FieldsUMKB AddFieldTextCSVMasterId(string csv_master_id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldCSVMasterId(csv_master_id, lib, field, mode);
            f.text = text;
            return f;
        }
        /// <summary>
        /// Converts the uint to its decimal string and calls the string overload, so both paths
        /// give the same record.
        /// </summary>
        static FieldsUMKB AddFieldValueCSVMasterId(uint csv_master_id, ushort lib, string field, string value, int mode)
        {
            return AddFieldValueCSVMasterId(csv_master_id.ToString(), lib, field, value, mode);
        }
        /// <summary>
        /// Converts the uint to its decimal string and calls the string overload.
        /// </summary>
        static FieldsUMKB AddFieldTextCSVMasterId(uint csv_master_id, ushort lib, string field, string text, int mode)
        {
            return AddFieldTextCSVMasterId(csv_master_id.ToString(), lib, field, text, mode);
        }
        /// <summary>
        /// Sets only master_id, for a parent already known by its stored id; csv_master_id is left
        /// unset.
        /// </summary>
        static FieldsUMKB AddFieldMasterId(string master_Id, ushort lib, string field, int mode)
        {
            var f = AddField(lib, field, mode);
            f.master_id = master_Id;
            return f;
        }
        /// <summary>
        /// Adds the value payload on top of the master-id-only reference.
        /// </summary>
        static FieldsUMKB AddFieldValueMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldMasterId(master_Id, lib, field, mode);
            f.value = value;
            return f;
        }
        /// <summary>
        /// Adds the text payload on top of the master-id-only reference.
        /// </summary>
        static FieldsUMKB AddFieldTextMasterId(string master_Id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldMasterId(master_Id, lib, field, mode);
            f.text = text;
            return f;
        }
        /// <summary>
        /// Converts the uint to its decimal string and calls the string overload.
        /// </summary>
        static FieldsUMKB AddFieldValueMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            return AddFieldValueMasterId(master_Id.ToString(), lib, field, value, mode);
        }
        /// <summary>
        /// Converts the uint to its decimal string and calls the string overload.
        /// </summary>
        static FieldsUMKB AddFieldTextMasterId(uint master_Id, ushort lib, string field, string text, int mode)
        {
            return AddFieldTextMasterId(master_Id.ToString(), lib, field, text, mode);
        }
        #endregion interno

        #region Date
        /// <summary>
        /// Date-model record linked to its parent by stored id. The date arrives as a string and
        /// goes into value as given, with no parsing or format check here.
        /// </summary>
        public static FieldsUMKB AddDateFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = DateModel;
            return f;
        }
        /// <summary>
        /// uint form of the master-id date builder; the id is turned into its decimal string on the
        /// way down.
        /// </summary>
        public static FieldsUMKB AddDateFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = DateModel;
            return f;
        }
        /// <summary>
        /// Date record for a parent known only by its csv id in the current batch.
        /// </summary>
        public static FieldsUMKB AddDateFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = DateModel;
            return f;
        }
        /// <summary>
        /// uint csv id form; 0 is written as "0", not left out.
        /// </summary>
        public static FieldsUMKB AddDateFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = DateModel;
            return f;
        }
        /// <summary>
        /// Links to the parent by both ids at once. Both are uint and always written, so a csv id
        /// of 0 still appears as "0".
        /// </summary>
        public static FieldsUMKB AddDateField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            f.model = DateModel;
            return f;
        }
        /// <summary>
        /// Picks how to reference the parent from the parent record itself. A parent with id 42 and
        /// csv_id "7" gives master_id "42" and csv_master_id "7". id 42 with an empty csv_id gives
        /// only master_id "42". id 0 with csv_id "7" gives only csv_master_id "7".
        /// </summary>
        public static FieldsUMKB AddDateField(FieldsUMKB fieldsUMKB,string field, string value, int mode)
        {
            FieldsUMKB f;
            // The combined case is tested first; testing id alone first would send a parent known
            // both ways to the master-only branch and drop its csv_id.
            if (fieldsUMKB.id > 0 && !string.IsNullOrEmpty(fieldsUMKB.csv_id))
            {
                f = AddFieldValue(fieldsUMKB.id.ToString(),fieldsUMKB.csv_id,fieldsUMKB.lib,field,value, mode);
            }
            else
            if (fieldsUMKB.id > 0)
            {
                f = AddFieldValueMasterId(fieldsUMKB.id.ToString(), fieldsUMKB.lib, field, value, mode);
            }
            else
            {
                // Reached when id is zero or negative. csv_id is copied as it is, whatever it
                // holds, since this branch checks nothing.
                f = AddFieldValueCSVMasterId(fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            // Set after the branch so all three paths end with the same model.
            f.model = DateModel;
            return f;
        }
        #endregion Date

        #region Double
        /// <summary>
        /// Same shape as the date builders, differing only in the model set at the end. The number
        /// stays a string, so its format is whatever the caller passes.
        /// </summary>
        public static FieldsUMKB AddDoubleFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = DoubleModel;
            return f;
        }
        /// <summary>
        /// uint form; the id is converted to its decimal string before the record is built.
        /// </summary>
        public static FieldsUMKB AddDoubleFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = DoubleModel;
            return f;
        }
        /// <summary>
        /// Double record for a parent known only by csv id.
        /// </summary>
        public static FieldsUMKB AddDoubleFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = DoubleModel;
            return f;
        }
        /// <summary>
        /// uint csv id form of the double builder.
        /// </summary>
        public static FieldsUMKB AddDoubleFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = DoubleModel;
            return f;
        }
        /// <summary>
        /// Writes both ids, each converted from uint, so neither is ever left unset.
        /// </summary>
        public static FieldsUMKB AddDoubleField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            f.model = DoubleModel;
            return f;
        }
        /// <summary>
        /// Same three-way parent rule as AddDateField. id above zero with a non-empty csv_id sets
        /// both references, id above zero alone sets master_id, and anything else falls back to
        /// csv_id.
        /// </summary>
        public static FieldsUMKB AddDoubleField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            FieldsUMKB f;
            if (fieldsUMKB.id > 0 && !string.IsNullOrEmpty(fieldsUMKB.csv_id))
            {
                f = AddFieldValue(fieldsUMKB.id.ToString(), fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            else
            if (fieldsUMKB.id > 0)
            {
                f = AddFieldValueMasterId(fieldsUMKB.id.ToString(), fieldsUMKB.lib, field, value, mode);
            }
            else
            {
                f = AddFieldValueCSVMasterId(fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            f.model = DoubleModel;
            return f;
        }
        #endregion Double

        #region Boolean
        /// <summary>
        /// Stores the boolean as the caller's string in value; nothing here maps it to true or
        /// false.
        /// </summary>
        public static FieldsUMKB AddBooleanFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = BooleanModel;
            return f;
        }
        /// <summary>
        /// uint form; the id is converted before the record is built.
        /// </summary>
        public static FieldsUMKB AddBooleanFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = BooleanModel;
            return f;
        }
        /// <summary>
        /// Boolean record for a parent known only by csv id.
        /// </summary>
        public static FieldsUMKB AddBooleanFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = BooleanModel;
            return f;
        }
        /// <summary>
        /// uint csv id form of the boolean builder.
        /// </summary>
        public static FieldsUMKB AddBooleanFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = BooleanModel;
            return f;
        }
        /// <summary>
        /// Writes both ids from uint values.
        /// </summary>
        public static FieldsUMKB AddBooleanField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            f.model = BooleanModel;
            return f;
        }
        /// <summary>
        /// Same three-way parent rule as the date and double builders, with the boolean model.
        /// </summary>
        public static FieldsUMKB AddBooleanField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            FieldsUMKB f;
            if (fieldsUMKB.id > 0 && !string.IsNullOrEmpty(fieldsUMKB.csv_id))
            {
                f = AddFieldValue(fieldsUMKB.id.ToString(), fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            else
            if (fieldsUMKB.id > 0)
            {
                f = AddFieldValueMasterId(fieldsUMKB.id.ToString(), fieldsUMKB.lib, field, value, mode);
            }
            else
            {
                f = AddFieldValueCSVMasterId(fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            f.model = BooleanModel;
            return f;
        }
        #endregion Boolean

        #region VarChar
        /// <summary>
        /// Text-like data still goes into value here, not text; in this class only the descriptions
        /// and name builders fill text.
        /// </summary>
        public static FieldsUMKB AddVarCharFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = VarCharModel;
            return f;
        }
        /// <summary>
        /// uint form; the id is converted before the record is built.
        /// </summary>
        public static FieldsUMKB AddVarCharFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            f.model = VarCharModel;
            return f;
        }
        /// <summary>
        /// VarChar record for a parent known only by csv id.
        /// </summary>
        public static FieldsUMKB AddVarCharFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            f.model = VarCharModel;
            return f;
        }
        /// <summary>
        /// Converts the uint csv id to a string via the helper, so the record matches the string
        /// overload.
        /// </summary>
        public static FieldsUMKB AddVarCharFieldCSVMasterId(uint csv_master_Ider_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValueCSVMasterId(csv_master_Ider_Id, lib, field, value, mode);
            f.model = VarCharModel;
            return f;
        }
        /// <summary>
        /// Writes both ids from uint values.
        /// </summary>
        public static FieldsUMKB AddVarCharField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            var f = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            f.model = VarCharModel;
            return f;
        }
        /// <summary>
        /// Same three-way parent rule as the other typed builders, with the varchar model.
        /// </summary>
        public static FieldsUMKB AddVarCharField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            FieldsUMKB f;
            if (fieldsUMKB.id > 0 && !string.IsNullOrEmpty(fieldsUMKB.csv_id))
            {
                f = AddFieldValue(fieldsUMKB.id.ToString(), fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            else
            if (fieldsUMKB.id > 0)
            {
                f = AddFieldValueMasterId(fieldsUMKB.id.ToString(), fieldsUMKB.lib, field, value, mode);
            }
            else
            {
                f = AddFieldValueCSVMasterId(fieldsUMKB.csv_id, fieldsUMKB.lib, field, value, mode);
            }
            f.model = VarCharModel;
            return f;
        }
        #endregion VarChar

        #region value
        /// <summary>
        /// Builds a value-model record linked to its parent by stored id and numbered from the
        /// shared counter. csv_id takes the counter's current value, then the counter is advanced.
        /// Starting at counter 10, this record gets csv_id "10" and the caller's counter becomes
        /// 11, so the next call sharing it yields "11".
        /// </summary>
        public static FieldsUMKB AddValueFieldMasterId(string master_Id, ushort lib, string field, string type, int mode, ref int counter, string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            FieldsUMKB f = new FieldsUMKB();
            f.action = AddAction;
            f.mode = mode;
            f.lib = lib;
            f.master_id = master_Id;
            f.field = field;
            f.model = ValueModel;
            // Read before the increment at the end, so the first record of a batch gets the
            // counter's starting value.
            f.csv_id = counter.ToString();
            // type is copied without checking; the ValueType constants list the strings this class
            // defines for it.
            f.type = type;
            // The numbered lib, id and value slots are copied as given, so optional arguments that
            // were left out stay null on the record.
            f.lib_1 = lib_1;
            f.id_1 = id_1;
            f.lib_2 = lib_2;
            f.id_2 = id_2;
            f.value_1 = value_1;
            f.value_2 = value_2;
            f.value_3 = value_3;
            f.value_4 = value_4;
            // column and row default to "1" when the caller leaves them out.
            f.column = column;
            f.row = row;
            // Advancing after csv_id is set keeps csv_id values distinct across calls that share
            // one counter variable.
            counter++;
            return f;
        }
        /// <summary>
        /// In this uint overload, column and row come last in the parameter list instead of right
        /// after counter, so positional callers must follow this order. The call below passes each
        /// argument to the slot of the same name.
        /// </summary>
        public static FieldsUMKB AddValueFieldMasterId(uint master_Id, ushort lib, string field, string type, int mode, ref int counter, string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null, string column = "1", string row = "1")
        {
            return AddValueFieldMasterId(master_Id.ToString(), lib, field, type, mode, ref counter, column, row, lib_1, id_1, lib_2, id_2, value_1, value_2, value_3, value_4);
        }

        /// <summary>
        /// Same as the master-id value builder, but references a parent known only by its csv id in
        /// the current batch; master_id stays unset.
        /// </summary>
        public static FieldsUMKB AddValueFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string type, int mode, ref int counter, string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            FieldsUMKB f = new FieldsUMKB();
            f.action = AddAction;
            f.mode = mode;
            f.lib = lib;
            f.csv_master_id = csv_master_Id;
            f.field = field;
            f.model = ValueModel;
            f.csv_id = counter.ToString();
            f.type = type;
            f.lib_1 = lib_1;
            f.id_1 = id_1;
            f.lib_2 = lib_2;
            f.id_2 = id_2;
            f.value_1 = value_1;
            f.value_2 = value_2;
            f.value_3 = value_3;
            f.value_4 = value_4;
            f.column = column;
            f.row = row;
            counter++;
            return f;
        }
        /// <summary>
        /// uint overload with column and row at the end of the list. The csv id is converted to a
        /// string and each argument is passed on to its matching slot.
        /// </summary>
        public static FieldsUMKB AddValueFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string type, int mode, ref int counter, string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null, string column = "1", string row = "1")
        {
            return AddValueFieldCSVMasterId(csv_master_Id.ToString(), lib, field, type, mode, ref counter, column, row, lib_1, id_1, lib_2, id_2, value_1, value_2, value_3, value_4);
        }

        /// <summary>
        /// Sets both parent references from explicit strings; counter handling is the same as in
        /// the other value builders.
        /// </summary>
        public static FieldsUMKB AddValueField(string master_Id, string csv_master_Id, ushort lib, string field, string type, int mode, ref int counter, string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            FieldsUMKB f = new FieldsUMKB();
            f.action = AddAction;
            f.mode = mode;
            f.lib = lib;
            f.csv_master_id = csv_master_Id;
            f.master_id = master_Id;
            f.field = field;
            f.model = ValueModel;
            f.csv_id = counter.ToString();
            f.type = type;
            f.lib_1 = lib_1;
            f.id_1 = id_1;
            f.lib_2 = lib_2;
            f.id_2 = id_2;
            f.value_1 = value_1;
            f.value_2 = value_2;
            f.value_3 = value_3;
            f.value_4 = value_4;
            f.column = column;
            f.row = row;
            counter++;
            return f;
        }
        /// <summary>
        /// This signature puts value_1 right after id_1 and puts column and row last. The
        /// forwarding call reorders them to the string overload's order, so each value still
        /// reaches its own slot.
        /// </summary>
        public static FieldsUMKB AddValueField(uint master_Id, uint csv_master_Id, ushort lib, string field, string type, int mode, ref int counter, string lib_1 = null, string id_1 = null, string value_1 = null, string lib_2 = null, string id_2 = null, string value_2 = null, string value_3 = null, string value_4 = null, string column = "1", string row = "1")
        {
            return AddValueField(master_Id.ToString(), csv_master_Id.ToString(), lib, field, type, mode, ref counter, column, row, lib_1, id_1, lib_2, id_2, value_1, value_2, value_3, value_4);
        }
        /// <summary>
        /// Value record whose lib and parent reference come from an existing record. lib is copied
        /// from it, and the reference follows the same three-way rule as the typed builders.
        /// </summary>
        public static FieldsUMKB AddValueField(FieldsUMKB fieldsUMKB, string field, string type, int mode, ref int counter, string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            FieldsUMKB f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                lib = fieldsUMKB.lib,
                field = field,
                model = ValueModel,
                csv_id = counter.ToString(),
                type = type,
                lib_1 = lib_1,
                id_1 = id_1,
                lib_2 = lib_2,
                id_2 = id_2,
                value_1 = value_1,
                value_2 = value_2,
                value_3 = value_3,
                value_4 = value_4,
                column = column,
                row = row
            };
            // Runs after the object is built. The csv_id in the initializer is this record's own
            // number, while fieldsUMKB.csv_id here is the parent's.
            if (fieldsUMKB.id > 0 && !string.IsNullOrEmpty(fieldsUMKB.csv_id))
            {
                f.master_id = fieldsUMKB.id.ToString();
                f.csv_master_id = fieldsUMKB.csv_id;
            }
            else
            if (fieldsUMKB.id > 0)
            {
                f.master_id = fieldsUMKB.id.ToString();
            }
            else
            {
                f.csv_master_id = fieldsUMKB.csv_id;
            }
            // Advanced only at the end, but csv_id was already read from counter in the
            // initializer, so the numbering matches the other value builders.
            counter++;
            return f;
        }
        #endregion value

        #region Descriptions
        /// <summary>
        /// Descriptions go into text rather than value, through the text helpers, with the model
        /// set afterwards.
        /// </summary>
        public static FieldsUMKB AddDescriptionsFieldMasterId(string master_Id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldTextMasterId(master_Id, lib, field, text, mode);
            f.model = DescriptionsModel;
            return f;
        }
        /// <summary>
        /// uint form; the id is converted to its decimal string before the record is built.
        /// </summary>
        public static FieldsUMKB AddDescriptionsFieldMasterId(uint master_Id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldTextMasterId(master_Id, lib, field, text, mode);
            f.model = DescriptionsModel;
            return f;
        }
        /// <summary>
        /// Descriptions record for a parent known only by csv id.
        /// </summary>
        public static FieldsUMKB AddDescriptionsFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldTextCSVMasterId(csv_master_Id, lib, field, text, mode);
            f.model = DescriptionsModel;
            return f;
        }
        /// <summary>
        /// Converts the uint csv id through the text helper and then sets the descriptions model.
        /// </summary>
        public static FieldsUMKB AddDescriptionsFieldCSVMasterId(uint csv_master_Ider_Id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldTextCSVMasterId(csv_master_Ider_Id, lib, field, text, mode);
            f.model = DescriptionsModel;
            return f;
        }
        /// <summary>
        /// Writes both ids from uint values with the text payload.
        /// </summary>
        public static FieldsUMKB AddDescriptionsField(uint master_Id, uint csv_master_Id, ushort lib, string field, string text, int mode)
        {
            var f = AddFieldText(master_Id, csv_master_Id, lib, field, text, mode);
            f.model = DescriptionsModel;
            return f;
        }
        /// <summary>
        /// Same three-way rule on the parent's id and csv_id as the typed value builders, but
        /// filling text instead of value.
        /// </summary>
        public static FieldsUMKB AddDescriptionsField(FieldsUMKB fieldsUMKB, string field, string text, int mode)
        {
            FieldsUMKB f;
            if (fieldsUMKB.id > 0 && !string.IsNullOrEmpty(fieldsUMKB.csv_id))
            {
                f = AddFieldText(fieldsUMKB.id.ToString(), fieldsUMKB.csv_id, fieldsUMKB.lib, field, text, mode);
            }
            else
            if (fieldsUMKB.id > 0)
            {
                f = AddFieldTextMasterId(fieldsUMKB.id.ToString(), fieldsUMKB.lib, field, text, mode);
            }
            else
            {
                f = AddFieldTextCSVMasterId(fieldsUMKB.csv_id, fieldsUMKB.lib, field, text, mode);
            }
            f.model = DescriptionsModel;
            return f;
        }
        #endregion Descriptions

        #region belon
        /// <summary>
        /// Builds a BelonModel record with an explicit id and level, numbered from the shared
        /// counter like the value builders. Optional parts are set only when supplied.
        /// </summary>
        public static FieldsUMKB AddBelon(ushort lib, int id, string level, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null, string parent_id = null)
        {
            var f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                level = level,
                id = id
            };
            // Post-increment: csv_id gets the counter before it moves, so counter 3 gives csv_id
            // "3" and leaves 4 for the next record.
            f.csv_id = counter++.ToString();
            var bel = f;
            // code is set only when non-empty, so an empty string leaves it unassigned. The
            // value_a to value_d checks below skip only null, so an empty string does get through.
            if (!string.IsNullOrEmpty(code))
            {
                bel.code = code;
            }
            if (value_a != null)
            {
                bel.value_a = value_a;
            }
            if (value_b != null)
            {
                bel.value_b = value_b;
            }
            if (value_c != null)
            {
                bel.value_c = value_c;
            }
            if (value_d != null)
            {
                bel.value_d = value_d;
            }
            // parent_id also needs a non-empty string; without one, the record carries no parent
            // reference.
            if (!string.IsNullOrEmpty(parent_id))
            {
                bel.parent_id = parent_id;
            }
            return bel;
        }
        /// <summary>
        /// Same as the previous overload but without an id, for a record known only by its csv_id
        /// until it is stored.
        /// </summary>
        public static FieldsUMKB AddBelon(ushort lib, string level, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null, string parent_id = null)
        {
            var f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                level = level
            };
            f.csv_id = counter++.ToString();
            var bel = f;
            if (!string.IsNullOrEmpty(code))
            {
                bel.code = code;
            }
            if (value_a != null)
            {
                bel.value_a = value_a;
            }
            if (value_b != null)
            {
                bel.value_b = value_b;
            }
            if (value_c != null)
            {
                bel.value_c = value_c;
            }
            if (value_d != null)
            {
                bel.value_d = value_d;
            }
            if (!string.IsNullOrEmpty(parent_id))
            {
                bel.parent_id = parent_id;
            }
            return bel;
        }
        /// <summary>
        /// Links the parent by its csv number. csv_parent_id is an int and is always written, so 0
        /// becomes "0" rather than being skipped.
        /// </summary>
        public static FieldsUMKB AddBelon(ushort lib, int id, string level, int mode, int csv_parent_id, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            var f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                level = level,
                id = id
            };
            f.csv_id = counter++.ToString();
            var bel = f;
            if (!string.IsNullOrEmpty(code))
            {
                bel.code = code;
            }
            if (value_a != null)
            {
                bel.value_a = value_a;
            }
            if (value_b != null)
            {
                bel.value_b = value_b;
            }
            if (value_c != null)
            {
                bel.value_c = value_c;
            }
            if (value_d != null)
            {
                bel.value_d = value_d;
            }
            bel.csv_parent_id = csv_parent_id.ToString();
            return bel;
        }
        /// <summary>
        /// Here csv_parent_id comes before mode. Both are int, so a call that swaps them still
        /// compiles, and arguments must follow this signature's order.
        /// </summary>
        public static FieldsUMKB AddBelon(ushort lib, string level, int csv_parent_id, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            var f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                level = level
            };
            f.csv_id = counter++.ToString();
            var bel = f;
            if (!string.IsNullOrEmpty(code))
            {
                bel.code = code;
            }
            if (value_a != null)
            {
                bel.value_a = value_a;
            }
            if (value_b != null)
            {
                bel.value_b = value_b;
            }
            if (value_c != null)
            {
                bel.value_c = value_c;
            }
            if (value_d != null)
            {
                bel.value_d = value_d;
            }
            bel.csv_parent_id = csv_parent_id.ToString();
            return bel;
        }
        /// <summary>
        /// Takes the parent as a record. A parent with id above zero is linked by parent_id; any
        /// other is linked by its csv_id in csv_parent_id. So a parent made earlier in the batch
        /// with id 0 and counter-issued csv_id "5" gives csv_parent_id "5".
        /// </summary>
        public static FieldsUMKB AddBelon(ushort lib, int id, string level, UMKBNeedStuff.FieldsUMKB parrent, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            var f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                level = level,
                id = id
            };
            f.csv_id = counter++.ToString();
            var bel = f;
            if (!string.IsNullOrEmpty(code))
            {
                bel.code = code;
            }
            if (value_a != null)
            {
                bel.value_a = value_a;
            }
            if (value_b != null)
            {
                bel.value_b = value_b;
            }
            if (value_c != null)
            {
                bel.value_c = value_c;
            }
            if (value_d != null)
            {
                bel.value_d = value_d;
            }
            // Exactly one of parent_id and csv_parent_id is set here, whereas the field builders
            // may set both master references.
            if (parrent.id > 0)
            {
                bel.parent_id = parrent.id.ToString();
            }
            else
            {
                bel.csv_parent_id = parrent.csv_id.ToString();
            }
            return bel;
        }

        /// <summary>
        /// Same parent rule as the overload above, for a record without an id of its own.
        /// </summary>
        public static FieldsUMKB AddBelon(ushort lib, string level, UMKBNeedStuff.FieldsUMKB parrent, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            var f = new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                level = level
            };
            f.csv_id = counter++.ToString();
            var bel = f;
            if (!string.IsNullOrEmpty(code))
            {
                bel.code = code;
            }
            if (value_a != null)
            {
                bel.value_a = value_a;
            }
            if (value_b != null)
            {
                bel.value_b = value_b;
            }
            if (value_c != null)
            {
                bel.value_c = value_c;
            }
            if (value_d != null)
            {
                bel.value_d = value_d;
            }
            if (parrent.id > 0)
            {
                bel.parent_id = parrent.id.ToString();
            }
            else
            {
                bel.csv_parent_id = parrent.csv_id.ToString();
            }
            return bel;
        }
        #endregion belon

        #region Edge
        /// <summary>
        /// Builds a BelonModel record through AddBelon, so it uses one counter number, then adds
        /// endpoints a and b as lib and id strings. No parent argument is passed on, so parent_id
        /// stays unset.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, int id, string level, string lib_a, string id_a, string lib_b, string id_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, id, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = lib_a;
            f.id_a = id_a;
            f.lib_b = lib_b;
            f.id_b = id_b;
            return f;
        }
        /// <summary>
        /// Same as above but without an id of its own; the record is known by its csv_id.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, string level, string lib_a, string id_a, string lib_b, string id_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = lib_a;
            f.id_a = id_a;
            f.lib_b = lib_b;
            f.id_b = id_b;
            return f;
        }
        /// <summary>
        /// Takes endpoint a from a record: lib_a is its ushort as a string, and a nonzero id goes
        /// into id_a, otherwise its csv_id goes into csv_id_a. field_a with lib 3, id 0 and csv_id
        /// "12" gives lib_a "3" and csv_id_a "12", with id_a unset.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, int id, string level, FieldsUMKB field_a, string lib_b, string id_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, id, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = field_a.lib.ToString();
            // Tests the id against zero, so any nonzero id, negative included, is used as id_a.
            if (field_a.id != 0)
            {
                f.id_a = field_a.id.ToString();
            }
            else
            {
                f.csv_id_a = field_a.csv_id;
            }
            f.lib_b = lib_b;
            f.id_b = id_b;
            return f;
        }
        /// <summary>
        /// Same endpoint-a handling for an edge without an id of its own.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, string level, FieldsUMKB field_a, string lib_b, string id_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = field_a.lib.ToString();
            if (field_a.id != 0)
            {
                f.id_a = field_a.id.ToString();
            }
            else
            {
                f.csv_id_a = field_a.csv_id;
            }
            f.lib_b = lib_b;
            f.id_b = id_b;
            return f;
        }
        /// <summary>
        /// Mirror of the previous pair, with the record on the b side filling id_b or csv_id_b.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, int id, string level, string lib_a, string id_a, FieldsUMKB field_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, id, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = lib_a;
            f.id_a = id_a;
            f.lib_b = field_b.lib.ToString();
            if (field_b.id != 0)
            {
                f.id_b = field_b.id.ToString();
            }
            else
            {
                f.csv_id_b = field_b.csv_id;
            }
            return f;
        }
        /// <summary>
        /// Record on the b side, for an edge without an id of its own.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, string level, string lib_a, string id_a, FieldsUMKB field_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = lib_a;
            f.id_a = id_a;
            f.lib_b = field_b.lib.ToString();
            if (field_b.id != 0)
            {
                f.id_b = field_b.id.ToString();
            }
            else
            {
                f.csv_id_b = field_b.csv_id;
            }
            return f;
        }
        /// <summary>
        /// Both endpoints come from records, each resolved on its own, so an edge can join a stored
        /// record to one created earlier in the same batch.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, int id, string level, FieldsUMKB field_a, FieldsUMKB field_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, id, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = field_a.lib.ToString();
            if (field_a.id != 0)
            {
                f.id_a = field_a.id.ToString();
            }
            else
            {
                f.csv_id_a = field_a.csv_id;
            }
            f.lib_b = field_b.lib.ToString();
            if (field_b.id != 0)
            {
                f.id_b = field_b.id.ToString();
            }
            else
            {
                f.csv_id_b = field_b.csv_id;
            }
            return f;
        }
        /// <summary>
        /// Two-record form for an edge without an id of its own; it still takes one counter number
        /// through AddBelon.
        /// </summary>
        public static FieldsUMKB AddEdge(ushort lib, string level, FieldsUMKB field_a, FieldsUMKB field_b, int mode, ref int counter, string code = null, string value_a = null, string value_b = null, string value_c = null, string value_d = null)
        {
            FieldsUMKB f = AddBelon(lib, level, mode, ref counter, code, value_a, value_b, value_c, value_d);
            f.mode = mode;
            f.lib_a = field_a.lib.ToString();
            if (field_a.id != 0)
            {
                f.id_a = field_a.id.ToString();
            }
            else
            {
                f.csv_id_a = field_a.csv_id;
            }
            f.lib_b = field_b.lib.ToString();
            if (field_b.id != 0)
            {
                f.id_b = field_b.id.ToString();
            }
            else
            {
                f.csv_id_b = field_b.csv_id;
            }
            return f;
        }
        #endregion Edge
        #region Name
        /// <summary>
        /// Base name record: field is always "name", model is NamesModel, the name goes into text,
        /// and weight defaults to the string "0". It takes no counter, so names get no csv_id of
        /// their own.
        /// </summary>
        static FieldsUMKB AddName(string text, int mode, string weight = "0")
        {
            return new FieldsUMKB()
            {
                action = AddAction,
                mode = mode,
                model = NamesModel,
                text = text,
                field = "name",
                weight= weight
            };
        }
        /// <summary>
        /// Attaches the name to an existing record, copying its lib and choosing master references
        /// with a nonzero-id test. id 8 with csv_id "2" gives master_id "8" and csv_master_id "2";
        /// id 0 gives only csv_master_id.
        /// </summary>
        public static FieldsUMKB AddName(FieldsUMKB field, string text, int mode, string weight = "0")
        {
            var f = AddName(text, mode, weight);
            f.lib = field.lib;
            if (field.id != 0 && !string.IsNullOrEmpty(field.csv_id))
            {
                f.master_id = field.id.ToString();
                f.csv_master_id = field.csv_id;
            }
            else
            if (field.id != 0)
            {
                f.master_id = field.id.ToString();
            }
            else
            {
                f.csv_master_id = field.csv_id;
            }
            return f;
        }
        /// <summary>
        /// csv_master_id comes from an int here, written as its decimal string, so 0 is written as
        /// "0".
        /// </summary>
        public static FieldsUMKB AddNameCSVMasterId(int csv_master_id, ushort lib, string text, int mode, string weight = "0")
        {
            var f = AddName(text, mode, weight);
            f.lib = lib;
            f.csv_master_id = csv_master_id.ToString();
            return f;
        }
        /// <summary>
        /// Name for a parent known by its stored id; csv_master_id stays unset.
        /// </summary>
        public static FieldsUMKB AddNameMasterId(string master_id, ushort lib, string text, int mode, string weight = "0")
        {
            var f = AddName(text, mode, weight);
            f.lib = lib;
            f.master_id = master_id;
            return f;
        }
        /// <summary>
        /// Converts the uint id to its decimal string and calls the string overload.
        /// </summary>
        public static FieldsUMKB AddNameMasterId(uint master_id, ushort lib, string text, int mode, string weight = "0")
        {
            return AddNameMasterId(master_id.ToString(), lib, text, mode, weight);
        }
        /// <summary>
        /// Both references come from uint values and each is always written, so zero becomes "0".
        /// </summary>
        public static FieldsUMKB AddName(uint master_Id, uint csv_master_Id, ushort lib, string text, int mode, string weight = "0")
        {
            var f = AddName(text, mode, weight);
            f.lib = lib;
            f.csv_master_id = csv_master_Id.ToString();
            f.master_id = master_Id.ToString();
            return f;
        }

        #endregion Name
        #region Save

        /// <summary>
        /// Builds a delete request: DeleteAction with BelonModel and the given lib and id. It sets
        /// no csv_id and does not touch any counter, so the record is identified only by lib and
        /// id.
        /// </summary>
        public static FieldsUMKB RemoveBelon(ushort lib, int id, int mode)
        {
            return new FieldsUMKB()
            {
                action = DeleteAction,
                mode = mode,
                model = BelonModel,
                lib = lib,
                id = id
            };
        }
        #endregion Save
    }
}
