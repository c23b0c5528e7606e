/*
 * Collects sync data in one object: a list of change records, a string-keyed dictionary for each
 * model type, a server timestamp and a background sync interval. Each SyncChange names only a
 * table and a primary key value as strings, while the typed dictionaries carry the records
 * themselves. The constructor creates all fourteen dictionaries empty, so a new bundle can be
 * filled key by key without null checks.
 */
using TelviLix.Shared.Models;
using System;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
/// <summary>
/// A bundle of data for syncing from server
/// </summary>
public class SyncChangeBundle {
	/// <summary>
	/// The constructor does not set this, so it holds DateTime.MinValue until assigned.
	/// </summary>
	public DateTime ServerDateTime { get; set; }
	/// <summary>
	/// Counted in seconds, so 300 means five minutes; it stays 0 when never assigned, and nothing
	/// here rejects zero or negative values.
	/// </summary>
	public int BackgroundSyncIntervalSeconds { get; set; }
	/// <summary>
	/// Each value records only the date, table name and key of a change, not the changed data.
	/// </summary>
	public Dictionary<string, SyncChange> SyncChanges { get; set; }
    public Dictionary<string, Competition> Competitions { get; set; }
    public Dictionary<string, CompetitionTeam> CompetitionTeams { get; set; }
    public Dictionary<string, FileItem> FileItems { get; set; }
    public Dictionary<string, InfoPage> InfoPages { get; set; }
    public Dictionary<string, Map> Maps { get; set; }
    public Dictionary<string, MenuItem> MenuItems { get; set; }
    public Dictionary<string, NewsItem> NewsItems { get; set; }
    public Dictionary<string, NewsItemFiles> NewsItemFiles { get; set; }
    public Dictionary<string, PaddockLocation> PaddockLocations { get; set; }
    public Dictionary<string, Schedule> Schedules { get; set; }
    public Dictionary<string, ScheduleDay> ScheduleDays { get; set; }
    public Dictionary<string, ScheduleItem> ScheduleItems { get; set; }
    /// <summary>
    /// Each Setting carries its own SettingName, a string value, an optional integer value and a
    /// Sync flag.
    /// </summary>
    public Dictionary<string, Setting> Settings { get; set; }

    /// <summary>
    /// Only the dictionaries are created here; the two scalar properties keep their type defaults.
    /// </summary>
    public SyncChangeBundle() {
        SyncChanges = new Dictionary<string, SyncChange>();
        Competitions = new Dictionary<string, Competition>();
        CompetitionTeams = new Dictionary<string, CompetitionTeam>();
        FileItems = new Dictionary<string, FileItem>();
        InfoPages = new Dictionary<string, InfoPage>();
        Maps = new Dictionary<string, Map>();
        MenuItems = new Dictionary<string, MenuItem>();
        NewsItems = new Dictionary<string, NewsItem>();
    	NewsItemFiles = new Dictionary<string, NewsItemFiles>();
        PaddockLocations = new Dictionary<string, PaddockLocation>();
        Schedules = new Dictionary<string, Schedule>();
        ScheduleDays = new Dictionary<string, ScheduleDay>();
        ScheduleItems = new Dictionary<string, ScheduleItem>();
        Settings = new Dictionary<string, Setting>();
    }
}
}
