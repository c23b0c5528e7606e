/*
 * A named setting with a string value, an optional integer value, a modified date and a Sync flag.
 */
using System;

namespace TelviLix.Shared.Models {
public class Setting {
		public string SettingName { get; set; }
		public string StringValue { get; set; }
		public int? IntValue { get; set; }
		public System.DateTime LastModifiedDate { get; set; }
		public bool Sync { get; set; }
	}
}
