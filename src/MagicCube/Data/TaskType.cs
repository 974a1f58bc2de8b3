namespace MagicCube.Data {
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TaskType {
        /// <summary>
        /// Done within one round; an unfinished count restarts each round.
        /// </summary>
        once,
        /// <summary>
        /// Adds up over rounds.
        /// </summary>
        total,
    }
}
