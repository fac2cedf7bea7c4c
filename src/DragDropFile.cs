using System;
using System.Windows.Forms;
using System.Data;

namespace RFSExplorer
{
	/// <summary>
	/// This class is used to provide the data object by the SetDataObject method of
	/// System.WinForms.DoDragDrop call.
	/// </summary>
	public class DragDropFile : IDataObject
	{
		/// <summary>
		/// Only file paths are carried. Every format other than FileDrop, or the type string[], is
		/// answered as absent or null.
		/// </summary>
		private string[] fileNames;

		public DragDropFile(string[] fileNames)
		{
			this.fileNames = fileNames;
		}

		#region IDataObject Members

		public bool GetDataPresent(Type format)
		{
			// A null or empty array reports no data, so the drop target sees nothing to accept.
			if (format == typeof(string[]) &&
				fileNames != null && fileNames.Length > 0)
			{
				return true;
			}
			return false;
		}

		bool IDataObject.GetDataPresent(string format)
		{
			if (format == DataFormats.FileDrop &&
				fileNames != null && fileNames.Length > 0)
			{
				return true;
			}
			return false;
		}

		bool IDataObject.GetDataPresent(string format, bool autoConvert)
		{
			if (format == DataFormats.FileDrop &&
				fileNames != null && fileNames.Length > 0)
			{
				return true;
			}
			return false;
		}

		/// <returns>A string array of file paths if we receive a request for files, else null</returns>
		public object GetData(Type format)
		{
			// Any other format returns null rather than throwing, which a drop target treats as
			// not available.
			if (format != typeof(string[]))
			{
				return null;
			}
			return fileNames;
		}

		object IDataObject.GetData(string format)
		{
			if (format != DataFormats.FileDrop)
			{
				return null;
			}
			return fileNames;
		}

		object IDataObject.GetData(string format, bool autoConvert)
		{
			if (format != DataFormats.FileDrop)
			{
				return null;
			}
			return fileNames;
		}

		public string[] GetFormats()
		{
			// A new array is built on each call, so callers cannot change the list that later
			// calls return.
			return new string[] {DataFormats.FileDrop};
		}

		string[] IDataObject.GetFormats(bool autoConvert)
		{
			return new string[] {DataFormats.FileDrop};
		}

		public void SetData(object data)
		{
			// The object is read-only. Its paths are fixed when it is constructed.
			throw new Exception("Method not supported.");
		}

		void IDataObject.SetData(Type format, object data)
		{
			throw new Exception("Method not supported.");
		}

		void IDataObject.SetData(string format, object data)
		{
			throw new Exception("Method not supported.");
		}

		void IDataObject.SetData(string format, bool autoConvert, object data)
		{
			throw new Exception("Method not supported.");
		}

		#endregion
	}
}
