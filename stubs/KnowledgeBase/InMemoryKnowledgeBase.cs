// Stand-in for the knowledge-base server, which cannot be had here: an in-memory base that starts from
// a seed file and answers the graph, code-list, entry-list, modelling and stored-value calls from what
// it holds. Modelling changes what it holds, so later reads see the change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using SMCore.Global.Models;
using SMCore.Modeling.Models;
using SMLite.Models;
using UMKBCoreAPI.Interfaces;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBCoreAPI.Models.DataBase;
using UMKBRequests.Models;
using UMKBRequests.Requests.UMKB;
using UMKBRequests.Responses.UMKB;
using SemanticAlert = UMKBRequests.Models.API.Semantic.Alert;

namespace KnowledgeBase
{
    /// <summary>
    /// In-memory knowledge base: entries (concepts and links) with names and stored field values.
    /// </summary>
    public class InMemoryKnowledgeBase : IUmkbApiInterface, IUmkb
    {
        #region Fields

        private readonly Dictionary<ulong, Entry> entries = new Dictionary<ulong, Entry>();

        private readonly List<(ulong Unit, string Quantity, double Factor)> units = new List<(ulong Unit, string Quantity, double Factor)>();

        #endregion

        #region Properties

        public IUmkb Umkb
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Units of the seed, each with its quantity and factor to the quantity's base unit.
        /// </summary>
        public IReadOnlyList<(ulong Unit, string Quantity, double Factor)> Units
        {
            get
            {
                return units;
            }
        }

        #endregion

        #region Seed

        /// <summary>
        /// Loads the entries and units of a seed file.
        /// </summary>
        public static InMemoryKnowledgeBase Load(string seedPath)
        {
            InMemoryKnowledgeBase knowledgeBase = new InMemoryKnowledgeBase();

            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(seedPath)))
            {
                foreach (JsonElement item in document.RootElement.GetProperty("entries").EnumerateArray())
                {
                    Entry entry = new Entry
                    {
                        Lib = item.GetProperty("lib").GetUInt16(),
                        Id = item.GetProperty("id").GetUInt32(),
                        Level = item.GetProperty("level").GetUInt16(),
                        Parent = ReadULong(item, "parent"),
                        EndA = ReadULong(item, "endA"),
                        EndB = ReadULong(item, "endB"),
                        Code = item.TryGetProperty("code", out JsonElement code) ? code.GetString() : null
                    };
                    string[] valueNames = { "valueA", "valueB", "valueC", "valueD" };
                    for (int i = 0; i < valueNames.Length; i++)
                    {
                        if (item.TryGetProperty(valueNames[i], out JsonElement value))
                        {
                            entry.Values[i] = value.GetDouble();
                        }
                    }
                    if (item.TryGetProperty("names", out JsonElement names))
                    {
                        foreach (JsonElement name in names.EnumerateArray())
                        {
                            entry.Names.Add((name.GetProperty("text").GetString(), name.GetProperty("lang").GetString(), name.GetProperty("weight").GetString()));
                        }
                    }
                    knowledgeBase.entries.Add(entry.ULongId, entry);
                }

                foreach (JsonElement unit in document.RootElement.GetProperty("units").EnumerateArray())
                {
                    knowledgeBase.units.Add((LibId.GetULongId(unit.GetProperty("lib").GetUInt16(), unit.GetProperty("id").GetUInt32()),
                        unit.GetProperty("quantity").GetString(), unit.GetProperty("factor").GetDouble()));
                }
            }

