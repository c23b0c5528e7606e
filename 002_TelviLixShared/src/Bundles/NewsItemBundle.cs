/*
 * Groups news items, file items and their link rows in three string-keyed dictionaries, all
 * created empty by the constructor so a new bundle can be filled key by key.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class NewsItemBundle {
    public Dictionary<string, NewsItem> NewsItems { get; set; }
    public Dictionary<string, FileItem> FileItems { get; set; }
    /// <summary>
    /// Each entry only pairs a NewsItemID with a FileItemID; the file details themselves sit in
    /// FileItems.
    /// </summary>
    public Dictionary<string, NewsItemFiles> NewsItemFiles { get; set; }

    public NewsItemBundle() {
        NewsItems = new Dictionary<string, NewsItem>();
		FileItems = new Dictionary<string, FileItem>();
		NewsItemFiles = new Dictionary<string, NewsItemFiles>();
	}
 }
}
