/*
 * Checks the rules behind Uploader's jobs, mostly through Preview and Links. Preview returns the
 * operations GetModelingFields builds for a one-entry request without sending them, and Links
 * keeps only the link operations among them. The rules covered are name weights, sending equal
 * creates and removals once, link direction, tool lookup, link values and levels, and the
 * stored-value filter with unit conversion and link removal. The error paths covered are a failed
 * modelling alert, jobs run before any cache exists, a base with no sensor section links, a
 * rebuild asked for during a build and a rebuild that fails partway. Two private helpers make the
 * code-list call fail on demand and start a rebuild from the console mid-build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using KnowledgeBase;
using SMCore.Global.Models;
using SMCore.Utility.Converters.Units.Models;
using SMLite.Models;
using UMKBCoreAPI.Models.Api.Requests.Shared;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBRequests.Requests.UMKB;
using UMKBRequests.Responses.UMKB;
using UMUploadFormalizedData.Core;
using UMUploadFormalizedData.Core.Models.Interfaces;
using UMUploadFormalizedData.Core.Models.UMKB.Request;
using UMUploadFormalizedData.Example;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Interfaces;
using UMUploadFormalizedData.Model.Models.ValueDataContainer;
using Xunit;
using MLibId = UMUploadFormalizedData.Model.Models.Extension.LibId;

namespace UMUploadFormalizedData.Tests
{
    /// <summary>
    /// The rules and error paths the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The operations previewed for the first entry of a one-entry request.
        /// </summary>
        private static List<FieldsUMKB> Preview(Uploader uploader, IBelon belon)
        {
            // Request keys start at 1, so Fields[1] is the only entry's list.
            return uploader.GetModelingFields(Setup.RequestOf(belon)).Fields[1];
        }

        private static IEnumerable<FieldsUMKB> Links(IEnumerable<FieldsUMKB> operations)
        {
            // Link operations are told apart from other bel operations by having LibA set.
            return operations.Where(operation => operation.Model == "bel" && operation.LibA != null);
        }

        [Fact]
        public void NameWeights_MissingWeightsGiveZeroForTheFirstNameAndOneForTheOthers()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());
            // Three names with no weights; the third one is given weight 5 below, before the
            // preview.
            CreateBelonData create = Setup.Animal("fox", new[] { "fox", "vixen", "reynard" });
            UpdateBelonData update = Setup.Update(102, 1);
            // The update's first name has an explicit weight 3 and its second has none.
            update.Names.AddRange(new[] { new NameData { Value = "wood", Weight = 3 }, new NameData { Value = "grove" } });
            create.Names[2].Weight = 5;

            // Missing weights become 0 for the first name and 1 for later ones, and an explicit
            // weight is sent as given: fox 0, vixen 1, reynard 5.
            Assert.Equal(new[] { "0", "1", "5" }, Preview(uploader, create).Where(operation => operation.Model == "names").Select(operation => operation.Weight));
            // Even after an explicit first weight of 3, the second name gets 1. The update has no
            // fields or links, so all its operations are names.
            Assert.Equal(new[] { "3", "1" }, Preview(uploader, update).Select(operation => operation.Weight));
        }

        [Fact]
        public void EqualCreates_AreSentOnceAndALaterRequestReusesTheReturnedId()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);
            UpdateBelonData forest = Setup.Update(102, 1);
            // The forest links to a second wolf object, equal to entry 1 but a different instance.
            forest.BindingBelonDatas.Add(new BindingBelonData { Belon = Setup.Animal("wolf", new[] { "wolf" }) });

            var response = uploader.Upload(Setup.RequestOf(Setup.Animal("wolf", new[] { "wolf" }), forest));

            Assert.Equal(200, response.Alert.code);
            // Single on library 101 requires that only one wolf was created.
            var wolves = knowledgeBase.GetBelList(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetBelList { Lib = 101 }).Result;
            // The forest's report has a single log line, the link, because the inline wolf was not
            // created again. That line's id combined with library 102 is the link's full id.
            ulong linkId = LibId.GetULongId(102, (uint)response.Reports[2].log.Single().id);
            // The link found from the one stored wolf must be that same link and must point at
            // forest 102:1, whose combined id is 1102.
            var link = knowledgeBase.GetSemantic(new SettingGraph { libid = new List<string> { LibId.GetULongId(101, wolves.Single().Id).ToString() }, deep = 1 }).graph.Single(row => row.type == 0);
            Assert.Equal((linkId, 1102UL), (link.id, link.idb));
        }

        [Fact]
        public void Remove_IsEmittedOnceForEqualRemovals()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);

            // Both entries remove the same entry, 102:2.
            var response = uploader.Upload(Setup.RequestOf(
                new RemoveBelonData { LibId = new MLibId { Lib = 102, Id = 2 } },
                new RemoveBelonData { LibId = new MLibId { Lib = 102, Id = 2 } }));

            Assert.Equal(200, response.Alert.code);
            // The removal is logged once, under the first key, and the second key gets no report
            // at all.
            Assert.Single(response.Reports[1].log);
            Assert.Null(response.Reports[2]);
            // Nothing in the graph remains around 2102, the combined id of 102:2.
            Assert.Empty(knowledgeBase.GetSemantic(new SettingGraph { libid = new List<string> { "2102" } }).graph);
        }

        [Fact]
        public void LinkDirection_FollowsTheBindingTypeValueA()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());
            CreateBelonData animal = Setup.Animal("owl", new string[0]);
            animal.BindingBelonDatas.Add(Setup.LinkTo(102, 1));
            // The reverse case: a new habitat in library 102 linking to animal 101:7.
            CreateBelonData habitat = new CreateBelonData { Lib = 102 };
            habitat.BindingBelonDatas.Add(Setup.LinkTo(101, 7));

            FieldsUMKB kept = Links(Preview(uploader, animal)).Single();
            FieldsUMKB swapped = Links(Preview(uploader, habitat)).Single();

            // For the animal, the new entry is the A side, named by CsvIdA 0 with no IdA, and
            // 102:1 is the B side, at level 1500.
            Assert.Equal(("1500", "101", "0", null, "102", "1"), (kept.Level, kept.LibA, kept.CsvIdA, kept.IdA, kept.LibB, kept.IdB));
            // For the habitat the ends swap: 101:7 is the A side, and the new habitat is the B
            // side with CsvIdB 0 and no IdB, at level 1501.
            Assert.Equal(("1501", "101", "7", "102", "0", null), (swapped.Level, swapped.LibA, swapped.IdA, swapped.LibB, swapped.CsvIdB, swapped.IdB));
        }

        [Fact]
        public void ToolLookup_AToolWithoutBindingTypeScannedBeforeAFullMatchLeavesTheFullMatchFound()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            // Two animal-to-animal tools: 913:3 has no binding-type link (1975), 913:4 has one.
            List<UMKBRequests.FieldsUMKB> tools = new List<UMKBRequests.FieldsUMKB>();
            // Link ids count up from 50: tool 3 gets 50 to 52, tool 4 gets 53 to 55, and the
            // binding-type link below takes 56.
            uint linkId = 50;
            foreach (uint tool in new[] { 3U, 4U })
            {
                tools.Add(new UMKBRequests.FieldsUMKB { Model = "bel", Action = "add", Lib = 913, Id = tool, Level = "1971" });
                foreach (string level in new[] { "1972", "1973", "1974" })
                {
                    // Each tool gets links at levels 1972, 1973 and 1974 from itself to 910:101.
                    tools.Add(new UMKBRequests.FieldsUMKB { Model = "bel", Action = "add", Lib = 913, Id = linkId++, Level = level, LibA = "913", IdA = tool.ToString(), LibB = "910", IdB = "101" });
                }
            }
            // Only tool 913:4 gets the 1975 link, pointing to 911:1500 with ValueA 0.
            tools.Add(new UMKBRequests.FieldsUMKB { Model = "bel", Action = "add", Lib = 913, Id = linkId, Level = "1975", LibA = "913", IdA = "4", LibB = "911", IdB = "1500", ValueA = "0" });
            knowledgeBase.Modelling(tools);
            // The uploader is built after the tools are added, so its cache includes them.
            Uploader uploader = Setup.NewUploader(knowledgeBase);
            CreateBelonData animal = Setup.Animal("cub", new string[0]);
            BindingBelonData throughLib = Setup.LinkTo(101, 7);
            // This second binding also names library 101 besides its target, so the lookup is run
            // once with a library given and once without.
            throughLib.Lib = 101;
            animal.BindingBelonDatas.AddRange(new IBinding[] { Setup.LinkTo(101, 7), throughLib });

            var links = Links(Preview(uploader, animal)).Select(link => (link.Level, link.LibB, link.IdB));

            // Both bindings must give a link at level 1500 to 101:7.
            Assert.Equal(new[] { ("1500", "101", "7"), ("1500", "101", "7") }, links);
        }

        [Fact]
        public void LinkValues_ExplicitValuesWinAndMissingOnesTakeTheToolsOwnDefaults()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());
            CreateBelonData animal = Setup.Animal("lynx", new string[0]);
            BindingBelonData explicitValues = Setup.LinkTo(102, 1);
            explicitValues.ValueA = 0.5;
            explicitValues.ValueB = 2;
            // The second binding sets A, B and D and leaves C empty.
            explicitValues.ValueD = 3;
            animal.BindingBelonDatas.AddRange(new IBinding[] { Setup.LinkTo(102, 1), explicitValues });

            // Values are compared as the strings that are sent, so the double 2 must appear as "2"
            // and 0.5 as "0.5".
            var links = Links(Preview(uploader, animal)).Select(link => (link.ValueA, link.ValueB, link.ValueC, link.ValueD));

            // The tool has defaults for A and C only.
            Assert.Equal(new[] { ("1", (string)null, "1", (string)null), ("0.5", "2", "1", "3") }, links);
        }

        [Fact]
        public void Level_DefaultsToTheValueATwoLevelAndAnExplicitLevelIsSentAsGiven()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);
            CreateBelonData breed = Setup.Animal("tabby", new string[0]);
            // This explicit level must be stored unchanged.
            breed.Level = 3002;

            // A bare create with no names, fields or links yields a single operation, and that
            // operation carries the default level.
            string defaultLevel = Preview(uploader, Setup.Animal("lion", new string[0])).Single().Level;
            var response = uploader.Upload(Setup.RequestOf(breed));

            Assert.Equal("3001", defaultLevel);
            Assert.Equal(200, response.Alert.code);
            ulong stored = LibId.GetULongId(101, (uint)response.Reports[1].log.Single().id);
            // The stored entry's only graph row must have the explicit level 3002.
            Assert.Equal(3002, knowledgeBase.GetSemantic(new SettingGraph { libid = new List<string> { stored.ToString() } }).graph.Single().level);
        }

        [Fact]
        public void StoredValueFilter_ConvertsTheLocalUnitToTheStoredOne()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());
            // Builds a size field holding a value and a unit in library 120.
            ValueField Size(string value, uint unit)
            {
                return new ValueField { Code = "size", Value = new ValueData { Value_1 = value, Lib_1 = new MLibId { Lib = 120, Id = unit }, DataType = Model.Models.ValueDataContainer.Type.Value } };
            }
            // 1.5 kg is stored; units 120:1 kg, 120:2 g (both mass), 120:3 m (length).
            uint bear = (uint)uploader.Upload(Setup.RequestOf(Setup.Animal("bear", new string[0], Size("1.5", 1)))).Reports[1].log[0].id;
            // Three candidates against the stored 1.5 kg. 1.5 m is another quantity and stays;
            // 1500 g converts to 1.5 kg, equal to the stored value, and is dropped; 2000 g
            // converts to 2 kg and stays.
            UpdateBelonData update = Setup.Update(101, bear, Size("1.5", 3), Size("1500", 2), Size("2000", 2));

            uploader.UploadInfo(Setup.RequestOf(update));

            // The surviving fields keep their own value and unit; the unit id is read from
            // Lib_1.ConceptId.
            Assert.Equal(new[] { ("1.5", 3U), ("2000", 2U) }, update.FieldDatas.Cast<ValueField>().Select(field => (field.Value.Value_1, field.Value.Lib_1.ConceptId.Value)));
        }

        [Fact]
        public void StoredValueFilter_LetsAnUpdateRemoveAStoredLink()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);
            CreateBelonData hare = Setup.Animal("hare", new string[0]);
            // The hare is stored with a link to 102:2, which the update below removes.
            hare.BindingBelonDatas.Add(Setup.LinkTo(102, 2));
            uint hareId = (uint)uploader.Upload(Setup.RequestOf(hare)).Reports[1].log[0].id;
            SettingGraph graph = new SettingGraph { libid = new List<string> { LibId.GetULongId(101, hareId).ToString() }, deep = 1 };
            // The link's own id is taken from the direct row and split into library and id.
            var (lib, id) = LibId.ParseULongId(knowledgeBase.GetSemantic(graph).graph.Single(row => row.type == 0).id);
            UpdateBelonData update = Setup.Update(101, hareId);
            // RemoveBindingBelonData names the link itself, not the entry it points to.
            update.BindingBelonDatas.Add(new RemoveBindingBelonData { LibId = new LibId { Lib = lib, Id = id } });

            var response = uploader.Upload(Setup.RequestOf(update));

            Assert.Equal(200, response.Alert.code);
            // Other graph rows may remain; only the direct link has to be gone.
            Assert.DoesNotContain(knowledgeBase.GetSemantic(graph).graph, row => row.type == 0);
        }

        [Fact]
        public void ModellingAlertOtherThan200_GivesA500AlertCarryingItsMessage()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());

            // 101:999 is not in the base, so the modelling answer carries an alert other than 200.
            var response = uploader.Upload(Setup.RequestOf(Setup.Update(101, 999, new VarCharField { Code = "colour", Value = "red" })));

            // The failure becomes a 500 whose message includes the modelling message, and no
            // reports are returned.
            Assert.Equal(500, response.Alert.code);
            Assert.Contains("101:999 does not exist", response.Alert.message);
            Assert.Null(response.Reports);
        }

        [Fact]
        public void UploadBeforeAnyCacheIsBuilt_Gives500Alerts()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed(), buildCache: false);

            // Each job answers 500 in its own alert type: an int code for Upload, a string code
            // for UploadInfo and a string Code property for GetModelingFields.
            Assert.Equal(500, uploader.Upload(Setup.RequestOf(Setup.Animal("cat", new string[0]))).Alert.code);
            Assert.Equal("500", uploader.UploadInfo(Setup.RequestOf(Setup.Animal("cat", new string[0]))).Alert.code);
            Assert.Equal("500", uploader.GetModelingFields(Setup.RequestOf(Setup.Animal("cat", new string[0]))).Alert.Code);
        }

        [Fact]
        public void BuildCache_ReadsTheToolLinksWhenNoSensorWritesASection()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            // Drop the sensor's three "writes into" links (level 1946).
            knowledgeBase.Modelling(new[] { 303U, 306U, 307U }.Select(id => new UMKBRequests.FieldsUMKB { Model = "bel", Action = "delet", Lib = 86, Id = id }).ToList());

            // The uploader is built after the deletions, so its cache never sees those links.
            Uploader uploader = Setup.NewUploader(knowledgeBase);

            // No write-into section is cached, yet both seroids are still found and the default
            // level stays 3001.
            Assert.Empty(uploader.CacheContainer.WriteDataInSections);
            Assert.Equal(new[] { 101910UL, 102910UL }, uploader.CacheContainer.Seroids.Keys.OrderBy(id => id));
            Assert.Equal("3001", Preview(uploader, Setup.Animal("cat", new string[0])).Single().Level);
        }

        [Fact]
        public void RebuildCache_WhileABuildRuns_IsRefusedWithALogMessage()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed(), buildCache: false);
            StringWriter output = new StringWriter();
            // The console is saved so that the finally block restores it even if the build throws;
            // later tests log to the console too.
            TextWriter console = Console.Out;
            try
            {
                // Every logged line is copied to output, and the first "is built" line starts a
                // nested rebuild while the first build is still running.
                Console.SetOut(new RebuildingWriter(output, uploader));
                uploader.BuildCache();
            }
            finally
            {
                Console.SetOut(console);
            }

            // The refusal line shows that the nested rebuild was turned away.
            Assert.Contains("Uploader: Cache is building! Try again later.", output.ToString());
            // The first build still completes, with its single script.
            Assert.Single(uploader.CacheContainer.Scripts);
        }

        [Fact]
        public void RebuildCache_ThatFailsAtAStep_KeepsThePreviousCache()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            CodeListFailingTransmitter transmitter = new CodeListFailingTransmitter(knowledgeBase);
            // Built directly instead of through Setup so that the failing transmitter can be
            // passed in.
            Uploader uploader = new Uploader(transmitter, knowledgeBase, new ConsoleLog(), new Converter(knowledgeBase.Units));
            // The first build runs with a working transmitter and caches seven field codes.
            uploader.BuildCache();

            // From here on, only the code-list call fails.
            transmitter.Failing = true;
            uploader.RebuildCache();

            // After the failed rebuild the container still holds the seven codes from the first
            // build.
            Assert.Equal(7, uploader.CacheContainer.FieldCodes.Count);
        }

        /// <summary>
        /// The example's transmitter, except that once Failing is set the code list answers with
        /// no alert, which the field-code step reads as a failed request.
        /// </summary>
        private class CodeListFailingTransmitter : IUMUFDTransmitter
        {
            /// <summary>
            /// Every call except GetCodeList is forwarded to this transmitter unchanged.
            /// </summary>
            private readonly StandInTransmitter transmitter;

            public CodeListFailingTransmitter(InMemoryKnowledgeBase knowledgeBase)
            {
                transmitter = new StandInTransmitter(knowledgeBase);
            }

            public bool Failing { get; set; }

            public ResponseModeling Modelling(ModellingRequest modellingRequest)
            {
                return transmitter.Modelling(modellingRequest);
            }

            public PlexusLongId GetSemantic(SettingGraph request)
            {
                return transmitter.GetSemantic(request);
            }

            public AlertsCodes GetCodeList(KeyLibIds request)
            {
                // When failing, the answer's alert objects are present but the alert list is
                // empty.
                return Failing ? new AlertsCodes { alerts = new Alerts { alerts = new List<AlertItem>() } } : transmitter.GetCodeList(request);
            }

            public ResponseGetBelList GetBelList(RequestGetBelList request)
            {
                return transmitter.GetBelList(request);
            }
        }

        /// <summary>
        /// Copies the console; when the build logs that the cache is built (the build is still
        /// running then), it asks the uploader for a rebuild once.
        /// </summary>
        private class RebuildingWriter : TextWriter
        {
            private readonly TextWriter copy;
            private readonly Uploader uploader;
            /// <summary>
            /// Ensures that only the first matching line asks for a rebuild.
            /// </summary>
            private bool asked;

            public RebuildingWriter(TextWriter copy, Uploader uploader)
            {
                this.copy = copy;
                this.uploader = uploader;
            }

            public override Encoding Encoding
            {
                get
                {
                    return copy.Encoding;
                }
            }

            public override void WriteLine(string value)
            {
                // The line goes to the copy first, so output holds it even when a rebuild follows.
                copy.WriteLine(value);
                if (!asked && value.Contains("Cache is build."))
                {
                    // The flag is set before RebuildCache is called, because that call writes its
                    // own lines back through this writer while this call is still open.
                    asked = true;
                    uploader.RebuildCache();
                }
            }
        }
    }
}
