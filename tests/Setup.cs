using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KnowledgeBase;
using SMCore.Utility.Converters.Units.Models;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMUploadFormalizedData.Core;
using UMUploadFormalizedData.Example;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Enums;
using UMUploadFormalizedData.Model.Models.Interfaces;
using UMUploadFormalizedData.Model.Models.Requests;
using Xunit;
using MLibId = UMUploadFormalizedData.Model.Models.Extension.LibId;

// The rebuild test captures the console, which every test's log writes to.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UMUploadFormalizedData.Tests
{
    /// <summary>
    /// Joins the uploader as the example does: the real Uploader over the stand-in base loaded from
    /// the seed, with the example's transmitter and console log.
    /// </summary>
    internal static class Setup
    {
        public static InMemoryKnowledgeBase LoadSeed()
        {
            return InMemoryKnowledgeBase.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        }

        public static Uploader NewUploader(InMemoryKnowledgeBase knowledgeBase, bool buildCache = true)
        {
            Uploader uploader = new Uploader(new StandInTransmitter(knowledgeBase), knowledgeBase, new ConsoleLog(), new Converter(knowledgeBase.Units));
            if (buildCache)
            {
                uploader.BuildCache();
            }
            return uploader;
        }

        /// <summary>
        /// A request whose entries are keyed 1, 2, ... in the order given.
        /// </summary>
        public static Request RequestOf(params IBelon[] belons)
        {
            Request request = new Request { BelonDatas = new Dictionary<ulong, IBelon>() };
            for (int i = 0; i < belons.Length; i++)
            {
                request.BelonDatas.Add((ulong)i + 1, belons[i]);
            }
            return request;
        }

        /// <summary>
        /// A new animal (library 101) with the given names and fields.
        /// </summary>
        public static CreateBelonData Animal(string code, string[] names, params FieldData[] fields)
        {
            return new CreateBelonData
            {
                Lib = 101,
                Code = code,
                Names = names.Select(name => new NameData { Value = name, Language = Language.English }).ToList(),
                FieldDatas = fields.ToList()
            };
        }

        public static BindingBelonData LinkTo(ushort lib, uint id)
        {
            return new BindingBelonData { Belon = new MLibId { Lib = lib, Id = id } };
        }

        public static UpdateBelonData Update(ushort lib, uint id, params FieldData[] fields)
        {
            return new UpdateBelonData(new MLibId { Lib = lib, Id = id }) { FieldDatas = fields.ToList() };
        }

        public static RequestKeyLibIds Keys(ulong uLongId)
        {
            return new RequestKeyLibIds { LongIds = new List<ulong> { uLongId } };
        }
    }
}
