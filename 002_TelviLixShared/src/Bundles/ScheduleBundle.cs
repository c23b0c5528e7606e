/*
 * Carries a schedule tree in flat string-keyed dictionaries: a ScheduleDay points at its Schedule
 * through ScheduleID, and a ScheduleItem points at its day through ScheduleDayID. A Schedule may
 * also point at an attached file through FileItemID. All four dictionaries start empty.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class ScheduleBundle {
    public Dictionary<string, Schedule> Schedules { get; set; }
    public Dictionary<string, FileItem> FileItems { get; set; }
    public Dictionary<string, ScheduleDay> ScheduleDays { get; set; }
    public Dictionary<string, ScheduleItem> ScheduleItems { get; set; }

    public ScheduleBundle() {
        Schedules = new Dictionary<string, Schedule>();
		FileItems = new Dictionary<string, FileItem>();
		ScheduleDays = new Dictionary<string, ScheduleDay>();
		ScheduleItems = new Dictionary<string, ScheduleItem>();
	}
 }
}
