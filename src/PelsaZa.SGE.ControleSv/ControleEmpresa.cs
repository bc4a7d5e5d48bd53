using System;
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
	}
}
