/*
 * Reads a join object from the server, such as a NewsItemFiles entry {NewsItemID, FileItemID},
 * into a FileItemJoin: the other key's name without "ID" becomes ModelType, its value ModelID, and
 * both ids are kept as the Guid text that the models' Uuid gives.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelviLix.Models;

namespace TelviLix.Converters
{
    public class FileItemJoinJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(FileItemJoin);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var join = new FileItemJoin();
            foreach (var property in JObject.Load(reader).Properties())
            {
                var id = Guid.Parse(property.Value.ToString()).ToString();
                if (property.Name == nameof(FileItemJoin.FileItemID))
                {
                    join.FileItemID = id;
                }
                else if (property.Name.EndsWith("ID"))
                {
                    join.ModelType = property.Name.Substring(0, property.Name.Length - 2);
                    join.ModelID = id;
                }
            }
            return join;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
