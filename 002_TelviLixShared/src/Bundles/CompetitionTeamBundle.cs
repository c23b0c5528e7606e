/*
 * Holds competition teams in a string-keyed dictionary; the constructor starts it empty so entries
 * can be added straight away.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class CompetitionTeamBundle {
    public Dictionary<string, CompetitionTeam> CompetitionTeams { get; set; }

    public CompetitionTeamBundle() {
        CompetitionTeams = new Dictionary<string, CompetitionTeam>();
    }
 }
}
