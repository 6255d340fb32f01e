/*
 * Groups the field data of update items so that equal fields aimed at the same LibId share one
 * group, and tracks whether any field of a group has been created. FillCache walks an update item
 * and its nested bindings, adding each field to a matching or new group and indexing it in
 * MapFieldData. Callers then register FieldsUMKB values with AddFieldUMKB, mark a group created
 * through its element's SetIsCreate, and ask GetIsCreated about any field of that group.
 */
using System;
using System.Collections.Generic;
using SMLite.Models;

using UMKBCoreAPI.Models.Api.Requests.Shared;

using UMUploadFormalizedData.Model.Models.Interfaces;

using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models
{
    public class AddFieldCache : AElementCache
    {
        /// <summary>
        /// One entry per distinct group, searched linearly when a new field arrives.
        /// </summary>
        public List<AddFieldCacheElement> AddFieldCacheElements { get; set; }
            = new List<AddFieldCacheElement>();

        /// <summary>
        /// Maps each FieldData instance to its group; Dictionary.Add throws if the same instance is
        /// added twice, so each field may be filled only once.
        /// </summary>
        public Dictionary<FieldData, AddFieldCacheElement> MapFieldData { get; set; }
            = new Dictionary<FieldData, AddFieldCacheElement>();

        public Dictionary<FieldsUMKB, AddFieldCacheElement> MapFieldUMKB { get; set; }
            = new Dictionary<FieldsUMKB, AddFieldCacheElement>();

        public override void FillCache(IBelon ibelon)
        {
            if (ibelon is IBelonConceptData belonB)
            {
                this.Add(belonB);
            }
        }

        /// <summary>
        /// Registers field only when fieldData is already cached and belongs to the group found for
        /// it; an unknown fieldData is ignored, and a repeated field throws from Dictionary.Add.
        /// </summary>
        public void AddFieldUMKB(FieldData fieldData, FieldsUMKB field)
        {
            if (MapFieldData.TryGetValue(fieldData, out AddFieldCacheElement addFieldCacheElement))
            {
                if (addFieldCacheElement.AddElementMapFields(fieldData, field))
                {
                    MapFieldUMKB.Add(field, addFieldCacheElement);
                }
            }
        }

        /// <summary>
        /// True only when fieldData is cached and its group has been marked created; e.g. two
        /// updates of the same LibId with equal fields share one group, so marking either makes
        /// both report true.
        /// </summary>
        public bool GetIsCreated(FieldData fieldData)
        {
            if (MapFieldData.TryGetValue(fieldData, out AddFieldCacheElement addFieldCacheElement))
            {
                return addFieldCacheElement.GetIsCreated(fieldData);
            }
            return false;
        }

        private void Add(IBelonConceptData belonB)
        {
            if (belonB is UpdateBelonData updateBelonData)
            {
                foreach (var fieldData in updateBelonData.FieldDatas)
                {
                    AddFieldCacheElement addFieldCacheElement = null;
                    foreach (var element in AddFieldCacheElements)
                    {
                        // The type check comes first, so IsEqualTo is only asked to compare fields
                        // of the same concrete type.
                        if (element.PatternFieldData.GetType() == fieldData.GetType())
                        {
                            if (element.IsEqual(updateBelonData, fieldData))
                            {
                                addFieldCacheElement = element;
                                break;
                            }
                        }
                    }

                    if (addFieldCacheElement == null)
                    {
                        addFieldCacheElement = new AddFieldCacheElement
                        {
                            Pattern = updateBelonData.LibId,
                            PatternFieldData = fieldData
                        };
                        AddFieldCacheElements.Add(addFieldCacheElement);
                    }

                    addFieldCacheElement.FieldDatas.Add(fieldData);
                    MapFieldData.Add(fieldData, addFieldCacheElement);
                }
                // Recurses into bound items so fields of nested updates join the same groups;
                // bindings without a belon, or of another shape, are skipped.
                if (updateBelonData.BindingBelonDatas.Count > 0)
                {
                    foreach (var binding in updateBelonData.BindingBelonDatas)
                    {
                        if (binding is IBinding<IBelonConceptData> bindingConcept)
                        {
                            var belon = bindingConcept.Belon;
                            if (belon != null)
                            {
                                Add(belon);
                            }
                        }
                    }
                }
            }
        }
    }

    public class AddFieldCacheElement
    {
        /// <summary>
        /// One-way flag: set by SetIsCreate and never cleared here.
        /// </summary>
        private bool IsCreated { get; set; }

        public FieldData PatternFieldData { get; set; }

        public LibId Pattern { get; set; }

        public List<FieldData> FieldDatas { get; set; } = new List<FieldData>();

        public Dictionary<FieldsUMKB, FieldData> MapFields { get; set; } = new Dictionary<FieldsUMKB, FieldData>();

        public bool AddElementMapFields(FieldData fieldData, FieldsUMKB field)
        {
            if (FieldDatas.Contains(fieldData))
            {
                MapFields.Add(field, fieldData);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the group created only if field was registered through AddElementMapFields; an
        /// unregistered field leaves it unchanged.
        /// </summary>
        public void SetIsCreate(FieldsUMKB field)
        {
            if (!IsCreated && MapFields.ContainsKey(field))
            {
                IsCreated = true;
            }
        }

        public bool GetIsCreated(FieldData fieldData)
        {
            if (IsCreated && FieldDatas.Contains(fieldData))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A match needs an update item with the same Lib and Id as Pattern and a field that
        /// IsEqualTo PatternFieldData; any other ChangeBelonData returns false.
        /// </summary>
        public bool IsEqual(ChangeBelonData changeBelonData, FieldData fieldData)
        {
            if(changeBelonData is UpdateBelonData updateBelonData)
            {
                if (updateBelonData.LibId.Lib == Pattern.Lib && updateBelonData.LibId.Id == Pattern.Id && PatternFieldData.IsEqualTo(fieldData))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
