/*
 * Persists a holiday as a day and a month with no year. A collection comes with it that can filter
 * by month and select the day.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A holiday: day and month.
	/// </summary>
	public class Feriado : TelosPersistentObject
	{
		public Feriado(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Dia is a short and Mes an int, and neither setter checks its range, so day 31 of month 2
		/// is accepted.
		/// </summary>
		public short Dia { get { return Obter<short>(); } set { Atribuir(value); } }
		public int Mes { get { return Obter<int>(); } set { Atribuir(value); } }
	}

	public class Feriados : TelosPersistentCollection<Feriado>
	{
		public Feriados(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByMes(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectDia(params object[] argumentos) { Selecionar(argumentos); }
	}
}
