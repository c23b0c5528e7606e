/*
 * Wraps car activities in a string-keyed dictionary that the constructor creates empty rather than
 * null.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class CarActivityBundle {
    public Dictionary<string, CarActivity> CarActivities { get; set; }

    public CarActivityBundle() {
        CarActivities = new Dictionary<string, CarActivity>();
    }
 }
}
