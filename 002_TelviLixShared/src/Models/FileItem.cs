/*
 * Holds metadata for one stored file: title and type, the name and extension it was uploaded with,
 * size, payload hash, storage URL and zone, plus status and audit fields. The file contents are
 * not held here.
 */
using System;

namespace TelviLix.Shared.Models {
public class FileItem {
		public System.Guid FileItemID { get; set; }
		public string Title { get; set; }
		public string FileType { get; set; }
		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string StatusCode { get; set; }
		public string LastAction { get; set; }
		public string LastActionUsername { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string OriginalFilename { get; set; }
		public string OriginalFileExt { get; set; }
		/// <summary>
		/// Nullable, so an unknown size stays null rather than 0.
		/// </summary>
		public long? SizeInBytes { get; set; }
		public string PayloadHash { get; set; }
		public string StorageUrl { get; set; }
		public string ResourceZone { get; set; }
	}
}
