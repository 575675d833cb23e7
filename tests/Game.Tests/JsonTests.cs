/*
 * Checks that JSONObject parses a string into typed values, keeps keys in their source order and
 * returns null for missing fields. Text that is not JSON falls back to a STRING node. Fields added
 * with AddField serialize back out and update the key count.
 */
using Xunit;

// Server answers and config tables reach every model as JSONObject (src/NJsonObject.cs).
public class JsonTests
{
    [Fact]
    public void ParsesAnswerIntoTypedFieldsListsAndKeys()
    {
        var json = new JSONObject("{\"gold\":12,\"big\":5000000000,\"rate\":1.5,\"name\":\"Ann\",\"ok\":true,\"list\":[1,{\"id\":7}]}");

        Assert.Equal(JSONObject.Type.OBJECT, json.type);
        Assert.Equal(12L, json["gold"].L());
        // 5000000000 does not fit in an int, so it is read through longNumber without losing
        // digits.
        Assert.Equal(5000000000L, json["big"].longNumber);
        Assert.Equal(1.5, json["rate"].number);
        Assert.Equal("Ann", json["name"].str);
        Assert.True(json["ok"].B());
        Assert.Equal(2, json["list"].list.Count);
        Assert.Equal(7, (int)json["list"][1]["id"].N());
        // There are six keys, in source order: gold is at index 0 and list is at index 5.
        Assert.Equal(6, json.keys.size);
        Assert.Equal("gold", json.keys[0]);
        Assert.Equal("list", json.keys[5]);
        Assert.Null(json["missing"]);
        Assert.False(json.HasField("missing"));
    }

    [Fact]
    public void TextThatIsNotJsonStaysAString()
    {
        var json = new JSONObject("not json");

        Assert.Equal(JSONObject.Type.STRING, json.type);
        Assert.Equal("not json", json.str);
    }

    [Fact]
    public void FieldsAddedAreWrittenBackAndSeenByCachedLists()
    {
        var json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("a", 1);
        var arr = new JSONObject(JSONObject.Type.ARRAY);
        arr.Add(new JSONObject("\"x\""));
        json.AddField("b", arr);
        Assert.Equal(2, json.keys.size);
        json.AddField("c", false);

        Assert.Equal("{\"a\":1,\"b\":[\"x\"],\"c\":false}", json.ToString());
        // The key count read before "c" was added now reads 3, so the cached count follows each
        // AddField.
        Assert.Equal(3, json.keys.size);
        // A STRING node still has an empty list rather than a null one.
        Assert.Equal(0, new JSONObject(JSONObject.Type.STRING).list.size);
    }
}
