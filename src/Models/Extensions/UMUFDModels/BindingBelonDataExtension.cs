/*
 * Builds edge records between two endpoints from a BindingBelonData, and fills the four numeric
 * strings an edge carries. Every GetEdge overload takes the same binding, edge belon, binding-type
 * belon, counter and value strings. They differ only in how each endpoint is given: as a prepared
 * FieldsUMKB, as an UpdateBelonData whose LibId is split into Lib and Id strings, or as a bare
 * LibId. The binding type's Value_A fixes the endpoint order before the call reaches
 * UMKBFieldExtension.AddEdge. GetBindingBelonDataValueABCD produces strings of the kind those
 * overloads forward as value_a to value_d, taking each from the binding or from cached defaults.
 */
using SMLite.Models;
using System;
using System.Globalization;
using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMUploadFormalizedData.Core.Models.Cache;
using UMUploadFormalizedData.Core.Models.Extensions.Modelling;
using UMUploadFormalizedData.Model.Models;

namespace UMUploadFormalizedData.Core.Models.Extensions.UMUFDModels
{
    public static class BindingBelonDataExtension
    {
        /// <summary>
        /// A fixed culture, so stored numbers use a dot as the decimal separator whatever the
        /// thread culture is.
        /// </summary>
        static readonly CultureInfo ENCultureInfo = new CultureInfo("en-US");
        /// <summary>
        /// Returns null for a missing value, and otherwise the number formatted with en-US; for
        /// example 2.5 becomes "2.5" even where the current culture writes "2,5".
        /// </summary>
        static string ToDBDoubleType(double? value)
        {
            if (value == null)
                return null;

            return ((double)value).ToString(ENCultureInfo);
        }

