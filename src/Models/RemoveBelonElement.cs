/*
 * Groups removable items, maps field keys to them, and flags the whole group as removed once any
 * mapped field is marked. Callers fill RemoveDatas, map fields, call SetIsRemove, then ask
 * GetChangeBelonData whether an item shares that removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models
{
    public class RemoveBelonElement<TRemove> where TRemove: RemoveData
    {
        public List<TRemove> RemoveDatas { get; set; } = new List<TRemove>();

        Dictionary<FieldsUMKB, TRemove> MapFields { get; set; } = new Dictionary<FieldsUMKB, TRemove>();

        public TRemove Pattern { get; set; }
        public bool AddElementMapFields(TRemove removeData, FieldsUMKB field)
        {
            // Only items already in RemoveDatas get mapped; Add throws if the field is already
            // mapped.
            if (RemoveDatas.Contains(removeData))
            {
                MapFields.Add(field, removeData);
                return true;
            }
            return false;

        }

        public void SetIsRemove(FieldsUMKB field)
        {
            // Unmapped fields leave the flag unchanged, and nothing here clears it.
            if (MapFields.ContainsKey(field))
            {
                this.IsRemoved = true;
            }
        }

        public bool GetChangeBelonData(TRemove removeData)
        {
            if (RemoveDatas.Contains(removeData) && IsRemoved)
            {

                return true;

            }
            return false;
        }
        public bool IsEqual(TRemove removeData)
        {
            // Pattern must be set before this call.
            if (Pattern.IsEqualTo(removeData))
            {
                return true;
            }
            return false;
        }
        public bool IsRemoved { get; set; }

    }
}
