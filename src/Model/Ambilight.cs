using Newtonsoft.Json;

namespace PhilipsRemoteControl.Model
{
    /*{"current":"manual","layer1" : {
        "left" : {
                  "r" : 0,
                  "g" : 0,
                  "b" : 0
                 },
         "right": {
                   "r" : 0,
                   "g" : 0,
                   "b" : 0
                  },
         "top"  : {
                   "r" : 0,
                   "g" : 0,
                   "b" : 0
                  },
         "bottom":{
                   "r" : 0,
                   "g" : 0,
                   "b" : 0
                  }
        },
     "layer2":{
         "left":{ "r": 0, "g": 0, "b" : 0},
         "right":{"r": 0, "g": 0, "b" : 0},
         "top":{"r": 0, "g": 0, "b" : 0},
         "bottom":{"r": 0, "g": 0, "b" : 0}
     },
     "layer3":{"r":0,"g":0,"b":0}}    
    */
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum AmbilightMode { Internal, manual, expert }

    /// <summary>
    /// Lowercase names match the r, g, b JSON fields.
    /// </summary>
    public class Color
    {
        public int r { get; set; }
        public int g { get; set; }
        public int b { get; set; }
    }

    /// <summary>
    /// Inherits r, g and b from Color, so those fields are serialised along with current and the
    /// layers.
    /// </summary>
    public class Ambilight : Color
    {
        /// <summary>
        /// Internal, manual, expert
        /// </summary>
        public string current { get; set; }

        public Layer layer1 { get; set; }

        public Layer layer2 { get; set; }

        public Layer layer3 { get; set; }
    }

    /// <summary>
    /// Sides left unset stay null in the object sent.
    /// </summary>
    public class Layer
    {
        public Color left { get; set; }
        public Color right { get; set; }
        public Color top { get; set; }
        public Color bottom { get; set; }
    }
}
