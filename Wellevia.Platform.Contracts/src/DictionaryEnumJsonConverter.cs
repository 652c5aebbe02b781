/*
 * Serializes a dictionary whose keys and values are both enums as a JSON object whose property
 * names are each key's numeric value. Only writing works: ReadJson throws NotSupportedException,
 * and CanConvert accepts exactly Dictionary<TKey,TValue> or IDictionary<TKey,TValue>.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class DictionaryEnumJsonConverter<TKey, TValue> : JsonConverter
        where TKey : Enum
        where TValue : Enum
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dictionary = (IDictionary<TKey, TValue>)value;

            writer.WriteStartObject();

            Action<TKey> writeRawString = key =>
            {
                // Format "D" gives the underlying integer, so a key whose numeric value is 3
                // becomes the property name "3".
                writer.WritePropertyName(key.ToString("D"));
                writer.WriteValue(dictionary[key]);
            };

            // Keys come out in the dictionary's own enumeration order; an empty dictionary writes
            // {}.
            foreach (var key in dictionary.Keys)
            {
                writeRawString(key);
            }

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Dictionary<TKey, TValue>) || objectType == typeof(IDictionary<TKey, TValue>);
        }
    }
}
