/*
 * Drives ConfigHandle<TestConfig> against throwaway folders: each test instance points
 * Application's paths at a new GUID folder, resets isEditor to false and version to 1.4, and
 * Dispose deletes the folder. The Application collection keeps test classes that share these
 * static paths from running in parallel. Protobuf bytes are built with an unread field first and
 * written through SaveToFile. The tests then check load order, Set, Save, baking, the server
 * version, missing-data events, natural sort and root registration.
 */
using System;
using System.IO;
using Google.Protobuf;
using UnityEngine;
using raksha;
using Xunit;

/// <summary>
/// Reads field 2 as Title, rebuilding the tag on every call, and leaves field 1 to the base class.
/// </summary>
public class TestConfig : RakshaDatabase
{
    public string Title;

    protected override bool ReadField(ProtoInput input, uint tag)
    {
        if (tag != WireFormat.MakeTag(2, WireFormat.WireType.LengthDelimited))
            return base.ReadField(input, tag);
        Title = input.Stream.ReadString();
        return true;
    }
}

/// <summary>
/// Reports every cache as expired so the test can see the handle fall back past an existing cache
/// file.
/// </summary>
public class ExpiringHandle : ConfigHandle<TestConfig>
{
    public ExpiringHandle() : base(new RakshaRoot(), new RakshaRoot())
    {
    }

    protected override bool IsCacheExpired()
    {
        return true;
    }
}

