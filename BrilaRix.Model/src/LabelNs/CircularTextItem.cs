/*
 * Plain settings record for circular text, with no change notification. It is bound to JSON, and
 * Text passes through HtmlSafeConverter on the way in and out.
 */
using System;
using BrilaRix.Model.Converters;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
    /// <summary>
    ///     Настройки для создания текста в круговом блоке
    /// </summary>
    [Serializable]
    public class CircularTextItem
    {
#pragma warning disable CA1720 // Тип идентификатора содержит имя примитивного типа

        [JsonProperty("text")]
        [JsonConverter(typeof(HtmlSafeConverter))]
        public string Text { get; set; }
#pragma warning restore CA1720 // Тип идентификатора содержит имя примитивного типа

        [JsonProperty("invertText")]
        public bool InvertText { get; set; }

        /// <summary>
        /// Nullable, so an unset rotation stays distinguishable from an explicit 0.
        /// </summary>
        [JsonProperty("rotation")]
        public float? Rotation { get; set; }

        public CircularTextItem()
        {
        }
    }
}
