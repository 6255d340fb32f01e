/*
 * Builds one edge field for a binding update by handing the binding's action, mode, code and
 * endpoints to UMKBFieldExtension.AddEdge. Every overload takes two endpoints, A and B, in one of
 * several forms: a ready FieldsUMKB, an UpdateBelonData whose LibId is split into Lib and Id
 * strings, or a bare LibId. The binding type's Value_A decides the order of the endpoints: 0.0 or
 * above 1.0 keeps A before B, exactly 1.0 swaps them, and anything else throws. The counter is
 * passed by ref through every call, so AddEdge can change it and the caller sees the result.
 */
using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMUploadFormalizedData.Core.Models.Extensions.Modelling;
using UMUploadFormalizedData.Model.Models;
using SMLite.Models;

namespace UMUploadFormalizedData.Core.Models.Extensions.UMUFDModels
{
    /// <summary>
    /// The overloads differ only in how each endpoint is passed. The other AddEdge arguments are
    /// the same in all of them: the action from GetAction, the mode cast to int, beloidEdge.IdB.Id
    /// cast to ushort, the binding's LibId.Id, and the binding type's IdB.Id as a string.
    /// </summary>
    public static class UpdateBindingBelonDataExtension
    {
        #region --AllLocalFields--
        /// <summary>
        /// Both endpoints are existing FieldsUMKB values and are passed to AddEdge unchanged, only
        /// reordered.
        /// </summary>
        public static FieldsUMKB GetEdge(this UpdateBindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge
            , FieldsUMKB belonAField, FieldsUMKB belonBField, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            // Value_A is a double tested by exact equality, so only 0.0 and values strictly above
            // 1.0 take this path. For example, Value_A = 2.0 keeps belonAField first and
            // belonBField second.
            if (bindingTypeEdge.Value_A == 0.0 || bindingTypeEdge.Value_A > 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , belonAField, belonBField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }

            // At exactly 1.0 the endpoints are swapped, so AddEdge receives belonBField first and
            // belonAField second.
            if (bindingTypeEdge.Value_A == 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , belonBField, belonAField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }
            // Reached for negative values, NaN and values strictly between 0 and 1, such as 0.5.
            // The message carries the binding type's ULongId so the failing entry can be found.
            throw new System.Exception("Could not define binding type value_a for: " + bindingTypeEdge.ULongId.ToString());
        }
        #endregion

        #region --AllVariableFields--
        /// <summary>
        /// Endpoint A is an UpdateBelonData, passed as its LibId.Lib and LibId.Id strings. Endpoint
        /// B is a FieldsUMKB.
        /// </summary>
        public static FieldsUMKB GetEdge(this UpdateBindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge
            , UpdateBelonData updateBelonDataA, FieldsUMKB belonBField, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0.0 || bindingTypeEdge.Value_A > 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , updateBelonDataA.LibId.Lib.ToString() , updateBelonDataA.LibId.Id.ToString(), belonBField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }

            // When swapped, B's field comes first and A's Lib and Id strings follow, which calls
            // the AddEdge overload with the field before the string pair.
            if (bindingTypeEdge.Value_A == 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , belonBField, updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }
            // Same fall-through as in the other overloads: a Value_A that is neither 1.0, 0.0 nor
            // above 1.0 ends here.
            throw new System.Exception("Could not define binding type value_a for: " + bindingTypeEdge.ULongId.ToString());
        }

        /// <summary>
        /// Both endpoints are UpdateBelonData, so AddEdge receives four strings: Lib and Id for the
        /// first endpoint, then Lib and Id for the second.
        /// </summary>
        public static FieldsUMKB GetEdge(this UpdateBindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge
           , UpdateBelonData updateBelonDataA, UpdateBelonData updateBelonDataB, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0.0 || bindingTypeEdge.Value_A > 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString(), updateBelonDataB.LibId.Lib.ToString(), updateBelonDataB.LibId.Id.ToString()
                    , ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }

            // The swap moves B's Lib and Id pair ahead of A's. The string order inside each pair
            // stays Lib, then Id.
            if (bindingTypeEdge.Value_A == 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , updateBelonDataB.LibId.Lib.ToString(), updateBelonDataB.LibId.Id.ToString(), updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString()
                    , ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }
            throw new System.Exception("Could not define binding type value_a for: " + bindingTypeEdge.ULongId.ToString());
        }
        #endregion

        #region --HalfLocalHalfVaribleFields

        /// <summary>
        /// Endpoint A is a FieldsUMKB and endpoint B is an UpdateBelonData given as its Lib and Id
        /// strings.
        /// </summary>
        public static FieldsUMKB GetEdge(this UpdateBindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge
            , FieldsUMKB belonAField, UpdateBelonData updateBelonData, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0.0 || bindingTypeEdge.Value_A > 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , belonAField, updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }

            // Swapping here reverses the argument shapes too: the string pair comes first and the
            // field last.
            if (bindingTypeEdge.Value_A == 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), belonAField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }
            throw new System.Exception("Could not define binding type value_a for: " + bindingTypeEdge.ULongId.ToString());
        }
        
        /// <summary>
        /// Like the previous overload, except that B is a bare LibId, so its Lib and Id are turned
        /// to strings directly instead of being read from an UpdateBelonData.
        /// </summary>
        public static FieldsUMKB GetEdge(this UpdateBindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge
            , FieldsUMKB belonAField, LibId libId, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0.0 || bindingTypeEdge.Value_A > 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , belonAField, libId.Lib.ToString(), libId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }

            // With Value_A of 1.0 the LibId's Lib and Id strings come first, followed by
            // belonAField.
            if (bindingTypeEdge.Value_A == 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , libId.Lib.ToString(), libId.Id.ToString(), belonAField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }
            throw new System.Exception("Could not define binding type value_a for: " + bindingTypeEdge.ULongId.ToString());
        }

        /// <summary>
        /// Endpoint A comes from an UpdateBelonData's LibId and endpoint B from a bare LibId. Both
        /// are reduced to Lib and Id string pairs, so this calls the same four-string AddEdge form
        /// as the overload with two UpdateBelonData endpoints.
        /// </summary>
        public static FieldsUMKB GetEdge(this UpdateBindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge
            , UpdateBelonData updateBelonData, LibId libId, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0.0 || bindingTypeEdge.Value_A > 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), libId.Lib.ToString(), libId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }

            // The swapped order puts the bare LibId's pair first and the UpdateBelonData's pair
            // second.
            if (bindingTypeEdge.Value_A == 1.0)
            {
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action)
                    , (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingBelonData.LibId.Id, bindingTypeEdge.IdB.Id.ToString()
                    , libId.Lib.ToString(), libId.Id.ToString(), updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);
            }
            // Any Value_A outside the two accepted cases throws here, and AddEdge is never called,
            // so the counter is left as it was.
            throw new System.Exception("Could not define binding type value_a for: " + bindingTypeEdge.ULongId.ToString());
        }
        #endregion
    }
}
