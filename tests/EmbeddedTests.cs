/*
 * Checks UnityEmbeddedRakshaItem<TestItem>, whose JsonBlob string holds the item as JSON. Saving
 * and reading in a new component returns the same fields, and saving null clears both blob and
 * item. A malformed blob either throws or goes to the static JsonDeserializeFailedHandle, and an
 * empty blob gives null.
 */
using System;
using raksha;
using Xunit;

public class TestItem : RakshaItem
{
    public string Name;
    public int Level;
}

public class EmbeddedTests
{
    private static UnityEmbeddedRakshaItem<TestItem> Component(string jsonBlob)
    {
        UnityEmbeddedRakshaItem<TestItem> component = new UnityEmbeddedRakshaItem<TestItem>();
        component.JsonBlob = jsonBlob;
        return component;
    }

    [Fact]
    public void ItemRoundTripsThroughJsonBlob()
    {
        UnityEmbeddedRakshaItem<TestItem> component = Component(null);
        component.SaveToJsonBlob(new TestItem { Name = "lantern", Level = 3 });

        TestItem item = (TestItem)Component(component.JsonBlob).Item;
        Assert.Equal("lantern", item.Name);
        Assert.Equal(3, item.Level);

        component.SaveToJsonBlob(null);
        Assert.Null(component.JsonBlob);
        Assert.Null(component.Item);
    }

    [Fact]
    public void MalformedBlobGoesToHandleOrThrows()
    {
        // With no handler set, a malformed blob makes TypedItem throw.
        Assert.ThrowsAny<Exception>(() => Component("{not json").TypedItem);

        TestItem given = new TestItem();
        Type seenType = null;
        Exception seenException = null;
        // The handler is static and shared by every component, so it is cleared again right after
        // the call that needs it.
        AbstractUnityEmbeddedRakshaItem.JsonDeserializeFailedHandle = (type, e) =>
        {
            seenType = type;
            seenException = e;
            return given;
        };
        // The handler's return value becomes the item, and it receives the item type and the
        // exception.
        Assert.Same(given, Component("{not json").TypedItem);
        AbstractUnityEmbeddedRakshaItem.JsonDeserializeFailedHandle = null;
        Assert.Equal(typeof(TestItem), seenType);
        Assert.NotNull(seenException);
    }

    [Fact]
    public void EmptyBlobGivesNull()
    {
        Assert.Null(Component("").TypedItem);
    }
}
