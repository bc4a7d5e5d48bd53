using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A history entry of a payable.
	/// </summary>
	public class HistoricoDocumento : TelosPersistentObject
	{
		public HistoricoDocumento(TelosPersistenceBroker tpb) : base(tpb) { }

		public Documento DocumentoHistorico { get { return Referencia<Documento>(); } set { Atribuir(value); } }
		public DateTime DataHora { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public string DescricaoHistorico { get { return Obter<string>(); } set { Atribuir(value); } }

		/// <summary>
		/// Records an occurrence in the payable's history: inserts a row with the document, the time
		/// and the description.
		/// </summary>
		public static void RegistrarOcorrencia(Documento documento, string descricao, TelosPersistenceBroker tpb)
		{
			HistoricoDocumento historico = new HistoricoDocumento(tpb);
			historico.DocumentoHistorico = documento;
			historico.DataHora = DateTime.Now;
			historico.DescricaoHistorico = descricao;
			historico.Update();
		}
	}
}
