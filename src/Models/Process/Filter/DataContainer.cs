/*
 * Collects update records and indexes them for filtering. Add appends each record to AllDatas and
 * sorts its fields by concrete type into one FieldsContainer per record. For binding records, Add
 * also indexes them by record id, by library and by bound concept id. Remove takes a record out of
 * AllDatas and Fields only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UMUploadFormalizedData.Core.Models.Extensions;
using UMUploadFormalizedData.Model.Models;
using UMUploadFormalizedData.Model.Models.Interfaces;
using SMLite.Models;
using System.Collections.Concurrent;
using UMUploadFormalizedData.Core.Models.UMKB.Request;
using System.Xml.Serialization;
using System.Xml.Schema;
using SMCore.Utility;

namespace UMUploadFormalizedData.Core.Models.Process.Filter
{
	/// <summary>
	/// Binding record whose Fields are read live from BindingBelonData.FieldDatas, so
	/// BindingBelonData must be set before Fields is read; LibId returns whatever _LibId holds.
	/// </summary>
	public class BindingBelonDataDatas : UpdateBelonDataDatas
	{
		public BindingBelonData BindingBelonData { get; set; }
		public override List<FieldData> Fields { get => BindingBelonData.FieldDatas; }
		public LibId _LibId { get; set; }
		public override LibId LibId => _LibId;
	}
	public class DataContainer
	{
		public void Add(UpdateBelonDataDatas updateBelonDataDatas)
		{
			AllDatas.Add(updateBelonDataDatas);
			foreach (var field in updateBelonDataDatas.Fields)
			{
				// The FieldsContainer is created on the first field, so a record with no fields
				// gets no entry in Fields.
				if (!Fields.TryGetValue(updateBelonDataDatas, out var fieldsContainer))
				{
					Fields.Add(updateBelonDataDatas, fieldsContainer = new FieldsContainer());
				}
				// A field of any type not listed here still gets the container created but is
				// otherwise dropped.
				switch (field)
				{
					case DateField dateField:
						fieldsContainer.DateFields.Add(dateField);
						break;
					case ValueField valueField:
						fieldsContainer.ValueFields.Add(valueField);
						break;
					case DoubleField doubleField:
						fieldsContainer.DoubleFields.Add(doubleField);
						break;
					case BooleanField booleanField:
						fieldsContainer.BooleanFields.Add(booleanField);
						break;
					case VarCharField varCharField:
						fieldsContainer.VarCharFields.Add(varCharField);
						break;
					case DescriptionField descriptionField:
						fieldsContainer.DescriptionFields.Add(descriptionField);
						break;
				}
			}
			// Only binding records feed the remaining indexes; their keys come from
			// UpdateBelonData.LibId, not from the overridden LibId property.
			if (updateBelonDataDatas is BindingBelonDataDatas bindingBelonDataDatas)
			{
				if (!BindingBelonDatas.TryGetValue(updateBelonDataDatas.UpdateBelonData.LibId.ULongId, out var belonDatas))
				{
					BindingBelonDatas.Add(updateBelonDataDatas.UpdateBelonData.LibId.ULongId, (belonDatas = new List<BindingBelonDataDatas>()));
				}
				belonDatas.Add(bindingBelonDataDatas);
				if (!libDatas.TryGetValue(bindingBelonDataDatas.UpdateBelonData.LibId.Lib, out var container))
				{
					// Per library, First maps each bound concept library to the Lib values of its
					// bindings, with repeats kept, and Second lists each distinct record id once.
					libDatas.Add(bindingBelonDataDatas.UpdateBelonData.LibId.Lib, container = new PairGeneric<Dictionary<ushort, List<ushort>>, List<ulong>>()
					{
						First = new Dictionary<ushort, List<ushort>>(),
						Second = new List<ulong>()
					});
				}
				if (!container.Second.Contains(bindingBelonDataDatas.UpdateBelonData.LibId.ULongId))
				{
					container.Second.Add(bindingBelonDataDatas.UpdateBelonData.LibId.ULongId);
				}
				if (!container.First.TryGetValue(bindingBelonDataDatas.BindingBelonData.Belon.ConceptLib, out var libs))
				{
					container.First.Add(bindingBelonDataDatas.BindingBelonData.Belon.ConceptLib, libs = new List<UInt16>());
				}
				// A binding without Lib still creates its ConceptLib entry, just with nothing
				// added to it.
				if (bindingBelonDataDatas.BindingBelonData.Lib.HasValue)
					libs.Add(bindingBelonDataDatas.BindingBelonData.Lib.Value);
				if (!FilterIdB.TryGetValue(bindingBelonDataDatas.UpdateBelonData.LibId.Lib, out var filterIds))
				{
					FilterIdB.Add(bindingBelonDataDatas.UpdateBelonData.LibId.Lib, (filterIds = new HashSet<ulong>()));
				}
				// Stores the bound concept's combined id; the HashSet drops repeats, so FilterIdB
				// holds each concept once per library.
				filterIds.Add(LibId.GetULongId(bindingBelonDataDatas.BindingBelonData.Belon.ConceptLib, bindingBelonDataDatas.BindingBelonData.Belon.ConceptId.Value));
			}

		}
		public void Remove(BindingBelonDataDatas bindingBelonDataDatas)
		{
			// List.Remove drops only the first equal occurrence; BindingBelonDatas, libDatas and
			// FilterIdB keep this record's entries.
			AllDatas.Remove(bindingBelonDataDatas);
			if (Fields.ContainsKey(bindingBelonDataDatas))
			{
				Fields.Remove(bindingBelonDataDatas);
			}
		}
		public List<UpdateBelonDataDatas> AllDatas { get; set; } = new List<UpdateBelonDataDatas>();
		public Dictionary<UInt64, List<BindingBelonDataDatas>> BindingBelonDatas { get; set; } = new Dictionary<UInt64, List<BindingBelonDataDatas>>();
		public Dictionary<UInt16, PairGeneric<Dictionary<UInt16, List<UInt16>>, List<UInt64>>> libDatas { get; set; } = new Dictionary<UInt16, PairGeneric<Dictionary<UInt16, List<UInt16>>, List<UInt64>>>();
		public Dictionary<UInt16, List<UInt16>> BindingTypes { get; set; } = new Dictionary<UInt16, List<UInt16>>();
		public Dictionary<UInt16, HashSet<UInt64>> FilterIdB { get; set; } = new Dictionary<UInt16, HashSet<ulong>>();
		/// <summary>
		/// Keyed by record instance through its equality, with one FieldsContainer per record.
		/// </summary>
		public Dictionary< UpdateBelonDataDatas, FieldsContainer> Fields { get; set; } = new Dictionary<UpdateBelonDataDatas, FieldsContainer>();
	}
}
