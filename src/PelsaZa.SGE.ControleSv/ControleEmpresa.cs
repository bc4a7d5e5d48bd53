using System;
using System.Data;
using PelsaZa.SGE.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.ControleSv
{
	/// <summary>
	/// The companies of the group, as the session sees them.
	/// </summary>
	public class ControleEmpresa : TelosControlSv
	{
		private Empresa empresaCorrente;

		public ControleEmpresa(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		/// <summary>
		/// The company whose Codigo the session holds in CustomValue["EmpresaCorrente"], or null
		/// when there is none.
		/// </summary>
		public Empresa EmpresaCorrente
		{
			get
			{
				if (this.empresaCorrente == null)
				{
					Empresa empresa = new Empresa(this.telosPb);
					empresa.Codigo = Convert.ToString(this.Thread.Session.CustomValue["EmpresaCorrente"]);
					if (empresa.Exists())
					{
						this.empresaCorrente = empresa;
					}
				}
				return this.empresaCorrente;
			}
		}

		/// <summary>
		/// The company's logo in a table of its own, "Logotipo", with one row.
		/// </summary>
		public DataTable ObterLogotipo(Empresa empresa)
		{
			DataTable logotipo = new DataTable("Logotipo");
			logotipo.Columns.Add("Logotipo", typeof(byte[]));
			logotipo.Rows.Add(empresa.Logotipo == null ? (object)DBNull.Value : empresa.Logotipo);
			return logotipo;
		}

		/// <summary>
		/// A set, not loaded, of the companies a report covers: every company of the group when
		/// consolidacao is "S", else the current one.
		/// </summary>
		public Empresas ObterFiltroEmpresaComTratamentoConsolidacao(string consolidacao)
		{
			Empresas empresas = new Empresas(this.telosPb);
			if (consolidacao != "S")
			{
				empresas.FilterByAutoId(this.EmpresaCorrente);
			}
			return empresas;
		}
	}
}
