/*
 * Groups remove items and remove-binding items into equality groups so that a removal shared by
 * several equal items can be tracked once per group. FillCache walks update items through their
 * bindings and remove items through theirs, following nested belons in both directions, so
 * removals at any depth are found. Each kind keeps a list of groups, a map from each instance to
 * its group, and a map from registered FieldsUMKB values to groups, fed by the AddFieldUMKB
 * overloads. GetIsRemove asks the group of a cached item for its state and answers false for
 * anything not cached.
 */
using System.Collections.Generic;
using SMLite.Models;

using UMKBCoreAPI.Models.Api.Requests.Shared;

using UMUploadFormalizedData.Model.Models.Interfaces;

using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models
{
    public class RemoveBelonDataCache : AElementCache
    {
        #region RemoveBelon

        public List<RemoveBelonElement<RemoveBelonData>> RemoveBelonCacheElements { get; set; }
            = new List<RemoveBelonElement<RemoveBelonData>>();

        /// <summary>
        /// Dictionary.Add throws if the same remove instance is reached twice while filling.
        /// </summary>
        public Dictionary<RemoveBelonData, RemoveBelonElement<RemoveBelonData>> MapRemoveBelonData { get; set; }
            = new Dictionary<RemoveBelonData, RemoveBelonElement<RemoveBelonData>>();

        public Dictionary<FieldsUMKB, RemoveBelonElement<RemoveBelonData>> MapFieldUMKBRemoveBelon { get; set; }
            = new Dictionary<FieldsUMKB, RemoveBelonElement<RemoveBelonData>>();

        #endregion
        #region RemoveBinding

        /// <summary>
        /// Groups and maps for remove-binding items, kept apart from those for remove items.
        /// </summary>
        public List<RemoveBelonElement<RemoveBindingBelonData>> RemoveBindingCacheElements { get; set; }
            = new List<RemoveBelonElement<RemoveBindingBelonData>>();

        public Dictionary<RemoveBindingBelonData, RemoveBelonElement<RemoveBindingBelonData>> MapRemoveBindingData { get; set; }
            = new Dictionary<RemoveBindingBelonData, RemoveBelonElement<RemoveBindingBelonData>>();

        public Dictionary<FieldsUMKB, RemoveBelonElement<RemoveBindingBelonData>> MapFieldUMKBRemoveBinding { get; set; }
            = new Dictionary<FieldsUMKB, RemoveBelonElement<RemoveBindingBelonData>>();

        #endregion

        #region Override

        public override void FillCache(IBelon ibelon)
        {
            Add(ibelon);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Registers field against the group of a cached remove item when the group accepts it;
        /// unknown items are ignored.
        /// </summary>
        public void AddFieldUMKB(RemoveBelonData removeBelonData, FieldsUMKB field)
        {
            if (MapRemoveBelonData.TryGetValue(removeBelonData, out RemoveBelonElement<RemoveBelonData> removeBelonElement))
            {
                if (removeBelonElement.AddElementMapFields(removeBelonData, field))
                {
                    MapFieldUMKBRemoveBelon.Add(field, removeBelonElement);
                }
            }
        }

        /// <summary>
        /// Same as the remove overload, but for remove-binding items and their own maps.
        /// </summary>
        public void AddFieldUMKB(RemoveBindingBelonData removeBindingData, FieldsUMKB field)
        {
            if (MapRemoveBindingData.TryGetValue(removeBindingData, out RemoveBelonElement<RemoveBindingBelonData> removeBindingDataElement))
            {
                if (removeBindingDataElement.AddElementMapFields(removeBindingData, field))
                {
                    MapFieldUMKBRemoveBinding.Add(field, removeBindingDataElement);
                }
            }
        }

        /// <summary>
        /// False for items never filled; otherwise the group's answer for this item.
        /// </summary>
        public bool GetIsRemove(RemoveBelonData removeBelonData)
        {
            if (MapRemoveBelonData.TryGetValue(removeBelonData, out RemoveBelonElement<RemoveBelonData> removeBelonElement))
            {
                return removeBelonElement.GetChangeBelonData(removeBelonData);
            }

            return false;
        }

        public bool GetIsRemove(RemoveBindingBelonData removeBindingBelonData)
        {
            if (MapRemoveBindingData.TryGetValue(removeBindingBelonData, out RemoveBelonElement<RemoveBindingBelonData> removeBindingElement))
            {
                return removeBindingElement.GetChangeBelonData(removeBindingBelonData);
            }
            return false;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Update items are searched only through their bindings: bound belons are walked again and
        /// remove bindings are grouped, while any other item that is an IRemoveConceptData goes to
        /// the remove path.
        /// </summary>
        private void Add(IBelon ibelon)
        {
            if(ibelon is UpdateBelonData updateBelonData)
            {
                foreach (var binding in updateBelonData.BindingBelonDatas)
                {
                    if (binding is BindingBelonData bindingBelonData && bindingBelonData.Belon is IBelon belon)
                    {
                        Add(belon);
                    }
                    else if (binding is RemoveBindingBelonData removeBindingData)
                    {
                        Add(removeBindingData);
                    }
                }
            }
            else if(ibelon is IRemoveConceptData removeConceptData)
            {
                Add(removeConceptData);
            }
        }

        /// <summary>
        /// Only RemoveBelonData is grouped here; other IRemoveConceptData kinds are dropped.
        /// </summary>
        private void Add(IRemoveConceptData belonB)
        {
            if (belonB is RemoveBelonData removeBelonData)
            {
                RemoveBelonElement<RemoveBelonData> removeBelonElement = null;
                foreach (var element in RemoveBelonCacheElements)
                {
                    // Linear search for the first group the element reports equal; a new group
                    // takes this item as its Pattern.
                    if (element.IsEqual(removeBelonData))
                    {
                        removeBelonElement = element;
                        break;
                    }
                }

                if (removeBelonElement == null)
                {
                    removeBelonElement = new RemoveBelonElement<RemoveBelonData>
                    {
                        Pattern = removeBelonData
                    };
                    RemoveBelonCacheElements.Add(removeBelonElement);
                }

                removeBelonElement.RemoveDatas.Add(removeBelonData);
                MapRemoveBelonData.Add(removeBelonData, removeBelonElement);

                if (removeBelonData.BindingBelonDatas.Count > 0)
                {
                    // Every binding of a remove item is cast to RemoveBindingBelonData, so the
                    // binding list of a remove is expected to hold only those.
                    foreach (RemoveBindingBelonData binding in removeBelonData.BindingBelonDatas)
                    {
                        Add(binding);
                    }
                }
            }
        }

        /// <summary>
        /// Groups a remove binding the same way remove items are grouped, then follows the item it
        /// points to.
        /// </summary>
        private void Add(RemoveBindingBelonData removeBindingData)
        {
            RemoveBelonElement<RemoveBindingBelonData> removeBindingElement = null;
            foreach (var element in RemoveBindingCacheElements)
            {
                if (element.IsEqual(removeBindingData))
                {
                    removeBindingElement = element;
                    break;
                }
            }

            if (removeBindingElement == null)
            {
                removeBindingElement = new RemoveBelonElement<RemoveBindingBelonData>
                {
                    Pattern = removeBindingData
                };
                RemoveBindingCacheElements.Add(removeBindingElement);
            }

            removeBindingElement.RemoveDatas.Add(removeBindingData);
            MapRemoveBindingData.Add(removeBindingData, removeBindingElement);

            // The cast to IBelon selects the Add(IBelon) overload, so an update at the far end of
            // the binding is searched through its own bindings.
            if (removeBindingData.Belon is ChangeBelonData changeBelon)
            {
                this.Add((IBelon)changeBelon);
            }
            else
            {
                // A bound remove item is grouped directly.
                if(removeBindingData.Belon is IRemoveConceptData remove)
                {
                    this.Add(remove);
                }
            }
        }
        #endregion
    }
}
