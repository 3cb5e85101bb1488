/*
 * Checks two domain types. The first is a bit vector created with every bit set: it must keep its
 * cleared bits and its set-by-default tail through union, overlap tests, and both XML and binary
 * serialization. The second is a user-group list whose tree is built from parent ids and then
 * rearranged by moves.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Rentara.Domain;
using Xunit;

namespace Enterprise.Tests
{
    public class BitVectorTests
    {
        [Fact]
        public void EnableAllVectorsKeepTheirBitsThroughSetOperationsAndSerialization()
        {
            // Constructed with true, every index reads as set, including indexes such as 100 and
            // 200 that are never written; clearing 3 and 70 then makes two gaps.
            NBBitVector all = new NBBitVector(true);
            all[3] = false;
            all[70] = false;
            NBBitVector later = new NBBitVector();
            later[130] = true;
            // AtLeastOne is expected to be true because bit 130 is set in later and, never
            // cleared, also reads as set in all.
            Assert.True(all.AtLeastOne(later));
            Assert.True(later.Union(all)[100]);

            // Both round trips read index 200, well past any index written, so the copy must carry
            // the enable-all state itself and not only the bits that were stored.
            XmlSerializer xml = new XmlSerializer(typeof(NBBitVector));
            StringWriter text = new StringWriter();
            xml.Serialize(text, all);
            NBBitVector fromXml = (NBBitVector)xml.Deserialize(new StringReader(text.ToString()));
            Assert.True(fromXml[0] && fromXml[64] && fromXml[200] && fromXml.IsEnableAll);
            Assert.False(fromXml[3] || fromXml[70]);

            BinaryFormatter binary = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            binary.Serialize(stream, all);
            stream.Position = 0;
            NBBitVector fromBinary = (NBBitVector)binary.Deserialize(stream);
            Assert.True(fromBinary[0] && fromBinary[64] && fromBinary[200]);
            Assert.False(fromBinary[3] || fromBinary[70]);
        }
    }

    public class UserGroupTreeTests
    {
        [Fact]
        public void GroupsMoveUnderAnotherParentAndAmongSiblings()
        {
            NBUserGroupList list = new NBUserGroupList();
            NBUserGroup root = new NBUserGroup(0, "Root", "") { ParentId = -1 };
            NBUserGroup a = new NBUserGroup(1, "A", "") { ParentId = 0 };
            NBUserGroup b = new NBUserGroup(2, "B", "") { ParentId = 0 };
            NBUserGroup c = new NBUserGroup(3, "C", "") { ParentId = 1 };
            list.AddRange(new[] { root, a, b, c });
            list.BuildTree();

            // Moving group 3 under group 2 must update both the Parent reference and ParentId,
            // take it out of A's children, and keep the list at four entries.
            list.MoveUserGroup(3, 2);
            Assert.Same(b, c.Parent);
            Assert.Equal(2, c.ParentId);
            Assert.Contains(c, b.Children);
            Assert.Empty(a.Children);
            Assert.Equal(4, list.Count);

            // After these two moves, b is expected ahead of a among root's children.
            root.Move(1);
            b.Move(-1);
            Assert.Equal(new[] { b, a }, root.Children);
        }
    }
}
