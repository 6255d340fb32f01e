/*
 * Builds an in-memory graph of nodes and edges fetched through the transmitter, then answers
 * lookups over it. BuildCache runs its fetch steps in a fixed order, because later steps query
 * with the ids that earlier steps put into the typed maps. The order is tools, scripts and their
 * parents, script edges, sensor edges, tool edges, seroid edges, and finally codes for the
 * collected fields. All Belon objects come from the AddBelons overloads, which keep one object per
 * id in AllBelons and index edges by their A and B ends and children by parent. The public search
 * methods walk those indexes and memoize results, and parts of each scan, in one shared
 * string-keyed map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMLite.Models;
using UMUploadFormalizedData.Core.Models.Interfaces;

namespace UMUploadFormalizedData.Core.Models.Cache
{
    /// <summary>
    /// Контейнер кэша
    /// </summary>
    public class CacheContainer
    {
        /// <summary>
        /// Serves every graph, list and code request made during BuildCache; a reply whose alert
        /// code is not "200" makes the current step throw.
        /// </summary>
        private IUMUFDTransmitter transmitter;

        /// <summary>
        /// Receives the success message of BuildCache and any exception that ends it.
        /// </summary>
        private ILogTransmitter logTransmitter;

        #region Scripts

        /// <summary>
        /// Карта Id Belon, Script
        /// </summary>
        public Dictionary<ulong, Belon> Scripts { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Binding (связь скрипта с сенсором)
        /// </summary>
        public Dictionary<ulong, Belon> BindingsSensorEdges { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Parser
        /// </summary>
        public Dictionary<ulong, Belon> Sensors { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Binding1
        /// </summary>
        public Dictionary<ulong, Belon> WriteDataInSectionsEdges { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Parser
        /// </summary>
        public Dictionary<ulong, Belon> WriteDataInSections { get; set; } = new Dictionary<ulong, Belon>();

        #region Seroids

        /// <summary>
        /// Карта Id Belon, Troid (связь вида с серидом)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToSeroids { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Seroid
        /// </summary>
        public Dictionary<ulong, Belon> Seroids { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Troid (связь серида с типом)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToSeronTypes { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, seron type
        /// </summary>
        public Dictionary<ulong, Belon> SeronsType { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Troid (связь вида серида с описанием)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToDescriptions { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Seron description
        /// </summary>
        public Dictionary<ulong, Belon> Descriptions { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Troid (связь вида серида с добавлением)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToAdditionals { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Seron addetional
        /// </summary>
        public Dictionary<ulong, Belon> Additionals { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Link (связь вида серида с типом связывания)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToBindingTypes { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Binding type (тип связывания)
        /// </summary>
        public Dictionary<ulong, Belon> BindingTypes { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Link (связь вида с серидом со значением белона)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToBelonValues { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Link (значения белонов, т.е. ABCD)
        /// </summary>
        public Dictionary<ulong, Belon> BelonValues { get; set; } = new Dictionary<ulong, Belon>();

        #endregion

        /// <summary>
        /// Карта Id Belon, Binding (связь вида с разделом)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToBindingsSections { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Parser (раздел)
        /// </summary>
        public Dictionary<ulong, Belon> Sections { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Binding (связь вида с разборщиком)
        /// </summary>
        public Dictionary<ulong, Belon> EdgesToBindingsParsers { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Parser (разборщик)
        /// </summary>
        public Dictionary<ulong, Belon> Parsers { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Onthology tool (научный инструмент)
        /// </summary>
        public Dictionary<ulong, Belon> OntologyTools { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Type (Uploading codes)
        /// </summary>
        public Dictionary<ulong, Belon> Fields { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Lib (lib)
        /// </summary>
        public Dictionary<ulong, Belon> Libs { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon, Lib (level)
        /// </summary>
        public Dictionary<ulong, Belon> Levels { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id объекта, поле (коды передачи)
        /// </summary>
        public Dictionary<ulong, string> FieldCodes { get; set; } = new Dictionary<ulong, string>();

        #endregion

        #region All belons

        #region All belons

        /// <summary>
        /// Карта Id Belon, Belon
        /// </summary>
        public Dictionary<ulong, Belon> AllBelons { get; set; } = new Dictionary<ulong, Belon>();

        /// <summary>
        /// Карта Id Belon.idA, Belon.id
        /// </summary>
        public Dictionary<ulong, Dictionary<ulong, Belon>> IdABelons { get; set; } = new Dictionary<ulong, Dictionary<ulong, Belon>>();

        /// <summary>
        /// Карта Id Belon.idB, Belon.id
        /// </summary>
        public Dictionary<ulong, Dictionary<ulong, Belon>> IdBBelons { get; set; } = new Dictionary<ulong, Dictionary<ulong, Belon>>();

        #endregion

        #region Parrents

        /// <summary>
        /// Карта Id Belon.parent_id, Belon.id
        /// </summary>
        public Dictionary<ulong, Dictionary<ulong, Belon>> ParrentBelons { get; set; } = new Dictionary<ulong, Dictionary<ulong, Belon>>();

        /// <summary>
        /// Карта Id Belon, Belon.parent_id
        /// </summary>
        public Dictionary<ulong, Belon> ChieldBelons { get; set; } = new Dictionary<ulong, Belon>();

        #endregion

        #endregion

        #region Searching

        /// <summary>
        /// Карта поиска
        /// </summary>
        private Dictionary<string, Belon> SearchBelonCache { get; set; } = new Dictionary<string, Belon>();

        /// <summary>
        /// Карта поиска
        /// </summary>
        private Dictionary<string, Dictionary<ulong, Belon>> SearchBelonsCache { get; set; } = new Dictionary<string, Dictionary<ulong, Belon>>();

        #endregion

        #region Init

        /// <summary>
        /// Конструктор
        /// </summary>
        public CacheContainer(IUMUFDTransmitter transmitter, ILogTransmitter logTransmitter)
        {
            this.transmitter = transmitter;
            this.logTransmitter = logTransmitter;
        }

        #endregion

        private IUMUFDTransmitter Transmitter => transmitter;

        /// <summary>
        /// метод построения кэша
        /// </summary>
        public void BuildCache()
        {
            // Steps must stay in this order. GetScriptBindings reads Scripts from steps 2 and 3,
            // GetSensorBindings reads BindingsSensorEdges from step 4, step 6 reads OntologyTools
            // from steps 1 and 5, step 7 reads Seroids from step 6, and GetFieldCodes reads Fields
            // from steps 5 and 7. Moved earlier, a step sees a smaller or empty source map, and
            // the guarded steps then skip their request altogether.
            try
            {
                //1 прочитать все инструменты
                GetAllOntologyTools();
                //2 отсортировать все скрипты
                GetScripts();
                //3 и установить родителей
                SetScriptParents();
                //4 прочитать все связи для скриптов
                GetScriptBindings();
                //5 прочитать все связи для сенсоров
                GetSensorBindings();
                //6 прочитать все связи для научных инструментов
                GetOntologyToolsBindings();
                //7 прочитать все связи для сералоидов
                GetSeroidBindings();

                // Runs last because both GetSensorBindings and GetSeroidBindings add to Fields.
                GetFieldCodes();

                logTransmitter.LogMessage("Uploader: Cache is build.");
            }
            catch (Exception e)
            {
                // Any failed request ends the build at that step. It is logged and passed on, so
                // the uploader keeps its previous cache instead of this partly filled one.
                logTransmitter.LogException(e, $"Sender: Uploader.{nameof(CacheContainer)}");
                throw;
            }
        }

        #region Getting

        /// <summary>
        /// Get the coded fields
        /// </summary>
        private void GetFieldCodes()
        {
            #region Coded

            // With no fields collected no request is sent and FieldCodes stays as it is.
            if (this.Fields.Keys.Count > 0)
            {
                // idByIndex remembers the position of each id in the request, because the codes
                // come back as a plain list that is matched to ids only by position.
                Dictionary<int, ulong> idByIndex = new Dictionary<int, ulong>();

                List<SMCore.Global.Models.Pair> pairs = new List<SMCore.Global.Models.Pair>();

                int index = 0;

                foreach (ulong id in this.Fields.Keys)
                {
                    idByIndex.Add(index++, id);

                    // Each combined id is split back into its library and local id, the form the
                    // code request takes.
                    var (lib, libId) = LibId.ParseULongId(id);

                    pairs.Add(new SMCore.Global.Models.Pair { lib = lib, id = libId });
                }

                // One request asks for the codes of all fields at once, with locale "ru" and the
                // base36 response type.
                SMCore.Global.Models.AlertsCodes alerts = this.transmitter.GetCodeList(new SMCore.Global.Models.KeyLibIds { libids = pairs, locale = "ru", responseTypeID = SMCore.Names.Models.ResponseTypeID.base36 });

                // Success needs a non-empty alert list whose first code is "200"; an empty alert
                // list counts as failure and throws.
                if (alerts.alerts.alerts.Count > 0 && alerts.alerts.alerts[0].code.Equals("200"))
                {
                    // A successful reply without codes leaves FieldCodes unchanged and raises no
                    // error.
                    if (alerts.codes == null || alerts.codes.Count == 0)
                    {
                        return;
                    }

                    // Example: fields X and Y give idByIndex {0: X, 1: Y}, and codes ["k1", "k2"]
                    // then store X to "k1" and Y to "k2". A shorter list leaves the later fields
                    // without a code; a longer one throws KeyNotFoundException at the first extra
                    // index.
                    for (index = 0; index < alerts.codes.Count; index++)
                    {
                        this.FieldCodes.Add(idByIndex[index], alerts.codes[index]);
                    }
                }
                else
                {
                    throw new Exception("Request (get scripts) is fauled!");
                }
            }

            #endregion
        }

        #region Seroids

        /// <summary>
        /// Gettimg the seroids bindings
        /// </summary>
        private void GetSeroidBindings()
        {
            #region Seroids

            // Queries the edges of every seroid gathered by GetOntologyToolsBindings; without
            // seroids the step is skipped.
            if (Seroids.Keys.Count > 0)
            {
                // One level deep in library 913 at levels 1970, 1978 and 1980; the ids go out as
                // the decimal text of the combined ulong ids.
                UMKBRequests.Responses.UMKB.PlexusLongId plex = transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
                {
                    lib = new List<ushort> { 913 },
                    level = new List<ushort> { 1970, 1978, 1980 },
                    libid = Seroids.Keys.Select(ulongId => ulongId.ToString()).ToList(),
                    deep = 1, route = 0
                });
                // Any alert code other than "200" ends the whole build through the exception
                // below.
                if (plex.alerts.code.Equals("200"))
                {
                    // Only entries of type 0 are taken as edges.
                    foreach (UMKBRequests.Models.PlexLongId graph in from graph in plex.graph where graph.type == 0 select graph)
                    {
                        // AddBelons fills edge_from_seroid_create with the edge,
                        // edge_from_seroid_used with its A end and seroid_create with its B end.
                        // edge_from_seroid_creator becomes the parent node when the entry has a
                        // parent_id.
                        Belon edge_from_seroid_create = null;
                        Belon edge_from_seroid_creator = null;
                        Belon edge_from_seroid_used = null;
                        Belon seroid_create = null;

                        // Registers the edge and both ends and records the edge in IdABelons and
                        // IdBBelons, so the search methods can later walk from a seroid to these
                        // targets.
                        AddBelons(
                            graph.id,
                            graph.level,
                            graph.ida,
                            graph.levela,
                            graph.idb,
                            graph.levelb, out edge_from_seroid_create, out edge_from_seroid_used, out seroid_create, ref edge_from_seroid_creator, graph.parent_id,
                            graph.value_a, graph.value_b, graph.value_c, graph.value_d
                        );

                        // Level 1970 links a seroid to its type. For types from library 911 the
                        // link itself is kept in Levels, as GetDefaultLibLevel returns such links,
                        // so a create with an explicit level reads the level from its IdB.
                        if (graph.level == 1970)
                        {
                            if (!EdgesToSeronTypes.ContainsKey(graph.id))
                            {
                                EdgesToSeronTypes.Add(graph.id, edge_from_seroid_create);
                            }
                        
                            if (!SeronsType.ContainsKey(graph.idb))
                            {
                                SeronsType.Add(graph.idb, seroid_create);
                            }

                            if (
                                LibId.ExtractLibFromULongId(graph.idb) == 911 &&
                                !Levels.ContainsKey(graph.idb))
                            {
                                Levels.Add(graph.idb, edge_from_seroid_create);
                            }
                        }
                        else if (graph.level == 1978)
                        {
                            // Level 1978 edges and their B ends go to EdgesToDescriptions and
                            // Descriptions; the ContainsKey guards keep repeats harmless, since
                            // AddBelons already returned the shared object for a repeated id.
                            if (!EdgesToDescriptions.ContainsKey(graph.id))
                            {
                                EdgesToDescriptions.Add(graph.id, edge_from_seroid_create);
                            }

                            if (!Descriptions.ContainsKey(graph.idb))
                            {
                                Descriptions.Add(graph.idb, seroid_create);
                            }

                            // B ends in library 912 whose combined ulong id is at least 10000 are
                            // also collected as fields, so GetFieldCodes asks codes for them.
                            if (
                                LibId.ExtractLibFromULongId(graph.idb) == 912 &&
                                graph.idb >= 10000UL &&
                                !Fields.ContainsKey(graph.idb))
                            {
                                Fields.Add(graph.idb, seroid_create);
                            }
                        }
                        else if (graph.level == 1980)
                        {
                            // Level 1980 edges and their B ends go to EdgesToAdditionals and
                            // Additionals.
                            if (!EdgesToAdditionals.ContainsKey(graph.id))
                            {
                                EdgesToAdditionals.Add(graph.id, edge_from_seroid_create);
                            }

                            if (!Additionals.ContainsKey(graph.idb))
                            {
                                Additionals.Add(graph.idb, seroid_create);
                            }

                            // Same field rule as for level 1978: library 912 and a combined id of
                            // at least 10000.
                            if (
                                LibId.ExtractLibFromULongId(graph.idb) == 912 &&
                                graph.idb >= 10000UL &&
                                !Fields.ContainsKey(graph.idb))
                            {
                                Fields.Add(graph.idb, seroid_create);
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Request (get scripts) is fauled!");
                }
            }

            #endregion
        }

        #endregion

        #region Ontology tools

        /// <summary>
        /// Getting the ontology tools bindings
        /// </summary>
        private void GetOntologyToolsBindings()
        {
            #region OntologyTools

            // Guarded by OntologyTools, the map the request is built from; step 1 fills it.
            if (OntologyTools.Keys.Count > 0)
            {
                // Asks for the outgoing edges of every tool at levels 1974, 1972, 1973, 1975 and
                // 1990; ids that GetSensorBindings added to OntologyTools are part of this request
                // too.
                UMKBRequests.Responses.UMKB.PlexusLongId plex = transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
                {
                    lib = new List<ushort> { 913 },
                    level = new List<ushort> { 1974, 1972, 1973, 1975, 1990 },
                    libid = OntologyTools.Keys.Select(ulongId => ulongId.ToString()).ToList(),
                    deep = 1,
                    route = 0
                });
                if (plex.alerts.code.Equals("200"))
                {
                    foreach (UMKBRequests.Models.PlexLongId graph in from graph in plex.graph where graph.type == 0 select graph)
                    {
                        // Entries with 10180910 at either end are dropped before anything is
                        // added, so that id never enters AllBelons through this step.
                        if (graph.ida != 10180910 && graph.idb != 10180910)
                        {
                            Belon edge_from_ontology_tool_create = null;
                            Belon edge_from_ontology_tool_creator = null;
                            Belon edge_from_ontology_tool_used = null;
                            Belon ontology_tool_create = null;

                            AddBelons(
                                graph.id,
                                graph.level,
                                graph.ida,
                                graph.levela,
                                graph.idb,
                                graph.levelb, out edge_from_ontology_tool_create, out edge_from_ontology_tool_used, out ontology_tool_create, ref edge_from_ontology_tool_creator, graph.parent_id,
                                graph.value_a, graph.value_b, graph.value_c, graph.value_d
                            );

                            // Levels 1974, 1972 and 1973 all lead to Seroids, which
                            // GetSeroidBindings queries next; GetInstrument and GetOntologyTool
                            // later tell these levels apart again through Belon.Level.
                            if (graph.level == 1974 || graph.level == 1972 || graph.level == 1973)
                            {
                                if (!EdgesToSeroids.ContainsKey(graph.id))
                                {
                                    EdgesToSeroids.Add(graph.id, edge_from_ontology_tool_create);
                                }

                                if (!Seroids.ContainsKey(graph.idb))
                                {
                                    Seroids.Add(graph.idb, ontology_tool_create);
                                }

                                // B ends in library 910 are also kept in Libs; GetOntologyTool and
                                // GetDefaultLibLevel reach nodes of this library through
                                // LibId.GetULongId(910, lib).
                                if (
                                    LibId.ExtractLibFromULongId(graph.idb) == 910 &&
                                    !Libs.ContainsKey(graph.idb))
                                {
                                    Libs.Add(graph.idb, ontology_tool_create);
                                }
                            }
                            else if (graph.level == 1975)
                            {
                                // Level 1975 edges lead to BindingTypes; GetOntologyTool requires
                                // such an edge on a tool for a direct match.
                                if (!EdgesToBindingTypes.ContainsKey(graph.id))
                                {
                                    EdgesToBindingTypes.Add(graph.id, edge_from_ontology_tool_create);
                                }

                                if (!BindingTypes.ContainsKey(graph.idb))
                                {
                                    BindingTypes.Add(graph.idb, ontology_tool_create);
                                }
                            }
                            else if (graph.level == 1990)
                            {
                                // Level 1990 edges lead to BelonValues; GetValueABCD later reads
                                // these same edges back through the tool's IdABelons entry.
                                if (!EdgesToBelonValues.ContainsKey(graph.id))
                                {
                                    EdgesToBelonValues.Add(graph.id, edge_from_ontology_tool_create);
                                }

                                if (!BelonValues.ContainsKey(graph.idb))
                                {
                                    BelonValues.Add(graph.idb, ontology_tool_create);
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Request (get scripts) is fauled!");
                }
            }

            #endregion
        }

        #endregion

        #region Sensors

        /// <summary>
        /// Getting the sensor bindings
        /// </summary>
        private void GetSensorBindings()
        {
            #region Sensors

            // The request is built from the ids of the script-to-sensor edges found in step 4, so
            // an empty BindingsSensorEdges skips this step.
            if (BindingsSensorEdges.Keys.Count > 0)
            {
                // Library 86, levels 1945, 1944 and 1946, one level deep.
                UMKBRequests.Responses.UMKB.PlexusLongId plex = transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
                {
                    lib = new List<ushort> { 86 },
                    level = new List<ushort> { 1945, 1944, 1946 },
                    libid = BindingsSensorEdges.Keys.Select(ulongId => ulongId.ToString()).ToList(),
                    deep = 1,
                    route = 0
                });
                if (plex.alerts.code.Equals("200"))
                {
                    foreach (UMKBRequests.Models.PlexLongId graph in from graph in plex.graph where graph.type == 0 select graph)
                    {
                        Belon edge_sensor_from_create = null;
                        Belon edge_sensor_from_creator = null;
                        Belon edge_sensor_from_used = null;
                        Belon sensor_create = null;

                        AddBelons(
                            graph.id,
                            graph.level,
                            graph.ida,
                            graph.levela,
                            graph.idb,
                            graph.levelb, out edge_sensor_from_create, out edge_sensor_from_used, out sensor_create, ref edge_sensor_from_creator, graph.parent_id,
                            graph.value_a, graph.value_b, graph.value_c, graph.value_d
                        );

                        // Level 1945 edges lead to Parsers, 1944 to Sections and 1946 to
                        // WriteDataInSections.
                        if (graph.level == 1945)
                        {
                            if (!EdgesToBindingsParsers.ContainsKey(graph.id))
                            {
                                EdgesToBindingsParsers.Add(graph.id, edge_sensor_from_create);
                            }

                            if (!Parsers.ContainsKey(graph.idb))
                            {
                                Parsers.Add(graph.idb, sensor_create);
                            }
                        }
                        else if (graph.level == 1944)
                        {
                            if (!EdgesToBindingsSections.ContainsKey(graph.id))
                            {
                                EdgesToBindingsSections.Add(graph.id, edge_sensor_from_create);
                            }

                            if (!Sections.ContainsKey(graph.idb))
                            {
                                Sections.Add(graph.idb, sensor_create);
                            }
                        }
                        else if (graph.level == 1946)
                        {
                            if (!WriteDataInSectionsEdges.ContainsKey(graph.id))
                            {
                                WriteDataInSectionsEdges.Add(graph.id, edge_sensor_from_create);
                            }

                            if (!WriteDataInSections.ContainsKey(graph.idb))
                            {
                                WriteDataInSections.Add(graph.idb, sensor_create);
                            }

                            // A level 1946 target is also sorted by its library: 912 with a
                            // combined id of at least 10000 into Fields, 913 into OntologyTools
                            // and 910 into Libs. New 913 entries widen the request of
                            // GetOntologyToolsBindings, which runs next.
                            if (LibId.ExtractLibFromULongId(graph.idb) == 912)
                            {
                                if (graph.idb >= 10000UL && !Fields.ContainsKey(graph.idb))
                                {
                                    Fields.Add(graph.idb, sensor_create);
                                }
                            }
                            else if (LibId.ExtractLibFromULongId(graph.idb) == 913)
                            {
                                if (!OntologyTools.ContainsKey(graph.idb))
                                {
                                    OntologyTools.Add(graph.idb, sensor_create);
                                }
                            }
                            else if (LibId.ExtractLibFromULongId(graph.idb) == 910)
                            {
                                if (!Libs.ContainsKey(graph.idb))
                                {
                                    Libs.Add(graph.idb, sensor_create);
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Request (get scripts) is fauled!");
                }
            }

            #endregion
        }

        #endregion

        #region Scripts

        /// <summary>
        /// Getting the scripts
        /// </summary>
        private void GetScriptBindings()
        {
            #region Script

            // Skipped when GetScripts and SetScriptParents found no scripts.
            if (Scripts.Keys.Count > 0)
            {
                // One level deep, asking for level 1935 edges of every script.
                UMKBRequests.Responses.UMKB.PlexusLongId plex = transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
                {
                    lib = new List<ushort> { 86 },
                    level = new List<ushort> { 1935 },
                    libid = Scripts.Keys.Select(ulongId => ulongId.ToString()).ToList(),
                    deep = 1,
                    route = 0
                });
                if (plex.alerts.code.Equals("200"))
                {
                    foreach (UMKBRequests.Models.PlexLongId graph in from graph in plex.graph where graph.type == 0 select graph)
                    {
                        Belon edge_from_script_create = null;
                        Belon edge_from_script_creator = null;
                        Belon edge_from_script_used = null;
                        Belon script_create = null;

                        AddBelons(
                            graph.id, 
                            graph.level, 
                            graph.ida, 
                            graph.levela, 
                            graph.idb, 
                            graph.levelb, out edge_from_script_create, out edge_from_script_used, out script_create, ref edge_from_script_creator, graph.parent_id, 
                            graph.value_a, graph.value_b, graph.value_c, graph.value_d
                        );

                        // Every type-0 entry counts as a script-to-sensor edge and its B end as a
                        // sensor; GetSensorBindings then queries by these edge ids.
                        if (!BindingsSensorEdges.ContainsKey(graph.id))
                        {
                            BindingsSensorEdges.Add(graph.id, edge_from_script_create);
                        }

                        if (!Sensors.ContainsKey(graph.idb))
                        {
                            Sensors.Add(graph.idb, script_create);
                        }
                    }
                }
                else
                {
                    throw new Exception("Request (get scripts) is fauled!");
                }
            }

            #endregion
        }

        /// <summary>
        /// Setting the script parrents
        /// </summary>
        private void SetScriptParents()
        {
            #region Script parrents

            // Asked with deep 0 for the scripts from GetScripts. Unlike the later steps there is
            // no empty guard, so the request goes out even with an empty id list.
            UMKBRequests.Responses.UMKB.PlexusLongId plex = transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
            {
                lib = new List<ushort> { 86 },
                level = new List<ushort> { 1051 },
                libid = Scripts.Keys.Select(ulongId => ulongId.ToString()).ToList(),
                deep = 0,
                route = 0
            });
            if (plex.alerts.code.Equals("200"))
            {
                // No type filter here: every entry whose own level is 1910 is taken as a script
                // node, with its parent_id as parent.
                foreach (UMKBRequests.Models.PlexLongId graph in plex.graph)
                {
                    if (graph.level == 1910)
                    {
                        Belon script_belon = null;
                        Belon parent_belon = null;

                        // For a script already in AllBelons this returns the same object and only
                        // attaches the parent; a new id becomes a new script node.
                        AddBelons(
                            graph.id, graph.level, out script_belon, ref parent_belon, graph.parent_id
                        );
                        // Scripts found only here are added as well, so GetScriptBindings covers
                        // them too.
                        if (!Scripts.ContainsKey(graph.id))
                        {
                            Scripts.Add(graph.id, script_belon);
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Request (get scripts) is fauled!");
            }

            #endregion
        }

        /// <summary>
        /// Getting the scripts
        /// </summary>
        private void GetScripts()
        {
            #region Scripts

            // Reads two levels below the fixed start id "250086" in library 86 at level 1051.
            UMKBRequests.Responses.UMKB.PlexusLongId plex = transmitter.GetSemantic(new UMKBRequests.Requests.UMKB.SettingGraph
            {
                lib = new List<ushort> { 86 },
                level = new List<ushort> { 1051 },
                libid = new List<string> { "250086" },
                deep = 2,
                route = 0
            });
            if (plex.alerts.code.Equals("200"))
            {
                foreach (UMKBRequests.Models.PlexLongId graph in plex.graph)
                {
                    // Only the B end of entries whose B level is 1910 is kept; the edges
                    // themselves are not registered.
                    if (graph.levelb == 1910)
                    {
                        Belon script_belon = null;
                        Belon parent_belon = null;

                        // The entry's parent_id becomes the parent of the script node, filling
                        // ParrentBelons and ChieldBelons.
                        AddBelons(
                            graph.idb, graph.levelb, out script_belon, ref parent_belon, graph.parent_id
                        );

                        if (!Scripts.ContainsKey(graph.idb))
                        {
                            Scripts.Add(graph.idb, script_belon);
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Request (get scripts) is fauled!");
            }

            #endregion
        }

        /// <summary>
        /// Getting all the ontology tools
        /// </summary>
        private void GetAllOntologyTools()
        {
            #region OntologyTools

            // Lists all nodes of library 913 in one call; these ids seed OntologyTools for step 6.
            UMKBCoreAPI.Models.Api.Responses.Umkb.ResponseGetBelList response = this.transmitter.GetBelList(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetBelList { Lib = 913 });
            if (response.Alert.Code == "200")
            {
                foreach (UMKBCoreAPI.Models.DataBase.FieldsBel ontologyTool in response.Result)
                {
                    // Local ids from the list are combined with library 913 into the ulong keys
                    // used throughout the cache.
                    ulong id = LibId.GetULongId(913, ontologyTool.Id);

                    ulong? id_parent = null;

                    // An empty text form of ParentId means no parent. Otherwise the text is parsed
                    // as uint, so a non-numeric value throws FormatException and ends the build.
                    if (!string.IsNullOrEmpty(ontologyTool.ParentId.ToString()))
                    {
                        id_parent = LibId.GetULongId(913, uint.Parse(ontologyTool.ParentId.ToString()));
                    }

                    Belon belon = null;

                    Belon belon_parent = null;

                    // Level is parsed from its text as ushort, so a value above 65535 throws
                    // OverflowException.
                    AddBelons(id, ushort.Parse(ontologyTool.Level.ToString()), out belon, ref belon_parent, id_parent);

                    if (!this.OntologyTools.ContainsKey(id))
                    {
                        this.OntologyTools.Add(id, belon);
                    }
                }
            }
            else
            {
                throw new Exception("Request (get all ontology tools) is fauled!");
            }
            #endregion
        }


        /// <summary>
        /// Метод добавления (связывающих) белонов в кэш
        /// </summary>
        private void AddBelons(ulong id, ushort level, out Belon belon, ref Belon belon_parent, ulong? id_parent = null)
        {
            #region Chiedren

            // A parent first seen here is created without a Level; a later call for its own id
            // fills the level in on the same object.
            if (id_parent.HasValue)
            {
                if (!AllBelons.TryGetValue(id_parent.Value, out belon_parent))
                {
                    belon_parent = new Belon
                    {
                        ULongId = id_parent.Value
                    };

                    AllBelons.Add(id_parent.Value, belon_parent);
                }
            }

            #endregion

            // An existing node keeps its object and only takes the new level, so every reference
            // already stored elsewhere stays valid and the last caller's level wins.
            if (!AllBelons.TryGetValue(id, out belon))
            {
                belon = new Belon
                {
                    ULongId = id,
                    Level = level
                };

                AllBelons.Add(id, belon);
            }
            else if (belon.Level != level)
            {
                belon.Level = level;
            }

            // belon_parent is passed by ref. A non-null value coming in without id_parent would
            // make id_parent.Value throw. Callers always pass null.
            if (belon_parent != null)
            {
                // A later call with another parent repoints Parrent and ChieldBelons, while the
                // old parent's ParrentBelons entry still lists this node.
                belon.Parrent = belon_parent;

                #region Parrents

                // ParrentBelons groups children under their parent id; GetDefaultValueABCD reads
                // it to find the children of a value edge.
                if (!ParrentBelons.TryGetValue(id_parent.Value, out Dictionary<ulong, Belon> childs))
                {
                    childs = new Dictionary<ulong, Belon>();
                    ParrentBelons.Add(id_parent.Value, childs);
                }

                // A node added again with a parent (a script found by both GetScripts and
                // SetScriptParents) replaces its earlier entries here and in ChieldBelons.
                childs[id] = belon;

                #endregion

                ChieldBelons[id] = belon_parent;
            }
        }


        /// <summary>
        /// Метод добавления (одинокого) белона в кэш
        /// </summary>
        private void AddBelons(ulong id, ushort level, out Belon belon)
        {
            // Used for the A and B ends of an edge: no parent link is made, and an existing node
            // only has its level overwritten.
            if (!AllBelons.TryGetValue(id, out belon))
            {
                belon = new Belon
                {
                    ULongId = id
                };

                AllBelons.Add(id, belon);
            }

            if (belon.Level != level)
            {
                belon.Level = level;
            }
        }

        /// <summary>
        /// Метод добавления (обрабатывающих) белонов в кэш
        /// </summary>
        private void AddBelons(ulong id, ushort level, ulong ida, ushort levela, ulong idb, ushort levelb, out Belon belon, out Belon belon_a, out Belon belon_b,
            ref Belon belon_parent,
            ulong? id_parent = null,
            double? value_a = null, double? value_b = null, double? value_c = null, double? value_d = null)
        {
            // The edge goes through the parent-aware overload and both ends through the lone one.
            // One id can be an edge in one request and an end in another and still stays one
            // object in AllBelons.
            AddBelons(id, level, out belon, ref belon_parent, id_parent);
            AddBelons(ida, levela, out belon_a);
            AddBelons(idb, levelb, out belon_b);

            // IdA and IdB are set again on each call, so a repeated edge points at the ends of its
            // latest entry.
            belon.IdA = belon_a;
            belon.IdB = belon_b;

            // Values are only written when present, so a later entry without a value keeps the
            // earlier one. GetDefaultLibLevel tests Value_A and GetDefaultValueABCD tests Value_B.
            if (value_a.HasValue)
            {
                belon.Value_A = value_a;
            }
            if (value_b.HasValue)
            {
                belon.Value_B = value_b;
            }
            if (value_c.HasValue)
            {
                belon.Value_C = value_c;
            }
            if (value_d.HasValue)
            {
                belon.Value_D = value_d;
            }

            #region IdABelons

            // IdABelons maps an A end to all edges leaving it, keyed by edge id; the first
            // registration of an edge id is kept.
            Dictionary<ulong, Belon> childs = null;

            if (!IdABelons.TryGetValue(ida, out childs))
            {
                childs = new Dictionary<ulong, Belon>();
                IdABelons.Add(ida, childs);
            }

            if (!childs.ContainsKey(id))
            {
                childs.Add(id, belon);
            }

            #endregion

            #region IdBBelons

            // IdBBelons maps a B end to all edges entering it; CheckContainsFieldInSeroid and
            // GetOntologyTool walk it backwards from a target.
            Dictionary<ulong, Belon> parents = null;

            if (!IdBBelons.TryGetValue(idb, out parents))
            {
                parents = new Dictionary<ulong, Belon>();
                IdBBelons.Add(idb, parents);
            }

            if (!parents.ContainsKey(id))
            {
                parents.Add(id, belon);
            }

            #endregion
        }

        #endregion

        #endregion

        #region Search

        /// <summary>
        /// Get the filed
        /// </summary>
        /// <param name="code">The field word code</param>
        /// <param name="field">The field</param>
        /// <returns>True when successful.</returns>
        public bool GetField(string code, ref Belon field)
        {
            // A null or empty code returns false and leaves field unchanged.
            if (!string.IsNullOrEmpty(code))
            {
                // Linear scan over FieldCodes. When several ids share a code, the first one in
                // dictionary enumeration order that is also in Fields wins.
                foreach (ulong objectId in FieldCodes.Keys)
                {
                    if (FieldCodes[objectId] == code)
                    {
                        // A code whose id is missing from Fields is skipped and the scan goes on.
                        if (Fields.TryGetValue(objectId, out Belon foundField))
                        {
                            field = foundField;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Метод проверки связи целевого поля со указанным серидом
        /// </summary>
        /// <param name="field">The field</param>
        public bool CheckContainsFieldInSeroid(Belon field, Belon seroid)
        {
            // field must not be null, since its ULongId is read first. Every edge entering the
            // field is checked for starting at seroid. Example: a level 1978 edge from seroid S to
            // field F sits in IdBBelons[F] with IdA S, so (F, S) gives true.
            if (IdBBelons.TryGetValue(field.ULongId, out Dictionary<ulong, Belon> parents))
            {
                foreach (ulong parentUlongId in parents.Keys)
                {
                    if (parents[parentUlongId].IdA == seroid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the seroid by lib
        /// </summary>
        /// <param name="lib">The lib</param>
        /// <returns>The searching seroid</returns>
        public Belon GetSeroid(ushort lib)
        {
            // Linear scan comparing each seroid's Id with lib. The first match in enumeration
            // order is returned, null when there is none, and nothing is cached.
            foreach (ulong ulongId in Seroids.Keys)
            {
                if (Seroids[ulongId].Id == lib)
                {
                    return Seroids[ulongId];
                }
            }
            return null;
        }

        /// <summary>
        /// Get the end ontology tool
        /// </summary>
        /// <param name="libA">The lib A</param>
        /// <param name="libB">The lib B</param>
        /// <param name="lib">The ending lib</param>
        /// <returns>The searching ontology tool</returns>
        public Belon GetOntologyTool(ushort libA, ushort libB, ushort lib)
        {
            Belon ontologyTool = null;

            // Example: libA 3, libB 7 and lib 12 give the key "12_3_7". The key shares
            // SearchBelonCache with the instrument, value and level keys of the other searches.
            string cacheKey = $"{lib}_{libA}_{libB}";

            // Only hits are cached, so a miss rescans on every call.
            if (!SearchBelonCache.TryGetValue(cacheKey, out ontologyTool))
            {
                // Starts from the edges entering the library 910 node of lib; the A end of each
                // such edge is a candidate tool.
                if (IdBBelons.TryGetValue(LibId.GetULongId(910, lib), out Dictionary<ulong, Belon> childs))
                {
                    foreach (ulong childUlongId in childs.Keys)
                    {
                        Belon child = childs[childUlongId];

                        // The candidate tool node; its IdABelons entry lists its outgoing edges.
                        Belon ontologyToolKey = child.IdA;

                        if (IdABelons.TryGetValue(ontologyToolKey.ULongId, out Dictionary<ulong, Belon> ontologyToolChilds))
                        {
                            // Reset for each candidate; if a tool has several edges of one level,
                            // the last one met in enumeration wins.
                            Belon seroidKey = null;
                            Belon seroidValue = null;
                            Belon value_for_sensor = null;

                            foreach (ulong ontologyToolChildUlongId in ontologyToolChilds.Keys)
                            {
                                Belon ontologyToolChild = ontologyToolChilds[ontologyToolChildUlongId];

                                if (ontologyToolChild.Level == 1974 || ontologyToolChild.Level == 1972 || ontologyToolChild.Level == 1973 || ontologyToolChild.Level == 1975)
                                {
                                    if (ontologyToolChild.Level == 1972)
                                    {
                                        seroidKey = ontologyToolChild;
                                    }
                                    else if (ontologyToolChild.Level == 1973)
                                    {
                                        seroidValue = ontologyToolChild;
                                    }
                                    else if (ontologyToolChild.Level == 1975)
                                    {
                                        value_for_sensor = ontologyToolChild;
                                    }

                                    // Each edge seen is also stored under "{toolId}_{level}", the
                                    // key GetInstrument reads, so later GetBaseSeroid and similar
                                    // calls on this tool skip their scan.
                                    string cacheChildKey = $"{ontologyToolKey.ULongId}_{ontologyToolChild.Level}";

                                    if (!SearchBelonCache.ContainsKey(cacheChildKey))
                                    {
                                        SearchBelonCache.Add(cacheChildKey, ontologyToolChild);
                                    }
                                }
                            }

                            // Direct match: the 1972 edge's B end has Id libA, the 1973 edge's B
                            // end has Id libB, and the tool has a 1975 edge. Example: a tool with
                            // 1972 to Id 3, 1973 to Id 7 and a 1975 edge matches (3, 7, 12).
                            if (seroidKey != null && seroidKey.IdB.Id == libA && seroidValue != null && seroidValue.IdB.Id == libB && value_for_sensor != null)
                            {
                                ontologyTool = ontologyToolKey;

                                // Stores the hit under "{lib}_{libA}_{libB}", replacing a rest
                                // key that an earlier tool of this scan, or an earlier call,
                                // stored under this same key.
                                SearchBelonCache[cacheKey] = ontologyTool;

                                break;
                            }
                            else if (seroidKey != null && seroidValue != null)
                            {
                                // A tool that has both seroid edges but does not match is stored
                                // under its own pair: 1972 to Id 4 and 1973 to Id 9 give "12_4_9",
                                // so a later call for (4, 9, 12) is answered from the cache. This
                                // entry is stored without needing a 1975 edge.
                                string cacheRestKey = $"{lib}_{seroidKey.IdB.Id}_{seroidValue.IdB.Id}";

                                if (!SearchBelonCache.ContainsKey(cacheRestKey))
                                {
                                    SearchBelonCache.Add(cacheRestKey, ontologyToolKey);
                                }
                            }
                        }
                    }
                }
            }

            // Null when no candidate matched or when lib's node has no incoming edges.
            return ontologyTool;
        }

        /// <summary>
        /// Get the ending ontology tool
        /// </summary>
        /// <param name="libA">The lib A</param>
        /// <param name="libB">The lib B</param>
        /// <returns>The searching ontology tool</returns>
        public Belon GetOntologyTool(ushort libA, ushort libB)
        {
            Belon ontologyTool = null;

            // Example: libA 3 and libB 7 give "3_7". There is no lib part, and the scan starts at
            // the library 910 node of libA itself.
            string cacheKey = $"{libA}_{libB}";

            if (!SearchBelonCache.TryGetValue(cacheKey, out ontologyTool))
            {
                if (IdBBelons.TryGetValue(LibId.GetULongId(910, libA), out Dictionary<ulong, Belon> childs))
                {
                    foreach (ulong childUlongId in childs.Keys)
                    {
                        Belon child = childs[childUlongId];

                        // Only level 1972 edges into that node are followed, so only tools whose
                        // 1972 edge ends at libA's node become candidates.
                        if (child.Level == 1972)
                        {
                            Belon ontologyToolKey = child.IdA;

                            if (IdABelons.TryGetValue(ontologyToolKey.ULongId, out Dictionary<ulong, Belon> ontologyToolChilds))
                            {
                                Belon seroidKey = null;
                                Belon seroidValue = null;
                                Belon value_for_sensor = null;

                                foreach (ulong ontologyToolChildUlongId in ontologyToolChilds.Keys)
                                {
                                    Belon ontologyToolChild = ontologyToolChilds[ontologyToolChildUlongId];

                                    if (ontologyToolChild.Level == 1974 || ontologyToolChild.Level == 1972 || ontologyToolChild.Level == 1973 || ontologyToolChild.Level == 1975)
                                    {
                                        if (ontologyToolChild.Level == 1972)
                                        {
                                            seroidKey = ontologyToolChild;
                                        }
                                        else if (ontologyToolChild.Level == 1973)
                                        {
                                            seroidValue = ontologyToolChild;
                                        }
                                        else if (ontologyToolChild.Level == 1975)
                                        {
                                            value_for_sensor = ontologyToolChild;
                                        }

                                        string cacheChildKey = $"{ontologyToolKey.ULongId}_{ontologyToolChild.Level}";

                                        if (!SearchBelonCache.ContainsKey(cacheChildKey))
                                        {
                                            SearchBelonCache.Add(cacheChildKey, ontologyToolChild);
                                        }
                                    }
                                }

                                // Same match rule as in the three-argument overload.
                                if (seroidKey != null && seroidKey.IdB.Id == libA && seroidValue != null && seroidValue.IdB.Id == libB && value_for_sensor != null)
                                {
                                    ontologyTool = ontologyToolKey;

                                    // Replaces a rest key that an earlier tool of this scan, or
                                    // an earlier call, stored under this key.
                                    SearchBelonCache[cacheKey] = ontologyTool;

                                    break;
                                }
                                else if (seroidKey != null && seroidValue != null)
                                {
                                    // Rest key without the lib part, for example "4_9".
                                    string cacheRestKey = $"{seroidKey.IdB.Id}_{seroidValue.IdB.Id}";

                                    if (!SearchBelonCache.ContainsKey(cacheRestKey))
                                    {
                                        SearchBelonCache.Add(cacheRestKey, ontologyToolKey);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return ontologyTool;
        }

        /// <summary>
        /// Get the specific level instrument
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <param name="searchingLevel">The level of searching instrument</param>
        /// <returns>The searching belon</returns>
        private Belon GetInstrument(Belon ontologyTool, ushort searchingLevel)
        {
            Belon instrument = null;

            // Key "{toolId}_{level}", the same one GetOntologyTool fills for each edge it scans.
            // Example: tool 42 and level 1973 give "42_1973".
            string cacheKey = $"{ontologyTool.ULongId}_{searchingLevel}";

            if (!SearchBelonCache.TryGetValue(cacheKey, out instrument))
            {
                // On a miss the tool's outgoing edges are scanned, and every edge of the four tool
                // levels is cached under its own level key, not only the searched one.
                if (IdABelons.TryGetValue(ontologyTool.ULongId, out Dictionary<ulong, Belon> ontologyToolChilds))
                {
                    foreach (ulong ontologyToolChildUlongId in ontologyToolChilds.Keys)
                    {
                        Belon ontologyToolChild = ontologyToolChilds[ontologyToolChildUlongId];

                        if (ontologyToolChild.Level == 1974 || ontologyToolChild.Level == 1972 || ontologyToolChild.Level == 1973 || ontologyToolChild.Level == 1975)
                        {
                            string cacheChildKey = $"{ontologyTool.ULongId}_{ontologyToolChild.Level}";

                            if (!SearchBelonCache.ContainsKey(cacheChildKey))
                            {
                                SearchBelonCache.Add(cacheChildKey, ontologyToolChild);
                            }

                            // The loop does not stop here, so one pass caches every level.
                            if (ontologyToolChild.Level == searchingLevel)
                            {
                                instrument = ontologyToolChild;
                            }
                        }
                    }
                }
            }
            
            // Null when the tool has no edge of that level; a level other than 1974, 1972, 1973 or
            // 1975 is never found, and misses are not cached.
            return instrument;
        }

        /// <summary>
        /// Get the ontology tool beloid type
        /// </summary>
        /// <param name="ontologyTool">The target ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetBeloid(Belon ontologyTool)
        {
            // The tool's level 1974 edge, looked up through GetInstrument.
            return GetInstrument(ontologyTool, 1974);
        }

        /// <summary>
        /// Get the ontology tool base seroid
        /// </summary>
        /// <param name="ontologyTool">The target ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetBaseSeroid(Belon ontologyTool)
        {
            // The tool's level 1972 edge; GetOntologyTool matches the Id of its B end with libA.
            return GetInstrument(ontologyTool, 1972);
        }

        /// <summary>
        /// Get the ontology tool crucial seroid
        /// </summary>
        /// <param name="ontologyTool">The target ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetCrucialSeroid(Belon ontologyTool)
        {
            // The tool's level 1973 edge; GetOntologyTool matches the Id of its B end with libB.
            return GetInstrument(ontologyTool, 1973);
        }

        /// <summary>
        /// Get the ontology tool binding type
        /// </summary>
        /// <param name="ontologyTool">The target ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetBindingType(Belon ontologyTool)
        {
            // The tool's level 1975 edge, which GetOntologyTool requires for a direct match.
            return GetInstrument(ontologyTool, 1975);
        }

        /// <summary>
        /// Get the specific belon value
        /// </summary>
        /// <param name="ontologyTool">The target ontology tool</param>
        /// <param name="searchingId">The searching id</param>
        /// <returns>The searching belon</returns>
        private Belon GetValueABCD(Belon ontologyTool, ulong searchingId)
        {
            Belon belonValue = null;

            // (ushort)1990 prints as "1990", so tool 42 and id 536 give "42_1990_536".
            string cacheKey = $"{ontologyTool.ULongId}_{(ushort)1990}_{searchingId}";

            if (!SearchBelonCache.TryGetValue(cacheKey, out belonValue))
            {
                if (IdABelons.TryGetValue(ontologyTool.ULongId, out Dictionary<ulong, Belon> ontologyToolChilds))
                {
                    foreach (ulong ontologyToolChildUlongId in ontologyToolChilds.Keys)
                    {
                        Belon ontologyToolChild = ontologyToolChilds[ontologyToolChildUlongId];

                        // Edges with a parent are skipped here; GetDefaultValueABCD reaches such
                        // children through ParrentBelons instead.
                        if (ontologyToolChild.Level == 1990 && ontologyToolChild.Parrent == null)
                        {
                            // Each edge is cached by the Id of its B end, so one scan serves later
                            // calls for the other ids too.
                            string cacheChildKey = $"{ontologyTool.ULongId}_{ontologyToolChild.Level}_{ontologyToolChild.IdB.Id}";

                            if (!SearchBelonCache.ContainsKey(cacheChildKey))
                            {
                                SearchBelonCache.Add(cacheChildKey, ontologyToolChild);
                            }

                            // searchingId is compared with the Id of the B end, so 536 to 539
                            // select the edges that GetValueA to GetValueD return.
                            if (ontologyToolChild.IdB.Id == searchingId)
                            {
                                belonValue = ontologyToolChild;
                            }
                        }
                    }
                }
            }

            return belonValue;
        }

        /// <summary>
        /// Get the specific belon default value
        /// </summary>
        /// <param name="ontologyTool">The target ontology tool</param>
        /// <param name="searchingId">The searching id</param>
        /// <returns>The searching belon</returns>
        private Belon GetDefaultValueABCD(Belon ontologyTool, ulong searchingId)
        {
            Belon defaultValue = null;

            // The "_D" suffix keeps defaults apart from the value keys built by GetValueABCD, for
            // example "42_1990_536_D".
            string cacheKey = $"{ontologyTool.ULongId}_{(ushort)1990}_{searchingId}_D";

            if (!SearchBelonCache.TryGetValue(cacheKey, out defaultValue))
            {
                // First finds the value edge; without one there is no default and nothing is
                // cached.
                Belon belonValue = GetValueABCD(ontologyTool, searchingId);

                if (belonValue != null)
                {
                    // Children of the value edge come from ParrentBelons, filled when an entry's
                    // parent_id pointed at that edge.
                    if (ParrentBelons.TryGetValue(belonValue.ULongId, out Dictionary<ulong, Belon> childBelons))
                    {
                        foreach (ulong childUlongId in childBelons.Keys)
                        {
                            Belon childBelon = childBelons[childUlongId];

                            // The first child in enumeration order whose Value_B equals 1 is the
                            // default; a null Value_B never matches.
                            if (childBelon.Value_B == 1 && !SearchBelonCache.ContainsKey(cacheKey))
                            {
                                defaultValue = childBelon;

                                SearchBelonCache.Add(cacheKey, defaultValue);

                                break;
                            }
                        }
                    }
                }
            }

            // Null results are not cached, so a missing default is looked up again on each call.
            return defaultValue;
        }

        /// <summary>
        /// Get the value A
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetValueA(Belon ontologyTool)
        {
            // Matches the value edge whose B end has Id 536; GetDefaultValueA starts from that
            // same edge.
            return GetValueABCD(ontologyTool, 536UL);
        }

        /// <summary>
        /// Get the default value A
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetDefaultValueA(Belon ontologyTool)
        {
            // Default among the children of the 536 value edge.
            return GetDefaultValueABCD(ontologyTool, 536UL);
        }

        /// <summary>
        /// Get the value B
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetValueB(Belon ontologyTool)
        {
            // Matches the value edge whose B end has Id 537.
            return GetValueABCD(ontologyTool, 537UL);
        }

        /// <summary>
        /// Get the default value B
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetDefaultValueB(Belon ontologyTool)
        {
            // Default among the children of the 537 value edge.
            return GetDefaultValueABCD(ontologyTool, 537UL);
        }

        /// <summary>
        /// Get the value C
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetValueC(Belon ontologyTool)
        {
            // Matches the value edge whose B end has Id 538.
            return GetValueABCD(ontologyTool, 538UL);
        }

        /// <summary>
        /// Get the default value C
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetDefaultValueC(Belon ontologyTool)
        {
            // Default among the children of the 538 value edge.
            return GetDefaultValueABCD(ontologyTool, 538UL);
        }

        /// <summary>
        /// Get the value D
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetValueD(Belon ontologyTool)
        {
            // Matches the value edge whose B end has Id 539.
            return GetValueABCD(ontologyTool, 539UL);
        }

        /// <summary>
        /// Get the default value D
        /// </summary>
        /// <param name="ontologyTool">The ontology tool</param>
        /// <returns>The searching belon</returns>
        public Belon GetDefaultValueD(Belon ontologyTool)
        {
            // Default among the children of the 539 value edge.
            return GetDefaultValueABCD(ontologyTool, 539UL);
        }

        /// <summary>
        /// Get the ontology tool default lib level
        /// </summary>
        /// <param name="lib">The lib</param>
        /// <returns>The searching belon</returns>
        public Belon GetDefaultLibLevel(ushort lib)
        {
            Belon libLevel = null;

            // Example: lib 15 gives "15_1970".
            string cacheKey = $"{lib}_{(ushort)1970}";

            if (!SearchBelonCache.TryGetValue(cacheKey, out libLevel))
            {
                // Scans the edges leaving the library 910 node of lib; level 1970 edges are loaded
                // only by GetSeroidBindings, so this relies on step 7 having run.
                if (IdABelons.TryGetValue(LibId.GetULongId(910, lib), out Dictionary<ulong, Belon> ontologyToolChilds))
                {
                    foreach (ulong ontologyToolChildUlongId in ontologyToolChilds.Keys)
                    {
                        Belon ontologyToolChild = ontologyToolChilds[ontologyToolChildUlongId];

                        if (ontologyToolChild.Level == 1970)
                        {
                            // libLevel follows the last level 1970 edge seen until one with
                            // Value_A 2 stops the scan. Example: edges with Value_A 1 then 2
                            // return the second; with only Value_A 1 edges, the last one met is
                            // returned.
                            libLevel = ontologyToolChild;

                            if (ontologyToolChild.Value_A == 2)
                            {
                                if (!SearchBelonCache.ContainsKey(cacheKey))
                                {
                                    SearchBelonCache.Add(cacheKey, libLevel);
                                }

                                break;
                            }
                        }
                    }

                    // The result is cached even when null, as long as the node has outgoing edges,
                    // so later calls return that null without a rescan; a node with no outgoing
                    // edges caches nothing.
                    if (!SearchBelonCache.ContainsKey(cacheKey))
                    {
                        SearchBelonCache.Add(cacheKey, libLevel);
                    }
                }
            }

            return libLevel;
        }

        #endregion
    }
}
