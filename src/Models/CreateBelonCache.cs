/*
 * Groups equal create items so that, once one of them has been created and given an id, the rest
 * can be turned into updates of that entity instead of further creates. FillCache walks create
 * items and the bindings of create and update items, placing each create into the first group
 * whose Pattern IsEqualTo it and indexing it in MapCreateBelonData. AddFieldUMKB links a
 * FieldsUMKB to a create in its group, SetUpdateBelonData on the group records the created id, and
 * GetChangeBelonData then hands back either that update or the original create.
 */
using System;
using System.Collections.Generic;
using SMLite.Models;

using UMKBCoreAPI.Models.Api.Requests.Shared;

using UMUploadFormalizedData.Model.Models.Interfaces;

using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models
{
    public class CreateBelonCache : AElementCache
    {
        public List<CreateBelonCacheElement> CreateBelonCacheElements { get; set; }
            = new List<CreateBelonCacheElement>();

        /// <summary>
        /// Maps each create instance to its group; Dictionary.Add throws if the same instance is
        /// filled twice.
        /// </summary>
        public Dictionary<CreateBelonData, CreateBelonCacheElement> MapCreateBelonData { get; set; }
            = new Dictionary<CreateBelonData, CreateBelonCacheElement>();

        public Dictionary<FieldsUMKB, CreateBelonCacheElement> MapFieldUMKB { get; set; }
            = new Dictionary<FieldsUMKB, CreateBelonCacheElement>();

        #region Override

        public override void FillCache(IBelon ibelon)
        {
            if (ibelon is IBelonConceptData belonB)
            {
                this.Add(belonB);
            }
        }

        #endregion

        #region Methods

        public void AddFieldUMKB(CreateBelonData createBelonData, FieldsUMKB field)
        {
            if (MapCreateBelonData.TryGetValue(createBelonData, out CreateBelonCacheElement createBelonCacheElement))
            {
                if (createBelonCacheElement.AddElementMapFields(createBelonData, field))
                {
                    MapFieldUMKB.Add(field, createBelonCacheElement);
                }
            }
        }

        /// <summary>
        /// Returns the input unchanged, with fieldsUMKB null, unless it is a cached create; in that
        /// case the group chooses between its stored update and the create.
        /// </summary>
        public ChangeBelonData GetChangeBelonData(ChangeBelonData changeBelonData, out FieldsUMKB fieldsUMKB)
        {
            fieldsUMKB = null;
            if (changeBelonData is CreateBelonData createBelonData)
            {
                if (MapCreateBelonData.TryGetValue(createBelonData, out CreateBelonCacheElement createBelonCacheElement))
                {
                    return createBelonCacheElement.GetChangeBelonData(createBelonData, out fieldsUMKB);
                }
            }
            return changeBelonData;
        }
        #endregion

        #region Private Methods

        private void Add(IBelonConceptData belonB)
        {
            if (belonB is CreateBelonData createBelonData)
            {
                CreateBelonCacheElement cache = null;
                foreach (var element in CreateBelonCacheElements)
                {
                    if (element.IsEqual(createBelonData))
                    {
                        cache = element;
                        break;
                    }
                }

                if (cache == null)
                {
                    cache = new CreateBelonCacheElement
                    {
                        Pattern = createBelonData
                    };
                    CreateBelonCacheElements.Add(cache);
                }

                cache.CreateBelonDatas.Add(createBelonData);
                MapCreateBelonData.Add(createBelonData, cache);

                // Each binding of a create is cast to BindingBelonData and its belon added, so
                // nested creates are grouped too.
                if (createBelonData.BindingBelonDatas.Count > 0)
                {
                    foreach (BindingBelonData binding in createBelonData.BindingBelonDatas)
                    {
                        Add(binding.Belon);
                    }
                }
            }

            // Update items are not grouped themselves; only their bound items are searched for
            // creates.
            if (belonB is UpdateBelonData updateBelonData)
            {
                if (updateBelonData.BindingBelonDatas.Count > 0)
                {
                    foreach (var binding in updateBelonData.BindingBelonDatas)
                    {
                        if (binding is BindingBelonData bindingBelon)
                        {
                            Add(bindingBelon.Belon);
                        }
                    }
                }
            }
        }

        #endregion
    }

    public class CreateBelonCacheElement
    {
        public List<CreateBelonData> CreateBelonDatas { get; set; }
            = new List<CreateBelonData>();

        /// <summary>
        /// Set once by SetUpdateBelonData; while it is null the group still yields creates.
        /// </summary>
        public UpdateBelonData UpdateBelonData { get; set; }

        public CreateBelonData Pattern { get; set; }

        private Dictionary<FieldsUMKB, CreateBelonData> MapFields { get; set; }
            = new Dictionary<FieldsUMKB, CreateBelonData>();

        public bool AddElementMapFields(CreateBelonData createBelonData, FieldsUMKB field)
        {
            if (CreateBelonDatas.Contains(createBelonData))
            {
                MapFields.Add(field, createBelonData);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first call whose field was registered in MapFields builds the update, using
        /// that create's Lib and the given id; later calls are ignored. E.g. a registered field
        /// whose create has Lib L, with id 42, gives an update for LibId {L, 42}.
        /// </summary>
        public void SetUpdateBelonData(FieldsUMKB field, uint id)
        {
            if (UpdateBelonData == null)
            {
                if (MapFields.TryGetValue(field, out CreateBelonData createBelonData))
                {
                    UpdateBelonData = new UpdateBelonData(new LibId { Lib = createBelonData.Lib, Id = id });
                }
            }
        }

        /// <summary>
        /// A cached create gets the group's update once one exists, and fieldUMKB stays null on
        /// that path. Otherwise the create itself is returned, with fieldUMKB set to the first key
        /// in MapFields' enumeration, or left null if none was registered.
        /// </summary>
        public ChangeBelonData GetChangeBelonData(CreateBelonData createBelonData, out FieldsUMKB fieldUMKB)
        {
            fieldUMKB = null;
            if (CreateBelonDatas.Contains(createBelonData))
            {
                if (UpdateBelonData != null)
                {
                    return UpdateBelonData;
                }
            }

            if (MapFields.Count > 0)
            {
                fieldUMKB = System.Linq.Enumerable.First(MapFields.Keys);
            }

            return createBelonData;
        }

        /// <summary>
        /// Only create items can match, compared to Pattern through IsEqualTo.
        /// </summary>
        public bool IsEqual(ChangeBelonData changeBelonData)
        {
            if (changeBelonData is CreateBelonData createBelonData)
            {
                if (Pattern.IsEqualTo(createBelonData))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
