// Stand-in for LitJson's JsonData as this game changed it: a JSON value (object, array, string, number, bool)
// that hands JSONObject its items, keys and fields as JSONObjects (cached until ResetList/ResetKeys) and is
// written out with System.Text.Json. It is compiled into the game, since it returns the game's JSONObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        JsonType m_type = JsonType.None;
        object m_value;
        List<JsonData> m_list;
        OrderedDictionary<string, JsonData> m_object;
        JsonBetterList<JSONObject> m_list_cache;
        JsonBetterList<string> m_keys_cache;
        Dictionary<string, JSONObject> m_dictionary_cache;

        public JsonData()
        {
        }

        public JsonData(bool value)
        {
            m_type = JsonType.Boolean;
            m_value = value;
        }

        public JsonData(double value)
        {
            m_type = JsonType.Double;
            m_value = value;
        }

        public JsonData(int value)
        {
            m_type = JsonType.Int;
            m_value = value;
        }

        public JsonData(long value)
        {
            m_type = JsonType.Long;
            m_value = value;
        }

        public JsonData(string value)
        {
            m_type = JsonType.String;
            m_value = value;
        }

        public static implicit operator JsonData(string value)
        {
            return new JsonData(value);
        }

        public static explicit operator string(JsonData data)
        {
            return data.m_type == JsonType.String ? (string)data.m_value : throw new InvalidCastException("Instance of JsonData doesn't hold a string");
        }

        public static explicit operator double(JsonData data)
        {
            return data.m_type == JsonType.Double ? (double)data.m_value : throw new InvalidCastException("Instance of JsonData doesn't hold a double");
        }

        public static explicit operator int(JsonData data)
        {
            return data.m_type == JsonType.Int ? (int)data.m_value : throw new InvalidCastException("Instance of JsonData doesn't hold an int");
        }

        public static explicit operator long(JsonData data)
        {
            return data.m_type == JsonType.Long ? (long)data.m_value : throw new InvalidCastException("Instance of JsonData doesn't hold a long");
        }

        public static explicit operator bool(JsonData data)
        {
            return data.m_type == JsonType.Boolean ? (bool)data.m_value : throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
        }

        public bool IsString { get { return m_type == JsonType.String; } }
        public bool IsDouble { get { return m_type == JsonType.Double; } }
        public bool IsInt { get { return m_type == JsonType.Int; } }
        public bool IsLong { get { return m_type == JsonType.Long; } }
        public bool IsBool { get { return m_type == JsonType.Boolean; } }

        public JsonType GetJsonType()
        {
            return m_type;
        }

        // An object or array starts empty; any other kind starts at its default value.
        public void SetJsonType(JsonType type)
        {
            if (type == m_type) return;
            m_type = type;
            m_list = type == JsonType.Array ? new List<JsonData>() : null;
            m_object = type == JsonType.Object ? new OrderedDictionary<string, JsonData>() : null;
            switch (type)
            {
                case JsonType.String: m_value = string.Empty; break;
                case JsonType.Int: m_value = 0; break;
                case JsonType.Long: m_value = 0L; break;
                case JsonType.Double: m_value = 0d; break;
                case JsonType.Boolean: m_value = false; break;
                default: m_value = null; break;
            }
            ResetList();
            ResetKeys();
        }

        /// <summary>
        /// On a value that is neither an array nor an object, this stub gives 0, where LitJson
        /// throws InvalidOperationException.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_type == JsonType.Array) return m_list.Count;
                if (m_type == JsonType.Object) return m_object.Count;
                return 0;
            }
        }

        /// <summary>
        /// These indexers only set, so this stub cannot read a member by key or by index, unlike
        /// LitJson, whose indexers also get.
        /// </summary>
        public JsonData this[string key]
        {
            set { AsObject()[key] = value; }
        }

        public JsonData this[int index]
        {
            set { AsArray()[index] = value; }
        }

        /// <summary>
        /// Returns nothing here, where LitJson's Add returns the new item's index.
        /// </summary>
        public void Add(JsonData value)
        {
            AsArray().Add(value);
        }

        public bool ContainsKey(string key)
        {
            return m_type == JsonType.Object && m_object.ContainsKey(key);
        }

        public void Clear()
        {
            if (m_type == JsonType.Array) m_list.Clear();
            if (m_type == JsonType.Object) m_object.Clear();
            ResetList();
            ResetKeys();
        }

        // The items of an array, or the values of an object, as JSONObjects.
        public JsonBetterList<JSONObject> GetLists()
        {
            if (m_list_cache == null)
            {
                m_list_cache = new JsonBetterList<JSONObject>();
                if (m_type == JsonType.Array)
                {
                    foreach (JsonData item in m_list) m_list_cache.LegalAdd(new JSONObject(item));
                }
                else if (m_type == JsonType.Object)
                {
                    foreach (var pair in m_object) m_list_cache.LegalAdd(new JSONObject(pair.Value));
                }
            }
            return m_list_cache;
        }

        public JsonBetterList<string> GetKeys()
        {
            if (m_keys_cache == null)
            {
                m_keys_cache = new JsonBetterList<string>();
                if (m_type == JsonType.Object)
                {
                    foreach (string key in m_object.Keys) m_keys_cache.LegalAdd(key);
                }
            }
            return m_keys_cache;
        }

        public Dictionary<string, JSONObject> GetDictionary()
        {
            if (m_dictionary_cache == null) m_dictionary_cache = ToDirectory();
            return m_dictionary_cache;
        }

        public Dictionary<string, JSONObject> ToDirectory()
        {
            var dic = new Dictionary<string, JSONObject>();
            if (m_type == JsonType.Object)
            {
                foreach (var pair in m_object) dic[pair.Key] = new JSONObject(pair.Value);
            }
            return dic;
        }

        public void ResetList()
        {
            m_list_cache = null;
        }

        public void ResetKeys()
        {
            m_keys_cache = null;
            m_dictionary_cache = null;
        }

        public string ToJson()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        void Write(Utf8JsonWriter writer)
        {
            switch (m_type)
            {
                case JsonType.Object:
                    writer.WriteStartObject();
                    foreach (var pair in m_object)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case JsonType.Array:
                    writer.WriteStartArray();
                    foreach (JsonData item in m_list) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case JsonType.String: writer.WriteStringValue((string)m_value); break;
                case JsonType.Int: writer.WriteNumberValue((int)m_value); break;
                case JsonType.Long: writer.WriteNumberValue((long)m_value); break;
                case JsonType.Double: writer.WriteNumberValue((double)m_value); break;
                case JsonType.Boolean: writer.WriteBooleanValue((bool)m_value); break;
                default: writer.WriteNullValue(); break;
            }
        }

        static void Write(Utf8JsonWriter writer, JsonData value)
        {
            if (value == null) writer.WriteNullValue();
            else value.Write(writer);
        }

        // A value of no kind yet becomes an object or an array when used as one, as in LitJson.
        OrderedDictionary<string, JsonData> AsObject()
        {
            if (m_type == JsonType.None) SetJsonType(JsonType.Object);
            if (m_type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return m_object;
        }

        List<JsonData> AsArray()
        {
            if (m_type == JsonType.None) SetJsonType(JsonType.Array);
            if (m_type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
            return m_list;
        }
    }
}
