using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An occurrence of a receivable: when, by which receiving agent and type of receipt.
	/// </summary>
	public class Ocorrencia : TelosPersistentObject
	{
		public Ocorrencia(TelosPersistenceBroker tpb) : base(tpb) { }

		public DocumentosReceber DocumentosReceberOcorrencia { get { return Referencia<DocumentosReceber>(); } set { Atribuir(value); } }
		public DateTime DataOcorrencia { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public AgenteRecebedor AgenteRecebedorOcorrencia { get { return Referencia<AgenteRecebedor>(); } set { Atribuir(value); } }
		public TipoRecebimento TipoRecebimentoOcorrencia { get { return Referencia<TipoRecebimento>(); } set { Atribuir(value); } }
	}
}
