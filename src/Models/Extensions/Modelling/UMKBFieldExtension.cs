using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMUploadFormalizedData.Model.Models.Enums;
using UMUploadFormalizedData.Model.Models.ValueDataContainer;

using static System.String;

namespace UMUploadFormalizedData.Core.Models.Extensions.Modelling
{
    /// <summary>
    /// Класс расширения, помогает строить сложные запросы на обработку данных в базе ПМО
    /// </summary>
    public class UMKBFieldExtension
    {

        #region Возможные модели
        /// <summary>
        /// модель boolean
        /// </summary>
        public const string BooleanModel = "boolean";
        /// <summary>
        /// модель date
        /// </summary>
        public const string DateModel = "date";
        /// <summary>
        /// модель descriptions
        /// </summary>
        public const string DescriptionsModel = "descriptions";
        /// <summary>
        /// модель double
        /// </summary>
        public const string DoubleModel = "double";
        /// <summary>
        /// модель names
        /// </summary>
        public const string NamesModel = "names";
        #endregion

        #region Поле для атрибута lang - язык текста
        public const string RU = "ru";
        public const string EN = "en";
        public const string LA = "la";
        #endregion

        #region Возможные модели объекта "value"
        /// <summary>
        /// модель value
        /// </summary>
        public const string ValueModel = "value";
        /// <summary>
        /// Одиночное нечисловое значение
        /// </summary>
        public const string Value_ValueType = "value";
        /// <summary>
        /// Диапазон целых чисел
        /// </summary>
        public const string Range_ValueType = "range";
        /// <summary>
        /// Отношение двух слов в целых числах представленное строкой
        /// </summary>
        public const string Ratio_ValueType = "ratio";
        /// <summary>
        /// Отношение двух интов
        /// </summary>
        public const string Ratio2_ValueType = "ratio2";
        /// <summary>
        /// Размер высоты, ширины, глубины
        /// </summary>
        public const string Size_ValueType = "size";
        /// <summary>
        /// Заголовок
        /// </summary>
        public const string Header_ValueType = "header";
        /// <summary>
        /// Связь (концепт) для свойства
        /// </summary>
        public const string Concept_ValueType = "concept";
        /// <summary>
        /// Диапазон для времени Range со временем в качестве границ минимум может быть прочерк (минус) максимум может стоять плюс
        /// 1:30:22-2:30:55, 1:30:22-+, -
        /// </summary>
        public const string Time_Range_ValueType = "time_range";
        #endregion

        #region Возможные модели varchar

        /// <summary>
        /// модель varchar
        /// </summary>
        public const string VarCharModel = "varchar";
        #endregion

        #region Возможные действия над объектом "add", "updat", "delet"
        /// <summary>
        /// действие "Добавлять"
        /// </summary>
        public const string AddAction = "add";
        /// <summary>
        /// действие "Обновить"
        /// </summary>
        public const string UpdateAction = "updat";
        /// <summary>
        /// Действие "Удалить"
        /// </summary>
        public const string DeleteAction = "delet";
        #endregion

        #region Возможные модели объекта

        /// <summary>
        /// Модель концепта
        /// </summary>
        public const string ConceptModel = "concept";
        /// <summary>
        /// Модель belon
        /// </summary>
        public const string BelonModel = "bel";
        /// <summary>
        /// Модель файла
        /// </summary>
        public const string FileModel = "file";
        /// <summary>
        /// Модель "мнение"
        /// </summary>
        public const string OpinionModel = "opinion";
        /// <summary>
        /// префикс для домена области знаний
        /// к нему прибавляется код домена ex: dyn_doc
        /// </summary>
        public const string Dyn_Model = "dyn_";
        #endregion

        #region Методы построения запросов

        #region belon

