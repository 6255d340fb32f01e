/*
 * Turns a keyed set of create, update and remove entries into ordered batches of FieldsUMKB
 * operations, sends each batch to the modelling service and returns one result per key. For each
 * key, FillFieldsWithIBelon passes the entry to the change builder or the remove builder. These
 * builders recurse through parents, bindings, nested bindings, field data and names, share one
 * running counter, and append operations so that a referenced item comes before whatever links to
 * it. UploadAction sends a key's batch, throws on any alert whose code is not 200, hands the
 * response to a result callback, and then updates the ElementCacheManager entries that match the
 * fields it sent. One ElementCacheManager is shared by every key and every call on a manager.
 * Items the cache reports as already built or removed are not emitted again, so the order of keys
 * and calls decides which batch carries each operation.
 */
using SMLite.Models;
using SMCore.Global.Models;
using SMCore.Modeling.Models;
using SMCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMKBRequests.Models.API.Semantic;
using UMUploadFormalizedData.Core.Extensions;
using UMUploadFormalizedData.Core.Models.Cache;
using UMUploadFormalizedData.Core.Models.Extensions.Modelling;
using UMUploadFormalizedData.Core.Models.Extensions.UMUFDModels;
using UMUploadFormalizedData.Core.Models.Interfaces;
using UMUploadFormalizedData.Core.Models.UMKB.Request;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Enums;
using UMUploadFormalizedData.Model.Models.Extension;
using UMUploadFormalizedData.Model.Models.Interfaces;

namespace UMUploadFormalizedData.Core.Models.UploadManages
{
    /// <summary>
    /// Each public call walks every entry of ChangeBelonDatas again and rebuilds its operations;
    /// ElementCacheManager is the state this class itself updates from one entry or call to the
    /// next.
    /// </summary>
    public class ModellingManager
    {
        private ILogTransmitter _logTransmitter;
        private UMKBFieldExtension _umkbFieldExtension;
        /// <summary>
        /// Source of the seroid, level, ontology tool, beloid and binding type lookups; when one of
        /// these lookups returns null, the builders skip the item concerned instead of failing.
        /// </summary>
        private CacheContainer CacheContainer { get; set; }
        /// <summary>
        /// Input entries by key; each key gets exactly one entry in every result dictionary, and
        /// keys are processed in the dictionary's enumeration order.
        /// </summary>
        private Dictionary<ulong, IBelon> ChangeBelonDatas { get; set; }
        /// <summary>
        /// Receives one Modelling request per key that has operations, only from UploadAction;
        /// GetFieldsAction never sends anything.
        /// </summary>
        private IUMUFDTransmitter Transmitter { get; set; }
        /// <summary>
        /// Created once per manager and shared by all keys and calls, so registrations made while
        /// building one key change how later keys and later calls are built.
        /// </summary>
        private ElementCacheManager ElementCacheManager { get; set; } = new ElementCacheManager();

        /// <summary>
        /// Keeps the caller's dictionary itself rather than a copy, so later changes to it show up
        /// in the next call. With disableCache set, FillCaches is not run, but the builders still
        /// register creates and removes in the caches as they go.
        /// </summary>
        public ModellingManager(CacheContainer cacheContainer, IUMUFDTransmitter transmitter, ILogTransmitter logTransmitter, Dictionary<ulong, IBelon> ibelons, UMKBFieldExtension umkbFieldExtension,bool disableCache)
        {
            CacheContainer = cacheContainer;
            Transmitter = transmitter;
            ChangeBelonDatas = ibelons;
            _logTransmitter = logTransmitter;
            if (!disableCache)
            {
                // Pre-fills the caches from the same entries that the public methods will build.
                ElementCacheManager.FillCaches(ibelons);
            }
            _umkbFieldExtension = umkbFieldExtension;
        }

        /// <summary>
        /// Same as the main constructor with caching enabled.
        /// </summary>
        public ModellingManager(CacheContainer cacheContainer, IUMUFDTransmitter transmitter, ILogTransmitter logTransmitter, Dictionary<ulong, IBelon> ibelons, UMKBFieldExtension umkbFieldExtension):this(cacheContainer,transmitter,logTransmitter,ibelons,umkbFieldExtension,false)
        {
        }

