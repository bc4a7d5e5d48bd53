/*
 * Maps an incoming invoice to persisted fields and gives a collection type to query it. Scalar
 * fields go through Obter and Atribuir, and linked records such as supplier, company, operation
 * type and CFOP go through Referencia and Atribuir. Child rows are loaded through Colecao, which
 * takes the name of the property on the child row that points back to this invoice. The collection
 * type adds named wrappers that forward their arguments unchanged to Filtrar, Selecionar and
 * Ordenar.
 */
using System;
using PelsaZa.OfficeManager.Entidade;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An incoming invoice: supplier, totals, transport data and status ("L" entered, "P"
	/// processed, "C" cancelled), with its product and service items, taxes and credits/debits.
	/// </summary>
	public class NotaFiscalEntrada : TelosPersistentObject
	{
		public NotaFiscalEntrada(TelosPersistenceBroker tpb) : base(tpb) { }

		/// <summary>
		/// Exposes the inherited AutoId under the name AutoID, so reading or writing either one
		/// reads or writes the same base value.
		/// </summary>
		public int AutoID { get { return AutoId; } set { AutoId = value; } }
		/// <summary>
		/// The supplier and the carrier (TransportadorNota) are both Credor references, kept in
		/// separate fields.
		/// </summary>
		public Credor Fornecedor { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		public Empresa EmpresaNota { get { return Referencia<Empresa>(); } set { Atribuir(value); } }
		public Endereco EnderecoFornecedor { get { return Referencia<Endereco>(); } set { Atribuir(value); } }
		public TipoOperacaoNF TipoOperacaoNota { get { return Referencia<TipoOperacaoNF>(); } set { Atribuir(value); } }
		public CFOp CFOPNota { get { return Referencia<CFOp>(); } set { Atribuir(value); } }
		public CondicaoPagamento CondicaoPagamentoNota { get { return Referencia<CondicaoPagamento>(); } set { Atribuir(value); } }
		public Credor TransportadorNota { get { return Referencia<Credor>(); } set { Atribuir(value); } }
		/// <summary>
		/// Numero is an int, while Serie here is free text; the outgoing invoice's Serie is a
		/// SerieNotaFiscal reference instead.
		/// </summary>
		public int Numero { get { return Obter<int>(); } set { Atribuir(value); } }
		public string Serie { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Selo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string TipoNFE { get { return Obter<string>(); } set { Atribuir(value); } }
		public string TipoNota { get { return Obter<string>(); } set { Atribuir(value); } }
		public string StatusNota { get { return Obter<string>(); } set { Atribuir(value); } }
		public string SistemaOrigem { get { return Obter<string>(); } set { Atribuir(value); } }
		public string ChaveAcessoNFe { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Conhecimento { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Observacao { get { return Obter<string>(); } set { Atribuir(value); } }
		public DateTime DataEmissao { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public DateTime DataRecebimento { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public DateTime DataEstoque { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		/// <summary>
		/// The tax, goods, freight and total amounts are separate stored values; nothing in this
		/// class adds them up or checks that ValorTotal matches its parts.
		/// </summary>
		public decimal BaseCalculoICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal BaseSubstituicaoTributaria { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorSubstituicaoTributaria { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorIPI { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorISS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorPIS { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorCofins { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorProdutos { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorServicos { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorFrete { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorSeguro { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Despesas { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Desconto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal ValorTotal { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal TotalImpostosRetidos { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// SomarFreteNota is only a stored flag; this class does not apply it to any total.
		/// </summary>
		public bool SomarFreteNota { get { return Obter<bool>(); } set { Atribuir(value); } }
		public string ResponsavelFrete { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// TransportadorNome is text kept apart from the TransportadorNota reference, so the two
		/// can differ.
		/// </summary>
		public string TransportadorNome { get { return Obter<string>(); } set { Atribuir(value); } }
		public string PlacaTransportador { get { return Obter<string>(); } set { Atribuir(value); } }
		public string UFPlacaTransportador { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Especie { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Marca { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// NumeroVolumes is text and QuantidadeVolumes is a decimal; the outgoing invoice stores
		/// its QuantidadeVolumes as a string instead.
		/// </summary>
		public string NumeroVolumes { get { return Obter<string>(); } set { Atribuir(value); } }
		public decimal QuantidadeVolumes { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PesoBruto { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal PesoLiquido { get { return Obter<decimal>(); } set { Atribuir(value); } }
		/// <summary>
		/// Each child collection is found by the name of its back-reference on the child row. For
		/// example, NotasFiscaisReferenciadas uses "NotaFiscalEntrada", the property that
		/// NotaFiscalEntradaReferencia declares for its owner.
		/// </summary>
		public ItensNFEProduto ItensNotaFiscalEntrada { get { return Colecao<ItensNFEProduto>("NFEItem"); } }
		public ItensNFEServico NotaFiscalDoItemServico { get { return Colecao<ItensNFEServico>("NFSItem"); } }
		/// <summary>
		/// ImpostoDaNFE and PreLancamentosContabeis both use the back-reference name "NFEOrigem",
		/// though they hold different row types.
		/// </summary>
		public ImpostosNFE ImpostoDaNFE { get { return Colecao<ImpostosNFE>("NFEOrigem"); } }
		/// <summary>
		/// CreditosDebitosNFE and NotasFiscaisReferenciadas share the name "NotaFiscalEntrada". On
		/// NotaFiscalEntradaReferencia that name is the owning invoice, not NotaFiscalReferencia,
		/// which is the invoice being referred to.
		/// </summary>
		public CreditosDebitosComplementaresNFE CreditosDebitosNFE { get { return Colecao<CreditosDebitosComplementaresNFE>("NotaFiscalEntrada"); } }
		public NotasFiscaisEntradaReferencia NotasFiscaisReferenciadas { get { return Colecao<NotasFiscaisEntradaReferencia>("NotaFiscalEntrada"); } }
		public PreLancamentosContabeisNFE PreLancamentosContabeis { get { return Colecao<PreLancamentosContabeisNFE>("NFEOrigem"); } }
		/// <summary>
		/// Holds the AutoID property's name as text, spelled exactly, for places that need the
		/// field name as a string.
		/// </summary>
		public const string AutoID_Name = "AutoID";
	}

	/// <summary>
	/// Typed collection of incoming invoices; each helper passes its params array unchanged to the
	/// base method its prefix names, with no checks of its own.
	/// </summary>
	public class NotasFiscaisEntrada : TelosPersistentCollection<NotaFiscalEntrada>
	{
		public NotasFiscaisEntrada(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByAutoID(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByDataEmissao(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByDataRecebimento(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByEmpresaNota(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByEnderecoFornecedor(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByFornecedor(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByNumero(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterBySistemaOrigem(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByStatusNota(params object[] argumentos) { Filtrar(argumentos); }
		/// <summary>
		/// TelosRgDt and TelosRgUs are not declared in NotaFiscalEntrada itself; these filters, and
		/// the sort on TelosRgDt, still only forward their arguments to the base.
		/// </summary>
		public void FilterByTelosRgDt(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTelosRgUs(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTipoNFE(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByTipoOperacaoNota(params object[] argumentos) { Filtrar(argumentos); }
		/// <summary>
		/// The Select helpers forward to Selecionar and the SortBy helpers to Ordenar, in the same
		/// way as the filters.
		/// </summary>
		public void SelectBaseCalculoICMS(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectDataEmissao(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectFornecedor(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectNumero(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectStatusNota(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorICMS(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectValorTotal(params object[] argumentos) { Selecionar(argumentos); }
		public void SortByDataEmissao(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByDataRecebimento(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByNumero(params object[] argumentos) { Ordenar(argumentos); }
		public void SortByTelosRgDt(params object[] argumentos) { Ordenar(argumentos); }
	}
}
