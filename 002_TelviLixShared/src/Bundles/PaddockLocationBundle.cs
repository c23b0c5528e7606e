/*
 * Holds paddock locations in a string-keyed dictionary, created empty by the constructor so it
 * starts with no entries.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class PaddockLocationBundle {
    public Dictionary<string, PaddockLocation> PaddockLocations { get; set; }

    public PaddockLocationBundle() {
        PaddockLocations = new Dictionary<string, PaddockLocation>();
    }
 }
}
