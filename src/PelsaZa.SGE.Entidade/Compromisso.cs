/*
 * Declares one instalment of a payable and its collection. Each commitment points at its Documento
 * and carries an instalment number, forecast and due dates, and an amount. Documento lists its
 * commitments through the DocumentoCompromisso reference, which FilterByDocumentoCompromisso also
 * filters on.
 */
using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A payment commitment of a payable; its situation holds an EstadoCompromisso code ("PD").
	/// </summary>
	public class Compromisso : TelosPersistentObject
	{
		public Compromisso(TelosPersistenceBroker tpb) : base(tpb) { }

		public Documento DocumentoCompromisso { get { return Referencia<Documento>(); } set { Atribuir(value); } }
		public int Parcela { get { return Obter<int>(); } set { Atribuir(value); } }
		public DateTime DataPrevisao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public DateTime DataVencimento { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public decimal Valor { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Holds the status code as free text; nothing here limits which codes it accepts.
		/// </summary>
		public string SituacaoCompromissoCompromisso { get { return Obter<string>(); } set { Atribuir(value); } }
	}

	public class Compromissos : TelosPersistentCollection<Compromisso>
	{
		public Compromissos(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByDocumentoCompromisso(params object[] argumentos) { Filtrar(argumentos); }
	}
}
