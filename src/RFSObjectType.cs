namespace RFSExplorer
{
	/// <summary>
	/// The kind of an object in the ReiserFS file system.
	/// </summary>
	public enum RFSObjectType
	{
		Directory,
		File
	}
}
