/*
 * Carries competitions in a string-keyed dictionary, created empty by the constructor so a new
 * bundle holds no entries.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class CompetitionBundle {
    public Dictionary<string, Competition> Competitions { get; set; }

    public CompetitionBundle() {
        Competitions = new Dictionary<string, Competition>();
    }
 }
}
