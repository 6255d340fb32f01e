/*
 * Data object for a modelling request: key, action, model name, user, library number, cache flag
 * and FieldsUMKB entries.
 */
using System;
using System.Collections.Generic;
using UMKBRequests;

namespace UMUploadFormalizedData.Core.Models.UMKB.Request
{
	public class ModellingRequest
	{
		public string Key { get; set; }
		public string Action { get; set; }
		public string Model { get; set; }
		public int User { get; set; }
		public UInt16 Lib { get; set; }
		public Boolean Cache { get; set; }

		public List<FieldsUMKB> Modeling { get; set; }

	}
}
