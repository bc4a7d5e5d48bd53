/*
 * Holds units of measure, each with a code; the collection Unidades can be selected by code.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A unit of measure.
	/// </summary>
	public class Unidade : TelosPersistentObject
	{
		public Unidade(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Exposes the base class's AutoId directly for reading and writing, instead of going
		/// through Obter and Atribuir like the other properties.
		/// </summary>
		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class Unidades : TelosPersistentCollection<Unidade>
	{
		public Unidades(TelosPersistenceBroker tpb) : base(tpb) { }

		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
	}
}