        /// <summary>
        /// Builds the operations of every entry without sending them. Building still registers
        /// creates and removes in ElementCacheManager, so a later Upload or UploadInfo on the same
        /// manager builds against those registrations.
        /// </summary>
        public Dictionary<ulong, List<FieldsUMKB>> GetFieldsAction()
        {
            Dictionary<ulong, List<FieldsUMKB>> result = new Dictionary<ulong, List<FieldsUMKB>>();

            foreach (var key in ChangeBelonDatas.Keys)
            {
                // Each key starts its own counter at zero; the builders pass it by ref, so every
                // call made for this entry shares one running value.
                int counter = 0;
                IBelon ibelon = ChangeBelonDatas[key];
                // The out field is not needed here; only the list is reported.
                List<FieldsUMKB> fields = FillFieldsWithIBelon(ref ibelon, ref counter,out FieldsUMKB field);
                if(fields.Count>0)
                {
                    result.Add(key, fields);
                }
                else
                {
                    // A key with no operations is reported as null rather than an empty list, so
                    // callers must null-check each value.
                    result.Add(key, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Shared driver of UploadInfo and Upload. It builds each key's batch as GetFieldsAction
        /// does, sends it, and lets fillDictionaryFunc turn the response, the key's main field, the
        /// whole batch and the possibly replaced entry into the stored value. An alert code other
        /// than 200 throws at once. By then, earlier keys have already been sent and marked in the
        /// caches, and the partly filled result is lost.
        /// </summary>
        private Dictionary<ulong, T> UploadAction<T>(Func<ResponseModeling, FieldsUMKB,List<FieldsUMKB>, IBelon, T> fillDictionaryFunc)
            where T:class
        {
            Dictionary<ulong, T> result = new Dictionary<ulong, T>();

            foreach (var key in ChangeBelonDatas.Keys)
            {
                int counter = 0;
                IBelon ibelon = ChangeBelonDatas[key];
                // ibelon may come back replaced through ref; the replacement, not the dictionary
                // entry, is what fillDictionaryFunc receives, and the dictionary itself is left
                // unchanged.
                List<FieldsUMKB> fields = FillFieldsWithIBelon(ref ibelon, ref counter,out FieldsUMKB field);
                if (fields.Count > 0)
                {
                    // Cache is always set to true. The marking loop below reads the response log
                    // by the same index as the batch, so it relies on the log following the batch
                    // order.
                    ResponseModeling modeling = Transmitter.Modelling(new ModellingRequest()
                    {
                        Cache = true,
                        Modeling = fields.ToFieldsUMKB()
                    });

                    // The single Alert is checked first. When it is absent or has code 200, the
                    // Alerts list is scanned and its first non-200 entry throws with its message.
                    // Either way, a throw leaves this key's cache entries unmarked. Each alert
                    // must be a UMKBRequests Alert, or the cast throws InvalidCastException.
                    if(modeling.Alert!=null && ((UMKBRequests.Models.API.Semantic.Alert)modeling.Alert).code!=200)
                    {
                        throw new Exception( ((UMKBRequests.Models.API.Semantic.Alert)modeling.Alert).message);
                    }
                    else if(modeling.Alerts!=null && modeling.Alerts.Count > 0)
                    {
                        foreach(var alert in modeling.Alerts)
                        {
                            if(((UMKBRequests.Models.API.Semantic.Alert)alert).code!=200)
                            {
                                throw new Exception(((UMKBRequests.Models.API.Semantic.Alert)alert).message);
                            }
                        }
                    }

                    // The callback runs only after every alert check has passed, and before any
                    // cache entry for this key is marked.
                    result.Add(key, fillDictionaryFunc(modeling,field, fields, ibelon));

                    // Marks the cache entries for each field sent in this batch. fields[i] is
                    // paired with modeling.log[i], so when a create is found, the log must have an
                    // entry at that index or the indexing throws.
                    for (int i = 0; i < fields.Count; i++)
                    {
                        // A sent create is handed its field together with the id the response
                        // logged at the same position, converted to uint.
                        if(ElementCacheManager.CreateBelonCache.MapFieldUMKB.TryGetValue(fields[i],out CreateBelonCacheElement createBelonCached))
                        {
                            createBelonCached.SetUpdateBelonData(fields[i],(uint)modeling.log[i].id);
                        }

                        // A field-data operation that was sent is marked as created in the
                        // add-field cache.
                        if (ElementCacheManager.AddFieldCache.MapFieldUMKB.TryGetValue(fields[i],out AddFieldCacheElement addFieldCached))
                        {
                            addFieldCached.SetIsCreate(fields[i]);
                        }

                        // Removals of items and removals of bindings are kept in separate maps,
                        // and each is marked as removed once it has been sent.
                        if(ElementCacheManager.RemoveBelonCache.MapFieldUMKBRemoveBelon.TryGetValue(fields[i],out RemoveBelonElement<RemoveBelonData> removeElement))
                        {
                            removeElement.SetIsRemove(fields[i]);
                        }

                        if(ElementCacheManager.RemoveBelonCache.MapFieldUMKBRemoveBinding.TryGetValue(fields[i], out RemoveBelonElement<RemoveBindingBelonData> removeBindingBelonDataElement))
                        {
                            removeBindingBelonDataElement.SetIsRemove(fields[i]);
                        }
                    }
                }
                else
                {
                    // No operations means no request is sent for this key.
                    result.Add(key, null);
                }
            }
            return result;
        }

        /// <summary>
        /// Uploads every entry and summarises each response as an UploadBelonInfo carrying the
        /// action, name and identifier; keys without operations map to null.
        /// </summary>
        public Dictionary<ulong, UploadBelonInfo> UploadInfo()
        {
            return UploadAction<UploadBelonInfo>(GetUploadBelonInfo);
        }

        /// <summary>
        /// Builds the summary from the entry as it stands after the cache lookup. The name is the
        /// Value of the first entry in Names and stays unset when there are none. A create takes
        /// its LibId from the response log at its own field's position in the batch. An update or
        /// remove reuses the LibId it already carries. Any other entry type gets only the response.
        /// </summary>
        private UploadBelonInfo GetUploadBelonInfo(ResponseModeling responseModeling,FieldsUMKB field,List<FieldsUMKB> fields, IBelon ibelon)
        {
            UploadBelonInfo result = new UploadBelonInfo()
            {
                ResponseModeling = responseModeling
            };

            if (ibelon is ChangeBelonData changeBelonData)
            {
                if (changeBelonData.Names.Count > 0)
                {
                    result.Name = changeBelonData.Names.First().Value;
                }

                if (changeBelonData is CreateBelonData createBelonData)
                {
                    // The create's own field comes after its parent's operations. Example: a new
                    // parent with one name gives the batch [parent add, parent name, child add,
                    // ...], so IndexOf returns 2 and log[2] supplies the child's lib and id.
                    Logsrept log = responseModeling.log[fields.IndexOf(field)];
                    result.Logsrept = log;
                    result.LibId = new SMLite.Models.LibId
                    {
                        Lib = log.lib,
                        Id = (uint)log.id
                    };
                    // Action is one of the literals Create, Update or Remove, and stays unset for
                    // any other entry type.
                    result.Action = "Create";
                }
                else if (changeBelonData is UpdateBelonData updateBelonData)
                {
                    result.LibId = updateBelonData.LibId;
                    result.Action = "Update";
                }
            }
            else
            {
                if (ibelon is RemoveBelonData removeBelonData)
                {
                    result.LibId = removeBelonData.LibId;
                    result.Action = "Remove";
                }
            }

            return result;

        }

        /// <summary>
        /// Uploads every entry and returns the raw response per key, or null for keys with no
        /// operations.
        /// </summary>
        public Dictionary<ulong, ResponseModeling> Upload()
        {
            return UploadAction<ResponseModeling>(GetResponseModeling);
        }

        /// <summary>
        /// Identity callback: stores the response unchanged.
        /// </summary>
        private ResponseModeling GetResponseModeling(ResponseModeling responseModeling,FieldsUMKB field, List<FieldsUMKB> fields, IBelon ibelon)
        {
            return responseModeling;
        }

        /// <summary>
        /// Passes an entry to the change or remove builder. Through ref it writes back the object
        /// the builder ended with, which the change builder may have replaced during its cache
        /// lookup. Any other IBelon type yields an empty list and a null field.
        /// </summary>
        private List<FieldsUMKB> FillFieldsWithIBelon(ref IBelon ibelon, ref int counter,out FieldsUMKB field)
        {
            List<FieldsUMKB> fields = new List<FieldsUMKB>();
            field = null;

            if (ibelon is ChangeBelonData changeBelonData)
            {
                fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonData, ref counter, out field));
                ibelon = changeBelonData;
            }
            else if (ibelon is RemoveBelonData removeBelonData)
            {
                fields.AddRange(FillFieldsWithRemoveBelonDatas(ref removeBelonData, ref counter,out field));
                ibelon = removeBelonData;
            }

            return fields;

        }

        /// <summary>
        /// Appends the operations for one create or update, recursing into parents and bindings.
        /// The cache lookup comes first. When it returns a field, that field is handed back as the
        /// out value and no new operations are appended, so callers link to it instead. For a
        /// create, field ends as the new item's add operation; for an update it stays null.
        /// </summary>
        private List<FieldsUMKB> FillFieldsWithChangeBelonDatas(ref ChangeBelonData changeBelonData, ref int counter,out FieldsUMKB field)
        {
            List<FieldsUMKB> fields = new List<FieldsUMKB>();
            field = null;

            // The lookup may return a different ChangeBelonData than the one passed in; ref
            // carries it back to every caller, and the type tests below act on the returned
            // object.
            changeBelonData = this.ElementCacheManager.CreateBelonCache.GetChangeBelonData(changeBelonData,out FieldsUMKB cachedField);

            if (cachedField!=null)
            {
                field = cachedField;
                return fields;
            }

            if (changeBelonData is CreateBelonData createBelonData)
            {
                // Without a base seroid for the library, or without a level further down, the
                // create produces no operations and field stays null.
                Belon baseSeroid = CacheContainer.GetSeroid(createBelonData.Lib);
                if (baseSeroid != null)
                {
                    Belon libLevel = null;
                    if(createBelonData.Level.HasValue)
                    {
                        // An explicit level is looked up by a combined id built from the constant
                        // 911 and the level number; a miss leaves libLevel null and the create is
                        // skipped.
                        CacheContainer.Levels.TryGetValue(SMLite.Models.LibId.GetULongId(911, (uint)createBelonData.Level), out libLevel);
                    }
                    else
                    {
                        libLevel = CacheContainer.GetDefaultLibLevel(createBelonData.Lib);
                    }

                    if (libLevel != null)
                    {
                        // AddBelon is called in four forms: with or without an explicit Id,
                        // combined with a parent built in this batch, an existing parent given by
                        // LibId, or no parent.
                        if (createBelonData.Id.HasValue)
                        {
                            if (createBelonData.Parrent != null)
                            {
                                // A new parent is built recursively first, so its operations come
                                // before the child's. If the cache already holds the parent,
                                // parentField is the cached field and nothing is appended for it.
                                if (createBelonData.Parrent.Belon is ChangeBelonData changeBelonDataParent)
                                {
                                    fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonDataParent,ref counter,out FieldsUMKB parentField));
                                    field = _umkbFieldExtension.AddBelon("add", (int)createBelonData.Mode, createBelonData.Lib, createBelonData.Id.Value, libLevel.IdB.Id.ToString(), parentField, ref counter, createBelonData.Code);
                                }
                                else if(createBelonData.Parrent.Belon is UMUploadFormalizedData.Model.Models.Extension.LibId libIdParent)
                                {
                                    // An existing parent is passed only as its Id string in the
                                    // last argument, with the four optional slots before it left
                                    // null.
                                    field = _umkbFieldExtension.AddBelon("add", (int)createBelonData.Mode, createBelonData.Lib, createBelonData.Id.Value, libLevel.IdB.Id.ToString(),ref counter, createBelonData.Code, null, null, null, null, libIdParent.Id.ToString());
                                }
                                
                            }
                            else
                            {
                                field = _umkbFieldExtension.AddBelon("add", (int)createBelonData.Mode, createBelonData.Lib,createBelonData.Id.Value,libLevel.IdB.Id.ToString(),ref counter, createBelonData.Code);
                            }
                        }
                        else
                        {
                            // Same three parent cases as above, without an explicit Id.
                            if (createBelonData.Parrent != null)
                            {
                                if (createBelonData.Parrent.Belon is ChangeBelonData changeBelonDataParent)
                                {
                                    fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonDataParent, ref counter,out FieldsUMKB parentField));
                                    field = _umkbFieldExtension.AddBelon("add", (int)createBelonData.Mode, createBelonData.Lib, libLevel.IdB.Id.ToString(),parentField ,ref counter, createBelonData.Code);
                                }
                                else if (createBelonData.Parrent.Belon is UMUploadFormalizedData.Model.Models.Extension.LibId libIdParent)
                                {
                                    field = _umkbFieldExtension.AddBelon("add", (int)createBelonData.Mode, createBelonData.Lib, libLevel.IdB.Id.ToString(), ref counter, createBelonData.Code, null, null, null, null, libIdParent.Id.ToString());
                                }
                            }
                            else
                            {
                                field = _umkbFieldExtension.AddBelon("add", (int)createBelonData.Mode, createBelonData.Lib,libLevel.IdB.Id.ToString(), ref counter, createBelonData.Code);
                            }

                        }
                        // The item's own add operation follows any parent operations and comes
                        // before everything that links to it.
                        fields.Add(field);

                        // Registered before its bindings, field data and names are built, so any
                        // lookup made during those builds already sees this create.
                        ElementCacheManager.CreateBelonCache.AddFieldUMKB(createBelonData,field);

                        // Each binding builds its target first and then the edge that starts from
                        // this create's field.
                        foreach (BindingBelonData bindingBelonData in createBelonData.BindingBelonDatas)
                        {
                            fields.AddRange(FillBindingBelonDataForCreateBelonData(bindingBelonData, createBelonData, baseSeroid, field, ref counter));
                        }

                        // Field data is anchored on the base seroid and the new item's field;
                        // GetFields also receives the add-field cache.
                        foreach (FieldData fieldData in createBelonData.FieldDatas)
                        {
                            fields.AddRange(fieldData.GetFields(CacheContainer,ElementCacheManager.AddFieldCache, _umkbFieldExtension, baseSeroid, field, ref counter));
                        }

                        {
                            // A name without an explicit weight gets "0" if it is first in the
                            // list and "1" otherwise, and nameCounter counts every name, weighted
                            // or not. Example: [A weight 5, B, C] gives "5", "1", "1", while [B,
                            // C] gives "0", "1".
                            int nameCounter = 0;
                            foreach (var nameData in createBelonData.Names)
                            {
                                string weight = null;
                                if (nameData.Weight.HasValue)
                                {
                                    weight = nameData.Weight.Value.ToString();
                                }
                                else
                                {
                                    weight = "1";
                                    if (nameCounter == 0)
                                    {
                                        weight = "0";
                                    }
                                }

                                nameCounter++;
                                // Names attach to the create through its batch field.
                                fields.Add(_umkbFieldExtension.AddName(field, nameData.Value, (int)nameData.Mode, nameData.Language, weight));
                            }
                        }
                    }
                }

            }
            else if (changeBelonData is UpdateBelonData updateBelonData)
            {
                // An update passes through the same base seroid check; a miss yields no
                // operations.
                Belon baseSeroid = CacheContainer.GetSeroid(updateBelonData.LibId.Lib);
                if (baseSeroid != null)
                {
                    // Bindings on an update either add links or remove them; any other IBinding
                    // type is ignored.
                    foreach (IBinding binding in updateBelonData.BindingBelonDatas)
                    {
                        if (binding is BindingBelonData bindingBelonData)
                        {
                            // field is still null here. The called method never reads belonAField
                            // and identifies the source by updateBelonData instead.
                            fields.AddRange(FillBindingBelonDataForUpdateBelonData(bindingBelonData, updateBelonData, baseSeroid, field, ref counter));
                        }
                        else
                        {
                            if (binding is RemoveBindingBelonData removeBindingBelonData)
                            {
                                fields.AddRange(FillRemoveBindingBelonData(removeBindingBelonData,ref counter));
                            }
                        }
                    }

                    foreach (FieldData fieldData in updateBelonData.FieldDatas)
                    {
                        // Update field data is anchored on the item's existing LibId rather than
                        // on a field in the batch.
                        fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, baseSeroid, updateBelonData.LibId, ref counter));
                    }

