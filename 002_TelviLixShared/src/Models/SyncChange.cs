/*
 * Records one change by date, table name and primary key, with the key kept as a string.
 */
using System;

namespace TelviLix.Shared.Models {
public class SyncChange {
		public Guid ChangeID { get; set; }
		public System.DateTime ChangeDate { get; set; }
		public string TableName { get; set; }
		public string PrimaryKeyValue { get; set; }
	}
}
