using System;

namespace RFSExplorer
{
	/// <summary>
	/// A class representing a single object in the ReiserFS file system.
	/// </summary>
	public class RFSObject : IComparable
	{
		private int partitionNumber;
		private int driveNumber;
		private string absolutePath; // The path to this object on the file system
		/// <summary>
		/// Kept in step with the drive, partition and path by UpdateDescriptor whenever one of them
		/// is set.
		/// </summary>
		private string descriptor; // The <driveNumber>.<partitionNumber> "<absolutePath>"

		/// <seealso>RFSObject(RFSObjectType objectType, int driveNumber, int partitionNumber, string absolutePath)</seealso>
		/// <seealso>RFSObject(RFSObjectType objectType, int driveNumber, int partitionNumber, string name, string label, string absolutePath)</seealso>
		public RFSObject ContainingDirectory; // Null if this is the root directory
		public string	Name;
		public string	Permissions;
		public string	Label;
		public string	DateModified;
		/// <summary>
		/// Stored as a double, so GetHumanReadbleSize prints it with no thousands separators and no
		/// unit scaling.
		/// </summary>
		public double	Size; // On file size in bytes, only valid for files

		/// <value>
		/// Sets/Gets the partition number (second number of Drive.Partition)
		/// </value>
		public int PartitionNumber
		{
			get
			{
				return partitionNumber;
			}
			set
			{
				partitionNumber = value;
				UpdateDescriptor();
			}
		}

		/// <value>
		/// Sets/Gets the drive number (first number of Drive.Partition)
		/// </value>
		public int DriveNumber
		{
			get
			{
				return driveNumber;
			}
			set
			{
				driveNumber = value;
				UpdateDescriptor();
			}
		}

		/// <value>
		/// Sets/gets the absolute path to this RFSObject
		/// </value>
		public string AbsolutePath
		{
			get
			{
				return absolutePath;
			}
			set
			{
				absolutePath = value;
				UpdateDescriptor();
			}
		}

		/// <value>
		/// Gets the fully qualified path as required by the rfs tool
		/// in the format of 1.0 "/pub/Debian/File.txt"
		/// </value>
		public string Descriptor
		{
			get
			{
				return descriptor;
			}
		}

		/// <summary>
		/// Updates the underlying Descriptor field whenever some one of the Descriptors
		/// arguments becomes changes.
		/// </summary>
		private void UpdateDescriptor()
		{
			// Example: drive 1, partition 0 and path /pub/File.txt give 1.0 "/pub/File.txt". A
			// quote inside the path is not escaped.
			descriptor = String.Format("{0}.{1} \"{2}\"", driveNumber, partitionNumber, absolutePath);
		}

		/// <summary>
		/// Defaults to Directory until a constructor sets it.
		/// </summary>
		public RFSObjectType ObjectType = RFSObjectType.Directory; 

		/// <summary>
		/// When this constructor is used, the RFSObject does not have a ContainingDirectory.
		/// Only the absolutePath field is populated. The other fields are not (i.e. Name,
		/// Label, Permissions etc...).
		/// </summary>
		/// <param name="objectType">Directory or file</param>
		/// <param name="driveNumber">Drive number</param>
		/// <param name="partitionNumber">Partition number</param>
		/// <param name="absolutePath">A String representing the absolute path to
		/// this RFSObject. Example: "/usr/bin". The "/" is the file seperator character.
		/// </param>
		public RFSObject(RFSObjectType objectType, int driveNumber, int partitionNumber, string absolutePath)
		{
			ObjectType		= objectType;
			// These go through the property setters, so the descriptor is rebuilt three times.
			// Only the last build holds every field.
			DriveNumber		= driveNumber;
			PartitionNumber	= partitionNumber;
			AbsolutePath	= absolutePath;
		}

