/*
 * Checks the sort order of RFSObject, how a child's path is built from its parent directory, the
 * descriptor text and the size text, using NUnit attributes for the expected exceptions.
 */
using NUnit.Framework;

namespace RFSExplorer
{
	/// <summary>
	/// Summary description for RFSObjectTest.
	/// </summary>
	[TestFixture]
	public class RFSObjectTests
	{
		[Test]
		public void IComparable_Tests()
		{
			// The six-argument constructor sets Name directly, and CompareTo orders by Name within
			// one object type.
			RFSObject adir1 = new RFSObject(RFSObjectType.Directory, 1, 2, "ADir1", "ADir1", "/ADir1");
			RFSObject bdir2 = new RFSObject(RFSObjectType.Directory, 1, 2, "BDir2", "BDir2", "/BDir2");
			RFSObject file1 = new RFSObject(RFSObjectType.File, 1, 2, "File1", "File1", "/File1");
			RFSObject file2 = new RFSObject(RFSObjectType.File, 1, 2, "File2", "File2", "/File2");
			// file3 repeats file2's name, so the equal-name case should give zero.
			RFSObject file3 = new RFSObject(RFSObjectType.File, 1, 2, "File2", "File2", "/File2");

			Assert.AreEqual(adir1.CompareTo(adir1), 0);
			Assert.AreEqual(file1.CompareTo(file1), 0);
			Assert.IsTrue(adir1.CompareTo(bdir2) < 0);
			Assert.IsTrue(file1.CompareTo(file2) < 0);
			Assert.IsTrue(file2.CompareTo(file1) > 0);
			Assert.IsTrue(file2.CompareTo(file3) == 0);
			// Type outranks name: a directory sorts before any file, and a file sorts after any
			// directory.
			Assert.IsTrue(adir1.CompareTo(file1) < 0);
			Assert.IsTrue(file2.CompareTo(bdir2) > 0);
		}

		[Test]
		public void IComparable_Equal_Test()
		{
			RFSObject adir1 = new RFSObject(RFSObjectType.Directory, 1, 2, "Dir1", "Dir1", "/Dir1");
			RFSObject bdir2 = new RFSObject(RFSObjectType.Directory, 1, 2, "Dir1", "Dir1", "/Dir1");
			RFSObject cdir3 = new RFSObject(RFSObjectType.Directory, 1, 2, "Dir1", "Dir1", "/Dir1");

			// Equal names give zero in both directions.
			Assert.AreEqual(adir1.CompareTo(bdir2), bdir2.CompareTo(adir1));
			Assert.AreEqual(bdir2.CompareTo(cdir3), cdir3.CompareTo(adir1));
		}

		[Test]
		[ExpectedException(typeof(System.ArgumentException))]
		public void IComparableException_Test()
		{
			// A value that is neither an RFSObject nor a string fails the type check with an
			// ArgumentException.
			RFSObject root = new RFSObject(RFSObjectType.File, 1, 1, "/");
			root.CompareTo(42);
		}

		[Test]
		public void IComparableStringAndNull_Test()
		{
			RFSObject file1 = new RFSObject(RFSObjectType.File, 1, 2, "File1", "File1", "/File1");

			// A string is compared with the name; null sorts first.
			Assert.AreEqual(0, file1.CompareTo("File1"));
			Assert.IsTrue(file1.CompareTo("File2") < 0);
			Assert.AreEqual(1, file1.CompareTo(null));
		}

		[Test]
		public void ContainingDirectory_Test()
		{
			// The root path ends in a slash, so its child's path is joined without adding another;
			// "/pub" has none, so its child gets a separator.
			RFSObject root = new RFSObject(RFSObjectType.Directory, 1, 0, "/");
			RFSObject pub = new RFSObject(RFSObjectType.Directory, root, "pub", "pub", "", "");
			RFSObject name = new RFSObject(RFSObjectType.File, pub, "name", "name", "", "");

			Assert.AreEqual("/pub", pub.AbsolutePath);
			Assert.AreEqual("/pub/name", name.AbsolutePath);
			// Drive 1 and partition 0 come down from the root through the parent chain, giving 1.0
			// "/pub/name".
			Assert.AreEqual("1.0 \"/pub/name\"", name.Descriptor);
		}

		[Test]
		[ExpectedException(typeof(System.NullReferenceException))]
		public void ContainingDirectoryNull_Test()
		{
			// A null parent is rejected before any field is set.
			new RFSObject(RFSObjectType.File, null, "name", "name", "", "");
		}

		[Test]
		public void GetHumanReadbleSize_Test()
		{
			RFSObject file = new RFSObject(RFSObjectType.File, 1, 0, "/File");
			// Size is a public field set after construction; 1024 is shown unscaled with a " b"
			// suffix, and a directory gives empty text.
			file.Size = 1024;

			Assert.AreEqual("1024 b", file.GetHumanReadbleSize());
			Assert.AreEqual("", new RFSObject(RFSObjectType.Directory, 1, 0, "/Dir").GetHumanReadbleSize());
		}
	}
}
