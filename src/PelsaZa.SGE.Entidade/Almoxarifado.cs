/*
 * Declares a storeroom record with no fields of its own beyond its base, and a collection whose
 * one query method passes its arguments to Filtrar.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A storeroom.
	/// </summary>
	public class Almoxarifado : TelosPersistentObject
	{
		public Almoxarifado(TelosPersistenceBroker tpb) : base(tpb) { }
	}

	public class Almoxarifados : TelosPersistentCollection<Almoxarifado>
	{
		public Almoxarifados(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
	}
}