                    {
                        int nameCounter = 0;
                        foreach (var nameData in updateBelonData.Names)
                        {
                            string weight = null;
                            if (nameData.Weight.HasValue)
                            {
                                weight = nameData.Weight.Value.ToString();
                            }
                            else
                            {
                                weight = "1";
                                if (nameCounter == 0)
                                {
                                    weight = "0";
                                }
                            }

                            nameCounter++;
                            // Names for an update address the item by its Id and Lib, and use the
                            // same weight rule as for creates.
                            fields.Add(_umkbFieldExtension.AddNameMasterId(updateBelonData.LibId.Id, updateBelonData.LibId.Lib, nameData.Value, (int)nameData.Mode, nameData.Language, weight));
                        }
                    }

                }
            }

            return fields;
        }

        /// <summary>
        /// Emits one removal for the item unless the remove cache reports it as already removed,
        /// and registers that removal. It then processes every binding removal whether or not the
        /// item itself was skipped. The out field is null when the item was skipped.
        /// </summary>
        private List<FieldsUMKB> FillFieldsWithRemoveBelonDatas(ref RemoveBelonData removeBelonData, ref int counter,out FieldsUMKB field)
        {

            List<FieldsUMKB> fields = new List<FieldsUMKB>();
            field = null;

            if (!ElementCacheManager.RemoveBelonCache.GetIsRemove(removeBelonData))
            {
                // The item's removal does not take the counter; only the binding removals below
                // pass it on.
                field = _umkbFieldExtension.RemoveBelon(removeBelonData.LibId.Lib, removeBelonData.LibId.Id, (int)removeBelonData.Mode);
                fields.Add(field);
                ElementCacheManager.RemoveBelonCache.AddFieldUMKB(removeBelonData, field);
            }

            foreach (RemoveBindingBelonData removeBindingBelonData in removeBelonData.BindingBelonDatas)
            {
                fields.AddRange(FillRemoveBindingBelonData(removeBindingBelonData, ref counter));
            }

            return fields;
        }

        /// <summary>
        /// Builds a link from a create to the binding's target. The order is: the target's
        /// operations, then the edge found through the ontology tool for the two libraries, then
        /// the edge's field data, then any bindings hanging off the edge. A null tool, beloid or
        /// binding type leaves beloidField null, so only the target's operations are returned.
        /// </summary>
        private List<FieldsUMKB> FillBindingBelonDataForCreateBelonData(BindingBelonData bindingBelonData,CreateBelonData createBelonData, Belon baseSeroid, FieldsUMKB belonAField, ref int counter)
        {

            List<FieldsUMKB> fields = new List<FieldsUMKB>();

            // A target is either change data built in this batch or an existing item given by
            // LibId; any other type appends nothing and builds no edge.
            IBelonConceptData belon = bindingBelonData.Belon;

            FieldsUMKB beloidField = null;
            Belon beloidBelon = null;

            if (belon is ChangeBelonData changeBelonData)
            {
                // The target's operations are added before the link so that the link follows them
                // in the batch. belonBField is null when the target is an update, and cached when
                // the target was already built.
                fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonData, ref counter, out FieldsUMKB belonBField));

                // changeBelonData is tested after the call because the cache lookup inside it may
                // have replaced the object through ref.
                if(changeBelonData is CreateBelonData createBelonDataBelon)
                {
                    Belon ontologyTool = null;
                    // The ontology tool is looked up by source library and target library,
                    // narrowed by the binding's own library when it has one.
                    if (bindingBelonData.Lib.HasValue)
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(createBelonData.Lib, createBelonDataBelon.Lib, bindingBelonData.Lib.Value);
                    }
                    else
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(createBelonData.Lib, createBelonDataBelon.Lib);
                    }

                    if (ontologyTool != null)
                    {
                        beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                        Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                        String valueALib = null;
                        String valueBLib = null;
                        String valueCLib = null;
                        String valueDLib = null;

                        // The four value strings start as null and are filled by the binding from
                        // the ontology tool before the edge is built.
                        bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                        if (beloidBelon != null && baseSeroid != null && bindingType != null)
                        {
                            // Update bindings are routed to the GetEdge reached through
                            // UpdateBindingBelonData; all others use BindingBelonData's. The
                            // source is this create's field, and the target is the field returned
                            // by the builder above, which may be a cached one.
                            if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                            {
                                beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, belonBField, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                            else
                            {
                                beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, belonBField, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }

                            fields.Add(beloidField);

                            foreach (var fieldData in bindingBelonData.FieldDatas)
                            {
                                // Field data on the edge is anchored on the beloid's IdB and on
                                // the edge field.
                                fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                            }
                        }
                    }
                }
                else if(changeBelonData is UpdateBelonData updateBelonDataB)
                {
                    // An update target has no field in the batch, so GetEdge receives the update
                    // object itself as the target.
                    Belon ontologyTool = null;
                    if (bindingBelonData.Lib.HasValue)
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(createBelonData.Lib, updateBelonDataB.LibId.Lib, bindingBelonData.Lib.Value);
                    }
                    else
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(createBelonData.Lib, updateBelonDataB.LibId.Lib);
                    }

                    if (ontologyTool != null)
                    {
                        beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                        Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                        String valueALib = null;
                        String valueBLib = null;
                        String valueCLib = null;
                        String valueDLib = null;

                        bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                        if (beloidBelon != null && baseSeroid != null && bindingType != null)
                        {
                           if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                            {
                                beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, updateBelonDataB, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                            else
                            {
                                beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, updateBelonDataB, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                           
                            fields.Add(beloidField);

                            foreach (var fieldData in bindingBelonData.FieldDatas)
                            {
                                fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                            }
                        }
                    }
                }

            }
            else if (belon is UMUploadFormalizedData.Model.Models.Extension.LibId libId)
            {
                // An existing target given by LibId appends no target operations and is passed to
                // GetEdge as the LibId.
                Belon ontologyTool = null;
                if (bindingBelonData.Lib.HasValue)
                {
                    ontologyTool = CacheContainer.GetOntologyTool(createBelonData.Lib, libId.Lib, bindingBelonData.Lib.Value);
                }
                else
                {
                    ontologyTool = CacheContainer.GetOntologyTool(createBelonData.Lib, libId.Lib);
                }

                if (ontologyTool != null)
                {
                    beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                    Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                    String valueALib = null;
                    String valueBLib = null;
                    String valueCLib = null;
                    String valueDLib = null;

                    bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                    if (beloidBelon != null && baseSeroid != null && bindingType != null)
                    {
                        
                        if(bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                        {
                            beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension,  beloidBelon, bindingType, belonAField, libId, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                        }
                        else
                        {
                            beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, libId, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                        }
                        fields.Add(beloidField);

                        foreach (var fieldData in bindingBelonData.FieldDatas)
                        {
                            fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                        }
                    }
                }
            }

            //Procesar los IBinding

            if (beloidField != null && beloidBelon != null && bindingBelonData.BindingBelonDatas != null && bindingBelonData.BindingBelonDatas.Count > 0)
            {
                // Nested bindings use this binding as owner, its beloid as owner beloid and its
                // edge field as the source; they run only when an edge was built here.
                foreach (BindingBelonData item in bindingBelonData.BindingBelonDatas)
                {
                    fields.AddRange(FillBindingBelonDataForBindingBelonData(item, bindingBelonData, beloidBelon, beloidField, ref counter));
                }
            }

            return fields;
        }

        /// <summary>
        /// Mirrors FillBindingBelonDataForCreateBelonData for a source that already exists.
        /// Ontology tools are looked up from the update's LibId.Lib, and GetEdge receives
        /// updateBelonData as the source instead of a field. belonAField is never read.
        /// </summary>
        private List<FieldsUMKB> FillBindingBelonDataForUpdateBelonData(BindingBelonData bindingBelonData,UpdateBelonData updateBelonData, Belon baseSeroid, FieldsUMKB belonAField, ref int counter)
        {
            List<FieldsUMKB> fields = new List<FieldsUMKB>();

            IBelonConceptData belon = bindingBelonData.Belon;

            FieldsUMKB beloidField = null;
            Belon beloidBelon = null;

            if (belon is ChangeBelonData changeBelonData)
            {
                // Same target-first order as for creates; changeBelonData may come back replaced,
                // and the type tests follow the returned object.
                fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonData, ref counter, out FieldsUMKB belonBField));

                if (changeBelonData is CreateBelonData createBelonDataBelon)
                {
                    Belon ontologyTool = null;
                    if (bindingBelonData.Lib.HasValue)
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(updateBelonData.LibId.Lib, createBelonDataBelon.Lib, bindingBelonData.Lib.Value);
                    }
                    else
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(updateBelonData.LibId.Lib, createBelonDataBelon.Lib);
                    }

                    if (ontologyTool != null)
                    {
                        beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                        Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                        String valueALib = null;
                        String valueBLib = null;
                        String valueCLib = null;
                        String valueDLib = null;

                        bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                        if (beloidBelon != null && baseSeroid != null && bindingType != null)
                        {
                            if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                            {
                                // The source is the update itself; the target is the new target's
                                // field, which may be a cached one.
                                beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, updateBelonData, belonBField,ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                            else
                            {
                                beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, updateBelonData, belonBField,ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }

                            fields.Add(beloidField);

                            foreach (var fieldData in bindingBelonData.FieldDatas)
                            {
                                fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                            }
                        }
                    }
                }
                else if (changeBelonData is UpdateBelonData updateBelonDataB)
                {
                    Belon ontologyTool = null;
                    if (bindingBelonData.Lib.HasValue)
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(updateBelonData.LibId.Lib, updateBelonDataB.LibId.Lib, bindingBelonData.Lib.Value);
                    }
                    else
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(updateBelonData.LibId.Lib, updateBelonDataB.LibId.Lib);
                    }

                    if (ontologyTool != null)
                    {
                        beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                        Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                        String valueALib = null;
                        String valueBLib = null;
                        String valueCLib = null;
                        String valueDLib = null;

                        bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                        if (beloidBelon != null && baseSeroid != null && bindingType != null)
                        {
                            if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                            {
                                // Both ends already exist, so GetEdge receives the two update
                                // objects.
                                beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, updateBelonData, updateBelonDataB, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                            else
                            {
                                beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, updateBelonData, updateBelonDataB, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }

                            fields.Add(beloidField);

                            foreach (var fieldData in bindingBelonData.FieldDatas)
                            {
                                fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                            }
                        }
                    }
                }


            }
            else if (belon is UMUploadFormalizedData.Model.Models.Extension.LibId libId)
            {
                Belon ontologyTool = null;
                if (bindingBelonData.Lib.HasValue)
                {
                    ontologyTool = CacheContainer.GetOntologyTool(updateBelonData.LibId.Lib, libId.Lib, bindingBelonData.Lib.Value);
                }
                else
                {
                    ontologyTool = CacheContainer.GetOntologyTool(updateBelonData.LibId.Lib, libId.Lib);
                }

                if (ontologyTool != null)
                {
                    beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                    Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                    String valueALib = null;
                    String valueBLib = null;
                    String valueCLib = null;
                    String valueDLib = null;

                    bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                    if (beloidBelon != null && baseSeroid != null && bindingType != null)
                    {
                        if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                        {
                            beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension,  beloidBelon, bindingType, updateBelonData, libId, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                        }
                        else
                        {
                            beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, updateBelonData, libId, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                        }

                        fields.Add(beloidField);

                        foreach (var fieldData in bindingBelonData.FieldDatas)
                        {
                            fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                        }
                    }
                }
            }

            //Procesar los IBinding

            if (beloidField != null && beloidBelon != null && bindingBelonData.BindingBelonDatas != null && bindingBelonData.BindingBelonDatas.Count > 0)
            {
                // Same nesting step as for creates; this binding's edge field becomes the source
                // of each nested binding.
                foreach (BindingBelonData item in bindingBelonData.BindingBelonDatas)
                {
                    fields.AddRange(FillBindingBelonDataForBindingBelonData(item, bindingBelonData, beloidBelon, beloidField, ref counter));
                }
            }

            return fields;
        }

        /// <summary>
        /// Builds a binding that hangs off another binding's edge. belonAField is the owner's edge
        /// field, and ontology tools are looked up from owner.Lib. owner.Lib must have a value, or
        /// reading Value throws InvalidOperationException. This method does not walk
        /// bindingBelonData.BindingBelonDatas, so nesting stops one level below a top-level
        /// binding.
        /// </summary>
        private List<FieldsUMKB> FillBindingBelonDataForBindingBelonData(BindingBelonData bindingBelonData, BindingBelonData owner, Belon ownerBeloid, FieldsUMKB belonAField, ref int counter)
        {
            List<FieldsUMKB> fields = new List<FieldsUMKB>();

            IBelonConceptData belon = bindingBelonData.Belon;

            FieldsUMKB beloidField = null;
            Belon beloidBelon = null;

            if (belon is ChangeBelonData changeBelonData)
            {
                fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonData, ref counter, out FieldsUMKB belonBField));

                if (changeBelonData is CreateBelonData createBelonDataBelon)
                {
                    Belon ontologyTool = null;
                    if (bindingBelonData.Lib.HasValue)
                    {
                        // owner.Lib stands in for the source library, so the owner binding's
                        // library decides which ontology tool applies.
                        ontologyTool = CacheContainer.GetOntologyTool(owner.Lib.Value, createBelonDataBelon.Lib, bindingBelonData.Lib.Value);
                    }
                    else
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(owner.Lib.Value, createBelonDataBelon.Lib);
                    }

                    if (ontologyTool != null)
                    {
                        beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                        Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                        String valueALib = null;
                        String valueBLib = null;
                        String valueCLib = null;
                        String valueDLib = null;

                        bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                        // ownerBeloid takes the place of the base seroid in this null check and is
                        // not used anywhere else.
                        if (beloidBelon != null && ownerBeloid != null && bindingType != null)
                        {
                            if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                            {
                                beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, belonBField, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                            else
                            {
                                beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, belonBField, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }

                            fields.Add(beloidField);

                            foreach (var fieldData in bindingBelonData.FieldDatas)
                            {
                                fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                            }
                        }
                    }
                }
                else if (changeBelonData is UpdateBelonData updateBelonDataB)
                {
                    Belon ontologyTool = null;
                    if (bindingBelonData.Lib.HasValue)
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(owner.Lib.Value, updateBelonDataB.LibId.Lib, bindingBelonData.Lib.Value);
                    }
                    else
                    {
                        ontologyTool = CacheContainer.GetOntologyTool(owner.Lib.Value, updateBelonDataB.LibId.Lib);
                    }

                    if (ontologyTool != null)
                    {
                        beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                        Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                        String valueALib = null;
                        String valueBLib = null;
                        String valueCLib = null;
                        String valueDLib = null;

                        bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                        if (beloidBelon != null && ownerBeloid != null && bindingType != null)
                        {
                            if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                            {
                                beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, updateBelonDataB, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }
                            else
                            {
                                beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, updateBelonDataB, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                            }

                            fields.Add(beloidField);

                            foreach (var fieldData in bindingBelonData.FieldDatas)
                            {
                                fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                            }
                        }
                    }
                }

            }
            else if (belon is UMUploadFormalizedData.Model.Models.Extension.LibId libId)
            {
                Belon ontologyTool = null;
                if (bindingBelonData.Lib.HasValue)
                {
                    ontologyTool = CacheContainer.GetOntologyTool(owner.Lib.Value, libId.Lib, bindingBelonData.Lib.Value);
                }
                else
                {
                    ontologyTool = CacheContainer.GetOntologyTool(owner.Lib.Value, libId.Lib);
                }

                if (ontologyTool != null)
                {
                    beloidBelon = CacheContainer.GetBeloid(ontologyTool);
                    Belon bindingType = CacheContainer.GetBindingType(ontologyTool);

                    String valueALib = null;
                    String valueBLib = null;
                    String valueCLib = null;
                    String valueDLib = null;

                    bindingBelonData.GetBindingBelonDataValueABCD(CacheContainer, ontologyTool, ref valueALib, ref valueBLib, ref valueCLib, ref valueDLib);

                    if (beloidBelon != null && ownerBeloid != null && bindingType != null)
                    {
                        if (bindingBelonData is UpdateBindingBelonData updateBindingBelonDataBelon)
                        {
                            beloidField = updateBindingBelonDataBelon.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, libId, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                        }
                        else
                        {
                            beloidField = bindingBelonData.GetEdge(_umkbFieldExtension, beloidBelon, bindingType, belonAField, libId, ref counter, valueALib, valueBLib, valueCLib, valueDLib);
                        }

                        fields.Add(beloidField);

                        foreach (var fieldData in bindingBelonData.FieldDatas)
                        {
                            fields.AddRange(fieldData.GetFields(CacheContainer, ElementCacheManager.AddFieldCache, _umkbFieldExtension, beloidBelon.IdB, beloidField, ref counter));
                        }
                    }
                }
            }

            return fields;

        }

        /// <summary>
        /// Removes a binding. First come the operations for its target, either a removal or a
        /// change, then the binding's own removal unless the remove cache reports it as already
        /// removed. In that case only the target's operations are returned. The target's out field
        /// is not used.
        /// </summary>
        private List<FieldsUMKB> FillRemoveBindingBelonData(RemoveBindingBelonData removeBindingBelonData, ref int counter)
        {
            List<FieldsUMKB> fields = new List<FieldsUMKB>();

            IRemoveConceptData belon = removeBindingBelonData.Belon;

            if (belon is RemoveBelonData removeBelonData)
            {
                // A removed target runs its own removal and its binding removals before this
                // binding's removal is appended.
                fields.AddRange(FillFieldsWithRemoveBelonDatas(ref removeBelonData, ref counter,out FieldsUMKB field));
            }
            else if (belon is ChangeBelonData changeBelonData)
            {
                // A change target is built like any other create or update, so its operations come
                // before the binding removal.
                fields.AddRange(FillFieldsWithChangeBelonDatas(ref changeBelonData, ref counter, out FieldsUMKB field));
            }

            if(!ElementCacheManager.RemoveBelonCache.GetIsRemove(removeBindingBelonData))
            {
                // The binding is removed through RemoveBelon using its own LibId, and the removal
                // is then registered with the remove cache together with its field.
                FieldsUMKB belonField = _umkbFieldExtension.RemoveBelon(removeBindingBelonData.LibId.Lib, removeBindingBelonData.LibId.Id, (int)removeBindingBelonData.Mode);

                fields.Add(belonField);
                ElementCacheManager.RemoveBelonCache.AddFieldUMKB(removeBindingBelonData, belonField);
            }

            return fields;
        }
    }
}
