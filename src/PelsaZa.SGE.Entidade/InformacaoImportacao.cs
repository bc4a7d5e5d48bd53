using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A company's results calculation: the date up to which it is closed to new entries.
	/// </summary>
	public class InformacaoImportacao : TelosPersistentObject
	{
		public InformacaoImportacao(TelosPersistenceBroker tpb) : base(tpb) { }

		public Empresa EmpresaInformacao { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public DateTime DataBloqueio { get { return Obter<DateTime>(); } set { Atribuir(value); } }
	}
}
