/*
 * Maps an outgoing invoice to persisted fields and gives a collection type to query it. Amounts,
 * dates, transport text and flags are read with Obter and written with Atribuir, while linked
 * records such as client, company, series, CFOP, agent and carrier use Referencia. Child rows are
 * loaded through Colecao by the name of each child's back-reference to the invoice. MetaDef
 * returns the type's metadata, and the string constants spell property names for code that needs
 * them as text. The collection type adds filter, projection and sort helpers that only forward
 * their arguments.
 */
using System;
using PelsaZa.OfficeManager.Entidade;
using Telos.Server;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An outgoing invoice.
	/// </summary>
	public class NotaFiscalSaida : TelosPersistentObject
	{
		public NotaFiscalSaida(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Amounts here are independent stored values; nothing in this class sums products,
		/// services, freight, taxes or discount into ValorTotalNota.
		/// </summary>
		public decimal BaseCalculoSubstituicao { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Cancelada is a plain flag; setting it changes no other field of the invoice here.
		/// </summary>
		public bool Cancelada { get { return Obter<bool>(); } set { Atribuir(value); } }
		public string ChaveAcessoNFe { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// The agent's and the coordinator's commissions are stored amounts; this class does not
		/// compute them from the Limite ranges.
		/// </summary>
		public decimal ComissaoAgenteComercial { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ComissaoCoordenador { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public bool CosignatarioFretePago { get { return Obter<bool>(); } set { Atribuir(value); } }
		/// <summary>
		/// Three dates are kept, for emission, billing and exit, each stored on its own with no
		/// check on their order.
		/// </summary>
		public DateTime DataEmissao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public DateTime DataFaturamento { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public DateTime DataSaida { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public decimal Desconto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Despesas { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string EmbarqueLocal { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Especie { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Marca { get { return Obter<string>(); } set { Atribuir(value); } }
		public string NaturezaCarga { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// Numero is an int; its series is the SerieNotaFiscal reference Serie further down.
		/// </summary>
		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		/// <summary>
		/// NumeroNotaFiscalTransporte and ValorNotaFiscalTransporte store a transport invoice's
		/// number and value as plain fields, with no reference to another record.
		/// </summary>
		public int NumeroNotaFiscalTransporte { get { return Obter<int>(); } set { Atribuir(value); } }
		public string NumeroVolumes { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ObservacaoNotasFilhas { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Observacoes { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal PesoBruto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PesoLiquido { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public string Placa { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// QuantidadeVolumes is a string here, while the incoming invoice stores it as a decimal,
		/// so values do not copy across without conversion.
		/// </summary>
		public string QuantidadeVolumes { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// RedespachoEmpresa is text and RedespachoFretePago is a flag, both separate from the
		/// Redespacho person reference below.
		/// </summary>
		public string RedespachoEmpresa { get { return Obter<string>(); } set { Atribuir(value); } }
		public bool RedespachoFretePago { get { return Obter<bool>(); } set { Atribuir(value); } }
		public string ResponsavelFrete { get { return Obter<string>(); } set { Atribuir(value); } }
		public string TransportadorNome { get { return Obter<string>(); } set { Atribuir(value); } }
		public string UFPlacaTransportador { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal ValorFrete { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorICMSSubstituicao { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorNotaFiscalTransporte { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorSeguro { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalCOFINS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalIPI { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalISS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalNota { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalProdutos { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotalServicos { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// The references start here. Fornecedor, FornecedorNFE and TransportadorNota are all
		/// Credor, while Destinatario, Remetente and Redespacho are Pessoa.
		/// </summary>
		public AgenteComercial AgenteComercialNota { get { return Referencia<AgenteComercial>(); } set { Atribuir(value); } }
		public CFOp CfopNota { get { return Referencia<CFOp>(); } set { Atribuir(value); } }
		public Cliente ClienteNota { get { return Referencia<Cliente>(); } set { Atribuir(value); } }
		/// <summary>
		/// Coleta and Entrega are Cidade references and EmbarqueUF is an Estado, alongside the
		/// free-text EmbarqueLocal.
		/// </summary>
		public Cidade Coleta { get { return Referencia<Cidade>(); } set { Atribuir(value); } }
		public CondicaoPagamento CondicaoPagamentoNota { get { return Referencia<CondicaoPagamento>(); } set { Atribuir(value); } }
		public Pessoa Destinatario { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public Estado EmbarqueUF { get { return Referencia<Estado>(); } set { Atribuir(value); } }
		/// <summary>
		/// EmpresaDestino and EmpresaNota are both Empresa references, stored separately.
		/// </summary>
		public Empresa EmpresaDestino { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public Empresa EmpresaNota { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public Endereco EnderecoEntregaNota { get { return Referencia<Endereco>(); } set { Atribuir(value); } }
		public Cidade Entrega { get { return Referencia<Cidade>(); } set { Atribuir(value); } }
		public Credor Fornecedor { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public Credor FornecedorNFE { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public TipoDocumento MeioPagamentoNota { get { return Referencia<TipoDocumento>(); } set { Atribuir(value); } }
		public Pessoa Redespacho { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public Pessoa Remetente { get { return Referencia<Pessoa>(); } set { Atribuir(value); } }
		public SerieNotaFiscal Serie { get { return Referencia<SerieNotaFiscal>(); } set { Atribuir(value); } }
		public TipoOperacaoNF TipoOperacaoNota { get { return Referencia<TipoOperacaoNF>(); } set { Atribuir(value); } }
		public Credor TransportadorNota { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		/// <summary>
		/// Child collections are found by the name of their back-reference: PedidoDaNFS uses "NFS"
		/// and NotasFiscaisReferenciadas uses "NFSOrigem", the properties PedidoNotaFiscalSaida and
		/// NotaFiscalSaidaReferencia declare for the owning invoice.
		/// </summary>
		public PreLancsNFSApuracao ListaLancamentosNFSApuracao { get { return Colecao<PreLancsNFSApuracao>("DocumentoApuracao"); } }
		/// <summary>
		/// NotaFiscalDoItem and NotaFiscalDoItemServico share the name "NFSItem" but load different
		/// row types, one for products and one for services.
		/// </summary>
		public ItensNFSProduto NotaFiscalDoItem { get { return Colecao<ItensNFSProduto>("NFSItem"); } }
		public ItensNFSServico NotaFiscalDoItemServico { get { return Colecao<ItensNFSServico>("NFSItem"); } }
		/// <summary>
		/// NotaFiscalDona, which holds the receivables, and NotasFiscaisReferenciadas both use
		/// "NFSOrigem".
		/// </summary>
		public DocumentosReceberNFS NotaFiscalDona { get { return Colecao<DocumentosReceberNFS>("NFSOrigem"); } }
		public NotasFiscaisSaidaReferencia NotasFiscaisReferenciadas { get { return Colecao<NotasFiscaisSaidaReferencia>("NFSOrigem"); } }
		public PedidosNotaFiscalSaida PedidoDaNFS { get { return Colecao<PedidosNotaFiscalSaida>("NFS"); } }
		/// <summary>
		/// Each _Name constant spells its property's name exactly, for code that needs field names
		/// as text; renaming a property leaves its constant behind.
		/// </summary>
		public const string Cancelada_Name = "Cancelada";
		public const string DataEmissao_Name = "DataEmissao";
		public const string Numero_Name = "Numero";
		public const string ValorTotalICMS_Name = "ValorTotalICMS";
		public const string ValorTotalIPI_Name = "ValorTotalIPI";
		public const string ValorTotalNota_Name = "ValorTotalNota";

		/// <summary>
		/// Returns the metadata TelosMetaDef.Obter finds for NotaFiscalSaida. The thread argument
		/// is not used, so any value, including null, gives the same result.
		/// </summary>
		public static TelosMetaDef MetaDef(TelosThread thread)
		{
			return TelosMetaDef.Obter(typeof(NotaFiscalSaida));
		}
		public Veiculo Veiculo { get { return Referencia<Veiculo>(); } set { Atribuir(value); } }
	}

	/// <summary>
	/// Typed collection of outgoing invoices; each helper passes its params array unchanged to
	/// Filtrar, Selecionar or Ordenar as its prefix says, with no checks of its own.
	/// </summary>
	public class NotasFiscaisSaida : TelosPersistentCollection<NotaFiscalSaida>
	{
		public NotasFiscaisSaida(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Filters exist for most reference fields and for Numero, DataEmissao, Cancelada,
		/// ResponsavelFrete and TransportadorNome; a field without a helper here has no named
		/// filter in this type.
		/// </summary>
		public void FilterByAgenteComercialNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByAutoId(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByCancelada(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByCfopNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByClienteNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByCondicaoPagamentoNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByDataEmissao(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByEmpresaDestino(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByEmpresaNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByFornecedor(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByFornecedorNFE(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByMeioPagamentoNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNumero(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByResponsavelFrete(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterBySerie(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTipoOperacaoNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTransportadorNome(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTransportadorNota(params object[] argumentos) { Filtrar(argumentos); }
		/// <summary>
		/// The Select helpers go to Selecionar; SelectAutoId is spelled with a lowercase d, as is
		/// FilterByAutoId.
		/// </summary>
		public void SelectAutoId(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectCancelada(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectClienteNota(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDataEmissao(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDesconto(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectNumero(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectQuantidadeVolumes(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorFrete(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorTotalICMS(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorTotalIPI(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorTotalNota(params object[] argumentos) { Selecionar(argumentos); }
		/// <summary>
		/// The SortBy helpers go to Ordenar; sorting is offered only on agent, client, emission
		/// date and number.
		/// </summary>
		public void SortByAgenteComercialNota(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByClienteNota(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByDataEmissao(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByNumero(params object[] argumentos) { Ordenar(argumentos); }
	}
}
