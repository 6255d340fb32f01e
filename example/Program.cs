/*
 * Runs the uploader end to end against an in-memory knowledge base loaded from a seed file. It
 * builds the cache, previews and then uploads a new cat concept, and takes the cat's id from the
 * upload report. It then updates two of the cat's field values and reads the stored colours back
 * directly from the base. Finally it reads the cat's links from the graph and removes the cat
 * together with those links, reading the graph again afterwards. Each step depends on the one
 * before it through the cat's id and the shared base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KnowledgeBase;
using SMCore.Utility.Converters.Units.Models;
using UMKBRequests.Requests.UMKB;
using UMUploadFormalizedData.Core;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Enums;
using UMUploadFormalizedData.Model.Models.Interfaces;
using UMUploadFormalizedData.Model.Models.Requests;
using UMUploadFormalizedData.Model.Models.ValueDataContainer;
using MLibId = UMUploadFormalizedData.Model.Models.Extension.LibId;

namespace UMUploadFormalizedData.Example
{
    /// <summary>
    /// Runs each job of the uploader once against the in-memory knowledge base loaded from the seed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The seed is read from the program's output folder, so seed.json must be copied
            // there.
            InMemoryKnowledgeBase knowledgeBase = InMemoryKnowledgeBase.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            // The same base instance goes to the transmitter and to the uploader, and its units go
            // to the converter, so every path reads and writes one shared state.
            Uploader uploader = new Uploader(new StandInTransmitter(knowledgeBase), knowledgeBase, new ConsoleLog(), new Converter(knowledgeBase.Units));

            // The cache is filled before any request; the next line prints the sizes of its
            // script, tool and seroid collections and its field codes.
            uploader.BuildCache();
            Console.WriteLine($"Cache: {uploader.CacheContainer.Scripts.Count} script(s), {uploader.CacheContainer.OntologyTools.Count} tool(s), {uploader.CacheContainer.Seroids.Count} seroid(s), fields {string.Join(", ", uploader.CacheContainer.FieldCodes.Values)}");

            // Each request is keyed by a caller-chosen number, and the result dictionaries use the
            // same keys, hence Fields[1] below.
            var preview = uploader.GetModelingFields(new Request { BelonDatas = new Dictionary<ulong, IBelon> { [1] = NewCat() } });
            Console.WriteLine($"\nPreview: alert {preview.Alert.Code}");
            foreach (var operation in preview.Fields[1])
            {
                // The csv column shows CsvId, or CsvMasterId when CsvId is null. Field, text and
                // value members are joined with no separator, so only the ones that are set
                // appear.
                Console.WriteLine($"  {operation.Model} {operation.Action} lib {operation.Lib} csv {operation.CsvId ?? operation.CsvMasterId} {operation.Field}{operation.Text}{operation.Value}{operation.Value1} {operation.LibB}:{operation.IdB}");
            }

            // A fresh cat object is built for this call, so this request shares no instances with
            // the preview.
            var upload = uploader.Upload(new Request { BelonDatas = new Dictionary<ulong, IBelon> { [1] = NewCat() } });
            // This assumes that the first logged operation of entry 1 is the creation of the cat
            // itself; the logged id is cast to uint to build the LibId below.
            uint catId = (uint)upload.Reports[1].log[0].id;
            Console.WriteLine($"\nUpload: alert {upload.Alert.code}, {upload.Reports[1].log.Count} operation(s) applied, created 101:{catId}");

            // Only fields are given, so the names, parent and bindings lists stay empty.
            UpdateBelonData update = new UpdateBelonData(new MLibId { Lib = 101, Id = catId })
            {
                FieldDatas = new List<FieldData> { new DoubleField { Code = "mass", Value = 4.5 }, new VarCharField { Code = "colour", Value = "grey" } }
            };
            var info = uploader.UploadInfo(new Request { BelonDatas = new Dictionary<ulong, IBelon> { [2] = update } });
            // The codes are read from update.FieldDatas after the call, so they show the caller's
            // list as it stands once the upload has run.
            Console.WriteLine($"\nUploadInfo: alert {info.Alert.code}, {info.Infos[2].Action} {info.Infos[2].LibId.Lib}:{info.Infos[2].LibId.Id}, sent {info.Infos[2].ResponseModeling.log.Count} operation(s): {string.Join(", ", update.FieldDatas.Select(field => field.Code))} (the stored mass was dropped)");
            // This read goes straight to the base rather than through the uploader; Result[0] is
            // the row list for the single id requested.
            Console.WriteLine($"  stored colours: {string.Join(", ", knowledgeBase.GetVarcharDB(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds { LongIds = new List<ulong> { update.LibId.ULongId } }).Result[0].Select(value => value.Value))}");

            // A depth of 1 asks for one step of links from the cat; keeping only type 0 rows drops
            // the cat's own row, leaving the links.
            var links = knowledgeBase.GetSemantic(new SettingGraph { libid = new List<string> { update.LibId.ULongId.ToString() }, deep = 1 }).graph.Where(row => row.type == 0).ToList();
            // The concept removal carries one binding removal for each link found, each identified
            // only by the link's combined id.
            RemoveBelonData remove = new RemoveBelonData
            {
                LibId = update.LibId,
                BindingBelonDatas = links.Select(link => (IBinding)new RemoveBindingBelonData { LibId = new MLibId { ULongId = link.id } }).ToList()
            };
            var removed = uploader.UploadInfo(new Request { BelonDatas = new Dictionary<ulong, IBelon> { [3] = remove } });
            // links[0] needs at least one link to have been found, or this line throws; the count
            // shows how many rows the cat and its first link still yield.
            int rowsAfter = knowledgeBase.GetSemantic(new SettingGraph { libid = new List<string> { update.LibId.ULongId.ToString(), links[0].id.ToString() } }).graph.Count;
            Console.WriteLine($"\nRemove: alert {removed.Alert.code}, {removed.Infos[3].Action} 101:{removed.Infos[3].LibId.Id} with {links.Count} link(s); rows on a second read: {rowsAfter}");
        }

        /// <summary>
        /// A cat with a field of each kind, two names and a link to the stored forest (102:1).
        /// </summary>
        private static CreateBelonData NewCat()
        {
            // Id is left null and the binding points at an existing concept by its library and id.
            // The size value names concept 120:3 as its first concept.
            return new CreateBelonData
            {
                Lib = 101,
                Code = "cat",
                Names = new List<NameData>
                {
                    new NameData { Value = "кошка", Language = Language.Russian },
                    new NameData { Value = "cat", Language = Language.English }
                },
                FieldDatas = new List<FieldData>
                {
                    new DoubleField { Code = "mass", Value = 4.5 },
                    new VarCharField { Code = "colour", Value = "tabby" },
                    new DateField { Code = "born", Value = new DateTime(2020, 3, 2) },
                    new ValueField { Code = "size", Value = new ValueData { Value_1 = "0.3", Lib_1 = new MLibId { Lib = 120, Id = 3 }, DataType = Model.Models.ValueDataContainer.Type.Value } },
                    new BooleanField { Code = "wild", Value = false },
                    new DescriptionField { Code = "about", Text = "A small cat." }
                },
                BindingBelonDatas = new List<IBinding> { new BindingBelonData { Belon = new MLibId { Lib = 102, Id = 1 } } }
            };
        }
    }
}
