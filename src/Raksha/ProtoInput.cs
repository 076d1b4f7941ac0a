/*
 * Pairs a protobuf input stream with the RakshaRoot that readers may consult. FromBytes builds T
 * through its public parameterless constructor and lets ReadFrom parse every field in the bytes.
 */
using System;
using Google.Protobuf;

namespace raksha
{
    public class ProtoInput
    {
        public readonly CodedInputStream Stream;
        public readonly RakshaRoot Root;

        public ProtoInput(CodedInputStream stream, RakshaRoot root)
        {
            Stream = stream;
            Root = root;
        }

        public static T FromBytes<T>(byte[] bytes, RakshaRoot root) where T : RakshaItem
        {
            T item = Activator.CreateInstance<T>();
            item.ReadFrom(new ProtoInput(new CodedInputStream(bytes), root));
            return item;
        }
    }
}
