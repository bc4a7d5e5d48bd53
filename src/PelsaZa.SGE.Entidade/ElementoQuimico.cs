/*
 * Maps a chemical element to a persisted object that holds only its symbol. A typed collection
 * comes with it, and its query helpers forward their arguments to the base collection.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A chemical element, known by its Codigo (symbol).
	/// </summary>
	public class ElementoQuimico : TelosPersistentObject
	{
		public ElementoQuimico(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class ElementosQuimicos : TelosPersistentCollection<ElementoQuimico>
	{
		public ElementosQuimicos(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Both helpers hand their argument array to the base unchanged, and no argument names a
		/// property, so the method name is the only link shown to Codigo.
		/// </summary>
		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
		public void SortByCodigo(params object[] argumentos) { Ordenar(argumentos); }
	}
}
