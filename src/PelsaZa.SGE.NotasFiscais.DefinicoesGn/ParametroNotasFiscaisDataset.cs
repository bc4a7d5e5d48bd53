/*
 * Builds a typed DataSet of two tables for the client. ParametroNotasFiscais has a single string
 * column, EmpresaContribuinteIPI; ParametroInterno is a list of name and value pairs. Both tables
 * are created with the DataSet and added in its constructor. Callers create rows with the
 * New...Row methods, fill them, and add them with the Add...Row methods.
 */
using System;
using System.Data;

namespace PelsaZa.SGE.NotasFiscais.DefinicoesGn
{
	/// <summary>
	/// The invoice parameters sent to the client: table ParametroNotasFiscais, one row per
	/// configuration of the company, and table ParametroInterno with the parameters' names and
	/// values.
	/// </summary>
	public class ParametroNotasFiscaisDataset : DataSet
	{
		private ParametroNotasFiscaisDataTable tabelaParametroNotasFiscais = new ParametroNotasFiscaisDataTable();
		/// <summary>
		/// ParametroInterno keeps every parameter as text, so numeric or date values have to be
		/// converted by whoever writes and reads them.
		/// </summary>
		private ParametroInternoDataTable tabelaParametroInterno = new ParametroInternoDataTable();

		public ParametroNotasFiscaisDataset()
		{
			this.DataSetName = "ParametroNotasFiscaisDataset";
			this.Tables.Add(this.tabelaParametroNotasFiscais);
			this.Tables.Add(this.tabelaParametroInterno);
		}

		public ParametroNotasFiscaisDataTable ParametroNotasFiscais
		{
			get { return this.tabelaParametroNotasFiscais; }
		}

		public ParametroInternoDataTable ParametroInterno
		{
			get { return this.tabelaParametroInterno; }
		}

		public class ParametroNotasFiscaisDataTable : TabelaTipada<ParametroNotasFiscaisRow>
		{
			public ParametroNotasFiscaisDataTable() : base("ParametroNotasFiscais")
			{
				this.Columns.Add("EmpresaContribuinteIPI", typeof(string));
			}

			public ParametroNotasFiscaisRow NewParametroNotasFiscaisRow()
			{
				// NovaLinha casts the result of NewRow, which TabelaTipada overrides to build a
				// ParametroNotasFiscaisRow. The row stays detached from the table until
				// AddParametroNotasFiscaisRow adds it.
				return this.NovaLinha();
			}

			public void AddParametroNotasFiscaisRow(ParametroNotasFiscaisRow linha)
			{
				this.Rows.Add(linha);
			}
		}

		public class ParametroNotasFiscaisRow : DataRow
		{
			internal ParametroNotasFiscaisRow(DataRowBuilder construtor) : base(construtor)
			{
			}

			public string EmpresaContribuinteIPI
			{
				get { return this["EmpresaContribuinteIPI"] as string; }
				// Null is written as DBNull and read back as null through the as-cast, so callers
				// cannot tell an unset value from one set to null.
				set { this["EmpresaContribuinteIPI"] = value == null ? (object)DBNull.Value : value; }
			}
		}

		public class ParametroInternoDataTable : TabelaTipada<ParametroInternoRow>
		{
			public ParametroInternoDataTable() : base("ParametroInterno")
			{
				this.Columns.Add("Nome", typeof(string));
				this.Columns.Add("Valor", typeof(string));
			}

			public ParametroInternoRow NewParametroInternoRow()
			{
				return this.NovaLinha();
			}

			public void AddParametroInternoRow(ParametroInternoRow linha)
			{
				this.Rows.Add(linha);
			}
		}

		public class ParametroInternoRow : DataRow
		{
			internal ParametroInternoRow(DataRowBuilder construtor) : base(construtor)
			{
			}

			public string Nome
			{
				get { return this["Nome"] as string; }
				set { this["Nome"] = value == null ? (object)DBNull.Value : value; }
			}

			public string Valor
			{
				get { return this["Valor"] as string; }
				set { this["Valor"] = value == null ? (object)DBNull.Value : value; }
			}
		}
	}
}
