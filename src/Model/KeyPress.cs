/*
 * Request body for a key press, serialized as one "key" string.
 */
namespace PhilipsRemoteControl.Model
{
    public class KeyPress
    { //{ "key": "Standby" }
        public string key { get; set; }
    }
}
