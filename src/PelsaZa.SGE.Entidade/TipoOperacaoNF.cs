/*
 * Describes an invoice operation type. It carries a code and a description, a set of yes/no flags
 * stored as strings, the PIS and COFINS rates and an issuing-purpose number. It also references a
 * payable document type, a fiscal document model and three default tax situations. The collection
 * TiposOperacoesNF can be narrowed by AutoId or by the CaracterizaVenda flag.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Operation type of an invoice: its flags ("S"/"N"), default tax situations and rates.
	/// </summary>
	public class TipoOperacaoNF : TelosPersistentObject
	{
		public TipoOperacaoNF(TelosPersistenceBroker tpb) : base(tpb) { }

		public string EntradaSaida { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// AlteraEstoque through NotaFiscalRemessaFaturamento are flags held as strings, not
		/// booleans. The class summary gives "S" and "N" as their values, so callers test them by
		/// comparing text.
		/// </summary>
		public string AlteraEstoque { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ContasPagar { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ContasReceber { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Trasnferencia { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Devolucao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Contabil { get { return Obter<string>(); } set { Atribuir(value); } }
		public string DestacaICMS { get { return Obter<string>(); } set { Atribuir(value); } }
		public string DestacaIPI { get { return Obter<string>(); } set { Atribuir(value); } }
		public string CaracterizaVenda { get { return Obter<string>(); } set { Atribuir(value); } }
		public string OrdemCompraObrigatorio { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Comissao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string NotaFiscalComplementar { get { return Obter<string>(); } set { Atribuir(value); } }
		public string NotaFiscalRemessaFaturamento { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal AliquotaPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal AliquotaCOFINS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public int FinalidadeEmissao { get { return Obter<int>(); } set { Atribuir(value); } }
		public TipoDocumento TipoDocCP { get { return Referencia<TipoDocumento>(); } set { Atribuir(value); } }
		public ModeloDocumentoFiscal TipoDocumentoEF { get { return Referencia<ModeloDocumentoFiscal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Three separate references to SituacaoTributaria hold the defaults for table A, table B
		/// and the IPI. All three point at the same entity type, so only the property used tells
		/// them apart.
		/// </summary>
		public SituacaoTributaria SituacaoTributariaA { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaTabB { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
		public SituacaoTributaria SituacaoTributariaIPI { get { return Referencia<SituacaoTributaria>(); } set { Atribuir(value); } }
	}

	public class TiposOperacoesNF : TelosPersistentCollection<TipoOperacaoNF>
	{
		public TiposOperacoesNF(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// FilterByAutoId restricts by the object's identity, and FilterByCaracterizaVenda by the
		/// flag value passed in; both go through Filtrar.
		/// </summary>
		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByCaracterizaVenda(params object[] argumentos) { Filtrar(argumentos); }
	}
}
