/*
 * Wraps a DocumentImp as a document that always reports IsProduct as true. Reads go straight to
 * the inner document, renaming throws, and replacing an element calls Update. Destroy first
 * destroys the inner document's items and then tries to remove the data directory.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Document
{
	[Serializable]
	[Ghost.Persist]
	public class DocProduct : Ghost.Platformed, IDocument
	{
		private DocumentImp _doc;

		[BornSave]
		public DocProduct( DocumentImp doc )
		{
			_doc = doc;
		}

		#region IDocument Implementation

		public bool IsProduct
		{
			get { return true; }
		}

		public string DataPath
		{
			get { return _doc.DataPath; }
		}

		public string Name
		{
			get { return _doc.Name; }
			set { throw new System.InvalidOperationException( "Unexpected" ); }
		}

		public string Tag
		{
			get { return _doc.Tag; }
		}

		public IDocItem this[int inx]
		{
			get { return _doc[inx]; }

			[WatchUpdate]
			set
			{
				lock( _doc.SyncRoot )
				{
					// Assigning the instance already at that index returns inside the lock, so
					// Update is not called.
					if( ReferenceEquals( _doc[inx], value ) ) return;
					_doc[inx] = value;
				}
				Update();
			}
		}

		public IList<IDocItem> Elements
		{
			get { return _doc.Elements; }
		}

		public void Destroy()
		{
			_doc.Destroy();
			if( System.IO.Directory.Exists( DataPath ) )
			{
				try
				{
					// Directory.Delete without the recursive flag throws on a non-empty folder,
					// and the catch swallows any exception, so the directory can remain.
					System.IO.Directory.Delete( DataPath );
				}
				catch
				{
					// ignore
				}
			}
		}
		#endregion
	}
}
