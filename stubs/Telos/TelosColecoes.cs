// Stands in for the Telos framework: the collections the client and server exchange.
using System.Collections;

namespace Telos.Collections
{
	public class TelosHashTable : Hashtable
	{
		public TelosHashTable()
		{
		}

		public TelosHashTable(int capacidade) : base(capacidade)
		{
		}

		/// <summary>
		/// Adds a value with no key of its own: its key is its position.
		/// </summary>
		public void Add(object valor)
		{
			base.Add(this.Count, valor);
		}
	}

	public class TelosArrayList : ArrayList
	{
	}
}