        /// <summary>
        /// Both endpoints arrive as prepared FieldsUMKB objects and pass through unchanged except
        /// for their order. Action is translated by the static GetAction and Mode is cast to int.
        /// The edge belon's IdB.Id is passed as a ushort and the binding type's IdB.Id as a string.
        /// Counter is passed by ref, so whatever AddEdge does to it is visible to the caller.
        /// </summary>
        public static FieldsUMKB GetEdge(this BindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge, FieldsUMKB belonAField, FieldsUMKB belonBField, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            // A Value_A of 0, or anything above 1 such as 2, keeps the natural direction:
            // belonAField is the first endpoint and belonBField the second.
            if (bindingTypeEdge.Value_A == 0 || bindingTypeEdge.Value_A > 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    belonAField, belonBField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            // A Value_A of exactly 1 reverses the direction, so belonBField goes first and
            // belonAField second; every overload below applies the same swap.
            if (bindingTypeEdge.Value_A == 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    belonBField, belonAField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            // Any Value_A that matches neither test ends here and no edge is built; the message
            // names the binding type by its ULongId.
            throw new Exception($"Could not define binding type value_a for: {bindingTypeEdge.ULongId.ToString()}");
        }

        /// <summary>
        /// Endpoint A is an UpdateBelonData, forwarded as its LibId.Lib and LibId.Id strings, while
        /// endpoint B stays a FieldsUMKB; when Value_A is 1 the field moves in front of those two
        /// strings.
        /// </summary>
        public static FieldsUMKB GetEdge(this BindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge, UpdateBelonData updateBelonDataA, FieldsUMKB belonBField, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0 || bindingTypeEdge.Value_A > 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString(), belonBField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            if (bindingTypeEdge.Value_A == 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    belonBField, updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            throw new Exception($"Could not define binding type value_a for: {bindingTypeEdge.ULongId.ToString()}");
        }

        /// <summary>
        /// Both endpoints are UpdateBelonData, so AddEdge receives four id strings, Lib then Id for
        /// each endpoint, and the two pairs trade places when Value_A is 1.
        /// </summary>
        public static FieldsUMKB GetEdge(this BindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge, UpdateBelonData updateBelonDataA, UpdateBelonData updateBelonDataB, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0 || bindingTypeEdge.Value_A > 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString(), updateBelonDataB.LibId.Lib.ToString(), updateBelonDataB.LibId.Id.ToString(),
                    ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            if (bindingTypeEdge.Value_A == 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    updateBelonDataB.LibId.Lib.ToString(), updateBelonDataB.LibId.Id.ToString(), updateBelonDataA.LibId.Lib.ToString(), updateBelonDataA.LibId.Id.ToString(),
                    ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            throw new Exception($"Could not define binding type value_a for: {bindingTypeEdge.ULongId.ToString()}");
        }

        /// <summary>
        /// Mirror of the overload above, with the FieldsUMKB first and the UpdateBelonData second;
        /// a Value_A of 1 puts the update's Lib and Id in front.
        /// </summary>
        public static FieldsUMKB GetEdge(this BindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge, FieldsUMKB belonAField, UpdateBelonData updateBelonData, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0 || bindingTypeEdge.Value_A > 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    belonAField, updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            if (bindingTypeEdge.Value_A == 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), belonAField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            throw new Exception($"Could not define binding type value_a for: {bindingTypeEdge.ULongId.ToString()}");
        }

        /// <summary>
        /// Same as the previous overload, except that the second endpoint is a bare LibId rather
        /// than one read from an UpdateBelonData.
        /// </summary>
        public static FieldsUMKB GetEdge(this BindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge, FieldsUMKB belonAField, LibId libId, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0 || bindingTypeEdge.Value_A > 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    belonAField, libId.Lib.ToString(), libId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            if (bindingTypeEdge.Value_A == 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    libId.Lib.ToString(), libId.Id.ToString(), belonAField, ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            throw new Exception($"Could not define binding type value_a for: {bindingTypeEdge.ULongId.ToString()}");
        }

        /// <summary>
        /// Endpoint A comes from an UpdateBelonData's LibId and endpoint B from a bare LibId,
        /// giving four id strings whose two pairs trade places when Value_A is 1.
        /// </summary>
        public static FieldsUMKB GetEdge(this BindingBelonData bindingBelonData, UMKBFieldExtension _umkbFieldExtension, Belon beloidEdge, Belon bindingTypeEdge, UpdateBelonData updateBelonData, LibId libId, ref int counter, string value_a, string value_b, string value_c, string value_d)
        {
            if (bindingTypeEdge.Value_A == 0 || bindingTypeEdge.Value_A > 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                     updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), libId.Lib.ToString(), libId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            if (bindingTypeEdge.Value_A == 1)
                return _umkbFieldExtension.AddEdge(UMKBFieldExtension.GetAction(bindingBelonData.Action), (int)bindingBelonData.Mode, (ushort)beloidEdge.IdB.Id, bindingTypeEdge.IdB.Id.ToString(),
                    libId.Lib.ToString(), libId.Id.ToString(), updateBelonData.LibId.Lib.ToString(), updateBelonData.LibId.Id.ToString(), ref counter, bindingBelonData.Code, value_a, value_b, value_c, value_d);

            throw new Exception($"Could not define binding type value_a for: {bindingTypeEdge.ULongId.ToString()}");
        }

        /// <summary>
        /// Fills four ref strings for the binding, one for each of the values A to D, by the same
        /// rule each time. It uses the binding's own value when set, otherwise the Value_B of the
        /// default belon the cache returns for ontologyTool, and otherwise null. For example,
        /// ValueA 0.75 gives "0.75", and a missing ValueB with a cached default whose Value_B is 3
        /// gives "3".
        /// </summary>
        public static void GetBindingBelonDataValueABCD(this BindingBelonData bindingBelonData, CacheContainer cacheContainer, Belon ontologyTool, ref string value_a, ref string value_b, ref string value_c, ref string value_d)
        {
            // Clearing first means a value with neither a binding value nor a usable default comes
            // back null, instead of keeping whatever the caller passed in.
            value_a = null;
            value_b = null;
            value_c = null;
            value_d = null;

            if (bindingBelonData.ValueA != null)
                value_a = ToDBDoubleType(bindingBelonData.ValueA);
            else
            {
                // A null belon, or one without Value_B, leaves value_a null rather than failing.
                Belon belon = cacheContainer.GetDefaultValueA(ontologyTool);
                if (belon != null && belon.Value_B != null)
                    value_a = ToDBDoubleType(belon.Value_B);
            }

            // Value B follows the same rule, binding first and cached default second, again
            // reading the default's Value_B.
            if (bindingBelonData.ValueB != null)
                value_b = ToDBDoubleType(bindingBelonData.ValueB);
            else
            {
                Belon belon = cacheContainer.GetDefaultValueB(ontologyTool);
                if (belon != null && belon.Value_B != null)
                    value_b = ToDBDoubleType(belon.Value_B);
            }

            if (bindingBelonData.ValueC != null)
                value_c = ToDBDoubleType(bindingBelonData.ValueC);
            else
            {
                // The fallback for C is the tool's own default C.
                Belon belon = cacheContainer.GetDefaultValueC(ontologyTool);
                if (belon != null && belon.Value_B != null)
                    value_c = ToDBDoubleType(belon.Value_B);
            }

            if (bindingBelonData.ValueD != null)
                value_d = ToDBDoubleType(bindingBelonData.ValueD);
            else
            {
                // The fallback for D is the tool's own default D.
                Belon belon = cacheContainer.GetDefaultValueD(ontologyTool);
                if (belon != null && belon.Value_B != null)
                    value_d = ToDBDoubleType(belon.Value_B);
            }

        }
    }
}
