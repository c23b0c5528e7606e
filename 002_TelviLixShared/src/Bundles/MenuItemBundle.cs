/*
 * Holds menu items in one string-keyed dictionary, which the constructor creates empty rather than
 * null.
 */
using TelviLix.Shared.Models;
using System.Collections.Generic;

namespace TelviLix.Shared.Bundles {
public class MenuItemBundle {
    public Dictionary<string, MenuItem> MenuItems { get; set; }

    public MenuItemBundle() {
        MenuItems = new Dictionary<string, MenuItem>();
    }
 }
}
