/*
 * Front end for uploading formalized data: it keeps a shared cache container and answers three
 * request kinds by building a fresh ModellingManager over that cache for each request. Every
 * request passes the current container, which stays null until a BuildCache succeeds. Before
 * modelling, each request's update items are run through ExistFieldsFilter unless the request sets
 * HardAddSatelliteDatas. Failures inside a request become error alerts in the response rather than
 * being thrown to the caller.
 */
using System;

using SMCore.Global.Models;

using SMLite.Models;

using SMCore.Utility.Converters.Units.Models;

using UMKBCoreAPI;
using UMKBCoreAPI.Interfaces;
using UMKBCoreAPI.Models.Api.Requests.Shared;

using UMUploadFormalizedData.Core.Models;
using UMUploadFormalizedData.Core.Models.Interfaces;
using UMUploadFormalizedData.Core.Models.Process.Filter;
using UMUploadFormalizedData.Core.Models.Extensions.Modelling;
using UMUploadFormalizedData.Core.Models.Cache;
using UMUploadFormalizedData.Core.Models.UploadManages;

using UMUploadFormalizedData.Model.Models.Requests;
using UMUploadFormalizedData.Model.Models.Responses;

using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Interfaces;

using UMKBRequests.Models.API.Semantic;

namespace UMUploadFormalizedData.Core
{
    public class Uploader
    {
        #region Fields

        /// <summary>
        /// Set for the whole of BuildCache so RebuildCache can turn away overlapping rebuilds; it
        /// is cleared even when building fails, because the exception is caught first.
        /// </summary>
        private bool isBuilding;
        /// <summary>
        /// Replaced only by a fully built container; null until the first successful build.
        /// </summary>
        private CacheContainer cacheContainer;

        private readonly IUmkbApiInterface _umkbApiInterface;
        private readonly IUMUFDTransmitter transmitter;
        private readonly ILogTransmitter logTransmitter;

        private readonly ExistFieldsFilter existFieldsFilter;
        private readonly Converter converter;

        private UMKBFieldExtension _umkbFieldExtension;

        #endregion

        #region Properties

        public CacheContainer CacheContainer
        {
            get
            {
                return cacheContainer;
            }
        }

        public IUmkbApiInterface UmkbApiInterface
        {
            get
            {
                return _umkbApiInterface;
            }
        }

        public IUMUFDTransmitter Transmitter
        {
            get
            {
                return transmitter;
            }
        }

        public ILogTransmitter LogTransmitter
        {
            get
            {
                return logTransmitter;
            }
        }

        public ExistFieldsFilter ExistFieldsFilter
        {
            get
            {
                return existFieldsFilter;
            }
        }

        public Converter Converter
        {
            get
            {
                return converter;
            }
        }

        #endregion

        #region Constructions

        public Uploader(
            IUMUFDTransmitter transmitter,
            IUmkbApiInterface umkbApiInterface,
            ILogTransmitter logTransmitter,
            Converter converter)
        {
            this.transmitter = transmitter;
            this.logTransmitter = logTransmitter;
            this._umkbApiInterface = umkbApiInterface;

            this.converter = converter;
            // The filter receives this Uploader, so the dependencies above are already stored when
            // it is built.
            existFieldsFilter = new ExistFieldsFilter(this);
            _umkbFieldExtension = new UMKBFieldExtension();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new container off to the side and swaps it in only after its BuildCache
        /// returns, so a failed build is logged and the previous container stays in use.
        /// </summary>
        public void BuildCache()
        {
            isBuilding = true;
            try
            {
                CacheContainer cacheContainer = new CacheContainer(transmitter, logTransmitter);

                cacheContainer.BuildCache();

                this.cacheContainer = cacheContainer;
            }
            catch (Exception e)
            {
                logTransmitter.LogException(e, string.Format("Sender: {0}. Build cache.", nameof(Uploader)));
            }
            isBuilding = false;
        }

        /// <summary>
        /// Logs a message and returns without building when a build is already under way.
        /// </summary>
        public void RebuildCache()
        {
            if(isBuilding)
            {
                logTransmitter.LogMessage("Uploader: Cache is building! Try again later.");
                return;
            }
            this.BuildCache();
        }

        /// <summary>
        /// Collects the update items from the request and filters them only when there is at least
        /// one and HardAddSatelliteDatas is false; with the flag set, items pass through
        /// unfiltered.
        /// </summary>
        private void CheckHardAddSatelliteDatas(Request request)
        {
            if(!request.HardAddSatelliteDatas)
            {
                var uddList = existFieldsFilter.GetUpdateBelonDatas(request.BelonDatas);
                if (uddList.Count > 0)
                {
                    existFieldsFilter.Filter(uddList);
                }
            }
        }

        /// <summary>
        /// Returns Reports from the modelling upload under an OK alert; any exception, from
        /// filtering or modelling, becomes an InternalServerError alert carrying the exception
        /// message and no reports.
        /// </summary>
        public Response Upload(Request request)
        {
            try
            {
                CheckHardAddSatelliteDatas(request);
                var modService = new ModellingManager(cacheContainer, transmitter, logTransmitter, request.BelonDatas, _umkbFieldExtension);
                return new Response
                {
                    Alert = new SMCore.Global.Models.Alert { code = (ushort)System.Net.HttpStatusCode.OK, level = "success", title = "Uploading" },
                    Reports = modService.Upload()
                };
            }
            catch (Exception e)
            {
                return new Response
                {
                    Alert = new SMCore.Global.Models.Alert { code = (ushort)System.Net.HttpStatusCode.InternalServerError, level = "error", title = "Uploading", message = e.Message },
                };
            }
        }

        /// <summary>
        /// Same flow as Upload, but this alert type takes its code as a string, so
        /// HttpStatusCode.OK becomes 200 and then "200".
        /// </summary>
        public ResponseInfo UploadInfo(Request request)
        {
            try
            {
                CheckHardAddSatelliteDatas(request);
                var modService = new ModellingManager(cacheContainer, transmitter, logTransmitter, request.BelonDatas, _umkbFieldExtension);
                return new ResponseInfo()
                {
                    Alert = new UMKBRequests.Alert { code = ((uint)System.Net.HttpStatusCode.OK).ToString(), level = "success", title = "Uploading" },
                    Infos = modService.UploadInfo()
                };
            }
            catch (Exception e)
            {
                return new ResponseInfo()
                {
                    Alert = new UMKBRequests.Alert { code = ((uint)System.Net.HttpStatusCode.InternalServerError).ToString(), level = "error", title = "Uploading", message = e.Message },
                };
            }
        }

        /// <summary>
        /// Same flow, except the ModellingManager gets an extra true argument and the alert comes
        /// from Alert.GetOk or Alert.GetInternalError.
        /// </summary>
        public ResponseGetModelingFields GetModelingFields(Request request)
        {
            try
            {
                CheckHardAddSatelliteDatas(request);
                var modService = new ModellingManager(cacheContainer, transmitter, logTransmitter, request.BelonDatas, _umkbFieldExtension, true);
                return new ResponseGetModelingFields
                {
                    Alert = UMKBCoreAPI.Models.Api.Responses.Alert.GetOk(),
                    Fields = modService.GetFieldsAction()
                };
            }
            catch (Exception e)
            {
                return new ResponseGetModelingFields
                {
                    Alert = UMKBCoreAPI.Models.Api.Responses.Alert.GetInternalError(e.Message)
                };
            }
        }

        #endregion
    }
}
