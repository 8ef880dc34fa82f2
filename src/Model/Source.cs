namespace PhilipsRemoteControl.Model
{
    public class Source
    { //{ "id": "hdmi1" }
        /// <summary>
        /// Lowercase to match the JSON field name.
        /// </summary>
        public string id { get; set; }
    }
}
