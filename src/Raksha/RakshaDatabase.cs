/*
 * Base for config databases: it reads protobuf field 1 as the version string and leaves each other
 * field to a subclass or to skipping. It registers itself in a RakshaRoot under its runtime type.
 */
using Google.Protobuf;

namespace raksha
{
    public abstract class RakshaDatabase : RakshaItem
    {
        private static readonly uint VersionTag = WireFormat.MakeTag(1, WireFormat.WireType.LengthDelimited);

        private string _version;

        public string GetVersion()
        {
            return _version;
        }

        public void SetVersion(string version)
        {
            _version = version;
        }

        public void RegisterToRoot(RakshaRoot root, bool replace)
        {
            root.Register(this, replace);
        }

        protected override bool ReadField(ProtoInput input, uint tag)
        {
            // Subclasses test their own tags first and fall back here, so the version is read
            // whatever the subclass.
            if (tag != VersionTag)
                return base.ReadField(input, tag);
            _version = input.Stream.ReadString();
            return true;
        }
    }
}
