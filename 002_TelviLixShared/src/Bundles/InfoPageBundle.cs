/*
 * Groups info pages with file items in two string-keyed dictionaries, both created empty by the
 * constructor so a fresh bundle holds no null collections.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class InfoPageBundle {
    public Dictionary<string, InfoPage> InfoPages { get; set; }
    public Dictionary<string, FileItem> FileItems { get; set; }

    public InfoPageBundle() {
        InfoPages = new Dictionary<string, InfoPage>();
		FileItems = new Dictionary<string, FileItem>();
    }
 }
}
