/*
 * Holds standard services, each with a code and a description. ServicosPadronizados offers
 * SelectCodigo and SelectDescricao. These hand their arguments to Selecionar of the base
 * collection, not to Filtrar as the FilterBy methods do.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A standard service.
	/// </summary>
	public class ServicoPadronizado : TelosPersistentObject
	{
		public ServicoPadronizado(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class ServicosPadronizados : TelosPersistentCollection<ServicoPadronizado>
	{
		public ServicosPadronizados(TelosPersistenceBroker tpb) : base(tpb) { }

		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDescricao(params object[] argumentos) { Selecionar(argumentos); }
	}
}
