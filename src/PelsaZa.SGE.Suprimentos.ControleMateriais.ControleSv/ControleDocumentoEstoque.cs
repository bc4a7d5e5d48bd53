using System;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Stock documents.
	/// </summary>
	public class ControleDocumentoEstoque : TelosControlSv
	{
		public ControleDocumentoEstoque(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public void EstornarDocumentoEstoque(int idDocumentoEstoque, int idAlmoxarifado, int idResponsavel)
		{
			throw new NotImplementedException();
		}
	}
}
