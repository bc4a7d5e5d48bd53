using System;
using System.Data;
using System.Reflection;

namespace PelsaZa.SGE.NotasFiscais.DefinicoesGn
{
	/// <summary>
	/// A table of the typed datasets sent to the client, whose rows are of type TLinha.
	/// </summary>
	public class TabelaTipada<TLinha> : DataTable where TLinha : DataRow
	{
		public TabelaTipada(string nome) : base(nome)
		{
		}

		protected TLinha NovaLinha()
		{
			return (TLinha)this.NewRow();
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder construtor)
		{
			return (DataRow)Activator.CreateInstance(typeof(TLinha), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
				null, new object[] { construtor }, null);
		}

		protected override Type GetRowType()
		{
			return typeof(TLinha);
		}
	}
}
