/*
 * Builds outgoing-invoice report queries through the Telos persistence layer and returns their
 * rows as DataSets. A private core method assembles the invoice query with filters and joins. The
 * joins cover customer, supplier, second supplier and destination company, each down to its
 * address state, plus payment condition, document type, CFOP, commercial agent and operation type.
 * The item builders pass that invoice query as the filter for product and service item queries.
 * The public report method turns a report-type string into one of these paths and names the
 * resulting tables. Every builder hands back a configured query object, and the callers invoke
 * LoadSet before reading its table.
 */
using System;
using System.Data;
using Telos.Server.Persistence;
using Telos.Server.Persistence.Sql;
using Telos.Server;

using PelsaZa.SGE.Entidade;

using PelsaZa.OfficeManager.Entidade;

using PelsaZa.SGE.ControleSv;

using PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv;


namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	#region Controle
	
	/// <summary>
	/// Report controller for outgoing invoices. Every query object it creates is bound to the
	/// broker stored by the base class as telosPb, so all joined entities share one persistence
	/// context.
	/// </summary>
	public class ControleRelatorioNotaFiscalSaida : ControleRelatorioNotasFiscais
	{					
		#region Construtores
		
		/// <summary>
		/// Only forwards the broker to the base class; this class keeps no state of its own.
		/// </summary>
		public ControleRelatorioNotaFiscalSaida(TelosPersistenceBroker tpb) : base(tpb)
		{
		}
		
		#endregion
		
		#region Relatórios
		
		#region Enums
		
		/// <summary>
		/// Three-state cancellation filter: Nulo applies no filter, Sim keeps only cancelled
		/// invoices, Nao keeps only non-cancelled ones.
		/// </summary>
		private enum TipoSimNao { Nulo, Sim, Nao }
		
		#endregion
		
		#region Métodos Privados
		
		/// <summary>
		/// Single-date shortcut: the same value is used as both the lower and upper emission bound,
		/// so only invoices emitted on exactly that DateTime match. Zero UF and agent ids and an
		/// empty caracterizaVenda disable those filters, and selected columns are kept. If
		/// dataEmissao is DateTime.MinValue, both date bounds are skipped and every date matches.
		/// </summary>
		private NotasFiscaisSaida ObterNotasFiscaisSaida(int idCliente, DateTime dataEmissao, TipoSimNao cancelada)
		{
			return this.ObterNotasFiscaisSaida(idCliente, 0, dataEmissao, dataEmissao, 0, string.Empty, cancelada, false);
		}
		
		/// <summary>
		/// Builds, but does not load, the invoice query. Ids of zero or less and DateTime.MinValue
		/// bounds mean no filter. Each joined entity is a separate object with its own alias prefix
		/// (Pessoa, Fornecedor, FornecedorNFE, EmpresaDestino), so the four state and name
		/// selections do not collide in the result. When sqlFieldsClear is true, the selected
		/// columns are dropped so the query only filters and joins inside an item query.
		/// </summary>
		private NotasFiscaisSaida ObterNotasFiscaisSaida(int idCliente, int idUFCliente, DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, int idAgenteComercial, string caracterizaVenda, TipoSimNao cancelada, bool sqlFieldsClear)
		{
			Estados estado = new Estados(this.telosPb);
			estado.SelectNome("PessoaEstado");
			// The UF filter applies to the customer's address state only; the supplier and
			// destination chains below take no id filters.
			if (idUFCliente > 0)
				estado.FilterByAutoId(idUFCliente);
			Enderecos endereco = new Enderecos(this.telosPb);
			endereco.FilterByEstadoEndereco(TELOS_JOIN_TYPE.LEFT_JOIN, estado);
			Pessoas pessoa = new Pessoas(this.telosPb);
			pessoa.SelectRazaoSocial("PessoaRazaoSocial");
			pessoa.SelectNome("PessoaNome");
			pessoa.FilterByEnderecoPessoa(TELOS_JOIN_TYPE.LEFT_JOIN, endereco);
			Clientes cliente = new Clientes(this.telosPb);
			cliente.FilterByPessoaCliente(TELOS_JOIN_TYPE.LEFT_JOIN, pessoa);
			if (idCliente > 0)
				cliente.FilterByAutoId(idCliente);
			
			// Supplier chain with the same state-address-person shape as the customer chain,
			// left-joined so invoices without a supplier are still returned.
			Estados estadoFornecedor = new Estados(this.telosPb);
			estadoFornecedor.SelectNome("FornecedorEstado");
			Enderecos enderecoFornecedor = new Enderecos(this.telosPb);
			enderecoFornecedor.FilterByEstadoEndereco(TELOS_JOIN_TYPE.LEFT_JOIN, estadoFornecedor);
			Pessoas pessoaFornecedor = new Pessoas(this.telosPb);
			pessoaFornecedor.SelectRazaoSocial("FornecedorRazaoSocial");
			pessoaFornecedor.SelectNome("FornecedorNome");
			pessoaFornecedor.FilterByEnderecoPessoa(TELOS_JOIN_TYPE.LEFT_JOIN, enderecoFornecedor);
			Credores fornecedor = new Credores(this.telosPb);
			fornecedor.FilterByPessoaCredor(TELOS_JOIN_TYPE.LEFT_JOIN, pessoaFornecedor);
			
			// A second, independent supplier chain linked through FilterByFornecedorNFE; it needs
			// its own object instances because it joins the invoice through a different relation.
			Estados estadoFornecedorNFE = new Estados(this.telosPb);
			estadoFornecedorNFE.SelectNome("FornecedorNFEEstado");
			Enderecos enderecoFornecedorNFE = new Enderecos(this.telosPb);
			enderecoFornecedorNFE.FilterByEstadoEndereco(TELOS_JOIN_TYPE.LEFT_JOIN, estadoFornecedorNFE);
			Pessoas pessoaFornecedorNFE = new Pessoas(this.telosPb);
			pessoaFornecedorNFE.SelectRazaoSocial("FornecedorNFERazaoSocial");
			pessoaFornecedorNFE.SelectNome("FornecedorNFENome");
			pessoaFornecedorNFE.FilterByEnderecoPessoa(TELOS_JOIN_TYPE.LEFT_JOIN, enderecoFornecedorNFE);
			Credores fornecedorNFE = new Credores(this.telosPb);
			fornecedorNFE.FilterByPessoaCredor(TELOS_JOIN_TYPE.LEFT_JOIN, pessoaFornecedorNFE);
			
			// Destination-company chain, again left-joined down to the address state.
			Estados estadoEmpresaDestino = new Estados(this.telosPb);
			estadoEmpresaDestino.SelectNome("EmpresaDestinoEstado");
			Enderecos enderecoEmpresaDestino = new Enderecos(this.telosPb);
			enderecoEmpresaDestino.FilterByEstadoEndereco(TELOS_JOIN_TYPE.LEFT_JOIN, estadoEmpresaDestino);
			Pessoas pessoaEmpresaDestino = new Pessoas(this.telosPb);
			pessoaEmpresaDestino.SelectRazaoSocial("EmpresaDestinoRazaoSocial");
			pessoaEmpresaDestino.SelectNome("EmpresaDestinoNome");
			pessoaEmpresaDestino.FilterByEnderecoPessoa(TELOS_JOIN_TYPE.LEFT_JOIN, enderecoEmpresaDestino);
			Empresas empresaDestino = new Empresas(this.telosPb);
			empresaDestino.FilterByPessoa(TELOS_JOIN_TYPE.LEFT_JOIN, pessoaEmpresaDestino);
			
			// These four lookups are attached below through the overloads that take no join type,
			// unlike the left-joined chains above.
			CondicoesPagamento condicaoPagamento = new CondicoesPagamento(this.telosPb);
			condicaoPagamento.SelectCodigo("CondicaoPagamentoCodigo");
			condicaoPagamento.SelectDescricao("CondicaoPagamentoDescricao");
			TiposDocumentos tipoDocumento = new TiposDocumentos(this.telosPb);
			tipoDocumento.SelectCodigo("TipoDocumentoCodigo");
			tipoDocumento.SelectDescricao("TipoDocumentoDescricao");
			CFOps cfop = new CFOps(this.telosPb);
			cfop.SelectCodigo("CFOPCodigo");
			AgentesComerciais agenteComercial = new AgentesComerciais(this.telosPb);
			agenteComercial.SelectDescricao("AgenteDescricao");
			if (idAgenteComercial > 0)
				agenteComercial.FilterByAutoId(idAgenteComercial);
			TiposOperacoesNF tipoOperacao = new TiposOperacoesNF(this.telosPb);
			// Only an exact empty string skips this filter; any other value, null included, is
			// passed to FilterByCaracterizaVenda.
			if (caracterizaVenda != string.Empty)
				tipoOperacao.FilterByCaracterizaVenda(caracterizaVenda);
			
			NotasFiscaisSaida notaFiscalSaida = new NotasFiscaisSaida(this.telosPb);
			notaFiscalSaida.SelectAutoId("NotaFiscalSaidaAutoId");
			notaFiscalSaida.SelectDataEmissao("NotaFiscalSaidaDataEmissao");
			notaFiscalSaida.SelectDesconto("NotaFiscalSaidaDesconto");
			notaFiscalSaida.SelectNumero("NotaFiscalSaidaNumero");
			notaFiscalSaida.SelectQuantidadeVolumes("NotaFiscalSaidaQuantidadeVolumes");
			notaFiscalSaida.SelectValorFrete("NotaFiscalSaidaValorFrete");
			notaFiscalSaida.SelectValorTotalICMS("NotaFiscalSaidaValorTotalICMS");
			notaFiscalSaida.SelectValorTotalIPI("NotaFiscalSaidaValorTotalIPI");
			notaFiscalSaida.SelectValorTotalNota("NotaFiscalSaidaValorTotal");
			notaFiscalSaida.FilterByAgenteComercialNota(TELOS_JOIN_TYPE.LEFT_JOIN, agenteComercial);
			notaFiscalSaida.FilterByCfopNota(cfop);
			notaFiscalSaida.FilterByClienteNota(TELOS_JOIN_TYPE.LEFT_JOIN, cliente);
			notaFiscalSaida.FilterByCondicaoPagamentoNota(condicaoPagamento);
			notaFiscalSaida.FilterByEmpresaDestino(TELOS_JOIN_TYPE.LEFT_JOIN, empresaDestino);
			// Always restricted to the current company from ControleEmpresa, whatever the other
			// arguments are.
			notaFiscalSaida.FilterByEmpresaNota((new ControleEmpresa(this.telosPb)).EmpresaCorrente);
			notaFiscalSaida.FilterByFornecedor(TELOS_JOIN_TYPE.LEFT_JOIN, fornecedor);
			notaFiscalSaida.FilterByFornecedorNFE(TELOS_JOIN_TYPE.LEFT_JOIN, fornecedorNFE);
			notaFiscalSaida.FilterByMeioPagamentoNota(tipoDocumento);
			notaFiscalSaida.FilterByTipoOperacaoNota(tipoOperacao);
			// Each bound is applied on its own, so passing only one of them gives an open-ended
			// range.
			if (dataEmissaoInicial > DateTime.MinValue)
				notaFiscalSaida.FilterByDataEmissao(">=", dataEmissaoInicial);
			if (dataEmissaoFinal > DateTime.MinValue)
				notaFiscalSaida.FilterByDataEmissao("<=", dataEmissaoFinal);
			// Nao maps to FilterByCancelada(false) and Sim to true; Nulo leaves cancelled and
			// active invoices mixed.
			if (cancelada != TipoSimNao.Nulo)
			{
				if (cancelada == TipoSimNao.Nao)
					notaFiscalSaida.FilterByCancelada(false);
				else
					notaFiscalSaida.FilterByCancelada(true);
			}
			
			// Clearing happens after every select and join is registered, so joins and filters
			// stay in place and only the output columns are removed. Credores and Empresas select
			// nothing and are not in this list.
			if (sqlFieldsClear)
			{
				estado.TelosSqlFields.Clear();
				estadoFornecedor.TelosSqlFields.Clear();
				estadoFornecedorNFE.TelosSqlFields.Clear();
				estadoEmpresaDestino.TelosSqlFields.Clear();
				pessoa.TelosSqlFields.Clear();
				pessoaFornecedor.TelosSqlFields.Clear();
				pessoaFornecedorNFE.TelosSqlFields.Clear();
				pessoaEmpresaDestino.TelosSqlFields.Clear();
				condicaoPagamento.TelosSqlFields.Clear();
				tipoDocumento.TelosSqlFields.Clear();
				cfop.TelosSqlFields.Clear();
				agenteComercial.TelosSqlFields.Clear();
				notaFiscalSaida.TelosSqlFields.Clear();
			}
			
			return notaFiscalSaida;
		}
		
		/// <summary>
		/// Returns one table, named "Result", holding product items and, when no material or group
		/// filter is set, service items too. Both item kinds use the same Item* aliases so their
		/// rows line up after the merge.
		/// </summary>
		private System.Data.DataSet ObterItensNotasFiscaisSaida(int idCliente, int idUFCliente, DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, int idAgenteComercial, string caracterizaVenda, TipoSimNao cancelada, int idMaterial, int idGrupoMaterial)
		{
			NotasFiscaisSaida notaFiscalSaida = this.ObterNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, cancelada, false);
			
			// With a positive group id, the material join uses the group object returned by
			// ControleGrupoMaterial.ObterGrupoComDescendentes for that id. Otherwise an unfiltered
			// group object keeps the left join without restriction.
			GruposMateriais grupoMaterial;
			if (idGrupoMaterial > 0)
				grupoMaterial = (new ControleGrupoMaterial(this.telosPb)).ObterGrupoComDescendentes(new int[] { idGrupoMaterial });
			else
				grupoMaterial = new GruposMateriais(this.telosPb);
			
			Materiais material = new Materiais(this.telosPb);
			material.SelectCodigo("ItemCodigo");
			material.FilterByGrupo(TELOS_JOIN_TYPE.LEFT_JOIN, grupoMaterial);
			if (idMaterial > 0)
				material.FilterByAutoId(idMaterial);
			Unidades unidade = new Unidades(this.telosPb);
			unidade.SelectCodigo("UnidadeCodigo");
			ItensNFSProduto itemNFSProduto = new ItensNFSProduto(this.telosPb);
			itemNFSProduto.SelectDescricaoMaterial("ItemDescricao");
			itemNFSProduto.SelectNFSItem("ItemNFS");
			itemNFSProduto.SelectQuantidade("ItemQuantidade");
			itemNFSProduto.SelectValorIPI("ItemValorIPI");
			itemNFSProduto.SelectValorUnitario("ItemValorUnitario");
			itemNFSProduto.SelectValorTotal("ItemValorTotal");
			itemNFSProduto.FilterByMaterialItem(TELOS_JOIN_TYPE.LEFT_JOIN, material);
			itemNFSProduto.FilterByNFSItem(notaFiscalSaida);
			itemNFSProduto.FilterByUnidadeItem(unidade);
			itemNFSProduto.LoadSet();
			itemNFSProduto.TelosObjectsTable.TableName = "Result";
			
			// Service items are not joined to Materiais, so a material or group filter could not
			// restrict them. They are left out entirely whenever either filter is set.
			if ((idMaterial == 0) && (idGrupoMaterial == 0))
			{
				ServicosPadronizados servicoPadronizado = new ServicosPadronizados(this.telosPb);
				servicoPadronizado.SelectCodigo("ItemCodigo");
				servicoPadronizado.SelectDescricao("ItemDescricao");
				ItensNFSServico itemNFSServico = new ItensNFSServico(this.telosPb);
				itemNFSServico.SelectNFSItem("ItemNFS");
				itemNFSServico.SelectQuantidade("ItemQuantidade");
				itemNFSServico.SelectValorUnitario("ItemValorUnitario");
				itemNFSServico.SelectValorTotal("ItemValorTotal");
				itemNFSServico.FilterByNFSItem(notaFiscalSaida);
				itemNFSServico.FilterByServicoItem(servicoPadronizado);
				itemNFSServico.FilterByUnidadeItem(unidade);
				itemNFSServico.LoadSet();
				// Giving the service table the same name as the product table makes Merge add its
				// rows to the existing "Result" table instead of a second table. Columns only
				// products have, such as ItemValorIPI, are left empty for service rows.
				itemNFSServico.TelosObjectsTable.TableName = "Result";
				
				itemNFSProduto.TelosObjectsSet.Merge(itemNFSServico.TelosObjectsSet);
			}
			
			return itemNFSProduto.TelosObjectsSet;
		}
		
		/// <summary>
		/// Returns the product-item query unloaded, so the caller decides when to run LoadSet and
		/// what to name the table. Columns use the Produto prefix. With sqlFieldsClear true, the
		/// invoice columns are cleared and only product, group and unit columns come out.
		/// </summary>
		private ItensNFSProduto ObterProdutosNotasFiscaisSaida(int idCliente, int idUFCliente, DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, int idAgenteComercial, string caracterizaVenda, TipoSimNao cancelada, int idMaterial, int idGrupoMaterial, bool sqlFieldsClear)
		{
			NotasFiscaisSaida notaFiscalSaida = this.ObterNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, cancelada, sqlFieldsClear);
			
			GruposMateriais grupoMaterial;
			if (idGrupoMaterial > 0)
				grupoMaterial = (new ControleGrupoMaterial(this.telosPb)).ObterGrupoComDescendentes(new int[] { idGrupoMaterial });
			else
				grupoMaterial = new GruposMateriais(this.telosPb);
			// Selected after the group object is chosen, so the description is added whether or
			// not the group came from ControleGrupoMaterial.
			grupoMaterial.SelectDescricao("GrupoDescricao");
			
			Materiais material = new Materiais(this.telosPb);
			material.SelectCodigo("ProdutoCodigo");
			material.SelectDescricao("ProdutoDescricao");
			material.FilterByGrupo(TELOS_JOIN_TYPE.LEFT_JOIN, grupoMaterial);
			if (idMaterial > 0)
				material.FilterByAutoId(idMaterial);
			Unidades unidade = new Unidades(this.telosPb);
			unidade.SelectCodigo("UnidadeCodigo");
			ItensNFSProduto itemNFSProduto = new ItensNFSProduto(this.telosPb);
			itemNFSProduto.SelectDescricaoMaterial("ProdutoDescricaoMaterial");
			itemNFSProduto.SelectNFSItem("ProdutoNFSItem");
			itemNFSProduto.SelectQuantidade("ProdutoQuantidade");
			itemNFSProduto.SelectValorIPI("ProdutoValorIPI");
			itemNFSProduto.SelectValorUnitario("ProdutoValorUnitario");
			itemNFSProduto.SelectValorTotal("ProdutoValorTotal");
			itemNFSProduto.FilterByMaterialItem(TELOS_JOIN_TYPE.LEFT_JOIN, material);
			itemNFSProduto.FilterByNFSItem(notaFiscalSaida);
			itemNFSProduto.FilterByUnidadeItem(unidade);
			return itemNFSProduto;
		}
		
		/// <summary>
		/// Unloaded service-item query with Servico-prefixed columns; it takes no material or group
		/// arguments because services are not linked to materials here.
		/// </summary>
		private ItensNFSServico ObterServicosNotasFiscaisSaida(int idCliente, int idUFCliente, DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, int idAgenteComercial, string caracterizaVenda, TipoSimNao cancelada, bool sqlFieldsClear)
		{
			NotasFiscaisSaida notaFiscalSaida = this.ObterNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, cancelada, sqlFieldsClear);
			ServicosPadronizados servicoPadronizado = new ServicosPadronizados(this.telosPb);
			servicoPadronizado.SelectCodigo("ServicoCodigo");
			servicoPadronizado.SelectDescricao("ServicoDescricao");
			Unidades unidade = new Unidades(this.telosPb);
			unidade.SelectCodigo("UnidadeCodigo");
			ItensNFSServico itemNFSServico = new ItensNFSServico(this.telosPb);
			itemNFSServico.SelectNFSItem("ServicoNFSItem");
			itemNFSServico.SelectQuantidade("ServicoQuantidade");
			itemNFSServico.SelectValorUnitario("ServicoValorUnitario");
			itemNFSServico.SelectValorTotal("ServicoValorTotal");
			itemNFSServico.FilterByNFSItem(notaFiscalSaida);
			itemNFSServico.FilterByServicoItem(servicoPadronizado);
			itemNFSServico.FilterByUnidadeItem(unidade);
			return itemNFSServico;
		}
		
		#endregion
		
		#region Métodos Públicos
		
		/// <summary>
		/// Dispatches on tipoRelatorio: "DetalhesItens" gives one merged "Result" table and
		/// "DetalhesProdutos" gives a "Result" table of products. Any other value, including null,
		/// builds three tables: "Result" (invoices), "Produtos" and "Servicos". Tables are added
		/// with Copy because a DataTable can belong to only one DataSet, and each entity's table
		/// already sits in its own set.
		/// </summary>
		public System.Data.DataSet RelatorioGeralFaturamentoSaida(string tipoRelatorio, int idCliente, int idUFCliente, DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, int idAgenteComercial, string caracterizaVenda, string cancelada, int idMaterial, int idGrupoMaterial)
		{
			System.Data.DataSet result = new System.Data.DataSet();
			
			TipoSimNao canceladaTipo = TipoSimNao.Nulo;
			// Case-sensitive: only "S" and "N" select a filter, so "s", empty or null leave
			// canceladaTipo as Nulo.
			if (cancelada == "S")
				canceladaTipo = TipoSimNao.Sim;
			else if (cancelada == "N")
				canceladaTipo = TipoSimNao.Nao;
			
			switch (tipoRelatorio)
			{
				case "DetalhesItens":
					result = this.ObterItensNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, canceladaTipo, idMaterial, idGrupoMaterial);
					break;
				case "DetalhesProdutos":
					ItensNFSProduto itemNFSProduto = this.ObterProdutosNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, canceladaTipo, idMaterial, idGrupoMaterial, false);
					itemNFSProduto.LoadSet();
					itemNFSProduto.TelosObjectsTable.TableName = "Result";
					result.Tables.Add(itemNFSProduto.TelosObjectsTable.Copy());
					break;
				default:
					// The invoice list loads with its columns intact. The product and service
					// queries below each build their own invoice query with fields cleared, so the
					// detail tables carry no invoice columns.
					NotasFiscaisSaida notaFiscalSaida = this.ObterNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, canceladaTipo, false);
					notaFiscalSaida.LoadSet();
					notaFiscalSaida.TelosObjectsTable.TableName = "Result";
					ItensNFSProduto itemNFSProdutoDetalhesCompletos = this.ObterProdutosNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, canceladaTipo, idMaterial, idGrupoMaterial, true);
					itemNFSProdutoDetalhesCompletos.LoadSet();
					itemNFSProdutoDetalhesCompletos.TelosObjectsTable.TableName = "Produtos";
					result.Tables.Add(notaFiscalSaida.TelosObjectsTable.Copy());
					result.Tables.Add(itemNFSProdutoDetalhesCompletos.TelosObjectsTable.Copy());
					ItensNFSServico itemNFSServicoDetalhesCompletos = this.ObterServicosNotasFiscaisSaida(idCliente, idUFCliente, dataEmissaoInicial, dataEmissaoFinal, idAgenteComercial, caracterizaVenda, canceladaTipo, true);
					itemNFSServicoDetalhesCompletos.LoadSet();
					itemNFSServicoDetalhesCompletos.TelosObjectsTable.TableName = "Servicos";
					// With a material or group filter, Clone adds a "Servicos" table with the
					// schema but no rows. A consumer still finds all three tables, but services
					// are not shown because they cannot be filtered by material.
					if ((idMaterial > 0) || (idGrupoMaterial > 0))
						result.Tables.Add(itemNFSServicoDetalhesCompletos.TelosObjectsTable.Clone());
					else
						result.Tables.Add(itemNFSServicoDetalhesCompletos.TelosObjectsTable.Copy());
					break;
			}
			
			return result;
		}
		
		/// <summary>
		/// Daily sales for one emission date, excluding cancelled invoices. An idCliente of zero
		/// returns every customer. Unlike the general report, it returns the entity's own DataSet
		/// rather than a copy of its table.
		/// </summary>
		public System.Data.DataSet VendaDiaria(int idCliente, DateTime dataEmissao)
		{
			NotasFiscaisSaida notaFiscalSaida = this.ObterNotasFiscaisSaida(idCliente, dataEmissao, TipoSimNao.Nao);
			notaFiscalSaida.LoadSet();
			notaFiscalSaida.TelosObjectsTable.TableName = "Result";
			return notaFiscalSaida.TelosObjectsSet;
		}
		
		#endregion
		#endregion
	}
	
	#endregion
}
