using Google.Protobuf;

namespace raksha
{
    public abstract class RakshaItem
    {
        public void ReadFrom(ProtoInput input)
        {
            uint tag;
            // ReadTag gives 0 at the end of input. Unknown fields are skipped, so extra fields
            // don't stop the read.
            while ((tag = input.Stream.ReadTag()) != 0)
            {
                if (!ReadField(input, tag))
                    input.Stream.SkipLastField();
            }
        }

        // Reads the field that tag starts, or returns false for a field this class doesn't know.
        protected virtual bool ReadField(ProtoInput input, uint tag)
        {
            return false;
        }
    }
}
