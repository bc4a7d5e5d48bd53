/*
 * Stores a supplier invoice's number, issue date, gross and net weight and Metragem, each read
 * with Obter and written with Atribuir, with no checks between the values.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Siderurgia.Entidade
{
	/// <summary>
	/// The supplier's own invoice that came with a charcoal load.
	/// </summary>
	public class NotaFiscalFornecedor : TelosPersistentObject
	{
		public NotaFiscalFornecedor(TelosPersistenceBroker tpb) : base(tpb) { }

		public DateTime DataEmissao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public string NumeroNF { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal PesoBruto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PesoLiquido { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Metragem { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}
}
