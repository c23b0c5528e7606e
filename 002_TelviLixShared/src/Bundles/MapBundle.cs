/*
 * Pairs maps with file items in two string-keyed dictionaries; each Map points at its file through
 * FileItemID, and the constructor starts both empty.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class MapBundle {
    public Dictionary<string, Map> Maps { get; set; }
    public Dictionary<string, FileItem> FileItems { get; set; }

    public MapBundle() {
        Maps = new Dictionary<string, Map>();
		FileItems = new Dictionary<string, FileItem>();
    }
 }
}
