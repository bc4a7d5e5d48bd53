/*
 * Declares the settlement of a receivable, whose only own field is its credit date, and a
 * collection that filters by that date through Filtrar.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// The settlement of a receivable by a receipt.
	/// </summary>
	public class DocumentoBaixa : TelosPersistentObject
	{
		public DocumentoBaixa(TelosPersistenceBroker tpb) : base(tpb) { }

		public DateTime DataCredito { get { return Obter<DateTime>(); } set { Atribuir(value); } }
	}

	public class DocumentosBaixas : TelosPersistentCollection<DocumentoBaixa>
	{
		public DocumentosBaixas(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByDataCredito(params object[] argumentos) { Filtrar(argumentos); }
	}
}
