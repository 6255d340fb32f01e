using SMCore.Global.Models;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBRequests.Responses.UMKB;
using UMKBRequests.Requests.UMKB;
using UMUploadFormalizedData.Core.Models.UMKB.Request;

namespace UMUploadFormalizedData.Core.Models.Interfaces
{
    /// <summary>
    /// Service calls the upload depends on: modelling, building the semantics graph, checking
    /// code-list entries and finding entries without a parent.
    /// </summary>
    public interface IUMUFDTransmitter
    {
        /// <summary>
        /// Sends a modelling request and returns the service's modelling response.
        /// </summary>
        ResponseModeling Modelling(ModellingRequest modellingRequest);

        // Формирования объекта семантик
        PlexusLongId GetSemantic(SettingGraph request);

        // Проверяем наличие кодов биологической листы в словаре "codeList"
        AlertsCodes GetCodeList(KeyLibIds request);

        // Запрос на наличие видов без родителя в БД
        ResponseGetBelList GetBelList(RequestGetBelList request);
    }
}
