/*
 * Removes from pending update records every field whose value the knowledge base already stores,
 * so that only fields that actually change stay in the update. GetUpdateBelonDatas first gathers
 * update records by walking change records, their binding records and their parents. Filter then
 * runs four steps in a fixed order on one fresh DataContainer. It files the update records and the
 * qualifying binding records, resolves binding types per lib and level from the cache, and asks
 * the semantic service for each binding's link id, dropping bindings left without one. It then
 * queries every field type by request key and deletes the matching fields from the records
 * themselves. A service answer with a code other than "200" is logged as a warning and that batch
 * is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UMKBRequests.Models;
using UMUploadFormalizedData.Core.Methods.Extensions;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Extension;
using UMUploadFormalizedData.Model.Models.Interfaces;
using Belon = SMLite.Models.Belon;
using LibId = SMLite.Models.LibId;
using MLibId = UMUploadFormalizedData.Model.Models.Extension.LibId;

namespace UMUploadFormalizedData.Core.Models.Process.Filter
{
    /// <summary>
    /// Keeps no state besides the uploader, whose cache, transmitters, converter and logger every
    /// step uses. Each Filter call builds its own container, so one instance can serve several
    /// calls.
    /// </summary>
    public class ExistFieldsFilter
    {
        private readonly Uploader _uploader;

        public ExistFieldsFilter(Uploader uploader)
        {
            _uploader = uploader;
        }

        /// <summary>
        /// Collects the update records reachable from those dictionary values that are change
        /// records; values of other IBelon kinds contribute nothing. No step removes repeats, so a
        /// record reached along two paths, such as a parent shared by two children that are both in
        /// the dictionary, appears once per path.
        /// </summary>
        public List<UpdateBelonData> GetUpdateBelonDatas(Dictionary<ulong, IBelon> ibelon)
        {
            List<UpdateBelonData> updateBelonDatas = new List<UpdateBelonData>();

            // Iterates a copied key list in the dictionary's enumeration order, which becomes the
            // order of the returned records.
            List<ulong> keys = ibelon.Keys.ToList();
            foreach (ulong key in keys)
            {
                if (ibelon[key] is ChangeBelonData changeBelonData)
                {
                    updateBelonDatas.AddRange(GetUpdateBelonDatas(changeBelonData));
                }
            }

            return updateBelonDatas;
        }

        /// <summary>
        /// Depth-first walk: first the record itself if it is an update record, then every binding
        /// whose bound Belon is a change record, then the parent's Belon if it is a change record.
        /// A change record that is not an update adds nothing itself but still leads on to its
        /// bindings and its parent.
        /// </summary>
        private List<UpdateBelonData> GetUpdateBelonDatas(ChangeBelonData changeBelonData)
        {
            List<UpdateBelonData> updateBelonDatas = new List<UpdateBelonData>();

            if (changeBelonData is UpdateBelonData updateBelon)
                updateBelonDatas.Add(updateBelon);

            if (changeBelonData.BindingBelonDatas.Count > 0)
            {
                // OfType skips binding entries of other kinds, so only BindingBelonData links are
                // followed.
                foreach (BindingBelonData bindingBelonData in changeBelonData.BindingBelonDatas.OfType<BindingBelonData>())
                {
                    if (bindingBelonData.Belon is ChangeBelonData changeBindingBelonData)
                    {
                        updateBelonDatas.AddRange(GetUpdateBelonDatas(changeBindingBelonData));
                    }
                } 
            }

            // Following the parent means a child brings its parent's updates into the result even
            // when the parent is not among the dictionary values.
            if (changeBelonData.Parrent != null)
            {
                if (changeBelonData.Parrent.Belon is ChangeBelonData changeParentBelonData)
                {
                    updateBelonDatas.AddRange(GetUpdateBelonDatas(changeParentBelonData));
                }
            }

            return updateBelonDatas;
        }

        /// <summary>
        /// Builds a multi-line warning that names this class and the method label given by the
        /// caller, and hands it to the uploader's log transmitter.
        /// </summary>
        private void SendWarning(string method, string message)
        {
            _uploader.LogTransmitter.LogWarning("Service: Uploader" +
                "\nClass: " + nameof(ExistFieldsFilter) +
                "\nMethod: " + method +
                "\nAler message: " + message);
        }

        /// <summary>
        /// The steps depend on each other's output. FillRequestDatas fills BindingTypes, which the
        /// semantic request uses as its level list. Bindings get their link id, or are dropped,
        /// before CheckFieldsDatas reads request keys. The result is delivered only by mutation:
        /// matched fields are removed from the records passed in.
        /// </summary>
        public void Filter(List<UpdateBelonData> updateBelonDatas)
        {
            var dataContainer = GetDataContainer(updateBelonDatas);
            FillRequestDatas(dataContainer);
            FillBindingBelonDatasUlongId(dataContainer);
            CheckFieldsDatas(dataContainer);
        }

        /// <summary>
        /// Files each update record that has fields. For every update record, whether or not it has
        /// fields itself, it also files its plain BindingBelonData entries that qualify. How Add
        /// indexes these entries into libDatas, Fields, FilterIdB and BindingBelonDatas is decided
        /// by DataContainer.
        /// </summary>
        private DataContainer GetDataContainer(List<UpdateBelonData> updateBelonDatas)
        {
            DataContainer dataContainer = new DataContainer();
            foreach (var updateBelonData in updateBelonDatas)
            {
                if (updateBelonData.FieldDatas.Count > 0)
                {
                    dataContainer.Add(
                        new UpdateBelonDataDatas
                        {
                            UpdateBelonData = updateBelonData
                        });
                }

                if (updateBelonData.BindingBelonDatas.Count > 0)
                {
                    foreach (var bindingBelonData in updateBelonData.BindingBelonDatas)
                    {
                        // Bindings in any mode other than NotChange, bindings whose Belon is a
                        // CreateBelonData, and bindings without fields are never filed. None of
                        // their fields are compared, so all of them stay in the update.
                        if (bindingBelonData is BindingBelonData standardBindingBelonData
                            && standardBindingBelonData.Mode == UMUploadFormalizedData.Model.Models.Enums.BelonDataMode.NotChange
                            && !(standardBindingBelonData.Belon is CreateBelonData)
                            && standardBindingBelonData.FieldDatas.Count > 0)
                        {
                            dataContainer.Add(
                                new BindingBelonDataDatas
                                {
                                    UpdateBelonData = updateBelonData,
                                    BindingBelonData = standardBindingBelonData
                                });
                        }
                    }
                }
            }

            return dataContainer;
        }

        /// <summary>
        /// Turns the lib and level indexes gathered by the container into binding type ids per lib
        /// in BindingTypes. A level with listed indexes is looked up once per index, while a level
        /// with an empty list is looked up as a whole. Lookups that return null are skipped. Each
        /// type id is added to a lib's list at most once.
        /// </summary>
        private void FillRequestDatas(DataContainer dataContainer)
        {
            foreach (var lib in dataContainer.libDatas.Keys)
            {
                Dictionary<ushort, List<ushort>> levels = dataContainer.libDatas[lib].First;

                foreach (var level in levels.Keys)
                {
                    if (levels[level].Count > 0)
                    {
                        foreach (var index in levels[level])
                        {
                            // Example: lib 3 with levels {1: [4, 7], 2: []} makes three lookups,
                            // (3, 1, 4), (3, 1, 7) and (3, 2). If two of them resolve to the same
                            // binding type id, BindingTypes[3] holds that id only once.
                            if (_uploader.CacheContainer.GetOntologyTool(lib, level, index) is var belon && belon != null)
                            {
                                Belon semanticTool = _uploader.CacheContainer.GetBindingType(belon);

                                // A lib's list is created on first use. A lib whose lookups all
                                // return null therefore gets no BindingTypes entry, and the next
                                // step never sends a request for it.
                                if (!dataContainer.BindingTypes.TryGetValue(lib, out List<ushort> bindingTypes))
                                    dataContainer.BindingTypes.Add(lib, bindingTypes = new List<ushort>());

                                if (!bindingTypes.Contains((ushort)semanticTool.IdB.Id))
                                    bindingTypes.Add((ushort)semanticTool.IdB.Id);
                            }
                        }
                    }
                    else
                    {
                        // Same handling as the indexed branch, except that the cache resolves the
                        // level as a whole.
                        if (_uploader.CacheContainer.GetOntologyTool(lib, level) is var belon && belon != null)
                        {
                            Belon semanticTool = _uploader.CacheContainer.GetBindingType(belon);

                            if (!dataContainer.BindingTypes.TryGetValue(lib, out List<ushort> bindingTypes))
                                dataContainer.BindingTypes.Add(lib, bindingTypes = new List<ushort>());

                            if (!bindingTypes.Contains((ushort)semanticTool.IdB.Id))
                                bindingTypes.Add((ushort)semanticTool.IdB.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each lib that has binding types, asks the semantic service for links one step deep
        /// from the lib's collected ids. Each filed binding gets the id of the link that joins its
        /// key to the concept its Belon points to. Afterwards every binding entry whose _LibId is
        /// still null is taken out of the container, so the field checks never build requests for
        /// it.
        /// </summary>
        private void FillBindingBelonDatasUlongId(DataContainer dataContainer)
        {
            foreach (var lib in dataContainer.BindingTypes.Keys)
            {
                // Second holds the ids sent as libid. A lib with binding types but no ids sends no
                // request, and its bindings get no link id here.
                var idBsLong = dataContainer.libDatas[lib].Second;

                if (idBsLong.Count > 0)
                {
                    // The request carries BindingTypes[lib] as the level list and FilterIdB[lib]
                    // as SelectLongIDB, and every id is converted to its string form for libid.
                    var response = _uploader.Transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
                    {
                        lib = new List<ushort> { lib },
                        level = dataContainer.BindingTypes[lib],
                        libid = idBsLong.ToList(x => x.ToString()),
                        SelectLongIDB = dataContainer.FilterIdB[lib],
                        deep = 1,
                        route = 1
                    });

                    // When the request fails, no binding of this lib receives an id in this pass.
                    if (response.alerts.code == "200")
                    {
                        foreach (var link in response.graph)
                        {
                            // Only links of type 0 whose ida is a key of BindingBelonDatas are
                            // used; the link's idb then selects which binding under that key the
                            // link belongs to.
                            if (link.type == 0 && dataContainer.BindingBelonDatas.TryGetValue(link.ida, out List<BindingBelonDataDatas> bindingBelonDatas))
                            {
                                foreach (var binding in bindingBelonDatas)
                                {
                                    // A binding matches when the packed id built from its Belon's
                                    // ConceptLib and ConceptId equals idb. Only the first match
                                    // takes the link id. If two bindings under one key point at
                                    // the same concept, every matching link lands on the first,
                                    // and the second is left without an id.
                                    if (LibId.GetULongId(binding.BindingBelonData.Belon.ConceptLib, binding.BindingBelonData.Belon.ConceptId.Value) == link.idb)
                                    {
                                        binding._LibId = new LibId
                                        {
                                            ULongId = link.id
                                        };
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Builds a comma-separated list of the lib's levels for the warning, for
                        // example levels 2 and 5 give "Levels: [2, 5]".
                        string levels = "";
                        List<ushort> checkLevel = new List<ushort>();

                        foreach (var level in dataContainer.BindingTypes[lib])
                        {
                            if (!checkLevel.Contains(level))
                            {
                                if (levels != "")
                                {
                                    levels += ", ";
                                }
                                levels += level.ToString();
                            }
                        }

                        SendWarning("CheckValueListFields", 
                                    "Message: " + response.alerts.message +
                                    $"\nLib: {lib}" +                           
                                    "\nLevels: [" + levels + "]");
                    }
                }
            }

            // Removal goes through the container rather than this list, so that every index
            // DataContainer keeps for the entry can be cleared.
            foreach (var idB in dataContainer.BindingBelonDatas.Keys)
            {
                foreach (var bindingBelonData in dataContainer.BindingBelonDatas[idB])
                {
                    if (bindingBelonData._LibId == null)
                    {
                        dataContainer.Remove(bindingBelonData);
                    }
                }
            }
        }

        /// <summary>
        /// Groups the filed field owners by request key, builds one key list per field type, and
        /// then runs the six type checks. Each type check sends its keys in list order and reads
        /// response row i as the answer for key i. The lists must therefore keep their build order
        /// and must not be sorted or deduplicated differently afterwards.
        /// </summary>
        private void CheckFieldsDatas(DataContainer dataContainer)
        {
            List<ulong> valueListLibIds = new List<ulong>();
            List<ulong> varCharLibIds = new List<ulong>();
            List<ulong> datesLibIds = new List<ulong>();
            List<ulong> doublesLibIds = new List<ulong>();
            List<ulong> booleansLibIds = new List<ulong>();
            List<ulong> descriptionsLibIds = new List<ulong>();

            // Ключ - LibId.ULongId (ключ реквеста).
            Dictionary<ulong, List<UpdateBelonDataDatas>> map 
                = new Dictionary<ulong, List<UpdateBelonDataDatas>>();

            // Each field owner is filed under its request key. Owners that share a key share one
            // row of every response. Each key is added to a type's request list once, when an
            // owner has fields of that type.
            foreach (var updateBelonDatas in dataContainer.Fields.Keys)
            {
                #region Формирование реквестной карты fields

                // Example: owners A and B with ULongId 10 and owner C with ULongId 20 give map
                // {10: [A, B], 20: [C]}. If only B has date fields, datesLibIds becomes [10], and
                // row 0 of the date response is checked against B and also against A, whose date
                // list is empty.
                if (!map.TryGetValue(updateBelonDatas.LibId.ULongId, out List<UpdateBelonDataDatas> keyOwners))
                    map.Add(updateBelonDatas.LibId.ULongId, keyOwners = new List<UpdateBelonDataDatas>());

                keyOwners.Add(updateBelonDatas);

                #endregion

                #region Заполнение реквестов

                FieldsContainer fieldContainer = dataContainer.Fields[updateBelonDatas];
                ulong ulongId = updateBelonDatas.LibId.ULongId;

                if (fieldContainer.ValueFields.Count > 0 && !valueListLibIds.Contains(ulongId))
                    valueListLibIds.Add(ulongId);

                if (fieldContainer.VarCharFields.Count > 0 && !varCharLibIds.Contains(ulongId))
                    varCharLibIds.Add(ulongId);

                if (fieldContainer.DateFields.Count > 0 && !datesLibIds.Contains(ulongId))
                    datesLibIds.Add(ulongId);

                if (fieldContainer.DoubleFields.Count > 0 && !doublesLibIds.Contains(ulongId))
                    doublesLibIds.Add(ulongId);

                if (fieldContainer.BooleanFields.Count > 0 && !booleansLibIds.Contains(ulongId))
                    booleansLibIds.Add(ulongId);

                if (fieldContainer.DescriptionFields.Count > 0 && !descriptionsLibIds.Contains(ulongId))
                    descriptionsLibIds.Add(ulongId);

                #endregion
            }

            // Each check sends its own request. A failure in one type only logs a warning, and the
            // other types are still checked. All fields of the failed type stay in the update.
            CheckValueListFields(valueListLibIds, dataContainer, map);
            CheckVarChars(varCharLibIds, dataContainer, map);
            CheckDates(datesLibIds, dataContainer, map);
            CheckDoubles(doublesLibIds, dataContainer, map);
            CheckBooleans(booleansLibIds, dataContainer, map);
            CheckDescriptions(descriptionsLibIds, dataContainer, map);
        }

        /// <summary>
        /// Sends the keys that own list-valued fields, asking for existing entries only. Each field
        /// whose code and value match an entry in its key's response row is removed. On code "200"
        /// the response is read as one row per key, in the same order as ulongIds. map[ulongIds[i]]
        /// then ties row i back to every owner filed under that key.
        /// </summary>
        private void CheckValueListFields(List<ulong> ulongIds, DataContainer dataContainer, Dictionary<ulong, List<UpdateBelonDataDatas>> map)
        {
            if (ulongIds.Count > 0)
            {
                var response = _uploader.UmkbApiInterface.Umkb.GetValue(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds
                {
                    LongIds = ulongIds,
                    ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.OnlyExsist
                });

                if (response.Alert.Code == "200")
                {
                    // The loop runs over the rows actually returned. If fewer rows come back than
                    // keys were sent, the fields of the remaining keys are not checked and stay in
                    // place.
                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        foreach (UpdateBelonDataDatas updateBelonDataFieldDatas in map[ulongIds[i]])
                        {
                            // checkedResponseFields starts empty for each owner. One stored entry
                            // can cancel at most one field per owner, yet the same entry can
                            // cancel a field in each of several owners that share the key.
                            List<ValueField> checkFields = dataContainer.Fields[updateBelonDataFieldDatas].ValueFields;

                            List<UMKBCoreAPI.Models.DataBase.FieldsValue> checkedResponseFields
                                = new List<UMKBCoreAPI.Models.DataBase.FieldsValue>();

                            for (int k = 0; k < checkFields.Count; k++)
                            {
                                ValueField checkField = checkFields[k];

                                // The field's own Code is used when present. Otherwise the code is
                                // looked up in the cache by the field's ULongId. A field with
                                // neither, or whose id is missing from the cache, gets no code and
                                // is never removed.
                                string fieldCode = null;
                                if (!string.IsNullOrEmpty(checkField.Code))
                                {
                                    fieldCode = checkField.Code;
                                }
                                else
                                {
                                    if (checkField.ULongId != null)
                                    {
                                        _uploader.CacheContainer.FieldCodes.TryGetValue(checkField.ULongId.Value, out fieldCode);
                                    }
                                }

                                if (!string.IsNullOrEmpty(fieldCode))
                                {
                                    foreach (UMKBCoreAPI.Models.DataBase.FieldsValue responseField in response.Result[i])
                                    {
                                        // An entry that already cancelled a field is skipped,
                                        // using Equals of the response type. Example: the upload
                                        // has two fields "Color" set to red and the store holds
                                        // one such entry; the first field is removed and the
                                        // second is kept.
                                        if (!checkedResponseFields.Contains(responseField)
                                            && fieldCode == responseField.Field
                                            && CheckValueField(checkField, responseField))
                                        {
                                            // Removing the current item shifts the rest down, and
                                            // k-- makes the loop look at the same index again.
                                            // With fields [a, b, c], removing a at k = 0 sets k to
                                            // -1, the loop raises it to 0, and b is checked next.
                                            // Removing the field from the owner's own Fields is
                                            // what the caller of Filter sees.
                                            checkFields.Remove(checkField);
                                            k--;
                                            updateBelonDataFieldDatas.Fields.Remove(checkField);
                                            checkedResponseFields.Add(responseField);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Lists each lib packed into the keys once for the warning. Keys from libs 3,
                    // 3 and 8 give "Libs: [3, 8]".
                    string libs = "";
                    List<ushort> checkLibs = new List<ushort>();

                    foreach (var ulongid in ulongIds)
                    {
                        ushort lib = LibId.ExtractLibFromULongId(ulongid);
                        if (!checkLibs.Contains(lib))
                        {
                            checkLibs.Add(lib);

                            if (libs != "")
                            {
                                libs += ", ";
                            }
                            libs += lib.ToString();
                        }
                    }

                    SendWarning("CheckValueListFields", 
                                "Message: " + response.Alert.Message + 
                                "\nLibs: [" + libs + "]");
                }
            }
        }

        /// <summary>
        /// A stored entry matches when all four numeric values and both concept references agree
        /// exactly. A second chance applies only when the uploaded Lib_1 is an MLibId, the stored
        /// entry has Lib1 and Id1, and the stored Value1 is present. In that case the uploaded
        /// Value_1 must parse as a double, and the converter must carry it from Lib_1 to the stored
        /// unit and yield exactly Value1. This fallback ignores values 2 to 4 and Lib_2.
        /// </summary>
        private bool CheckValueField(ValueField checkField, UMKBCoreAPI.Models.DataBase.FieldsValue responseField)
        {
            if (CheckValue(checkField.Value.Value_1, responseField.Value1)
                && CheckValue(checkField.Value.Value_2, responseField.Value2)
                && CheckValue(checkField.Value.Value_3, responseField.Value3)
                && CheckValue(checkField.Value.Value_4, responseField.Value4)
                && CheckLibId(checkField.Value.Lib_1, responseField.Lib1, responseField.Id1)
                && CheckLibId(checkField.Value.Lib_2, responseField.Lib2, responseField.Id2))
            {
                return true;
            }

            if (checkField.Value.Lib_1 is MLibId mLibId)
            {
                if (responseField.Lib1 != null && responseField.Id1 != null)
                {
                    // Example: an uploaded Value_1 of "1000" under an MLibId, with a stored
                    // Lib1/Id1 that differs. If the converter returns 1 and Value1 is 1, the field
                    // counts as existing. A null result or any other number means no match.
                    // Parsing uses the current culture.
                    if (responseField.Value1 != null && double.TryParse(checkField.Value.Value_1, out double checkValue1))
                    {
                        var value = _uploader.Converter.Convert(mLibId.ULongId, LibId.GetULongId(responseField.Lib1.Value, responseField.Id1.Value),checkValue1);

                        if (value != null && value.Value == responseField.Value1.Value)
                            return true;

                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Both values absent counts as equal, and only one absent counts as different. Otherwise
        /// the stored double is formatted with the current culture's default format and compared as
        /// text. So "5" matches 5.0 but "5.0" does not, and the decimal separator must be the one
        /// that culture uses.
        /// </summary>
        private bool CheckValue(string checkValue, double? responseValue)
        {
            if (checkValue != null || responseValue != null)
            {
               if (checkValue != null && responseValue != null)
               {
                    return checkValue == responseValue.Value.ToString();
               }
               else
               {
                    return false;
               }   
            }

            return true;
        }

        /// <summary>
        /// Treats the references as equal when all three are absent, and also when the uploaded
        /// reference is absent and the stored pair is lib 56 with id 342. In every other case, the
        /// uploaded reference must have a ConceptId, the stored lib and id must both be present,
        /// and both lib and id must be equal.
        /// </summary>
        private bool CheckLibId(IConceptData checkConceptData, ushort? responseLib, uint? responseId)
        {
            if (checkConceptData != null || responseLib != null || responseId != null)
            {
                if (!((checkConceptData == null) && (responseLib != null) && (responseId != null) && (responseLib.Value == 56) && (responseId.Value == 342)))
                {
                    if (checkConceptData != null)
                    {
                        if (checkConceptData.ConceptId != null &&  responseLib != null && responseId != null && checkConceptData.ConceptLib == responseLib.Value)
                        {
                            return checkConceptData.ConceptId.Value == responseId.Value;
                        }
                        
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            } 

            return true;
        }

        /// <summary>
        /// Follows the same flow as CheckValueListFields for text fields, with a plain ==
        /// comparison. A field is dropped when its code matches and its Value equals the stored
        /// Value of an entry not yet used for this owner.
        /// </summary>
        private void CheckVarChars(List<ulong> ulongIds, DataContainer dataContainer, Dictionary<ulong, List<UpdateBelonDataDatas>> map)
        {
            if (ulongIds.Count > 0)
            {
                // Only keys that own text fields are sent, so row i of this response belongs to
                // varCharLibIds[i] and not to the index of any other type's list.
                var response = _uploader.UmkbApiInterface.Umkb.GetVarcharDB(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds
                {
                    LongIds = ulongIds,
                    ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.OnlyExsist
                });

                if (response.Alert.Code == "200")
                {
                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        // Every owner that shares the key is checked against the same row, and
                        // each owner gets its own record of used entries.
                        foreach (UpdateBelonDataDatas updateBelonDataFieldDatas in map[ulongIds[i]])
                        {
                            List<VarCharField> checkFields = dataContainer.Fields[updateBelonDataFieldDatas].VarCharFields;
                            List<UMKBCoreAPI.Models.DataBase.FieldsVarchar> checkedResponseFields
                                = new List<UMKBCoreAPI.Models.DataBase.FieldsVarchar>();

                            for (int k = 0; k < checkFields.Count; k++)
                            {
                                VarCharField checkField = checkFields[k];

                                string fieldCode = null;
                                if (!string.IsNullOrEmpty(checkField.Code))
                                {
                                    fieldCode = checkField.Code;
                                }
                                else
                                {
                                    if (checkField.ULongId != null)
                                    {
                                        _uploader.CacheContainer.FieldCodes.TryGetValue(checkField.ULongId.Value, out fieldCode);
                                    }
                                }

                                if (!string.IsNullOrEmpty(fieldCode))
                                {
                                    foreach (UMKBCoreAPI.Models.DataBase.FieldsVarchar responseField in response.Result[i])
                                    {
                                        if (!checkedResponseFields.Contains(responseField)
                                            && fieldCode == responseField.Field
                                            && checkField.Value == responseField.Value)
                                        {
                                            // Removes the field from both the container's text
                                            // list and the owner's Fields. Decrementing k keeps
                                            // the next field, now shifted to this index, from
                                            // being skipped.
                                            checkFields.Remove(checkField);
                                            k--;
                                            updateBelonDataFieldDatas.Fields.Remove(checkField);
                                            checkedResponseFields.Add(responseField);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A failed request leaves every text field of these keys in the update; the
                    // warning lists each distinct lib once.
                    string libs = "";
                    List<ushort> checkLibs = new List<ushort>();

                    foreach (var ulongid in ulongIds)
                    {
                        ushort lib = LibId.ExtractLibFromULongId(ulongid);
                        if (!checkLibs.Contains(lib))
                        {
                            checkLibs.Add(lib);

                            if (libs != "")
                            {
                                libs += ", ";
                            }
                            libs += lib.ToString();
                        }
                    }

                    SendWarning("CheckVarChars", 
                                "Message: " + response.Alert.Message +
                                "\nLibs: [" + libs + "]");
                }
            }
        }

        /// <summary>
        /// Follows the same flow for date fields, matching on code and on == between the uploaded
        /// and stored Value. Whatever precision both values carry must agree exactly for a field to
        /// be dropped.
        /// </summary>
        private void CheckDates(List<ulong> ulongIds, DataContainer dataContainer, Dictionary<ulong, List<UpdateBelonDataDatas>> map)
        {
            if (ulongIds.Count > 0)
            {
                // The keys come from datesLibIds, whose order fixes which response row belongs to
                // which key.
                var response = _uploader.UmkbApiInterface.Umkb.GetDate(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds
                {
                    LongIds = ulongIds,
                    ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.OnlyExsist
                });

                if (response.Alert.Code == "200")
                {
                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        // Owners filed under the same request key share this row, and each owner
                        // keeps its own list of entries already used.
                        foreach (UpdateBelonDataDatas updateBelonDataFieldDatas in map[ulongIds[i]])
                        {
                            List<DateField> checkFields = dataContainer.Fields[updateBelonDataFieldDatas].DateFields;
                            List<UMKBCoreAPI.Models.DataBase.FieldsDate> checkedResponseFields
                                = new List<UMKBCoreAPI.Models.DataBase.FieldsDate>();

                            for (int k = 0; k < checkFields.Count; k++)
                            {
                                DateField checkField = checkFields[k];

                                string fieldCode = null;
                                if (!string.IsNullOrEmpty(checkField.Code))
                                {
                                    fieldCode = checkField.Code;
                                }
                                else
                                {
                                    if (checkField.ULongId != null)
                                    {
                                        _uploader.CacheContainer.FieldCodes.TryGetValue(checkField.ULongId.Value, out fieldCode);
                                    }
                                }

                                if (!string.IsNullOrEmpty(fieldCode))
                                {
                                    foreach (UMKBCoreAPI.Models.DataBase.FieldsDate responseField in response.Result[i])
                                    {
                                        if (!checkedResponseFields.Contains(responseField)
                                            && fieldCode == responseField.Field
                                            && checkField.Value == responseField.Value)
                                        {
                                            // Deletes the matched date field from the container
                                            // list and from the owner, then steps k back so the
                                            // loop revisits this index.
                                            checkFields.Remove(checkField);
                                            k--;
                                            updateBelonDataFieldDatas.Fields.Remove(checkField);
                                            checkedResponseFields.Add(responseField);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // On failure every date field of these keys stays pending; the warning names
                    // each lib once, in first-seen order.
                    string libs = "";
                    List<ushort> checkLibs = new List<ushort>();

                    foreach (var ulongid in ulongIds)
                    {
                        ushort lib = LibId.ExtractLibFromULongId(ulongid);
                        if (!checkLibs.Contains(lib))
                        {
                            checkLibs.Add(lib);

                            if (libs != "")
                            {
                                libs += ", ";
                            }
                            libs += lib.ToString();
                        }
                    }

                    SendWarning("CheckDates", 
                                "Message: " + response.Alert.Message +
                                "\nLibs: [" + libs + "]");
                }
            }
        }

        /// <summary>
        /// Follows the same flow for numeric fields, comparing Value with ==. A stored number that
        /// differs from the uploaded one in any digit, however small, keeps the field in the
        /// update.
        /// </summary>
        private void CheckDoubles(List<ulong> ulongIds, DataContainer dataContainer, Dictionary<ulong, List<UpdateBelonDataDatas>> map)
        {
            if (ulongIds.Count > 0)
            {
                // The keys come from doublesLibIds, so row i answers doublesLibIds[i].
                var response = _uploader.UmkbApiInterface.Umkb.GetDouble(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds
                {
                    LongIds = ulongIds,
                    ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.OnlyExsist
                });

                if (response.Alert.Code == "200")
                {
                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        // Each owner under the key is checked against this row with a fresh record
                        // of entries already used.
                        foreach (UpdateBelonDataDatas updateBelonDataFieldDatas in map[ulongIds[i]])
                        {
                            List<DoubleField> checkFields = dataContainer.Fields[updateBelonDataFieldDatas].DoubleFields;
                            List<UMKBCoreAPI.Models.DataBase.FieldsDouble> checkedResponseFields
                                = new List<UMKBCoreAPI.Models.DataBase.FieldsDouble>();

                            for (int k = 0; k < checkFields.Count; k++)
                            {
                                DoubleField checkField = checkFields[k];

                                string fieldCode = null;
                                if (!string.IsNullOrEmpty(checkField.Code))
                                {
                                    fieldCode = checkField.Code;
                                }
                                else
                                {
                                    if (checkField.ULongId != null)
                                    {
                                        _uploader.CacheContainer.FieldCodes.TryGetValue(checkField.ULongId.Value, out fieldCode);
                                    }
                                }

                                if (!string.IsNullOrEmpty(fieldCode))
                                {
                                    foreach (UMKBCoreAPI.Models.DataBase.FieldsDouble responseField in response.Result[i])
                                    {
                                        if (!checkedResponseFields.Contains(responseField)
                                            && fieldCode == responseField.Field
                                            && checkField.Value == responseField.Value)
                                        {
                                            // A matched numeric field leaves both lists, and k--
                                            // keeps the following field from being skipped.
                                            checkFields.Remove(checkField);
                                            k--;
                                            updateBelonDataFieldDatas.Fields.Remove(checkField);
                                            checkedResponseFields.Add(responseField);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // All numeric fields of these keys stay pending after a failed request; each
                    // lib appears once in the warning.
                    string libs = "";
                    List<ushort> checkLibs = new List<ushort>();

                    foreach (var ulongid in ulongIds)
                    {
                        ushort lib = LibId.ExtractLibFromULongId(ulongid);
                        if (!checkLibs.Contains(lib))
                        {
                            checkLibs.Add(lib);

                            if (libs != "")
                            {
                                libs += ", ";
                            }
                            libs += lib.ToString();
                        }
                    }

                    SendWarning("CheckDoubles", 
                                "Message: " + response.Alert.Message +
                                "\nLibs: [" + libs + "]");
                }
            }
        }

        /// <summary>
        /// Follows the same flow for boolean fields. A field is dropped when its code matches and
        /// its Value equals, by ==, the Value of a stored entry not yet used for this owner.
        /// </summary>
        private void CheckBooleans(List<ulong> ulongIds, DataContainer dataContainer, Dictionary<ulong, List<UpdateBelonDataDatas>> map)
        {
            if (ulongIds.Count > 0)
            {
                // The keys come from booleansLibIds, which fixes the row order of this response.
                var response = _uploader.UmkbApiInterface.Umkb.GetBoolean(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds
                {
                    LongIds = ulongIds,
                    ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.OnlyExsist
                });

                if (response.Alert.Code == "200")
                {
                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        // Every owner that shares the key reads the same row, with its own record
                        // of used entries.
                        foreach (UpdateBelonDataDatas updateBelonDataFieldDatas in map[ulongIds[i]])
                        {
                            List<BooleanField> checkFields = dataContainer.Fields[updateBelonDataFieldDatas].BooleanFields;
                            List<UMKBCoreAPI.Models.DataBase.FieldsBoolean> checkedResponseFields
                                = new List<UMKBCoreAPI.Models.DataBase.FieldsBoolean>();

                            for (int k = 0; k < checkFields.Count; k++)
                            {
                                BooleanField checkField = checkFields[k];

                                string fieldCode = null;
                                if (!string.IsNullOrEmpty(checkField.Code))
                                {
                                    fieldCode = checkField.Code;
                                }
                                else
                                {
                                    if (checkField.ULongId != null)
                                    {
                                        _uploader.CacheContainer.FieldCodes.TryGetValue(checkField.ULongId.Value, out fieldCode);
                                    }
                                }

                                if (!string.IsNullOrEmpty(fieldCode))
                                {
                                    foreach (UMKBCoreAPI.Models.DataBase.FieldsBoolean responseField in response.Result[i])
                                    {
                                        if (!checkedResponseFields.Contains(responseField)
                                            && fieldCode == responseField.Field
                                            && checkField.Value == responseField.Value)
                                        {
                                            // The matched boolean field is removed from the
                                            // container list and from the owner, and the index
                                            // steps back to recheck this position.
                                            checkFields.Remove(checkField);
                                            k--;
                                            updateBelonDataFieldDatas.Fields.Remove(checkField);
                                            checkedResponseFields.Add(responseField);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // After a failure all boolean fields of these keys remain; the warning lists
                    // each lib once.
                    string libs = "";
                    List<ushort> checkLibs = new List<ushort>();

                    foreach (var ulongid in ulongIds)
                    {
                        ushort lib = LibId.ExtractLibFromULongId(ulongid);
                        if (!checkLibs.Contains(lib))
                        {
                            checkLibs.Add(lib);

                            if (libs != "")
                            {
                                libs += ", ";
                            }
                            libs += lib.ToString();
                        }
                    }

                    SendWarning("CheckBooleans", 
                                "Message: " + response.Alert.Message +
                                "\nLibs: [" + libs + "]");
                }
            }
        }

        /// <summary>
        /// Follows the same flow for description fields, but compares the Text of the uploaded
        /// field with the Text of the stored entry rather than a Value.
        /// </summary>
        private void CheckDescriptions(List<ulong> ulongIds, DataContainer dataContainer, Dictionary<ulong, List<UpdateBelonDataDatas>> map)
        {
            if (ulongIds.Count > 0)
            {
                // The keys come from descriptionsLibIds, so row i of this response belongs to
                // descriptionsLibIds[i].
                var response = _uploader.UmkbApiInterface.Umkb.GetDescriptionsDB(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds
                {
                    LongIds = ulongIds,
                    ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.OnlyExsist
                });

                if (response.Alert.Code == "200")
                {
                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        // Each owner under this key is matched against the row separately, so one
                        // stored description can cancel a field in each of them.
                        foreach (UpdateBelonDataDatas updateBelonDataFieldDatas in map[ulongIds[i]])
                        {
                            List<DescriptionField> checkFields = dataContainer.Fields[updateBelonDataFieldDatas].DescriptionFields;
                            List<UMKBCoreAPI.Models.DataBase.FieldsDescriptions> checkedResponseFields
                                = new List<UMKBCoreAPI.Models.DataBase.FieldsDescriptions>();

                            for (int k = 0; k < checkFields.Count; k++)
                            {
                                DescriptionField checkField = checkFields[k];

                                string fieldCode = null;
                                if (!string.IsNullOrEmpty(checkField.Code))
                                {
                                    fieldCode = checkField.Code;
                                }
                                else
                                {
                                    if (checkField.ULongId != null)
                                    {
                                        _uploader.CacheContainer.FieldCodes.TryGetValue(checkField.ULongId.Value, out fieldCode);
                                    }
                                }

                                if (!string.IsNullOrEmpty(fieldCode))
                                {
                                    foreach (UMKBCoreAPI.Models.DataBase.FieldsDescriptions responseField in response.Result[i])
                                    {
                                        if (!checkedResponseFields.Contains(responseField)
                                            && fieldCode == responseField.Field
                                            && checkField.Text == responseField.Text)
                                        {
                                            // The matched description is removed from both lists,
                                            // and k-- keeps the loop on this index so the next
                                            // description is not skipped.
                                            checkFields.Remove(checkField);
                                            k--;
                                            updateBelonDataFieldDatas.Fields.Remove(checkField);
                                            checkedResponseFields.Add(responseField);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A failed request keeps every description of these keys in the update. The
                    // warning labels the batch with its distinct libs.
                    string libs = "";
                    List<ushort> checkLibs = new List<ushort>();

                    foreach (var ulongid in ulongIds)
                    {
                        ushort lib = LibId.ExtractLibFromULongId(ulongid);
                        if (!checkLibs.Contains(lib))
                        {
                            checkLibs.Add(lib);

                            if (libs != "")
                            {
                                libs += ", ";
                            }
                            libs += lib.ToString();
                        }
                    }

                    SendWarning("CheckDescriptions", 
                                "Message: " + response.Alert.Message +
                                "\nLibs: [" + libs + "]");
                }
            }
        }
    }
}
