/*
 * Holds one tracked player action: a name, usually one of the static constants, and a data
 * dictionary stamped with the local time, printed by ToString on one line.
 */
using System.Collections.Generic;
using System;

public class UserEvent {
    public string EventName;
    public Dictionary<string, object> EventData = new Dictionary<string, object>();

    public static string LEVEL_START = "LevelStart";
    public static string ROTATE_CAMERA = "RotateCamera";
    public static string OFFICE_WRONG_PASSWORD = "OfficeWrongPassword";
    public static string CLICK_TOGGLER_SUCCESS = "ClickTogglerSuccess";
    public static string CLICK_TOGGLER_FAIL = "ClickTogglerFail";
    
    public UserEvent(string eventName, Dictionary<string, object> eventData = null) {
        this.EventName = eventName;
        // The caller's dictionary is kept, not copied, and gets the "_time" key added;
        // Dictionary.Add throws if that key is already there, so one dictionary cannot serve two
        // events.
        this.EventData = eventData;
        if (EventData == null) {
            EventData = new Dictionary<string, object>();
        }
        // H is the 24-hour hour without a leading zero, e.g. 9:05:03.1234.
        EventData.Add("_time", string.Format("{0:H:mm:ss.ffff}", DateTime.Now));
    }

    /// Easy for debug/print logging.
    public override string ToString() {
        string extraData = string.Empty;
        
        foreach (var entry in EventData) {
            if (entry.Key != "_time") {
                extraData += string.Format("[\"{0}\": {1}] ", entry.Key, entry.Value);
            }
        }
        // Yields e.g. [9:05:03.1234][RotateCamera] ["direction": CW] with the time shown once, up
        // front.
        return string.Format ("[{0}][{1}] {2}", EventData["_time"], this.EventName, extraData);
    }
}
