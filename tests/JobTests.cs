/*
 * Runs each public job of Uploader once against an InMemoryKnowledgeBase loaded from the seed:
 * building the cache, uploading, upload info, previewing modelling operations, the stored-value
 * filter and the parse helpers. Each test builds its own base and uploader through Setup, so
 * writes in one test never reach another, and checks results by reading the base back through its
 * Get methods. A stored entry is found through the id in the first log line of entry 1's report,
 * combined with library 101 by LibId.GetULongId. Cat supplies the shared input: one field of each
 * kind, two names and one link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KnowledgeBase;
using SMLite.Models;
using UMKBRequests.Requests.UMKB;
using UMUploadFormalizedData.Core;
using UMUploadFormalizedData.Core.Methods;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Enums;
using UMUploadFormalizedData.Model.Models.Interfaces;
using UMUploadFormalizedData.Model.Models.ValueDataContainer;
using Xunit;
using MLibId = UMUploadFormalizedData.Model.Models.Extension.LibId;

namespace UMUploadFormalizedData.Tests
{
    /// <summary>
    /// One test per job of the library, end to end over the stand-in base.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// A cat with a field of each kind, a Russian and an English name, and a link to the stored
        /// forest (102:1).
        /// </summary>
        private static CreateBelonData Cat()
        {
            // Animal starts with no names, so the Russian name added below is the first one, and
            // UploadInfo later reports it as the entry's name.
            CreateBelonData cat = Setup.Animal("cat", new string[0],
                new DoubleField { Code = "mass", Value = 4.5 },
                new VarCharField { Code = "colour", Value = "tabby" },
                new DateField { Code = "born", Value = new DateTime(2020, 3, 2) },
                new ValueField { Code = "size", Value = new ValueData { Value_1 = "0.3", Lib_1 = new MLibId { Lib = 120, Id = 3 }, DataType = Model.Models.ValueDataContainer.Type.Value } },
                new BooleanField { Code = "wild", Value = true },
                new DescriptionField { Code = "about", Text = "A small cat." });
            cat.Names.Add(new NameData { Value = "кошка", Language = Language.Russian });
            cat.Names.Add(new NameData { Value = "cat", Language = Language.English });
            // Upload turns this binding into a direct link row (type 0) at level 1500, which the
            // create test checks.
            cat.BindingBelonDatas.Add(Setup.LinkTo(102, 1));
            return cat;
        }

        [Fact]
        public void BuildCache_FillsScriptsToolsSeroidsAndFieldCodesFromTheSeed()
        {
            // NewUploader runs BuildCache, so the container is filled before the first assertion.
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());

            // The cache must hold exactly one script. Tools and seroids hold two ids each, and
            // they are sorted here so that dictionary order plays no part in the check.
            Assert.Equal(new[] { 252086UL }, uploader.CacheContainer.Scripts.Keys);
            Assert.Equal(new[] { 1913UL, 2913UL }, uploader.CacheContainer.OntologyTools.Keys.OrderBy(id => id));
            Assert.Equal(new[] { 101910UL, 102910UL }, uploader.CacheContainer.Seroids.Keys.OrderBy(id => id));
            // The codes are compared as an ordered sequence, so a change in the order in which
            // they are cached also fails this line.
            Assert.Equal(new[] { "mass", "colour", "born", "size", "wild", "about", "area" }, uploader.CacheContainer.FieldCodes.Values);
            Assert.Equal(34, uploader.CacheContainer.Fields[13912].Level);

            // The folder's link to the script also names the folder as parent, so both script
            // steps file the script under it.
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            // The base is changed before the second uploader is built, so only that uploader's
            // cache can see the new parent of link 86:301.
            knowledgeBase.Modelling(new List<UMKBRequests.FieldsUMKB> { new UMKBRequests.FieldsUMKB { Model = "bel", Action = "updat", Lib = 86, Id = 301, ParentId = "251" } });
            Uploader parented = Setup.NewUploader(knowledgeBase);
            // The parent is checked by its combined id, 251086, for entry 251 in library 86.
            Assert.Equal(251086UL, parented.CacheContainer.Scripts[252086].Parrent.ULongId);
            // Giving the link a parent must leave the count of field codes at seven.
            Assert.Equal(7, parented.CacheContainer.FieldCodes.Count);
        }

        [Fact]
        public void Upload_OfACreate_LeavesTheEntryWithItsFieldsNamesAndLinkInTheBase()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);

            // The reports are keyed like the request, so the cat's report is under key 1.
            var response = uploader.Upload(Setup.RequestOf(Cat()));

            // Upload reports its alert code as an int, while UploadInfo and GetModelingFields use
            // strings.
            Assert.Equal(200, response.Alert.code);
            // The first log line of entry 1 carries the new entry's id inside library 101.
            // Combining the two gives the key that the Get methods take.
            ulong cat = LibId.GetULongId(101, (uint)response.Reports[1].log[0].id);
            // Each Get method answers one list per requested key, so Result[0] is the cat's list,
            // and Single requires exactly one stored value of each kind.
            Assert.Equal(4.5, knowledgeBase.GetDouble(Setup.Keys(cat)).Result[0].Single().Value);
            Assert.Equal("tabby", knowledgeBase.GetVarcharDB(Setup.Keys(cat)).Result[0].Single().Value);
            Assert.Equal(new DateTime(2020, 3, 2), knowledgeBase.GetDate(Setup.Keys(cat)).Result[0].Single().Value);
            var size = knowledgeBase.GetValue(Setup.Keys(cat)).Result[0].Single();
            // The value field is stored as a number plus a unit reference: the text 0.3 becomes
            // Value1 0.3, and the unit 120:3 becomes Lib1 120 and Id1 3.
            Assert.Equal((0.3, (ushort)120, 3U), (size.Value1.Value, size.Lib1.Value, size.Id1.Value));
            Assert.True(knowledgeBase.GetBoolean(Setup.Keys(cat)).Result[0].Single().Value);
            Assert.Equal("A small cat.", knowledgeBase.GetDescriptionsDB(Setup.Keys(cat)).Result[0].Single().Text);
            // Names come back as value, language code and weight. Neither name had a weight, so
            // the first gets 0 and the second 1.
            Assert.Equal(new[] { ("кошка", "ru", "0"), ("cat", "en", "1") }, knowledgeBase.GetNames(cat));
            // Type 0 picks the direct link out of the one-step graph around the cat.
            var link = knowledgeBase.GetSemantic(new SettingGraph { libid = new List<string> { cat.ToString() }, deep = 1 }).graph.Single(row => row.type == 0);
            // The link must be at level 1500, point at 1102 (the combined id of forest 102:1) and
            // have its own id in library 101.
            Assert.Equal((1500, 1102UL, 101), (link.level, link.idb, LibId.ExtractLibFromULongId(link.id)));
        }

        [Fact]
        public void UploadInfo_GivesNameActionLibAndIdPerRequest()
        {
            Uploader uploader = Setup.NewUploader(Setup.LoadSeed());
            // The update carries a new name but no fields, so its info is named after that name.
            UpdateBelonData forest = Setup.Update(102, 1);
            forest.Names.Add(new NameData { Value = "woodland", Language = Language.English });

            // A create, an update and a remove, keyed 1 to 3 in that order.
            var response = uploader.UploadInfo(Setup.RequestOf(Cat(), forest, new RemoveBelonData { LibId = new MLibId { Lib = 102, Id = 2 } }));

            Assert.Equal("200", response.Alert.code);
            var infos = response.Infos.Values.Select(info => (info.Name, info.Action, info.LibId.Lib, info.LibId.Id));
            // The create is named by its first name, and the remove, which has no names, by null.
            // The created cat is expected to get id 1 in library 101.
            Assert.Equal(new[] { ("кошка", "Create", (ushort)101, 1U), ("woodland", "Update", (ushort)102, 1U), (null, "Remove", (ushort)102, 2U) }, infos);
        }

        [Fact]
        public void GetModelingFields_ReturnsTheOperationsAndSendsNothing()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);

            // The operations built for each entry are returned in Fields, keyed like the request,
            // instead of being sent.
            var response = uploader.GetModelingFields(Setup.RequestOf(Cat()));

            Assert.Equal("200", response.Alert.Code);
            // Expected order for the cat: two bel operations, then one per field in the order Cat
            // lists them, then one names operation per name.
            Assert.Equal(new[] { "bel", "bel", "double", "varchar", "date", "value", "boolean", "descriptions", "names", "names" }, response.Fields[1].Select(operation => operation.Model));
            // Library 101 is still empty afterwards, which shows that the preview created nothing
            // in the base.
            Assert.Empty(knowledgeBase.GetBelList(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetBelList { Lib = 101 }).Result);
        }

        [Fact]
        public void StoredValueFilter_DropsARepeatedValueKeepsANewOneAndHardAddKeepsBoth()
        {
            InMemoryKnowledgeBase knowledgeBase = Setup.LoadSeed();
            Uploader uploader = Setup.NewUploader(knowledgeBase);
            // The cat is stored first so that mass 4.5 and colour tabby exist for the filter to
            // compare against.
            uint cat = (uint)uploader.Upload(Setup.RequestOf(Cat())).Reports[1].log[0].id;

            // Mass repeats the stored 4.5 while colour changes to grey, so only colour is new.
            UpdateBelonData update = Setup.Update(101, cat, new DoubleField { Code = "mass", Value = 4.5 }, new VarCharField { Code = "colour", Value = "grey" });
            var filtered = uploader.UploadInfo(Setup.RequestOf(update));
            // A separate update object is built because UploadInfo removes filtered fields from
            // the object it is given, as the assertion on update shows.
            UpdateBelonData hardUpdate = Setup.Update(101, cat, new DoubleField { Code = "mass", Value = 4.5 }, new VarCharField { Code = "colour", Value = "grey" });
            var hardRequest = Setup.RequestOf(hardUpdate);
            // HardAddSatelliteDatas turns the filter off, so the repeated mass is sent as well.
            hardRequest.HardAddSatelliteDatas = true;
            var hard = uploader.UploadInfo(hardRequest);

            // The mass field has been removed from update.FieldDatas itself, leaving only colour.
            Assert.Equal(new[] { "colour" }, update.FieldDatas.Select(field => field.Code));
            Assert.Single(filtered.Infos[1].ResponseModeling.log);
            // The hard request logs two operations: mass and colour are both written.
            Assert.Equal(2, hard.Infos[1].ResponseModeling.log.Count);
            // The cat now has two stored masses of 4.5, one from the create and one from the hard
            // update. This also shows that UploadInfo writes to the base.
            Assert.Equal(new[] { 4.5, 4.5 }, knowledgeBase.GetDouble(Setup.Keys(LibId.GetULongId(101, cat))).Result[0].Select(value => value.Value));
        }

        [Fact]
        public void ParseUtils_ReadsRussianAndEnglishNumbersAndRussianDates()
        {
            // In 1,5 the comma is read as the decimal separator, and in 2.5 the point is.
            Assert.True(ParseUtils.TryToDoubleFloat("1,5", out double russian));
            Assert.True(ParseUtils.TryToDoubleFloat("2.5", out double english));
            // Dates are read day first, so 01.02.2020 is 1 February 2020.
            Assert.True(ParseUtils.TryToDateTime("01.02.2020", out DateTime date));
            // TryToDoubleNumber must read the comma form the same way TryToDoubleFloat does.
            Assert.True(ParseUtils.TryToDoubleNumber("1,5", out double russianNumber));

            Assert.Equal((1.5, 2.5, new DateTime(2020, 2, 1), 1.5), (russian, english, date, russianNumber));
        }
    }
}
