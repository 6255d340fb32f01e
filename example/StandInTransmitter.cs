/*
 * Adapts the uploader's transmitter interface to an InMemoryKnowledgeBase. Each of the four calls
 * passes its request to the base and returns the answer unchanged. The base is held by reference,
 * so changes made through Modelling are seen by later reads through this object or directly on the
 * base.
 */
using KnowledgeBase;
using SMCore.Global.Models;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBRequests.Requests.UMKB;
using UMKBRequests.Responses.UMKB;
using UMUploadFormalizedData.Core.Models.Interfaces;
using UMUploadFormalizedData.Core.Models.UMKB.Request;

namespace UMUploadFormalizedData.Example
{
    /// <summary>
    /// The caller's transmitter: forwards the uploader's four service calls to the in-memory
    /// knowledge base that stands in for the server.
    /// </summary>
    public class StandInTransmitter : IUMUFDTransmitter
    {
        private readonly InMemoryKnowledgeBase knowledgeBase;

        public StandInTransmitter(InMemoryKnowledgeBase knowledgeBase)
        {
            this.knowledgeBase = knowledgeBase;
        }

        public ResponseModeling Modelling(ModellingRequest modellingRequest)
        {
            // Only the Modeling list of the request is passed on; any other member of
            // ModellingRequest is not used here.
            return knowledgeBase.Modelling(modellingRequest.Modeling);
        }

        public PlexusLongId GetSemantic(SettingGraph request)
        {
            return knowledgeBase.GetSemantic(request);
        }

        public AlertsCodes GetCodeList(KeyLibIds request)
        {
            return knowledgeBase.GetCodeList(request);
        }

        public ResponseGetBelList GetBelList(RequestGetBelList request)
        {
            return knowledgeBase.GetBelList(request);
        }
    }
}
