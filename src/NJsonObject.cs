/*
 * Wraps one LitJson JsonData value behind a strongly typed API that uses a six-member Type enum.
 * Constructors either map a Type onto a JsonType, wrap a scalar, or parse text. Readers such as
 * str, number, longNumber and boolean (and their short aliases) check the stored JsonData kind; on
 * a mismatch they log an error and return a default instead of throwing. Writers such as Add,
 * AddField and SetField only change arrays or objects, and after each change they call the
 * JsonData ResetList method (plus ResetKeys for field sets) before the list and keys views are
 * read again.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to represent a strongly typed JSON object.
/// </summary>
public class JSONObject
{
    #region Private Members

    /// <summary>
    /// The single backing value that every member reads or changes. The constructors set it to a
    /// non-null value, except the string constructor, which leaves it null when both parse attempts
    /// fail.
    /// </summary>
    JsonData _jsonData;

    #endregion Private Members

    #region Constructors and Destructors

    public JSONObject(Type type)
    {
        // An enum value not handled below keeps JsonType.None, so it behaves the same as NULL.
        JsonType ExistsType = JsonType.None;
        switch (type)
        {
            case Type.NULL:
                ExistsType = JsonType.None;
                break;

            case Type.STRING:
                ExistsType = JsonType.String;
                break;

            case Type.NUMBER:
                // NUMBER maps to Double, so an instance built this way is rejected by longNumber
                // and L, which accept only Int and Long.
                ExistsType = JsonType.Double;
                break;

            case Type.OBJECT:
                ExistsType = JsonType.Object;
                break;

            case Type.ARRAY:
                ExistsType = JsonType.Array;
                break;

            case Type.BOOL:
                ExistsType = JsonType.Boolean;
                break;
        }
        _jsonData = new JsonData();
        _jsonData.SetJsonType(ExistsType);
    }

    public JSONObject(bool value)
    {
        _jsonData = new JsonData(value);
    }

    public JSONObject(double value)
    {
        _jsonData = new JsonData(value);
    }

    public JSONObject(int value)
    {
        _jsonData = new JsonData(value);
    }

    public JSONObject(long value)
    {
        _jsonData = new JsonData(value);
    }

    /// <summary>
    /// Construct a new JSONObject based on the dictionary content.
    /// </summary>
    /// <param name="dic">Dictionary.</param>
    public JSONObject(Dictionary<string, string> dic)
    {
        _jsonData = new JsonData();
        _jsonData.SetJsonType(JsonType.Object);
        // Every value is stored as a JSON string, so "5" stays the string "5" and not a number; a
        // null dictionary throws at the foreach.
        foreach (var item in dic)
        {
            _jsonData[item.Key] = item.Value;
        }
    }

    /// <summary>
    /// An empty JsonData with no type set; type maps JsonType.None to Type.NULL, so IsValid returns
    /// false and Add or AddField are refused until the kind is set.
    /// </summary>
    public JSONObject()
    {
        _jsonData = new JsonData();
    }

    public JSONObject(string str)
    {
        // Null input gives an empty untyped value rather than a null backing field.
        if (str == null)
        {
            _jsonData = new JsonData();
            return;
        }

        // Whitespace-only input is kept verbatim as a string value instead of being parsed, so "
        // " becomes a STRING holding two spaces.
        if (str.Trim() == string.Empty)
        {
            _jsonData = new JsonData(str);
            return;
        }

        try
        {
            // Text that parses becomes an object, array or scalar tree; text that does not, such
            // as abc, falls through to the catch and is stored as the string "abc".
            _jsonData = JsonMapper.ToObject(str);
        }
        catch
        {
            try
            {
                _jsonData = new JsonData(str);
            }
            catch
            {
                // Reaching here leaves _jsonData null, which type reports as NULL and the scalar
                // readers treat as a mismatch.
                Debug.LogError("JSON FORMAT ERROR!");
            }
        }
    }

    public JSONObject(JsonData jsonData)
    {
        // A null argument gives an empty untyped value; any other argument is stored by reference,
        // not copied, so changes made through either wrapper are seen by both.
        if (jsonData == null)
        {
            _jsonData = new JsonData();
            return;
        }
        _jsonData = jsonData;
    }

    #endregion Constructors and Destructors

    #region Public Properties

    public Type type
    {
        get
        {
            // Guards the instance left by a failed string parse, so type never throws.
            if (_jsonData == null)
            {
                return Type.NULL;
            }
            return LitJsonType2JsonObjectType(_jsonData.GetJsonType());
        }
    }

    /// <summary>
    /// Checks the free/useless resource.
    /// </summary>
    /// <returns><c>true</c>, if valid was checked, <c>false</c> otherwise.</returns>
    /// <param name="json">Json.</param>
    public static bool IsValid(JSONObject json)
    {
        // False for a null reference and for an untyped value alike, so one check covers a missing
        // field and an empty instance.
        return json != null && json.type != Type.NULL;
    }

    /// <summary>
    /// Determines whether this instance is object.
    /// </summary>
    /// <returns><c>true</c> if this instance is object; otherwise, <c>false</c>.</returns>
    /// <param name="ins">Ins.</param>
    public static bool IsObject(JSONObject ins)
    {
        return ins != null && ins.type == Type.OBJECT;
    }

    #endregion Public Properties

    #region others

    /// <summary>
    /// basic type.
    /// </summary>
    public enum Type
    {
        NULL,
        STRING,
        /// <summary>
        /// Stands for LitJson's Int, Long and Double kinds alike; see LitJsonType2JsonObjectType.
        /// </summary>
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    /// <summary>
    /// If the type is .STRING,return the string value.
    /// </summary>
    /// <value>The string.</value>
    public string str
    {
        get
        {
            // On a mismatch this logs and returns an empty string, so the caller cannot tell that
            // apart from a real empty JSON string without checking type first.
            if (_jsonData != null && _jsonData.IsString)
            {
                return (string)_jsonData;
            }
            Debug.LogError("ERROR! IT'S NOT A STRING TYPE JSON:" + type);
            return string.Empty;
        }
    }

    /// <summary>
    /// Same logic as str, in method form.
    /// </summary>
    public string Str()
    {
        if (_jsonData != null && _jsonData.IsString)
        {
            return (string)_jsonData;
        }
        Debug.LogError("ERROR! IT'S NOT A STRING TYPE JSON:" + type);
        return string.Empty;
    }

    /// <summary>
    /// If the type is .NUMBER,return the number value.
    /// </summary>
    /// <value>The double.</value>
    public double number
    {
        get
        {
            // Accepts all three numeric kinds and widens int and long to double; a long above 2^53
            // can lose precision, for example 9007199254740993 comes back as 9007199254740992.
            if (_jsonData != null && (_jsonData.IsDouble || _jsonData.IsInt || _jsonData.IsLong))
            {
                if (_jsonData.IsDouble)
                {
                    return (double)_jsonData;
                }
                else if (_jsonData.IsInt)
                {
                    return (int)_jsonData;
                }
                else
                {
                    return (long)_jsonData;
                }
            }
            Debug.LogError("ERROR! IT'S NOT A DOUBLE TYPE JSON:" + type);
            return 0d;
        }
    }

    /// <summary>
    /// Same logic as number, in method form.
    /// </summary>
    public double N()
    {
        if (_jsonData != null && (_jsonData.IsDouble || _jsonData.IsInt || _jsonData.IsLong))
        {
            if (_jsonData.IsDouble)
            {
                return (double)_jsonData;
            }
            else if (_jsonData.IsInt)
            {
                return (int)_jsonData;
            }
            else
            {
                return (long)_jsonData;
            }
        }
        Debug.LogError("ERROR! IT'S NOT A DOUBLE TYPE JSON:" + type);
        return 0d;
    }

    /// <summary>
    /// If the type is .NUMBER,return the number value.
    /// </summary>
    /// <value>The long.</value>
    public long longNumber
    {
        get
        {
            // Double is not accepted, so a value stored as Double logs an error and yields 0, even
            // when it holds a whole number such as 2.0.
            if (_jsonData != null && (_jsonData.IsLong || _jsonData.IsInt))
            {
                if (_jsonData.IsInt)
                {
                    return (int)_jsonData;
                }
                else
                {
                    return (long)_jsonData;
                }
            }
            Debug.LogError("ERROR! IT'S NOT A LONG TYPE JSON:" + type);
            return 0L;
        }
    }

    /// <summary>
    /// Same logic as longNumber, in method form.
    /// </summary>
    public long L()
    {
        if (_jsonData != null && (_jsonData.IsLong || _jsonData.IsInt))
        {
            if (_jsonData.IsInt)
            {
                return (int)_jsonData;
            }
            else
            {
                return (long)_jsonData;
            }
        }
        Debug.LogError("ERROR! IT'S NOT A LONG TYPE JSON:" + type);
        return 0L;
    }

    /// <summary>
    /// If the type is .BOOL,return the bool value.
    /// </summary>
    /// <value>The bool.</value>
    public bool boolean
    {
        get
        {
            // Only a real Boolean passes; the string "true" or the number 1 logs an error and
            // yields false.
            if (_jsonData != null && _jsonData.IsBool)
            {
                return (bool)_jsonData;
            }
            Debug.LogError("ERROR! IT'S NOT A BOOL TYPE JSON:" + type);
            return false;
        }
    }

    /// <summary>
    /// Same logic as boolean, in method form.
    /// </summary>
    public bool B()
    {
        if (_jsonData != null && _jsonData.IsBool)
        {
            return (bool)_jsonData;
        }
        Debug.LogError("ERROR! IT'S NOT A BOOL TYPE JSON:" + type);
        return false;
    }

    /// <summary>
    /// If the type is .ARRAY ,return a good-performance List.
    /// better-way use:for(int i=0;i﹤json.size;i++) { JSONObject j=json[i]; //...do you want. } //that do not loop whole list and avoid to use list.count each time.
    /// </summary>
    /// <value>The list.</value>
    public JsonBetterList<JSONObject> list
    {
        get
        {
            // Unlike the scalar readers, this has no null or type check, so it throws when
            // _jsonData is null.
            return _jsonData.GetLists();
        }
    }

    /// <summary>
    /// If the type is .OBJECT ,return a good-performance List.
    /// better-way use:for(int i=0;i﹤json.Keys.size;i++) { if(json.HasKey(_keys[i])) // do where or do nothing. }
    /// </summary>
    /// <value>The keys.</value>
    public JsonBetterList<string> keys
    {
        get
        {
            return _jsonData.GetKeys();
        }
    }

    private Type LitJsonType2JsonObjectType(JsonType jt)
    {
        // Any JsonType not listed below falls back to NULL.
        Type t = Type.NULL;
        switch (jt)
        {
            case JsonType.None:
                t = Type.NULL;
                break;

            case JsonType.Array:
                t = Type.ARRAY;
                break;

            case JsonType.Boolean:
                t = Type.BOOL;
                break;

            case JsonType.Int:
            case JsonType.Long:
            case JsonType.Double:
                t = Type.NUMBER;
                break;

            case JsonType.Object:
                t = Type.OBJECT;
                break;

            case JsonType.String:
                t = Type.STRING;
                break;
        }
        return t;
    }

    public static JSONObject StringJson(string str)
    {
        // Null yields an untyped instance, not a STRING, so IsValid on the result is false.
        if (str == null) return new JSONObject();

        // The STRING constructor only sets the kind; the next line replaces the backing value with
        // str through LitJson's implicit string conversion.
        JSONObject returvalue = new JSONObject(JSONObject.Type.STRING);
        returvalue._jsonData = str;
        return returvalue;
    }

    /// <summary>
    /// Gets the <see cref="JSONObject"/> at the specified index.
    /// </summary>
    /// <param name="index">Index.</param>
    public JSONObject this[int index]
    {
        get
        {
            // Only indexes below _jsonData.Count pass this check. With Count 3, index 3 returns
            // null instead of throwing, while a negative index passes through to list.
            if (_jsonData != null && _jsonData.Count > index)
            {
                return list[index];
            }
            return null;
        }
    }

    /// <summary>
    /// Find a index of the data exists this json object.
    /// </summary>
    /// <returns>The index.</returns>
    /// <param name="index">Index.</param>
    public JSONObject GetIndex(int index)
    {
        return this[index];
    }

    /// <summary>
    /// Gets the <see cref="JSONObject"/> at the specified index.
    /// </summary>
    /// <param name="index">Index.</param>
    public JSONObject this[string index]
    {
        get
        {
            // Any exception from the lookup, including one caused by null backing data, becomes
            // null, so an absent field and a non-object value give the same result.
            try
            {
                return _jsonData.GetDictionary()[index];
            }
            catch
            {
                return null;
            }
        }
    }
    public Dictionary<string, JSONObject> ToDictionary()
    {
        Dictionary<string, JSONObject> dic = _jsonData.ToDirectory();
        return dic;
    }

    #endregion others

    public override string ToString()
    {
        return print();
    }

    public string print()
    {
        // A null backing value prints as an empty string, not as the JSON literal null.
        if (_jsonData != null)
        {
            return _jsonData.ToJson();
        }
        return string.Empty;
    }

    /// <summary>
    /// The unnamed AddField overloads all append to an array through Add, so they log and do
    /// nothing on a non-array instance.
    /// </summary>
    public void AddField(bool val)
    {
        Add(new JSONObject(val));
    }

    public void AddField(double val)
    {
        Add(new JSONObject(val));
    }

    public void AddField(int val)
    {
        Add(new JSONObject(val));
    }

    /// <summary>
    /// A null string becomes an untyped value through StringJson, and that value is appended as an
    /// element.
    /// </summary>
    public void AddField(string val)
    {
        Add(StringJson(val));
    }

    public void AddField(JSONObject json)
    {
        Add(json);
    }

    public void Add(JSONObject json)
    {
        // The receiver must already report ARRAY, for example when built with new
        // JSONObject(Type.ARRAY); an untyped new JSONObject() is refused here.
        if (json != null)
        {
            if (type != Type.ARRAY)
            {
                Debug.LogError("tried to add an object to a non-array JSONObject.");
                return;
            }
            // The element's backing JsonData is appended, then the list view is reset so that list
            // reflects the new element.
            _jsonData.Add(json._jsonData);
            _jsonData.ResetList();
        }
        else
        {
            Debug.LogError("ERROR! OBJ IS NULL,DO NOT TRY TO ADD A NULL VALUE.");
        }
    }

    /// <summary>
    /// AddField for BOOL
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="val">If set to <c>true</c> value.</param>
    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject(val));
    }

    /// <summary>
    /// AddField for DOUBLE
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="val">Value.</param>
    public void AddField(string name, double val)
    {
        AddField(name, new JSONObject(val));
    }

    /// <summary>
    /// AddField for INT
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="val">Value.</param>
    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject(val));
    }

    /// <summary>
    /// AddField for STRING
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="val">Value.</param>
    public void AddField(string name, string val)
    {
        AddField(name, StringJson(val));
    }

    /// <summary>
    /// AddField
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="obj">Value.</param>
    public void AddField(string name, JSONObject obj)
    {
        if (obj != null)
        {
            // Only OBJECT instances accept named fields; unlike Add, a wrong kind logs a warning
            // and not an error.
            if (type != Type.OBJECT)
            {
                Debug.LogWarning("tried to add a field to a non-object JSONObject.");
                return;
            }
            _jsonData[name] = obj._jsonData;
            // Both the key and list views are reset after the write, because the field set changes
            // both of them.
            _jsonData.ResetKeys();
            _jsonData.ResetList();
        }
        else
        {
            Debug.LogError("ERROR! OBJ IS NULL,DO NOT TRY TO ADD A NULL VALUE.");
        }
    }

    public void SetField(int name, JSONObject obj)
    {
        if (obj != null)
        {
            // An indexed write needs an ARRAY receiver and replaces the slot through JsonData's
            // int indexer.
            if (type != Type.ARRAY)
            {
                Debug.LogWarning("tried to add a field to a non-ARRAY JSONObject.");
                return;
            }
            _jsonData[name] = obj._jsonData;
            _jsonData.ResetKeys();
            _jsonData.ResetList();
        }
        else
        {
            Debug.LogError("ERROR! OBJ IS NULL,DO NOT TRY TO ADD A NULL VALUE.");
        }
    }

    public void SetField(string name, JSONObject obj)
    {
        // Routes to AddField, so the same OBJECT-only rule and reset steps apply.
        AddField(name, obj);
    }

    /// <summary>
    /// Gets the field.
    /// </summary>
    /// <returns>The field.</returns>
    /// <param name="name">Name.</param>
    public JSONObject GetField(string name)
    {
        return this[name];
    }

    public bool HasField(string name)
    {
        // Returns false when the value is not an object, when name is null, or when there is no
        // backing data, rather than throwing.
        if (type == Type.OBJECT && name != null && _jsonData != null)
        {
            return _jsonData.ContainsKey(name);
        }
        return false;
    }

    public void Clear()
    {
        // There is no null check here, so Clear throws on an instance whose string parse failed.
        _jsonData.Clear();
    }

    public JSONObject Copy()
    {
        if (_jsonData == null)
        {
            // An instance with no backing data copies to null, not to an empty JSONObject.
            return null;
        }
        if (type == Type.OBJECT || type == Type.ARRAY)
        {
            // Objects and arrays are deep-copied by serialising to text and reparsing, so nested
            // edits on the copy, such as one inside [1,[2]], never reach the original.
            return new JSONObject(JsonMapper.ToObject(_jsonData.ToJson()));
        }
        // Scalars are not reparsed; the new wrapper shares the same JsonData instance, as the
        // JsonData constructor stores it by reference.
        return new JSONObject(_jsonData);
    }
}
