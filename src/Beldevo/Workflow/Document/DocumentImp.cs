/*
 * Holds a document's items in a DefaultList seeded with a default item, along with a product flag,
 * path, name and tag. The list object itself is the SyncRoot guarding indexer access, and
 * DocProduct locks it too. Name and Tag lock on the instance instead. Add and SetElements append
 * without taking either lock.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Document
{
	[Serializable]
	public class DocumentImp : IDocument
	{
		private DefaultList<IDocItem> _list;
		private bool _product;
		private string _path;
		private string _name;
		private string _label;

		public DocumentImp( IDocItem defItem )
		{
			// The parameterless constructor passes BlankItem.Blank as this default item.
			_list = new DefaultList<IDocItem>( defItem );
		}

		public DocumentImp()
			: this( BlankItem.Blank )
		{
		}

		#region IDocument Members

		public bool IsProduct
		{
			get { return _product; }

			[Updating]
			set { _product = value; }
		}

		public string DataPath
		{
			get { return _path; }

			[Updating]
			set { _path = value; }
		}

		public string Name
		{
			get { lock( this ) { return _name; } }

			[Updating]
			set { lock( this ) { _name = value; } }
		}

		public string Tag
		{
			get { lock( this ) { return _label; } }

			[Updating]
			set { lock( this ) { _label = value; } }
		}

		public IDocItem this[int inx]
		{
			get { lock( SyncRoot ) { return _list[inx]; } }

			[Updating]
			set { lock( SyncRoot ) { _list[inx] = value; } }
		}

		public IList<IDocItem> Elements
		{
			// Gives callers a read-only view over the live list rather than a copy.
			get { return _list.AsReadOnly(); }
		}

		public void Destroy()
		{
			lock( SyncRoot )
				_list.ToArray();
			// Calls Destroy on each item the list holds when enumeration runs.
			foreach( IDocItem doc in _list )
			{
				doc.Destroy();
			}
		}

		#endregion

		#region IElements implementation

		public object SyncRoot
		{
			get
			{
				return _list;
			}
		}

		[Updating]
		public void Add(IDocItem item)
		{
			this._list.Add(item);
		}

		[Updating]
		public void SetElements(IDocItem[] items)
		{
			// AddRange appends after any existing items instead of replacing them.
			this._list.AddRange(items);
		}

		#endregion
	}
}