		/// <summary>
		/// When this constructor is used, the RFSObject does not have a ContainingDirectory.
		/// </summary>
		/// <param name="objectType">Directory or file</param>
		/// <param name="driveNumber">Drive number</param>
		/// <param name="partitionNumber">Partition number</param>
		/// <param name="absolutePath">A String representing the absolute path to
		/// this RFSObject. Example: "/usr/bin". The "/" is the file seperator character.
		/// </param>
		public RFSObject(RFSObjectType objectType, int driveNumber, int partitionNumber, string name, string label,
			string absolutePath)
		{
			ObjectType = objectType;
			Name = name;
			Label = label;
			// This writes the backing fields directly and then builds the descriptor once at the
			// end.
			this.driveNumber = driveNumber;
			this.partitionNumber = partitionNumber;
			this.absolutePath = absolutePath;
			UpdateDescriptor();
		}

		/// <summary>
		/// Constructor used to create an RFSObject from an entry in the Output of the
		/// rfs tool.
		/// </summary>
		/// <exception cref="NullReferenceException">Thrown when containingDirectory == null</exception>
		public RFSObject(RFSObjectType objectType, RFSObject containingDirectory, string name,
			string label, string dateModified, string permissions)
		{
			if (containingDirectory == null)
				throw new NullReferenceException("Containing directory cannot be null");

			ObjectType			= objectType;
			ContainingDirectory	= containingDirectory; 
			Name				= name;
			Label				= label;
			DateModified		= dateModified;
			Permissions			= permissions;
			
			// Determine new absolute path
			string parentDirPath	= containingDirectory.absolutePath;
			// An empty parent path throws here, because Substring is given a start of -1. A root
			// "/" gives "/name" instead of "//name".
			if (parentDirPath.Substring(parentDirPath.Length - 1, 1) == "/")
			{
				absolutePath = parentDirPath + name;
			}
			else
			{
				absolutePath = parentDirPath + "/" + name;
			}

			// The child always takes its drive and partition from the parent, so it stays on the
			// same partition.
			partitionNumber = containingDirectory.PartitionNumber;
			driveNumber		= containingDirectory.DriveNumber;
			UpdateDescriptor();
		}

		/// <summary>
		/// Returns the size of this object (only applies for files)
		/// as text in bytes.
		/// </summary>
		/// <example>
		/// For example, when Size = 1024, GetHumanReadbleSize()
		/// returns "1024 b".
		/// </example>
		/// <returns>Size of the object as text.</returns>
		public string GetHumanReadbleSize()
		{
			if (this.ObjectType == RFSObjectType.Directory)
			{
				// Directories do not have a size field
				return "";
			}
			
			// Example: Size 1024 gives "1024 b".
			return this.Size + " b";
		}

		/// <summary>
		/// Implements the IComparable Interface for sorting an ArrayList containing
		/// RFSObjects. The appropriate procedure is to call ArrayList.Sort()
		/// </summary>
		/// <param name="obj">An RFSObject or a String</param>
		public int CompareTo(object obj)
		{
			
			if (obj == null)
			{
				// Null sorts before any object, which matches the IComparable convention.
				return 1;
			}

			// Check if this is a string
			if (obj.GetType() == typeof(string))
			{
				// A string is compared with Name only. The object type is ignored, so directories
				// do not come first here.
				return Name.CompareTo(obj);
			}

			// Throw exception if obj isn't an RFSObject
			if (obj.GetType() != typeof(RFSObject))
			{
				throw new ArgumentException("Only comparison with RFSObject is supported.");
			}

			RFSObject objectCasted = (RFSObject) obj;

			// Directories always sort before files, whatever their names.
			if (objectCasted.ObjectType != this.ObjectType)
			{
				//
				// If this object is a directory and the passed object is a file, then
				// this object should be given preference
				//
				if (this.ObjectType == RFSObjectType.Directory)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			else
			{
				//
				// Compare the names since the objects are the same (one is file and the
				// other is file, or both are directories)
				//
				return Name.CompareTo(objectCasted.Name);
			}
		}
	}
}
