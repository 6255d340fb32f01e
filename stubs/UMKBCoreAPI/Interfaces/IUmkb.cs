// Stand-in for the outside library UMKBCoreAPI: the stored-value reading service, written from this project's callers.

using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBCoreAPI.Models.DataBase;

namespace UMKBCoreAPI.Interfaces
{
    /// <summary>
    /// Reads the stored values of one kind for a list of combined ids; Alert.Code "200" means success.
    /// </summary>
    public interface IUmkb
    {
        ResponseKeyLibIds<FieldsValue> GetValue(RequestKeyLibIds request);

        ResponseKeyLibIds<FieldsVarchar> GetVarcharDB(RequestKeyLibIds request);

        ResponseKeyLibIds<FieldsDate> GetDate(RequestKeyLibIds request);

        ResponseKeyLibIds<FieldsDouble> GetDouble(RequestKeyLibIds request);

        ResponseKeyLibIds<FieldsBoolean> GetBoolean(RequestKeyLibIds request);

        ResponseKeyLibIds<FieldsDescriptions> GetDescriptionsDB(RequestKeyLibIds request);
    }
}