            return knowledgeBase;
        }

        private static ulong? ReadULong(JsonElement item, string name)
        {
            return item.TryGetProperty(name, out JsonElement value) ? value.GetUInt64() : (ulong?)null;
        }

        #endregion

        #region Reads

        /// <summary>
        /// The entries of a library that are not links.
        /// </summary>
        public ResponseGetBelList GetBelList(RequestGetBelList request)
        {
            return new ResponseGetBelList
            {
                Alert = UMKBCoreAPI.Models.Api.Responses.Alert.GetOk(),
                Result = entries.Values
                    .Where(entry => entry.Lib == request.Lib && !entry.IsLink)
                    .Select(entry => new FieldsBel
                    {
                        Id = entry.Id,
                        ParentId = entry.Parent.HasValue ? LibId.ParseULongId(entry.Parent.Value).Id : (uint?)null,
                        Level = entry.Level
                    })
                    .ToList()
            };
        }

        /// <summary>
        /// For each start id that exists: its own row (type 1), then the links read out of their A
        /// end in up to deep steps, each step starting from the B ends of the step before.
        /// </summary>
        public PlexusLongId GetSemantic(SettingGraph request)
        {
            List<PlexLongId> graph = new List<PlexLongId>();

            foreach (string start in request.libid ?? new List<string>())
            {
                if (!ulong.TryParse(start, out ulong startId) || !entries.TryGetValue(startId, out Entry startEntry))
                {
                    continue;
                }

                graph.Add(new PlexLongId { id = startId, level = startEntry.Level, parent_id = startEntry.Parent, type = 1 });

                HashSet<ulong> reached = new HashSet<ulong> { startId };
                for (int step = 0; step < request.deep; step++)
                {
                    HashSet<ulong> next = new HashSet<ulong>();
                    foreach (Entry link in entries.Values.Where(entry => entry.IsLink && reached.Contains(entry.EndA.Value) && IsSelected(request, entry)))
                    {
                        graph.Add(new PlexLongId
                        {
                            id = link.ULongId,
                            level = link.Level,
                            ida = link.EndA.Value,
                            levela = LevelOf(link.EndA.Value),
                            idb = link.EndB.Value,
                            levelb = LevelOf(link.EndB.Value),
                            parent_id = link.Parent,
                            value_a = link.Values[0],
                            value_b = link.Values[1],
                            value_c = link.Values[2],
                            value_d = link.Values[3],
                            type = 0
                        });
                        next.Add(link.EndB.Value);
                    }
                    reached = next;
                }
            }

            return new PlexusLongId { alerts = new UMKBRequests.Alert { code = "200" }, graph = graph };
        }

        private static bool IsSelected(SettingGraph request, Entry link)
        {
            return (request.lib == null || request.lib.Count == 0 || request.lib.Contains(link.Lib))
                && (request.level == null || request.level.Count == 0 || request.level.Contains(link.Level))
                && (request.SelectLongIDB == null || request.SelectLongIDB.Contains(link.EndB.Value));
        }

        private ushort LevelOf(ulong uLongId)
        {
            return entries.TryGetValue(uLongId, out Entry entry) ? entry.Level : (ushort)0;
        }

        /// <summary>
        /// The code of each requested entry, in request order ("" where it has none).
        /// </summary>
        public AlertsCodes GetCodeList(KeyLibIds request)
        {
            return new AlertsCodes
            {
                alerts = new Alerts { alerts = new List<AlertItem> { new AlertItem { code = "200" } } },
                codes = request.libids
                    .Select(pair => entries.TryGetValue(LibId.GetULongId(pair.lib, pair.id), out Entry entry) ? entry.Code ?? "" : "")
                    .ToList()
            };
        }

        public ResponseKeyLibIds<FieldsValue> GetValue(RequestKeyLibIds request)
        {
            return ReadFieldValues<FieldsValue>(request);
        }

        public ResponseKeyLibIds<FieldsVarchar> GetVarcharDB(RequestKeyLibIds request)
        {
            return ReadFieldValues<FieldsVarchar>(request);
        }

        public ResponseKeyLibIds<FieldsDate> GetDate(RequestKeyLibIds request)
        {
            return ReadFieldValues<FieldsDate>(request);
        }

        public ResponseKeyLibIds<FieldsDouble> GetDouble(RequestKeyLibIds request)
        {
            return ReadFieldValues<FieldsDouble>(request);
        }

        public ResponseKeyLibIds<FieldsBoolean> GetBoolean(RequestKeyLibIds request)
        {
            return ReadFieldValues<FieldsBoolean>(request);
        }

        public ResponseKeyLibIds<FieldsDescriptions> GetDescriptionsDB(RequestKeyLibIds request)
        {
            return ReadFieldValues<FieldsDescriptions>(request);
        }

        /// <summary>
        /// One row list per requested id, in request order: the stored values of that kind.
        /// </summary>
        private ResponseKeyLibIds<T> ReadFieldValues<T>(RequestKeyLibIds request)
        {
            return new ResponseKeyLibIds<T>
            {
                Alert = UMKBCoreAPI.Models.Api.Responses.Alert.GetOk(),
                Result = request.LongIds
                    .Select(id => entries.TryGetValue(id, out Entry entry) ? entry.FieldValues.OfType<T>().ToList() : new List<T>())
                    .ToList()
            };
        }

        /// <summary>
        /// The names of an entry as text, language and weight; empty when the entry does not exist.
        /// </summary>
        public List<(string Text, string Lang, string Weight)> GetNames(ulong uLongId)
        {
            return entries.TryGetValue(uLongId, out Entry entry) ? entry.Names.ToList() : new List<(string Text, string Lang, string Weight)>();
        }

        #endregion

        #region Modelling

        /// <summary>
        /// Applies the operations in order and logs, for each, the entry it created or addressed. The
        /// first operation that cannot be applied stops the call with a 400 alert naming it; what was
        /// applied before stays applied.
        /// </summary>
        public ResponseModeling Modelling(List<UMKBRequests.FieldsUMKB> operations)
        {
            Dictionary<string, Entry> madeByCsvId = new Dictionary<string, Entry>();
            List<Logsrept> log = new List<Logsrept>();

            for (int i = 0; i < operations.Count; i++)
            {
                Entry entry;
                try
                {
                    entry = Apply(operations[i], madeByCsvId);
                }
                catch (Exception e)
                {
                    return new ResponseModeling
                    {
                        Alert = new SemanticAlert { code = 400, message = $"Operation {i} ({operations[i].Model} {operations[i].Action}): {e.Message}" },
                        log = log
                    };
                }
                log.Add(new Logsrept { lib = entry.Lib, id = entry.Id });
            }

            return new ResponseModeling { Alert = new SemanticAlert { code = 200 }, log = log };
        }

        private Entry Apply(UMKBRequests.FieldsUMKB operation, Dictionary<string, Entry> madeByCsvId)
        {
            if (operation.Model == "bel")
            {
                if (operation.Action == "add")
                {
                    Entry created = new Entry
                    {
                        Lib = operation.Lib,
                        Id = operation.Id != 0 ? operation.Id : entries.Values.Where(entry => entry.Lib == operation.Lib).Select(entry => entry.Id).DefaultIfEmpty(0U).Max() + 1,
                        Code = operation.Code
                    };
                    if (entries.ContainsKey(created.ULongId))
                    {
                        throw new InvalidOperationException($"entry {created.Lib}:{created.Id} already exists");
                    }
                    Fill(created, operation, madeByCsvId);
                    entries.Add(created.ULongId, created);
                    if (!string.IsNullOrEmpty(operation.CsvId))
                    {
                        madeByCsvId[operation.CsvId] = created;
                    }
                    return created;
                }

                Entry existing = Find(operation.Lib, operation.Id.ToString(), null, madeByCsvId);
                if (operation.Action == "delet")
                {
                    entries.Remove(existing.ULongId);
                }
                else if (operation.Action == "updat")
                {
                    Fill(existing, operation, madeByCsvId);
                }
                else
                {
                    throw new InvalidOperationException($"unknown action '{operation.Action}'");
                }
                return existing;
            }

            Entry master = Find(operation.Lib, operation.MasterId, operation.CsvMasterId, madeByCsvId);
            if (operation.Model == "names")
            {
                master.Names.Add((operation.Text, operation.Lang, operation.Weight));
            }
            else
            {
                master.FieldValues.Add(ToFieldValue(operation));
            }
            return master;
        }

        /// <summary>
        /// Sets what the operation gives: level, parent, code, ends and values A to D.
        /// </summary>
        private void Fill(Entry entry, UMKBRequests.FieldsUMKB operation, Dictionary<string, Entry> madeByCsvId)
        {
            if (!string.IsNullOrEmpty(operation.Level))
            {
                entry.Level = ushort.Parse(operation.Level, CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(operation.ParentId) || !string.IsNullOrEmpty(operation.CsvParentId))
            {
                entry.Parent = Find(operation.Lib, operation.ParentId, operation.CsvParentId, madeByCsvId).ULongId;
            }
            if (!string.IsNullOrEmpty(operation.Code))
            {
                entry.Code = operation.Code;
            }
            if (!string.IsNullOrEmpty(operation.LibA))
            {
                entry.EndA = Find(ushort.Parse(operation.LibA, CultureInfo.InvariantCulture), operation.IdA, operation.CsvIdA, madeByCsvId).ULongId;
            }
            if (!string.IsNullOrEmpty(operation.LibB))
            {
                entry.EndB = Find(ushort.Parse(operation.LibB, CultureInfo.InvariantCulture), operation.IdB, operation.CsvIdB, madeByCsvId).ULongId;
            }
            string[] values = { operation.ValueA, operation.ValueB, operation.ValueC, operation.ValueD };
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    entry.Values[i] = ParseDouble(values[i]);
                }
            }
        }

        /// <summary>
        /// The entry given by its stored id in a library, or else by the CsvId of an operation of
        /// this call.
        /// </summary>
        private Entry Find(ushort lib, string id, string csvId, Dictionary<string, Entry> madeByCsvId)
        {
            Entry entry = null;
            if (!string.IsNullOrEmpty(id))
            {
                entries.TryGetValue(LibId.GetULongId(lib, uint.Parse(id, CultureInfo.InvariantCulture)), out entry);
            }
            else if (!string.IsNullOrEmpty(csvId) && madeByCsvId.TryGetValue(csvId, out Entry made) && entries.ContainsKey(made.ULongId))
            {
                entry = made;
            }

            if (entry == null)
            {
                throw new KeyNotFoundException($"entry {lib}:{(string.IsNullOrEmpty(id) ? "csv " + csvId : id)} does not exist");
            }
            return entry;
        }

        /// <summary>
        /// The stored row of a field operation, by its model.
        /// </summary>
        private static object ToFieldValue(UMKBRequests.FieldsUMKB operation)
        {
            switch (operation.Model)
            {
                case "double":
                    return new FieldsDouble { Field = operation.Field, Value = ParseDouble(operation.Value).Value };
                case "varchar":
                    return new FieldsVarchar { Field = operation.Field, Value = operation.Value };
                case "date":
                    return new FieldsDate { Field = operation.Field, Value = DateTime.ParseExact(operation.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture) };
                case "boolean":
                    return new FieldsBoolean { Field = operation.Field, Value = operation.Value == "1" };
                case "descriptions":
                    return new FieldsDescriptions { Field = operation.Field, Text = operation.Text };
                case "value":
                    return new FieldsValue
                    {
                        Field = operation.Field,
                        Value1 = ParseDouble(operation.Value1),
                        Value2 = ParseDouble(operation.Value2),
                        Value3 = ParseDouble(operation.Value3),
                        Value4 = ParseDouble(operation.Value4),
                        Lib1 = string.IsNullOrEmpty(operation.Lib1) ? (ushort?)null : ushort.Parse(operation.Lib1, CultureInfo.InvariantCulture),
                        Id1 = string.IsNullOrEmpty(operation.Id1) ? (uint?)null : uint.Parse(operation.Id1, CultureInfo.InvariantCulture),
                        Lib2 = string.IsNullOrEmpty(operation.Lib2) ? (ushort?)null : ushort.Parse(operation.Lib2, CultureInfo.InvariantCulture),
                        Id2 = string.IsNullOrEmpty(operation.Id2) ? (uint?)null : uint.Parse(operation.Id2, CultureInfo.InvariantCulture)
                    };
                default:
                    throw new InvalidOperationException($"unknown model '{operation.Model}'");
            }
        }

        private static double? ParseDouble(string text)
        {
            return string.IsNullOrEmpty(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