        /// <summary>
        /// строит запрос FieldsUMKB для типа belon
        /// строит с csv_Id и id
        /// </summary>
        /// <param name="id">Id ветки</param>
        /// <param name="parentId">id родителя</param>
        /// <param name="action">Действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">Список упоминаний в истории ветки</param>
        /// <param name="level">Список уровней классификации</param>
        /// <param name="code">Код узла дерева выборки</param>
        /// <param name="value_a">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">Ссылка на родителя</param>
        /// <param name="value_d">код значения атрибута узла, напр. код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddBelon(string action, int mode, ushort lib, uint id, string level, ref int counter, string code = null, string value_a = null, string value_b = null,
            string value_c = null, string value_d = null, string parentId = null)
        {
            // The record gets the current counter value as its upload-file id, and the caller's
            // counter then moves on by one: with counter 5 the record's CsvId is "5" and the
            // counter is 6 afterwards. Later records can point back to this one through that CsvId
            // before it has a stored id, so every record built in one upload must share one
            // counter.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = action,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                CsvId = counter++.ToString(),
                Level = level,
                Id = id
            };
            // Code and parent id are set only when they hold text, so an empty string leaves them
            // unset; the four value fields below are set even when empty and skipped only when
            // null.
            if (!IsNullOrEmpty(code))
            {
                fieldsUMKB.Code = code;
            }
            // An empty string is passed through here, unlike code and parentId, so callers that
            // want the value left out must pass null.
            if (value_a != null)
            {
                fieldsUMKB.ValueA = value_a;
            }
            if (value_b != null)
            {
                fieldsUMKB.ValueB = value_b;
            }
            if (value_c != null)
            {
                fieldsUMKB.ValueC = value_c;
            }
            if (value_d != null)
            {
                fieldsUMKB.ValueD = value_d;
            }
            // The parent is given as a stored id string; an empty or null parentId leaves the
            // branch without a parent reference.
            if (!IsNullOrEmpty(parentId))
            {
                fieldsUMKB.ParentId = parentId;
            }
            // Action, mode, lib and level are taken as given; nothing here checks that action is
            // one of the action constants.
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос без Id, CsvId берется из счетчика, можно использовать только
        /// для новости, так как, если добавлять другое, то его еще надо будет найти и так узнать csvId
        /// </summary>
        /// <param name="parentId">id родителя</param>
        /// <param name="action">Действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">Список упоминаний в истории ветки</param>
        /// <param name="level">Список уровней классификации</param>
        /// <param name="code">Код узла дерева выборки</param>
        /// <param name="value_a">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">Ссылка на родителя</param>
        /// <param name="value_d">код значения атрибута узла, напр. код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddBelon(string action, int mode, ushort lib, string level, ref int counter, string code = null, string value_a = null, string value_b = null,
            string value_c = null, string value_d = null, string parentId = null)
        {
            // This overload sets no stored Id, so the branch can be found later only through the
            // CsvId taken from the counter here; the counter is advanced just as in the overload
            // with an Id.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = action,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                CsvId = counter++.ToString(),
                Level = level,
            };
            // Code and parentId are skipped when empty, while the value fields below are skipped
            // only when null.
            if (!IsNullOrEmpty(code))
            {
                fieldsUMKB.Code = code;
            }
            if (value_a != null)
            {
                fieldsUMKB.ValueA = value_a;
            }
            if (value_b != null)
            {
                fieldsUMKB.ValueB = value_b;
            }
            if (value_c != null)
            {
                fieldsUMKB.ValueC = value_c;
            }
            if (value_d != null)
            {
                fieldsUMKB.ValueD = value_d;
            }
            // A null or empty parentId leaves the new branch with no parent reference at all.
            if (!IsNullOrEmpty(parentId))
            {
                fieldsUMKB.ParentId = parentId;
            }
            return fieldsUMKB;
        }
        
        /// <summary>
        /// строит запрос FieldsUMKB для типа belon
        /// строит с parentId, csv_Id и id
        /// </summary>
        /// <param name="id">Id ветки</param>
        /// <param name="csv_parentId">id родителя</param>
        /// <param name="action">Действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">Список упоминаний в истории ветки</param>
        /// <param name="level">Список уровней классификации</param>
        /// <param name="code">Код узла дерева выборки</param>
        /// <param name="value_a">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">Ссылка на родителя</param>
        /// <param name="value_d">код значения атрибута узла, напр. код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddBelon(string action, int mode, ushort lib, uint id, string level, int csv_parentId, ref int counter, string code = null, string value_a = null, string value_b = null,
            string value_c = null, string value_d = null)
        {
            // Same counter rule as the other branch builders: CsvId takes the counter value, then
            // the counter grows by one.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = action,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                CsvId = counter++.ToString(),
                Level = level,
                Id = id
            };
            if (!IsNullOrEmpty(code))
            {
                fieldsUMKB.Code = code;
            }
            if (value_a != null)
            {
                fieldsUMKB.ValueA = value_a;
            }
            if (value_b != null)
            {
                fieldsUMKB.ValueB = value_b;
            }
            if (value_c != null)
            {
                fieldsUMKB.ValueC = value_c;
            }
            if (value_d != null)
            {
                fieldsUMKB.ValueD = value_d;
            }
            // The parent is always written as an upload-file id here, even when csv_parentId is 0
            // or negative; no stored ParentId is set by this overload.
            fieldsUMKB.CsvParentId = csv_parentId.ToString();
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос без Id, CsvId берется из счетчика, можно использовать только
        /// для новости, так как, если добавлять другое, то его еще надо будет найти и так узнать csvId
        /// </summary>
        /// <param name="csv_parentId">id родителя</param>
        /// <param name="action">Действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">Список упоминаний в истории ветки</param>
        /// <param name="level">Список уровней классификации</param>
        /// <param name="code">Код узла дерева выборки</param>
        /// <param name="value_a">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">Ссылка на родителя</param>
        /// <param name="value_d">код значения атрибута узла, напр. код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddBelon(string action, int mode, ushort lib, string level, int csv_parentId, ref int counter, string code = null, string value_a = null, string value_b = null,
            string value_c = null, string value_d = null)
        {
            // CsvId takes the counter value and the counter grows by one; no stored Id is set, so
            // this branch is addressed only through that CsvId.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = action,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                CsvId = counter++.ToString(),
                Level = level,
            };
            if (!IsNullOrEmpty(code))
            {
                fieldsUMKB.Code = code;
            }
            if (value_a != null)
            {
                fieldsUMKB.ValueA = value_a;
            }
            if (value_b != null)
            {
                fieldsUMKB.ValueB = value_b;
            }
            if (value_c != null)
            {
                fieldsUMKB.ValueC = value_c;
            }
            if (value_d != null)
            {
                fieldsUMKB.ValueD = value_d;
            }
            // The parent is always given by its upload-file id; with counter-built parents this is
            // the CsvId that parent received, e.g. a parent built when the counter was 3 is
            // referenced as "3".
            fieldsUMKB.CsvParentId = csv_parentId.ToString();
            return fieldsUMKB;
        }

        /// <summary>
        /// строит запрос FieldsUMKB для типа belon
        /// строит с parentId, csv_Id и id
        /// </summary>
        /// <param name="id">Id ветки</param>
        /// <param name="parent">Родитель</param>
        /// <param name="action">Действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">Список упоминаний в истории ветки</param>
        /// <param name="level">Список уровней классификации</param>
        /// <param name="code">Код узла дерева выборки</param>
        /// <param name="value_a">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">Ссылка на родителя</param>
        /// <param name="value_d">код значения атрибута узла, напр. код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddBelon(string action, int mode, ushort lib, uint id, string level, FieldsUMKB parent, ref int counter, string code = null, string value_a = null, string value_b = null,
            string value_c = null, string value_d = null)
        {
            // CsvId takes the counter value before the counter is advanced, the same as in the
            // other branch builders.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = action,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                CsvId = counter++.ToString(),
                Level = level,
                Id = id
            };
            if (!IsNullOrEmpty(code))
            {
                fieldsUMKB.Code = code;
            }
            if (value_a != null)
            {
                fieldsUMKB.ValueA = value_a;
            }
            if (value_b != null)
            {
                fieldsUMKB.ValueB = value_b;
            }
            if (value_c != null)
            {
                fieldsUMKB.ValueC = value_c;
            }
            if (value_d != null)
            {
                fieldsUMKB.ValueD = value_d;
            }
            // A parent that already has a stored id is referenced by it; otherwise it is
            // referenced by the CsvId it got during this upload. Exactly one of ParentId and
            // CsvParentId is set. Id is unsigned, so "greater than zero" means "not zero". The
            // parent record must not be null.
            if (parent.Id > 0)
                fieldsUMKB.ParentId = parent.Id.ToString();
            else
            {
                // For a parent built in the same upload with no stored id, this is the counter
                // value it received, so it must have been built before this branch with the same
                // counter.
                fieldsUMKB.CsvParentId = parent.CsvId.ToString();
            }
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос без Id, CsvId берется из счетчика, можно использовать только
        /// для новости, так как, если добавлять другое, то его еще надо будет найти и так узнать csvId
        /// </summary>
        /// <param name="parent">Родитель</param>
        /// <param name="action">Действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">Список упоминаний в истории ветки</param>
        /// <param name="level">Список уровней классификации</param>
        /// <param name="code">Код узла дерева выборки</param>
        /// <param name="value_a">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">Ссылка на родителя</param>
        /// <param name="value_d">код значения атрибута узла, напр. код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddBelon(string action, int mode, ushort lib, string level, FieldsUMKB parent, ref int counter, string code = null, string value_a = null, string value_b = null,
            string value_c = null, string value_d = null)
        {
            // No stored Id is set; the counter value becomes this branch's only address in the
            // upload.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = action,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                CsvId = counter++.ToString(),
                Level = level,
            };
            if (!IsNullOrEmpty(code))
            {
                fieldsUMKB.Code = code;
            }
            if (value_a != null)
            {
                fieldsUMKB.ValueA = value_a;
            }
            if (value_b != null)
            {
                fieldsUMKB.ValueB = value_b;
            }
            if (value_c != null)
            {
                fieldsUMKB.ValueC = value_c;
            }
            if (value_d != null)
            {
                fieldsUMKB.ValueD = value_d;
            }
            // Stored parent id wins over the upload-file id; only one of the two parent fields
            // ends up set.
            if (parent.Id > 0)
                fieldsUMKB.ParentId = parent.Id.ToString();
            else
            {
                fieldsUMKB.CsvParentId = parent.CsvId.ToString();
            }
            return fieldsUMKB;
        }

        #endregion

        #region date

        /// <summary>
        /// Создает запрос для DateField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDateFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            // Built with only the stored object id; the shared builder sets Action to add and
            // Field and Value, and the date model is put on afterwards, overwriting whatever model
            // the builder left.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DateModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DateField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDateFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned id is turned into its decimal string before use, e.g. 42 becomes "42".
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DateModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DateField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDateFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // The object is addressed only by its upload-file id, for an object added earlier in
            // the same upload that has no stored id yet.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DateModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DateField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDateFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned upload-file id is turned into its decimal string, e.g. 7 becomes "7".
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DateModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DateField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="csv_master_Id">Id объекта в CSV</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDateField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Both the stored id and the upload-file id are written, as decimal strings, even if
            // one of them is 0.
            var fieldsUMKB = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DateModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DateField
        /// </summary>
        /// <param name="fieldsUMKB">Запрос содержащий MasterId и CsvMasterId который заполнился после добавления
        /// или запрос в котором уже содержатся они по какой-то причине</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDateField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            // The target object is taken from an earlier record: both ids when it has them, only
            // the stored id when there is no CsvId, and otherwise only the CsvId. A record with no
            // stored id and no CsvId still takes the last branch and gives an empty or null
            // CsvMasterId. The record passed in must not be null.
            FieldsUMKB result = null;
            if (fieldsUMKB.Id > 0 && !IsNullOrEmpty(fieldsUMKB.CsvId))
            {
                // Lib comes from the earlier record, so the field is written into the same
                // knowledge base as its object.
                result = AddFieldValue(fieldsUMKB.Id.ToString(), fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            else if (fieldsUMKB.Id > 0)
            {
                result = AddFieldValueMasterId(fieldsUMKB.Id.ToString(), fieldsUMKB.Lib, field, value, mode);
            }
            else
            {
                result = AddFieldValueCSVMasterId(fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            // The model is set after the address branch so that every branch gets the date model.
            result.Model = DateModel;
            return result;
        }
        #endregion

        #region varchar

        /// <summary>
        /// Создает запрос для VarcharField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddVarCharFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            // Same as the date builder, only the model differs; the value is passed through as a
            // string with no format check.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = VarCharModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для VarcharField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddVarCharFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned id is written as its decimal string.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = VarCharModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для VarcharField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddVarCharFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Addresses the object only by its upload-file id.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = VarCharModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для VarcharField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddVarCharFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned upload-file id is written as its decimal string.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = VarCharModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для VarCharField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="csv_master_Id">Id объекта в CSV</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddVarCharField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Both ids are written, each as a decimal string.
            var fieldsUMKB = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = VarCharModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для VarCharField
        /// </summary>
        /// <param name="fieldsUMKB">Запрос содержащий MasterId и CsvMasterId который заполнился после добавления
        /// или запрос в котором уже содержатся они по какой-то причине</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddVarCharField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            // Chooses the address the same way as the date builder: both ids, else stored id only,
            // else CsvId only, even if that CsvId is empty.
            FieldsUMKB result = null;
            if (fieldsUMKB.Id > 0 && !IsNullOrEmpty(fieldsUMKB.CsvId))
            {
                result = AddFieldValue(fieldsUMKB.Id.ToString(), fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            else if (fieldsUMKB.Id > 0)
            {
                result = AddFieldValueMasterId(fieldsUMKB.Id.ToString(), fieldsUMKB.Lib, field, value, mode);
            }
            else
            {
                result = AddFieldValueCSVMasterId(fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            // The model is set after the branch so that each address form gets the varchar model.
            result.Model = VarCharModel;
            return result;
        }
        #endregion


        #region boolean

        /// <summary>
        /// Создает запрос для BooleanField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddBooleanFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            // The yes/no value travels as a string; nothing here limits it to particular
            // spellings.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = BooleanModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для BooleanField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddBooleanFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned id is written as its decimal string.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = BooleanModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для BooleanField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddBooleanFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Addresses the object only by its upload-file id.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = BooleanModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для BooleanField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddBooleanFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned upload-file id is written as its decimal string.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = BooleanModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для BooleanField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="csv_master_Id">Id объекта в CSV</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddBooleanField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Both ids are written, each as a decimal string.
            var fieldsUMKB = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = BooleanModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для BooleanField
        /// </summary>
        /// <param name="fieldsUMKB">Запрос содержащий MasterId и CsvMasterId который заполнился после добавления
        /// или запрос в котором уже содержатся они по какой-то причине</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddBooleanField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            // Same address choice as the other typed builders: both ids, else stored id, else
            // CsvId even when empty.
            FieldsUMKB result = null;
            if (fieldsUMKB.Id > 0 && !IsNullOrEmpty(fieldsUMKB.CsvId))
            {
                result = AddFieldValue(fieldsUMKB.Id.ToString(), fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            else if (fieldsUMKB.Id>0)
            {
                result = AddFieldValueMasterId(fieldsUMKB.Id.ToString(), fieldsUMKB.Lib, field, value, mode);
            }
            else
            {
                result = AddFieldValueCSVMasterId(fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            // The model is set after the branch so that each address form gets the boolean model.
            result.Model = BooleanModel;
            return result;
            
        }
        #endregion

        #region Descriptions

        /// <summary>
        /// Создает запрос для DescriptionsField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="text">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDescriptionsFieldMasterId(string master_Id, ushort lib, string field, string text, int mode)
        {
            // Descriptions go into Text rather than Value; the shared text builder is used for
            // that reason.
            var fieldsUMKB = AddFieldTextMasterId(master_Id, lib, field, text, mode);
            fieldsUMKB.Model = DescriptionsModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DescriptionsField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="text">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDescriptionsFieldMasterId(uint master_Id, ushort lib, string field, string text, int mode)
        {
            // The unsigned id is written as its decimal string.
            var fieldsUMKB = AddFieldTextMasterId(master_Id, lib, field, text, mode);
            fieldsUMKB.Model = DescriptionsModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DescriptionsField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="text">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDescriptionsFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string text, int mode)
        {
            // Addresses the object only by its upload-file id; the description is put into Text.
            var fieldsUMKB = AddFieldTextCSVMasterId(csv_master_Id, lib, field, text, mode);
            fieldsUMKB.Model = DescriptionsModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DescriptionsField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="text">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDescriptionsFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string text, int mode)
        {
            // The unsigned upload-file id is written as its decimal string.
            var fieldsUMKB = AddFieldTextCSVMasterId(csv_master_Id, lib, field, text, mode);
            fieldsUMKB.Model = DescriptionsModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DescriptionsField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="csv_master_Id">Id объекта в CSV</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="text">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDescriptionsField(uint master_Id, uint csv_master_Id, ushort lib, string field, string text, int mode)
        {
            // Both ids are written, and the description is stored in Text, not Value.
            var fieldsUMKB = AddFieldText(master_Id, csv_master_Id, lib, field, text, mode);
            fieldsUMKB.Model = DescriptionsModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DescriptionsField
        /// </summary>
        /// <param name="fieldsUMKB">Запрос содержащий MasterId и CsvMasterId который заполнился после добавления
        /// или запрос в котором уже содержатся они по какой-то причине</param>
        /// <param name="field">поле</param>
        /// <param name="text">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDescriptionsField(FieldsUMKB fieldsUMKB, string field, string text, int mode)
        {
            // Same address choice as the typed value builders, but through the text builders so
            // the description lands in Text.
            FieldsUMKB result;
            if (fieldsUMKB.Id > 0 && !IsNullOrEmpty(fieldsUMKB.CsvId))
            {
                result = AddFieldText(fieldsUMKB.Id.ToString(), fieldsUMKB.CsvId, fieldsUMKB.Lib, field, text, mode);
            }
            else if (fieldsUMKB.Id > 0)
            {
                result = AddFieldTextMasterId(fieldsUMKB.Id.ToString(), fieldsUMKB.Lib, field, text, mode);
            }
            else
            {
                result = AddFieldTextCSVMasterId(fieldsUMKB.CsvId, fieldsUMKB.Lib, field, text, mode);
            }
            // The model is set after the branch so that each address form gets the descriptions
            // model.
            result.Model = DescriptionsModel;
            return result;
        }
        #endregion

        #region double

        /// <summary>
        /// Создает запрос для DoubleField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDoubleFieldMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            // The number travels as a string; its decimal separator and format are left to the
            // caller.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DoubleModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос дял DoubleField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDoubleFieldMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned id is written as its decimal string.
            var fieldsUMKB = AddFieldValueMasterId(master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DoubleModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DoubleField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDoubleFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Addresses the object only by its upload-file id.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DoubleModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DoubleField
        /// </summary>
        /// <param name="csv_master_Id">Id объекта</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDoubleFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // The unsigned upload-file id is written as its decimal string.
            var fieldsUMKB = AddFieldValueCSVMasterId(csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DoubleModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DoubleField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="csv_master_Id">Id объекта в CSV</param>
        /// <param name="lib">код библиотеки</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDoubleField(uint master_Id, uint csv_master_Id, ushort lib, string field, string value, int mode)
        {
            // Both ids are written, each as a decimal string.
            var fieldsUMKB = AddFieldValue(master_Id, csv_master_Id, lib, field, value, mode);
            fieldsUMKB.Model = DoubleModel;
            return fieldsUMKB;
        }

        /// <summary>
        /// Создает запрос для DoubleField
        /// </summary>
        /// <param name="fieldsUMKB">Запрос содержащий MasterId и CsvMasterId который заполнился после добавления
        /// или запрос в котором уже содержатся они по какой-то причине</param>
        /// <param name="field">поле</param>
        /// <param name="value">Значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>Запрос FieldsUMKB</returns>
        public FieldsUMKB AddDoubleField(FieldsUMKB fieldsUMKB, string field, string value, int mode)
        {
            // Same address choice as the other typed builders: both ids, else stored id, else
            // CsvId even when empty.
            FieldsUMKB result = null;
            if (fieldsUMKB.Id > 0 && !IsNullOrEmpty(fieldsUMKB.CsvId))
            {
                result = AddFieldValue(fieldsUMKB.Id.ToString(), fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            else if (fieldsUMKB.Id > 0)
            {
                result = AddFieldValueMasterId(fieldsUMKB.Id.ToString(), fieldsUMKB.Lib, field, value, mode);
            }
            else
            {
                result = AddFieldValueCSVMasterId(fieldsUMKB.CsvId, fieldsUMKB.Lib, field, value, mode);
            }
            // The model is set after the branch so that each address form gets the double model.
            result.Model = DoubleModel;
            return result;
        }
        #endregion

        #region edge

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры id,csvId,csv_parentId 
        /// </summary>
        /// <param name="id">id ветки</param>
        /// <param name="action">действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="libA">код БЗ связи (Source)</param>
        /// <param name="idA">объекта связи (Source)</param>
        /// <param name="libB">код БЗ связи (Target)</param>
        /// <param name="idB">объекта связи (Target)</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, uint id, string level, string libA, string idA, string libB, string idB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // A link is built on top of a branch record, so it keeps the branch model and takes
            // one number from the counter as its CsvId, exactly as a branch does. No parent is
            // set.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, id, level, ref counter, code, valueA, value_b, value_c, value_d);

            fieldsUMKB.Mode = mode;
            // Both ends of the link are given as strings and are written even when null.
            fieldsUMKB.LibA = libA;
            fieldsUMKB.IdA = idA;
            fieldsUMKB.LibB = libB;
            fieldsUMKB.IdB = idB;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры csvId,csv_parentId 
        /// </summary>
        /// <param name="action">действие</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="libA">код БЗ связи (Source)</param>
        /// <param name="idA">объекта связи (Source)</param>
        /// <param name="libB">код БЗ связи (Target)</param>
        /// <param name="idB">объекта связи (Target)</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, string level, string libA, string idA, string libB, string idB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // No stored Id is set, so the link is addressed only by the CsvId just taken from the
            // counter.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, level, ref counter, code, valueA, value_b, value_c, value_d);

            fieldsUMKB.Mode = mode;
            fieldsUMKB.LibA = libA;
            fieldsUMKB.IdA = idA;
            fieldsUMKB.LibB = libB;
            fieldsUMKB.IdB = idB;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры id,csvId,csv_parentId 
        /// </summary>
        /// <param name="id">id ветки</param>
        /// <param name="action">действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="fieldA">запрос полученный ранее, Source</param>
        /// <param name="libB">код БЗ связи (Target)</param>
        /// <param name="idB">объекта связи (Target)</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, uint id, string level, FieldsUMKB fieldA, string libB, string idB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // The link takes its CsvId from the counter through the branch builder before its ends
            // are filled in.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, id, level, ref counter, code, valueA, value_b, value_c, value_d);
            fieldsUMKB.Mode = mode;
            // The source library is the earlier record's lib written as a decimal string.
            fieldsUMKB.LibA = fieldA.Lib.ToString();
            // A source with a stored id is referenced by it; otherwise by the CsvId it got in this
            // upload. Only one of IdA and CsvIdA is set. The source record must not be null.
            if (fieldA.Id != 0)
            {
                fieldsUMKB.IdA = fieldA.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdA = fieldA.CsvId;
            }
            fieldsUMKB.LibB = libB;
            fieldsUMKB.IdB = idB;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры csvId,csv_parentId 
        /// </summary>
        /// <param name="action">действие</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="fieldA">запрос полученный ранее, Source</param>
        /// <param name="libB">код БЗ связи (Target)</param>
        /// <param name="idB">объекта связи (Target)</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, string level, FieldsUMKB fieldA, string libB, string idB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // No stored Id is set for the link; it is addressed only by the CsvId taken from the
            // counter.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, level, ref counter, code, valueA, value_b, value_c, value_d);
            fieldsUMKB.Mode = mode;
            fieldsUMKB.LibA = fieldA.Lib.ToString();

            // Stored id wins over the upload-file id for the source end; only one of the two is
            // set.
            if (fieldA.Id != 0)
            {
                fieldsUMKB.IdA = fieldA.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdA = fieldA.CsvId;
            }
            fieldsUMKB.LibB = libB;
            fieldsUMKB.IdB = idB;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры id,csvId,csv_parentId 
        /// </summary>
        /// <param name="id">id ветки</param>
        /// <param name="action">действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="libA">код БЗ связи (Source)</param>
        /// <param name="idA">объекта связи (Source)</param>
        /// <param name="fieldB">запрос полученный ранее, Target</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, uint id, string level, string libA, string idA, FieldsUMKB fieldB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // The link takes its CsvId from the counter through the branch builder.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, id, level, ref counter, code, valueA, value_b, value_c, value_d);
            fieldsUMKB.Mode = mode;
            fieldsUMKB.LibA = libA;
            fieldsUMKB.IdA = idA;
            // The target library is the earlier record's lib written as a decimal string.
            fieldsUMKB.LibB = fieldB.Lib.ToString();
            // A target with a stored id is referenced by it; otherwise by its CsvId from this
            // upload. Only one of IdB and CsvIdB is set. The target record must not be null.
            if (fieldB.Id != 0)
            {
                fieldsUMKB.IdB = fieldB.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdB = fieldB.CsvId;
            }
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры csvId,csv_parentId 
        /// </summary>
        /// <param name="action">действие</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="libA">код БЗ связи (Source)</param>
        /// <param name="idA">объекта связи (Source)</param>
        /// <param name="fieldB">запрос полученный ранее, Target</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, string level, string libA, string idA, FieldsUMKB fieldB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // No stored Id is set for the link; it is addressed only by the CsvId taken from the
            // counter.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, level, ref counter, code, valueA, value_b, value_c, value_d);
            fieldsUMKB.Mode = mode;
            fieldsUMKB.LibA = libA;
            fieldsUMKB.IdA = idA;
            fieldsUMKB.LibB = fieldB.Lib.ToString();
            // Stored id wins over the upload-file id for the target end.
            if (fieldB.Id != 0)
            {
                fieldsUMKB.IdB = fieldB.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdB = fieldB.CsvId;
            }
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры id,csvId,csv_parentId 
        /// </summary>
        /// <param name="id">id ветки</param>
        /// <param name="action">действие</param>
        /// <param name="lib">Код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="fieldA">запрос полученный ранее, Source</param>
        /// <param name="fieldB">запрос полученный ранее, Target</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, uint id, string level, FieldsUMKB fieldA, FieldsUMKB fieldB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // The link takes one counter value as its CsvId; both ends are taken from earlier
            // records, which must both have been built first.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, id, level, ref counter, code, valueA, value_b, value_c, value_d);
            fieldsUMKB.Mode = mode;
            // Each end is resolved on its own, so a link may join a stored object to one added in
            // the same upload.
            fieldsUMKB.LibA = fieldA.Lib.ToString();
            if (fieldA.Id != 0)
            {
                fieldsUMKB.IdA = fieldA.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdA = fieldA.CsvId;
            }
            fieldsUMKB.LibB = fieldB.Lib.ToString();
            // Same rule for the target end: stored id if present, otherwise its CsvId.
            if (fieldB.Id != 0)
            {
                fieldsUMKB.IdB = fieldB.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdB = fieldB.CsvId;
            }
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос FieldsUMKB для типа edge, параметры csvId,csv_parentId 
        /// </summary>
        /// <param name="action">действие</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="level">список уровней классификации</param>
        /// <param name="fieldA">запрос полученный ранее, Source</param>
        /// <param name="fieldB">запрос полученный ранее, Target</param>
        /// <param name="code">код узла дерева выборки</param>
        /// <param name="valueA">Подпись (название) к ветке</param>
        /// <param name="value_b">1 - категория, 0 - термин</param>
        /// <param name="value_c">ссылка на родителя</param>
        /// <param name="value_d">код значения аттрибута узла, напр код окончания для свойства</param>
        /// <returns>запрос FieldsUMKB</returns>
        public FieldsUMKB AddEdge(string action, int mode, ushort lib, string level, FieldsUMKB fieldA, FieldsUMKB fieldB, ref int counter, string code = null,
            string valueA = null, string value_b = null, string value_c = null, string value_d = null)
        {
            // No stored Id is set for the link; its only address is the CsvId taken from the
            // counter.
            FieldsUMKB fieldsUMKB = AddBelon(action, mode, lib, level, ref counter, code, valueA, value_b, value_c, value_d);
            fieldsUMKB.Mode = mode;
            // Each end is resolved separately: stored id if present, otherwise the upload-file id.
            fieldsUMKB.LibA = fieldA.Lib.ToString();
            if (fieldA.Id != 0)
            {
                fieldsUMKB.IdA = fieldA.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdA = fieldA.CsvId;
            }
            fieldsUMKB.LibB = fieldB.Lib.ToString();
            // Same rule for the target end.
            if (fieldB.Id != 0)
            {
                fieldsUMKB.IdB = fieldB.Id.ToString();
            }
            else
            {
                fieldsUMKB.CsvIdB = fieldB.CsvId;
            }
            return fieldsUMKB;
        }
        #endregion

        #region field

        /// <summary>
        /// Базовый объект Запрос FieldsUMKB для типов field
        /// </summary>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="field">поле</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddField(ushort lib, string field, int mode)
        {
            // Every field record is an add; the model, object address and content are filled in by
            // the callers, and no CsvId is given and the counter is not touched.
            return new FieldsUMKB()
            {
                Action = AddAction,
                Mode = mode,
                Lib = lib,
                Field = field,
            };
        }

        /// <summary>
        /// Базовый объект Запрос FieldsUMKB для типов field
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="field">поле</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddField(string master_Id, string csvMasterId, ushort lib, string field, int mode)
        {
            // Both addresses are copied as given, including null or empty strings.
            FieldsUMKB fieldsUMKB = AddField(lib, field, mode);
            fieldsUMKB.CsvMasterId = csvMasterId;
            fieldsUMKB.MasterId = master_Id;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldValue, добавлением Value к AddField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="value">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldValue(string master_Id, string csvMasterId, ushort lib, string field, string value, int mode)
        {
            // Value is set even when null.
            FieldsUMKB fieldsUMKB = AddField(master_Id, csvMasterId, lib, field, mode);
            fieldsUMKB.Value = value;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldText, добавлением Text к AddField
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="text">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос</returns>
        protected FieldsUMKB AddFieldText(string master_Id, string csvMasterId, ushort lib, string field, string text, int mode)
        {
            // Text is used instead of Value, for descriptions.
            FieldsUMKB fieldsUMKB = AddField(master_Id, csvMasterId, lib, field, mode);
            fieldsUMKB.Text = text;
            return fieldsUMKB;
        }

        /// <summary>
        /// Базовый объект Запрос FieldsUMKB для типов field, строится на MasterId и CsvMasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="field">поле</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddField(uint master_Id, uint csvMasterId, ushort lib, string field, int mode)
        {
            // Both ids are written as decimal strings, so 0 is written as "0" rather than left
            // out.
            FieldsUMKB fieldsUMKB = AddField(lib, field, mode);
            fieldsUMKB.CsvMasterId = csvMasterId.ToString();
            fieldsUMKB.MasterId = master_Id.ToString();
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldValue, добавлением Value к AddField, строится на MasterId и CsvMasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="value">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldValue(uint master_Id, uint csvMasterId, ushort lib, string field, string value, int mode)
        {
            FieldsUMKB fieldsUMKB = AddField(master_Id, csvMasterId, lib, field, mode);
            fieldsUMKB.Value = value;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldText, добавлением Text к AddField, строится на MasterId и CsvMasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="text">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос</returns>
        protected FieldsUMKB AddFieldText(uint master_Id, uint csvMasterId, ushort lib, string field, string text, int mode)
        {
            FieldsUMKB fieldsUMKB = AddField(master_Id, csvMasterId, lib, field, mode);
            fieldsUMKB.Text = text;
            return fieldsUMKB;
        }

        /// <summary>
        /// Базовый объект Запрос FieldsUMKB для типов field, строится на CsvMasterId
        /// </summary>
        /// <param name="csvMasterId">Id объекта в CSV</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="field">поле</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldCSVMasterId(string csvMasterId, ushort lib, string field, int mode)
        {
            // Only the upload-file id is set; MasterId stays unset.
            FieldsUMKB fieldsUMKB = AddField(lib, field, mode);
            fieldsUMKB.CsvMasterId = csvMasterId;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldValue, добавлением Value к AddField, строится на CsvMasterId
        /// </summary>
        /// <param name="csvMasterId">Id объекта в CSV</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="value">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldValueCSVMasterId(string csvMasterId, ushort lib, string field, string value, int mode)
        {
            FieldsUMKB fieldsUMKB = AddFieldCSVMasterId(csvMasterId, lib, field, mode);
            fieldsUMKB.Value = value;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldText, добавлением Text к AddField, строится на CsvMasterId
        /// </summary>
        /// <param name="csvMasterId">Id объекта в CSV</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="text">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос</returns>
        protected FieldsUMKB AddFieldTextCSVMasterId(string csvMasterId, ushort lib, string field, string text, int mode)
        {

            // Only the upload-file id is set, and the content goes into Text.
            FieldsUMKB fieldsUMKB = AddFieldCSVMasterId(csvMasterId, lib, field, mode);
            fieldsUMKB.Text = text;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldValue, добавлением Value к AddField, строится на uint CsvMasterId
        /// </summary>
        /// <param name="csvMasterId">Id объекта в CSV</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="value">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldValueCSVMasterId(uint csvMasterId, ushort lib, string field, string value, int mode)
        {

            // The unsigned id is turned into its decimal string and the string overload does the
            // rest.
            return AddFieldValueCSVMasterId(csvMasterId.ToString(), lib, field, value, mode);
        }

        /// <summary>
        /// создает запрос для FieldText, добавлением Text к AddField, строится на uint CsvMasterId
        /// </summary>
        /// <param name="csvMasterId">Id объекта в CSV</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="text">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос</returns>
        protected FieldsUMKB AddFieldTextCSVMasterId(uint csvMasterId, ushort lib, string field, string text, int mode)
        {

            // The unsigned id is turned into its decimal string and the string overload does the
            // rest.
            return AddFieldTextCSVMasterId(csvMasterId.ToString(), lib, field, text, mode);
        }

        /// <summary>
        /// Базовый объект Запрос FieldsUMKB для типов field, строится на MasterId 
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="field">поле</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldMasterId(string master_Id, ushort lib, string field, int mode)
        {
            // Only the stored id is set; CsvMasterId stays unset.
            FieldsUMKB fieldsUMKB = AddField(lib, field, mode);
            fieldsUMKB.MasterId = master_Id;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldValue, добавлением Value к AddField, строится на MasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="value">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldValueMasterId(string master_Id, ushort lib, string field, string value, int mode)
        {
            FieldsUMKB fieldsUMKB = AddFieldMasterId(master_Id, lib, field, mode);
            fieldsUMKB.Value = value;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldText, добавлением Text к AddField, строится на MasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="text">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос</returns>
        protected FieldsUMKB AddFieldTextMasterId(string master_Id, ushort lib, string field, string text, int mode)
        {
            FieldsUMKB fieldsUMKB = AddFieldMasterId(master_Id, lib, field, mode);
            fieldsUMKB.Text = text;
            return fieldsUMKB;
        }

        /// <summary>
        /// создает запрос для FieldValue, добавлением Value к AddField, строится на uint MasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="value">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос FieldsUMKB</returns>
        protected FieldsUMKB AddFieldValueMasterId(uint master_Id, ushort lib, string field, string value, int mode)
        {

            // The unsigned id is turned into its decimal string and the string overload does the
            // rest.
            return AddFieldValueMasterId(master_Id.ToString(), lib, field, value, mode);
        }

        /// <summary>
        /// создает запрос для FieldText, добавлением Text к AddField, строится на uint MasterId
        /// </summary>
        /// <param name="master_Id">Id объекта</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле</param>
        /// <param name="text">значение</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <returns>запрос</returns>
        protected FieldsUMKB AddFieldTextMasterId(uint master_Id, ushort lib, string field, string text, int mode)
        {

            // The unsigned id is turned into its decimal string and the string overload does the
            // rest.
            return AddFieldTextMasterId(master_Id.ToString(), lib, field, text, mode);
        }

        #endregion

        #region names
        /// <summary>
        /// Добавляет Name к запросу
        /// </summary>
        /// <param name="text">Имя</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lang">язык текста</param>
        /// <param name="weight">важность имени 0 - основное (первое)</param>
        /// <returns>запрос</returns>
        private FieldsUMKB AddName(string text, int mode, Language lang, string weight = "0")
        {
            // A name is always an add with the names model and field "name"; lib and the object
            // address are set by the public callers. The weight is a string, "0" for the main name
            // by default.
            return new FieldsUMKB()
            {
                Action = AddAction,
                Mode = mode,
                Model = NamesModel,
                Field = "name",
                Text = text,
                Weight = weight,
                Lang = GetLang(lang)
            };
        }

        /// <summary>
        /// Maps the language to its code for the lang attribute.
        /// </summary>
        private static string GetLang(Language lang)
        {
            switch (lang)
            {
                case Language.Russian:
                    {
                        return RU;
                    }
                case Language.English:
                    {
                        return EN;
                    }
                case Language.Latin:
                    {
                        return LA;
                    }
            }
            // Languages other than Russian, English and Latin give null, so the record is sent
            // without a language.
            return null;
        }


        /// <summary>
        /// Добавляет Name к запросу используя двум Id
        /// </summary>
        /// <param name="field">объект запроса FieldsUMKB полученный ранее</param>
        /// <param name="text">IRI</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lang">язык текста</param>
        /// <param name="weight">важность имени 0 - основное (первое)</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddName(FieldsUMKB field, string text, int mode, Language lang, string weight = "0")
        {
            // The name takes the lib of the earlier record so it is written into the same
            // knowledge base as its object.
            var result = AddName(text, mode, lang, weight);
            result.Lib = field.Lib;
            // Same address choice as the field builders: both ids, else stored id, else CsvId even
            // when empty. Here the check is "not zero", which for the unsigned Id is the same as
            // "greater than zero".
            if (field.Id != 0 && !IsNullOrEmpty(field.CsvId))
            {
                result.MasterId = field.Id.ToString();
                result.CsvMasterId = field.CsvId;
            }
            else if (field.Id != 0)
            {
                result.MasterId = field.Id.ToString();
            }
            else
            {
                result.CsvMasterId = field.CsvId;
            }
            return result;
        }

        /// <summary>
        /// Добавляет Name к запросу используя CsvMasterId
        /// </summary>
        /// <param name="csv_master_id">Csv_Id - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="text">IRI</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lang">язык текста</param>
        /// <param name="weight">важность имени 0 - основное (первое)</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddNameCSVMasterId(int csv_master_id, ushort lib, string text, int mode, Language lang, string weight = "0")
        {
            // The signed upload-file id is written as its decimal string; a negative value would
            // be written with a minus sign.
            FieldsUMKB fieldsUMKB = AddName(text, mode, lang, weight);
            fieldsUMKB.Lib = lib;
            fieldsUMKB.CsvMasterId = csv_master_id.ToString();
            return fieldsUMKB;
        }

        /// <summary>
        /// Добавляет Name к запросу используя MasterId
        /// </summary>
        /// <param name="master_id">Id - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="text">IRI</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lang">язык текста</param>
        /// <param name="weight">важность имени 0 - основное (первое)</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddNameMasterId(string master_id, ushort lib, string text, int mode, Language lang, string weight = "0")
        {
            // The stored id string is copied as given, including null or empty.
            FieldsUMKB fieldsUMKB = AddName(text, mode, lang, weight);
            fieldsUMKB.Lib = lib;
            fieldsUMKB.MasterId = master_id;
            return fieldsUMKB;
        }

        /// <summary>
        /// Добавляет Name к запросу используя MasterId
        /// </summary>
        /// <param name="master_id">Id - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="text">IRI</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lang">язык текста</param>
        /// <param name="weight">важность имени 0 - основное (первое)</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddNameMasterId(uint master_id, ushort lib, string text, int mode, Language lang, string weight = "0")
        {
            // The unsigned id is turned into its decimal string and the string overload does the
            // rest.
            return AddNameMasterId(master_id.ToString(), lib, text, mode, lang, weight);
        }

        /// <summary>
        /// Добавляет Name к запросу используя двум Id
        /// </summary>
        /// <param name="master_Id">Id - полученный ранее</param>
        /// <param name="csv_master_Id">Csv_Id - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="text">IRI</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lang">язык текста</param>
        /// <param name="weight">важность имени 0 - основное (первое)</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddName(uint master_Id, uint csv_master_Id, ushort lib, string text, int mode, Language lang, string weight = "0")
        {
            // Both ids are written as decimal strings, even when one is 0.
            FieldsUMKB fieldsUMKB = AddName(text, mode, lang, weight);
            fieldsUMKB.Lib = lib;
            fieldsUMKB.CsvMasterId = csv_master_Id.ToString();
            fieldsUMKB.MasterId = master_Id.ToString();
            return fieldsUMKB;
        }
        #endregion

        /// <summary>
        /// Выдает тип объекта (Значение) для value
        /// </summary>
        /// <param name="type">Тип</param>
        /// <returns>тип объекта (Значение)</returns>
        public static string GetType(Type type)
        {
            // Maps the value kind to the text sent in the type attribute.
            switch (type)
            {
                case Type.Value:
                    {
                        return Value_ValueType;
                    }
                case Type.Range:
                    {
                        return Range_ValueType;
                    }
                case Type.Ratio:
                    {
                        return Ratio_ValueType;
                    }
                case Type.Ratio2:
                    {
                        return Ratio2_ValueType;
                    }
                case Type.Size:
                    {
                        return Size_ValueType;
                    }
                case Type.Header:
                    {
                        return Header_ValueType;
                    }
                case Type.Concept:
                    {
                        return Concept_ValueType;
                    }
                case Type.Time_Range:
                    {
                        return Time_Range_ValueType;
                    }
                default:
                    {
                        // A kind not listed gives an empty string, not null, so the record still
                        // carries a type attribute, just an empty one.
                        return Empty;
                    }
            }
        }

        /// <summary>
        /// Строит запрос для value
        /// </summary>
        /// <param name="master_Id">Id объекта - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueFieldMasterId(string master_Id, ushort lib, string field, string type, int mode, ref int counter,
            string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null,
            string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            // A structured value takes its CsvId from the counter, like a branch, so links and
            // further records can refer to it. Column and row default to "1". Only the stored
            // object id is set.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = AddAction,
                Mode = mode,
                Lib = lib,
                MasterId = master_Id,
                Field = field,
                Model = ValueModel,
                CsvId = counter.ToString(),
                Type = type,
                Lib1 = lib_1,
                Id1 = id_1,
                Lib2 = lib_2,
                Id2 = id_2,
                Value1 = value_1,
                Value2 = value_2,
                Value3 = value_3,
                Value4 = value_4,
                Column = column,
                Row = row
            };
            // The counter moves on only after CsvId has been read, so with counter 9 the value is
            // "9" and the counter ends at 10.
            counter++;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос для value
        /// </summary>
        /// <param name="master_Id">Id объекта - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueFieldMasterId(uint master_Id, ushort lib, string field, string type, int mode, ref int counter,
            string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null,
            string value_2 = null, string value_3 = null, string value_4 = null, string column = "1", string row = "1")
        {
            // The unsigned overload takes column and row last, but they are passed on here in the
            // position the string overload expects, so callers of each overload must follow that
            // overload's own parameter order.
            return AddValueFieldMasterId(master_Id.ToString(), lib, field, type, mode, ref counter, column, row, lib_1, id_1, lib_2, id_2,
                value_1, value_2, value_3, value_4);
        }

        /// <summary>
        /// Строит запрос для value
        /// </summary>
        /// <param name="csv_master_Id">Id объекта - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueFieldCSVMasterId(string csv_master_Id, ushort lib, string field, string type, int mode, ref int counter,
            string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null,
            string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            // Same as the stored-id version, but the object is addressed only by its upload-file
            // id.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = AddAction,
                Mode = mode,
                Lib = lib,
                CsvMasterId = csv_master_Id,
                Field = field,
                Model = ValueModel,
                CsvId = counter.ToString(),
                Type = type,
                Lib1 = lib_1,
                Id1 = id_1,
                Lib2 = lib_2,
                Id2 = id_2,
                Value1 = value_1,
                Value2 = value_2,
                Value3 = value_3,
                Value4 = value_4,
                Column = column,
                Row = row
            };
            // The counter moves on only after CsvId has been read.
            counter++;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос для value
        /// </summary>
        /// <param name="csv_master_Id">Id объекта - полученный ранее</param>
        /// <param name="lib">код БЗ</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueFieldCSVMasterId(uint csv_master_Id, ushort lib, string field, string type, int mode, ref int counter,
           string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null, string value_1 = null,
            string value_2 = null, string value_3 = null, string value_4 = null, string column = "1", string row = "1")
        {
            // Column and row are last in this overload and are moved to their place in the string
            // overload's order here.
            return AddValueFieldCSVMasterId(csv_master_Id.ToString(), lib, field, type, mode, ref counter, column, row, lib_1, id_1, lib_2, id_2,
                value_1, value_2, value_3, value_4);
        }

        /// <summary>
        /// Строит запрос для value
        /// </summary>
        /// <param name="master_Id">Id объекта - полученный ранее</param>
        /// <param name="csv_master_Id">Id связанного объекта для CsvId</param>
        /// <param name="lib">код БЗ объекта</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueField(string master_Id, string csv_master_Id, ushort lib, string field, string type, int mode, ref int counter,
            string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null,
            string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            // Both object addresses are copied as given, null or empty included.
            FieldsUMKB fieldsUMKB = new FieldsUMKB()
            {
                Action = AddAction,
                Mode = mode,
                Lib = lib,
                CsvMasterId = csv_master_Id,
                MasterId = master_Id,
                Field = field,
                Model = ValueModel,
                CsvId = counter.ToString(),
                Type = type,
                Lib1 = lib_1,
                Id1 = id_1,
                Lib2 = lib_2,
                Id2 = id_2,
                Value1 = value_1,
                Value2 = value_2,
                Value3 = value_3,
                Value4 = value_4,
                Column = column,
                Row = row
            };
            // The counter moves on only after CsvId has been read.
            counter++;
            return fieldsUMKB;
        }

        /// <summary>
        /// Строит запрос для value
        /// </summary>
        /// <param name="master_Id">Id объекта - полученный ранее</param>
        /// <param name="csv_master_Id">Id связанного объекта для CsvId</param>
        /// <param name="lib">код БЗ объекта</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueField(uint master_Id, uint csv_master_Id, ushort lib, string field, string type, int mode, ref int counter,
            string lib_1 = null, string id_1 = null, string value_1 = null, string lib_2 = null, string id_2 = null, string value_2 = null,
            string value_3 = null, string value_4 = null, string column = "1", string row = "1")
        {
            // This overload's optional parameters run lib_1, id_1, value_1, lib_2, id_2, value_2,
            // unlike the string overload, so positional arguments land in different slots
            // depending on the overload; named arguments avoid that.
            return AddValueField(master_Id.ToString(), csv_master_Id.ToString(), lib, field, type, mode, ref counter, column, row, lib_1, id_1, lib_2, id_2,
                value_1, value_2, value_3, value_4);
        }

        /// <summary>
        /// Строит запрос для value, берет Id и CsvId из запроса
        /// </summary>
        /// <param name="fieldsUMKB">Запрос с MasterId и CsvMasterId</param>
        /// <param name="field">поле (объект, атрибут)</param>
        /// <param name="type">тип объекта (Значение)</param>
        /// <param name="mode">список упоминаний текущей ветки в истории</param>
        /// <param name="lib_1">код БЗ связанной сущности</param>
        /// <param name="id_1">Id связанной сущности</param>
        /// <param name="lib_2">код БЗ связанной сущности</param>
        /// <param name="id_2">Id связанной сущности</param>
        /// <param name="value_1">Значение</param>
        /// <param name="value_2">Значение</param>
        /// <param name="value_3">Значение</param>
        /// <param name="value_4">Значение</param>
        /// <param name="column">столбец таблицы файла Excel</param>
        /// <param name="row">строка таблицы файла Excel</param>
        /// <returns>запрос</returns>
        public FieldsUMKB AddValueField(FieldsUMKB fieldsUMKB, string field, string type, int mode, ref int counter,
            string column = "1", string row = "1", string lib_1 = null, string id_1 = null, string lib_2 = null, string id_2 = null,
            string value_1 = null, string value_2 = null, string value_3 = null, string value_4 = null)
        {
            // Lib comes from the earlier record; the value gets the current counter value as its
            // CsvId.
            FieldsUMKB result = new FieldsUMKB()
            {
                Action = AddAction,
                Mode = mode,
                Lib = fieldsUMKB.Lib,
                Field = field,
                Model = ValueModel,
                CsvId = counter.ToString(),
                Type = type,
                Lib1 = lib_1,
                Id1 = id_1,
                Lib2 = lib_2,
                Id2 = id_2,
                Value1 = value_1,
                Value2 = value_2,
                Value3 = value_3,
                Value4 = value_4,
                Column = column,
                Row = row
            };
            // Same address choice as the typed builders: both ids, else stored id, else CsvId even
            // when empty. The record passed in must not be null.
            if (fieldsUMKB.Id > 0 && !IsNullOrEmpty(fieldsUMKB.CsvId))
            {
                result.MasterId = fieldsUMKB.Id.ToString();
                result.CsvMasterId = fieldsUMKB.CsvId;
            }
            else if (fieldsUMKB.Id > 0)
            {
                result.MasterId = fieldsUMKB.Id.ToString();
            }
            else
            {
                result.CsvMasterId = fieldsUMKB.CsvId;
            }
            // The counter moves on only after CsvId has been read and the address set.
            counter++;
            return result;
        }
        #region Удаление объекта "Связь"

        /// <summary>
        /// Создает запрос на удаление объекта belon
        /// </summary>
        /// <param name="lib">код БЗ в которой удаляется объект belon</param>
        /// <param name="mode">текущее упоминание в истории, обычно 0</param>
        /// <param name="id">Id объекта</param>
        public FieldsUMKB RemoveBelon(ushort lib, uint id, int mode)
        {
            // A deletion is addressed only by the stored id; it gets no CsvId and does not use the
            // counter, so only branches already stored can be removed this way.
            return new FieldsUMKB()
            {
                Action = DeleteAction,
                Mode = mode,
                Model = BelonModel,
                Lib = lib,
                Id = id
            };
        }
        #endregion

        /// <summary>
        /// Выдает действие над объектом
        /// </summary>
        /// <param name="mode">Действие</param>
        /// <returns>Действие</returns>
        public static string GetAction(ActionMode mode)
        {
            // Maps the action mode to the text sent in the action attribute; these strings must
            // match the knowledge base's spelling exactly.
            switch (mode)
            {
                case ActionMode.Add:
                    {
                        return AddAction;
                    }
                case ActionMode.Update:
                    {
                        return UpdateAction;
                    }
                default:
                    {
                        // Any mode other than add or update, including delete, gives an empty
                        // string; delete records are built with the delete constant directly, as
                        // the branch removal does.
                        return Empty;
                    }
            }
        }
        #endregion
    }
}
