/*
 * Builds a typed DataSet with one table, NotaFiscalEntrada, whose rows carry a supplier id and an
 * invoice status. The constructor adds the table created at field initialisation. TabelaTipada
 * makes NewRow produce NotaFiscalEntradaRow objects, so callers create a row with
 * NewNotaFiscalEntradaRow, set its properties, then add it with AddNotaFiscalEntradaRow.
 */
using System;
using System.Data;

namespace PelsaZa.SGE.NotasFiscais.DefinicoesGn
{
	/// <summary>
	/// An incoming invoice's parameters sent to the web layer: table NotaFiscalEntrada with the
	/// supplier's id and the invoice's status.
	/// </summary>
	public class NotaFiscalEntradaDataset : DataSet
	{
		private NotaFiscalEntradaDataTable tabelaNotaFiscalEntrada = new NotaFiscalEntradaDataTable();

		public NotaFiscalEntradaDataset()
		{
			this.DataSetName = "NotaFiscalEntradaDataset";
			this.Tables.Add(this.tabelaNotaFiscalEntrada);
		}

		public NotaFiscalEntradaDataTable NotaFiscalEntrada
		{
			get { return this.tabelaNotaFiscalEntrada; }
		}

		public class NotaFiscalEntradaDataTable : TabelaTipada<NotaFiscalEntradaRow>
		{
			public NotaFiscalEntradaDataTable() : base("NotaFiscalEntrada")
			{
				this.Columns.Add("FornecedorAutoId", typeof(int));
				this.Columns.Add("StatusNota", typeof(string));
			}

			public NotaFiscalEntradaRow NewNotaFiscalEntradaRow()
			{
				return this.NovaLinha();
			}

			public void AddNotaFiscalEntradaRow(NotaFiscalEntradaRow linha)
			{
				this.Rows.Add(linha);
			}
		}

		public class NotaFiscalEntradaRow : DataRow
		{
			internal NotaFiscalEntradaRow(DataRowBuilder construtor) : base(construtor)
			{
			}

			public int FornecedorAutoId
			{
				// The cast throws if the column holds DBNull, so a row whose supplier id was never
				// set cannot be read through this property.
				get { return (int)this["FornecedorAutoId"]; }
				set { this["FornecedorAutoId"] = value; }
			}

			public string StatusNota
			{
				get { return this["StatusNota"] as string; }
				// A null status is stored as DBNull, and the getter's as-cast turns DBNull back
				// into null.
				set { this["StatusNota"] = value == null ? (object)DBNull.Value : value; }
			}
		}
	}
}