[Collection("Application")]
public class ConfigHandleTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public ConfigHandleTests()
    {
        Application.dataPath = Path.Combine(_folder, "Assets");
        Application.persistentDataPath = Path.Combine(_folder, "persistent");
        // Tests set isEditor to true, so it is reset here for the next test.
        Application.isEditor = false;
        Application.version = "1.4";
    }

    public void Dispose()
    {
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, true);
    }

    // Field 3, which no class reads, comes first: it is skipped.
    private static byte[] Bytes(string version, string title)
    {
        MemoryStream stream = new MemoryStream();
        CodedOutputStream output = new CodedOutputStream(stream);
        output.WriteTag(3, WireFormat.WireType.Varint);
        output.WriteInt32(5);
        output.WriteTag(1, WireFormat.WireType.LengthDelimited);
        output.WriteString(version);
        output.WriteTag(2, WireFormat.WireType.LengthDelimited);
        output.WriteString(title);
        output.Flush();
        return stream.ToArray();
    }

    private static ConfigHandle<TestConfig> NewHandle()
    {
        return new ConfigHandle<TestConfig>(new RakshaRoot(), new RakshaRoot());
    }

    private static void Write(ConfigHandle<TestConfig> handle, byte[] bytes, string path)
    {
        string checksum;
        // SaveToFile must report success; the checksum it gives out is not used.
        Assert.True(handle.SaveToFile(bytes, path, out checksum));
    }

    [Fact]
    public void LoadTakesCacheOverBakedOverEmptyAndBakedWhenCacheIsExpiredOrCorrupt()
    {
        // With no files at all, Data still exists but holds no version.
        Assert.Null(NewHandle().Data.GetVersion());

        ConfigHandle<TestConfig> handle = NewHandle();
        // The handle was built before this file existed, yet its Data shows the baked title.
        Write(handle, Bytes("b1", "baked"), handle.GetBakedFilePath());
        Assert.Equal("baked", handle.Data.Title);

        Write(handle, Bytes("c1", "cached"), handle.GetCachePath());
        handle = NewHandle();
        // With both files present, a fresh handle takes the cache over the baked file.
        Assert.Equal("cached", handle.Data.Title);

        ExpiringHandle expiring = new ExpiringHandle();
        // An expired cache yields the baked version b1, and the following assert shows the cache
        // file removed.
        Assert.Equal("b1", expiring.Version);
        Assert.False(File.Exists(handle.GetCachePath()));

        Write(handle, new byte[] { 0x0A, 0x09, 0x41 }, handle.GetCachePath());
        // Bytes that cannot be read as a config, placed as the cache, leave a new handle on the
        // baked title.
        Assert.Equal("baked", NewHandle().Data.Title);
    }

    [Fact]
    public void SetFillsDataChecksumAndRoot()
    {
        ConfigHandle<TestConfig> handle = NewHandle();
        int changes = 0;
        handle.ConfigChanged += () => changes++;
        handle.Set(Bytes("v7", "Spring"));

        Assert.Equal("Spring", handle.Data.Title);
        Assert.Equal("v7", handle.Version);
        // Checksum is Calc of exactly the bytes given to Set, and Calc is pinned to a fixed hex
        // string for a fixed three-byte input.
        Assert.Equal(ChecksumCalculator.Calc(Bytes("v7", "Spring")), handle.Checksum);
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", ChecksumCalculator.Calc(new byte[] { 0x61, 0x62, 0x63 }));
        Assert.Equal(1, changes);
        // Set registers the parsed Data in the handle's own Root.
        Assert.Same(handle.Data, handle.Root.Get<TestConfig>());
    }

    [Fact]
    public void SaveWritesCacheOutsideEditorOnlyAndDataBytesPrefersIt()
    {
        ConfigHandle<TestConfig> handle = NewHandle();
        byte[] baked = Bytes("b1", "baked");
        byte[] cached = Bytes("c1", "cached");
        Write(handle, baked, handle.GetBakedFilePath());

        Application.isEditor = true;
        handle.Save(cached);
        // In the editor Save writes no cache, so DataBytes still returns the baked bytes.
        Assert.False(File.Exists(handle.GetCachePath()));
        Assert.Equal(baked, handle.DataBytes());

        Application.isEditor = false;
        handle.Save(cached);
        Assert.Equal(cached, handle.DataBytes());

        handle.DeleteCached();
        // After DeleteCached, DataBytes falls back to the baked bytes.
        Assert.Equal(baked, handle.DataBytes());
    }

    [Fact]
    public void BakeStampsSavesReloadsAndDeletes()
    {
        Application.isEditor = true;
        ConfigHandle<TestConfig> handle = NewHandle();
        TestConfig config = new TestConfig();
        Assert.True(handle.PrepToForBaking(config, false));
        // Baking stamps the version as baked- plus Application.version, here baked-1.4.
        Assert.Equal("baked-1.4", config.GetVersion());

        string reimported = null;
        Action<string> onReimport = path => reimported = path;
        // OnReimportAsset is static, so the handler comes off right after SaveBaked and no other
        // test sees it.
        ConfigHandleBase.OnReimportAsset += onReimport;
        handle.SaveBaked(Bytes("baked-1.4", "baked"));
        ConfigHandleBase.OnReimportAsset -= onReimport;
        Assert.Equal("Assets/Resources/TestConfig.bytes", reimported);
        Assert.True(File.Exists(Path.Combine(Application.dataPath, "Resources", "TestConfig.bytes")));
        Assert.Equal("baked-1.4", handle.BakedConfig.GetVersion());

        int checks = 0;
        handle.CheckBake += () => checks++;
        handle.UnloadBaked();
        Assert.Equal("baked", handle.BakedConfig.Title);
        // UnloadBaked leaves BakedConfig to be read again from the file, and CheckBake is raised
        // once.
        Assert.Equal(1, checks);

        handle.DeleteBaked();
        Assert.False(File.Exists(handle.GetBakedFilePath()));
        Assert.Null(handle.BakedConfig.Title);
    }

    [Fact]
    public void VersionForServerTakesFakeOnlyInEditor()
    {
        ConfigHandle<TestConfig> handle = NewHandle();
        handle.Set(Bytes("v3", "t"));
        handle.FakeVersionForServer = "fake";
        Assert.Equal("v3", handle.VersionForServer);
        Application.isEditor = true;
        // FakeVersionForServer takes over only once isEditor is true; outside the editor the real
        // version v3 wins.
        Assert.Equal("fake", handle.VersionForServer);
    }

    [Fact]
    public void HandleInGameMissingDataRaisesEvent()
    {
        ConfigHandle<TestConfig> handle = NewHandle();
        string seen = null;
        handle.OnInGameMissingData += (table, key, value) => seen = table + "/" + key + "/" + value;
        handle.HandleInGameMissingData("items", "id", 42);
        Assert.Equal("items/id/42", seen);
    }

    [Fact]
    public void NaturalSortCompareOrdersDigitRunsByValueIgnoringCase()
    {
        // Digit runs compare by value, so 9 < 10 sorts item9 before item10, not after as plain
        // text would.
        Assert.True(ConfigUtils.NaturalSortCompare("item9", "item10") < 0);
        // Case is ignored and item10 matches, so b against A decides, and b is greater.
        Assert.True(ConfigUtils.NaturalSortCompare("Item10b", "item10A") > 0);
        Assert.Equal(0, ConfigUtils.NaturalSortCompare("ABC", "abc"));
        // A string that is a prefix of another sorts first.
        Assert.True(ConfigUtils.NaturalSortCompare("ab", "abc") < 0);
    }

    [Fact]
    public void RootWithoutReplaceKeepsFirstDatabase()
    {
        RakshaRoot root = new RakshaRoot();
        TestConfig first = new TestConfig();
        first.RegisterToRoot(root, false);
        new TestConfig().RegisterToRoot(root, false);
        // The second register with replace false leaves the first instance in place.
        Assert.Same(first, root.Get<TestConfig>());
    }
}
