/*
 * Encodes a version and a title as protobuf fields, as a server would send them, then gives the
 * bytes to one ConfigHandle to apply and keep. It builds a second handle, as a later start would,
 * and prints what that handle loaded. It then stores an item as one component's JsonBlob and reads
 * it back through another component that gets only the string.
 */
using System;
using System.IO;
using Google.Protobuf;
using UnityEngine;
using raksha;

// The game's own config database: protobuf field 1 is the version, field 2 its title.
public class ExampleConfig : RakshaDatabase
{
    /// <summary>
    /// A tag is the field number shifted left three bits, with the wire type in the low bits, so
    /// field 2 as length-delimited gives 2*8+2 = 18, the value ReadTag returns before the title.
    /// </summary>
    private static readonly uint TitleTag = WireFormat.MakeTag(2, WireFormat.WireType.LengthDelimited);

    public string Title;

    protected override bool ReadField(ProtoInput input, uint tag)
    {
        // Any other tag goes to RakshaDatabase, which takes field 1 and returns false for the
        // rest, so ReadFrom skips them.
        if (tag != TitleTag)
            return base.ReadField(input, tag);
        Title = input.Stream.ReadString();
        return true;
    }
}

public class ExampleItem : RakshaItem
{
    public string Name;
    public int Level;
}

// Plays the game's and the engine's part: a config from the server is kept and loaded on the next
// start, and an item is kept in a component as its JsonBlob.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: Example <folder> <version> <title>");
            return 2;
        }
        Application.dataPath = Path.Combine(args[0], "Assets");
        Application.persistentDataPath = Path.Combine(args[0], "persistent");

        MemoryStream serverBytes = new MemoryStream();
        CodedOutputStream output = new CodedOutputStream(serverBytes);
        output.WriteTag(1, WireFormat.WireType.LengthDelimited);
        output.WriteString(args[1]);
        output.WriteTag(2, WireFormat.WireType.LengthDelimited);
        output.WriteString(args[2]);
        // CodedOutputStream buffers its writes, so without Flush the MemoryStream could lack the
        // fields when ToArray copies it.
        output.Flush();
        byte[] bytes = serverBytes.ToArray();

        ConfigHandle<ExampleConfig> handle = new ConfigHandle<ExampleConfig>(new RakshaRoot(), new RakshaRoot());
        handle.Set(bytes);
        // Application.isEditor is never set here and so stays false, the case in which the tests
        // show Save writing the cache that a new handle prefers.
        handle.Save(bytes);

        ConfigHandle<ExampleConfig> nextStart = new ConfigHandle<ExampleConfig>(new RakshaRoot(), new RakshaRoot());
        Console.WriteLine("loaded " + nextStart.Name + " " + nextStart.Version + " \"" + nextStart.Data.Title
            + "\" checksum " + nextStart.Checksum + " from " + nextStart.GetCachePath());

        UnityEmbeddedRakshaItem<ExampleItem> component = new UnityEmbeddedRakshaItem<ExampleItem>();
        component.SaveToJsonBlob(new ExampleItem { Name = "lantern", Level = 3 });
        Console.WriteLine("JsonBlob: " + component.JsonBlob);

        UnityEmbeddedRakshaItem<ExampleItem> readBack = new UnityEmbeddedRakshaItem<ExampleItem>();
        // The fresh component gets only the string, so TypedItem has to parse it and proves the
        // blob alone carries the item.
        readBack.JsonBlob = component.JsonBlob;
        Console.WriteLine("read back: " + readBack.TypedItem.Name + ", level " + readBack.TypedItem.Level);
        return 0;
    }
}
