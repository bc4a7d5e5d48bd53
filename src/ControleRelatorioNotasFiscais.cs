/*
 * Builds the DataSets behind the invoice reports: billing summaries and analytical listings of
 * outgoing notes, single-note views of outgoing and incoming notes, agent commission statements,
 * billing by market, carrier follow-up, related-document listings, withheld-tax totals, ticket
 * printouts and incoming-note checking lists. Each public method follows the same path: it chains
 * filters and sorts on Telos entity sets, often joining one set into another, calls LoadSet once
 * on the main set, then walks the loaded objects and copies values into DataTables whose column
 * names the report layouts read. Private helpers either define a table schema or fill rows for one
 * object, and the checking-list helpers share the column-name constants declared at the top of the
 * class. Apart from those constants and the Type fields, no state is kept between calls.
 */
using System;
using System.Data;
using System.Collections;

using Telos.Server;
using Telos.Context;
using Telos.Server.Control;
using Telos.Server.Persistence;
using Telos.Server.Persistence.Sql;
using Telos.Collections;

using PelsaZa.SGE.Entidade;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	/// <summary>
	/// Report controller; every public method builds its own entity sets from the inherited broker
	/// and returns a new DataSet, so calls do not depend on one another or on call order.
	/// </summary>
	public class ControleRelatorioNotasFiscais : TelosControlSv
	{
		#region Variáveis de Classe

		/// <summary>
		/// Column types used by MontarRelatorioGeralFaturamento when it defines its Result and
		/// Itens tables; each is resolved by name once per instance.
		/// </summary>
		private Type tInt = Type.GetType("System.Int32");
		private Type tLong = Type.GetType("System.Int64");
		private Type tString = Type.GetType("System.String");
		private Type tDouble = Type.GetType("System.Double");
		private Type tDecimal = Type.GetType("System.Decimal");
		private Type tDateTime = Type.GetType("System.DateTime");

		/// <summary>
		/// Column names of the incoming-note checking tables; the DefinirEsquema helpers create the
		/// columns and the Popular helpers index rows by these same constants, so changing one
		/// value renames the column in both places at once.
		/// </summary>
		private const string CONFERENCIA_NF_ID								= "IdNota";
		private const string CONFERENCIA_NF_NUMERO							= "NumeroNF";
		private const string CONFERENCIA_NF_FORNECEDOR						= "Fornecedor";
		private const string CONFERENCIA_NF_EMISSAO							= "DataEmissao";
		private const string CONFERENCIA_NF_RECEBIMENTO						= "DataRecebimento";
		private const string CONFERENCIA_NF_LANCAMENTO						= "DataLancamento";
		private const string CONFERENCIA_NF_VALOR_CONTABIL					= "ValorContabil";
		private const string CONFERENCIA_NF_VALOR_TOTAL						= "ValorTotal";
		private const string CONFERENCIA_NF_BASE_CALC_ICMS					= "BaseCalcICMS";
		private const string CONFERENCIA_NF_VALOR_ICMS						= "ValorICMS";
		private const string CONFERENCIA_NF_VALOR_DESCONTO					= "ValorDesconto";
		private const string CONFERENCIA_NF_VALOR_FRETE						= "ValorFrete";
		private const string CONFERENCIA_NF_TEM_IMPOSTOS					= "TemImpostosRetidos";
		private const string CONFERENCIA_NF_TEM_LANCAMENTOS					= "TemLancamentos";
		private const string CONFERENCIA_NF_CFOp							= "CFOp";
		private const string CONFERENCIA_NF_VOLUME							= "Volume";
		private const string CONFERENCIA_NF_CONDICAO_PAGAMENTO				= "CondicaoPagamento";
		private const string CONFERENCIA_NF_TIPO_DA_NOTA					= "TipoDaNota";
		private const string CONFERENCIA_NF_NUM_CONHECIMENTO_FRETE			= "NumConhecimentoFrete";
		private const string CONFERENCIA_NF_STATUS_NOTA						= "StatusNota";
		private const string CONFERENCIA_NF_DATA_ESTOQUE					= "DataEstoque";
		private const string CONFERENCIA_NF_IMPOSTOS_RETIDOS				= "ImpostosRetidos";

		/// <summary>
		/// Item-level columns of the checking Itens table; CFOp and ValorISS are declared with the
		/// note columns but also written on item rows, products filling CFOp and services ValorISS.
		/// </summary>
		private const string CONFERENCIA_NF_ITEM_MATERIAL_CODIGO			= "CodigoMaterial";
		private const string CONFERENCIA_NF_ITEM_MATERIAL_DESCRICAO			= "DescricaoMaterial";
		private const string CONFERENCIA_NF_ITEM_MATERIAL_MODELO			= "Modelo";
		private const string CONFERENCIA_NF_ITEM_QUANTIDADE					= "Quantidade";
		private const string CONFERENCIA_NF_ITEM_PRECO_UNITARIO				= "PrecoUnitario";
		private const string CONFERENCIA_NF_ITEM_CUSTO_TOTAL				= "CustoTotal";
		private const string CONFERENCIA_NF_ITEM_TOTAL						= "TotalItem";
		private const string CONFERENCIA_NF_ITEM_PRODUTOS_VS_SERVICOS		= "ProdutosVsServicos";
		private const string CONFERENCIA_NF_VALOR_ISS						= "ValorISS";
		private const string CONFERENCIA_NF_UNIDADE_COMPRA_PRODUTO			= "UnidadeCompraProduto";

		/// <summary>
		/// Columns of the ImpostosRetidos checking table, one row per withheld tax of a note.
		/// </summary>
		private const string CONFERENCIA_NF_IR_DESCRICAO					= "IRDescricao";
		private const string CONFERENCIA_NF_IR_VALOR = "IRValor";

		/// <summary>
		/// Columns of the ContaContabil checking table; the schema helper adds them by literal
		/// names equal to these values, while the row helper indexes by the constants.
		/// </summary>
		private const string CONFERENCIA_NF_CONTACONTABIL = "ContaContabil";
		private const string CONFERENCIA_NF_VALOR = "Valor";
		private const string CONFERENCIA_NF_CREDITO_DEBITO = "CreditoDebito";

		/// <summary>
		/// Columns of the checking Compromissos table, one row per installment with its due date
		/// and value.
		/// </summary>
		private const string CONFERENCIA_NF_COMPROMISSO_DATA = "CompromissoDataVencimento";
		private const string CONFERENCIA_NF_COMPROMISSO_VALOR = "CompromissoValor";

		/// <summary>
		/// Column names of the billing-by-market table; ObterDadosListagemConferenciaNFS also
		/// reuses CLIENTE and VALOR_IPI as select aliases for its own result.
		/// </summary>
		private const string FATURAMENTO_POR_MERCADO_CLIENTE				= "Cliente";
		private const string FATURAMENTO_POR_MERCADO_QUANTIDADE				= "Quantidade";
		private const string FATURAMENTO_POR_MERCADO_BASE_CALCULO			= "BaseCalculo";
		private const string FATURAMENTO_POR_MERCADO_VALOR_ICMS				= "ValorICMS";
		private const string FATURAMENTO_POR_MERCADO_VALOR_IPI				= "ValorIPI";
		private const string FATURAMENTO_POR_MERCADO_VALOR_FRETE			= "ValorFrete";
		private const string FATURAMENTO_POR_MERCADO_TRANSPORTADOR			= "Transportador";
		private const string FATURAMENTO_POR_MERCADO_TOTAL_NFS				= "ValorTotalNFS";
		private const string FATURAMENTO_POR_MERCADO_MERCADO				= "Mercado";
		private const string FATURAMENTO_POR_MERCADO_NUMERO_NF				= "NumeroNF";
		private const string FATURAMENTO_POR_MERCADO_MATERIAL				= "Material";
		private const string FATURAMENTO_POR_MERCADO_DATA_EMISSAO			= "DataEmissao";
		private const string FATURAMENTO_POR_MERCADO_UF                     = "UF";

		/// <summary>
		/// Carrier follow-up columns; NUMERO_NFS also names the note-number column of the
		/// commission statement built in AgenteComercial.
		/// </summary>
		private const string FORNECEDOR_SERVICOS_NOME                       = "Nome";
		private const string FORNECEDOR_SERVICOS_CODIGO						= "Codigo";
		private const string FORNECEDOR_SERVICOS_NUMERO_NFS					= "NumeroNFS";
		private const string FORNECEDOR_SERVICOS_DATA_EMISSAO_NFS			= "DataEmissao";

		#endregion

		#region Construtores

		/// <summary>
		/// Hands the persistence broker to the base class; the methods below create every entity
		/// and set through the inherited telosPb.
		/// </summary>
		public ControleRelatorioNotasFiscais(TelosPersistenceBroker tpb) : base(tpb)
		{

		}

		#endregion
 
		#region Métodos de Instância

		/// <summary>
		/// Builds the outgoing-note billing report as two tables, Result and Itens. All filters go
		/// onto one NotasFiscaisSaida set, a sort is chosen from visaoSintetica, the set is loaded
		/// once, and then one of three fillers writes the rows: the material filler for synthetic
		/// GM or MA views, the analytical filler for analytic CI, SI or CNI views, and the grouping
		/// filler for everything else. Only the analytical CI and CNI views put rows in Itens; in
		/// every other case Itens is returned empty. Zero ids and DateTime.MinValue dates mean that
		/// filter is not applied.
		/// </summary>
		public DataSet MontarRelatorioGeralFaturamento(int idEmpresa, int idCliente, int idUFCliente, int idGrupoMaterial, int idMaterial, int idAgenteComercial, DateTime dataInicial, DateTime dataFinal, string tipoRelatorio, bool canceladas, string caracterizavenda, string visaoAnalitica, string visaoSintetica)
		{
			// Result is shared by all report kinds; grouped views fill only Descricao, the value
			// totals and a few item fields, while the analytical views also fill the note number,
			// dates, freight and AutoId.
			DataTable tab = new DataTable("Result");
			DataTable tabItens = new DataTable("Itens");

			tab.Columns.Add("Descricao", tString);
			tab.Columns.Add("ValorNota", tDecimal);
			tab.Columns.Add("ValorICMS", tDecimal);
			tab.Columns.Add("ValorIPI", tDecimal);
			tab.Columns.Add("NumNFS", tLong);
			tab.Columns.Add("DataEmissao", tString);
			tab.Columns.Add("Ordenacao", tString);
			// Int32 copy of the note number written by the analytical filler as a numeric sort key
			// beside the Int64 NumNFS.
			tab.Columns.Add("OrdenacaoNF", tInt);
			tab.Columns.Add("Volume", tString);
			tab.Columns.Add("Frete", tDecimal);
			tab.Columns.Add("CondPagamento", tString);
			tab.Columns.Add("Desconto", tDecimal);
			// Note AutoId; Itens.Codigo receives the same value, which is how item rows are tied
			// back to their note row.
			tab.Columns.Add("AutoId", tInt);
			tab.Columns.Add("CFOP", tString);
			tab.Columns.Add("Quantidade", tInt);
			tab.Columns.Add("Unidade", tString);

			tabItens.Columns.Add("Codigo", tInt);
			tabItens.Columns.Add("Produto", tString);
			tabItens.Columns.Add("Quantidade", tDecimal);
			tabItens.Columns.Add("ValorUnitario", tDecimal);
			tabItens.Columns.Add("ValorTotal", tDecimal);
			tabItens.Columns.Add("ValorIPI", tDecimal);
			tabItens.Columns.Add("Prod_Serv", tString);
			tabItens.Columns.Add("CodProduto", tInt); // Ordenação interna!
			tabItens.Columns.Add("Unidade", tString);

			// ItensNFS and materiais collect the item filters that become subqueries on the notes
			// below, and ItensNFS is also handed to the fillers, so filters put on it here carry
			// into their item queries.
			NotasFiscaisSaida totalNotas = new NotasFiscaisSaida(telosPb);
			ItensNFSProduto ItensNFS = new ItensNFSProduto(telosPb);
			TiposOperacoesNF tiposOperacao = new TiposOperacoesNF(telosPb);
			Materiais materiais = new Materiais(telosPb);

			// FILTROS ----------------------------------------------------

			if(idEmpresa > 0 )
			{
				// A company id that does not exist is ignored, leaving every company's notes
				// rather than matching none.
				Empresa empresa = new Empresa(telosPb);
				empresa.AutoId = idEmpresa;
				if(empresa.Exists())
				{
					totalNotas.FilterByEmpresaNota(empresa);
				}
			}

			if(idCliente > 0)
			{
				// The client is fetched through the client controller; when it returns null the
				// filter is dropped and all clients' notes remain.
				PelsaZa.SGE.ControleSv.ControleCliente controleCliente = new PelsaZa.SGE.ControleSv.ControleCliente(telosPb);
				Cliente cli = new Cliente(telosPb);
				cli = controleCliente.ObterCliente(idCliente);
				if(cli != null)
				{
					totalNotas.FilterByClienteNota(cli);
				}	
			}

			// The state filter only runs when no single client was chosen; it joins state into
			// addresses, addresses into people, people into clients, and restricts the notes to
			// that client set.
			if(idUFCliente > 0 && idCliente == 0)
			{
				OfficeManager.Entidade.Estado oe = new OfficeManager.Entidade.Estado(telosPb);
				OfficeManager.Entidade.Pessoas pf = new OfficeManager.Entidade.Pessoas(telosPb);
				Clientes cl = new Clientes(telosPb);
				OfficeManager.Entidade.Enderecos ed = new OfficeManager.Entidade.Enderecos(telosPb);
				ed.SortByEstadoEndereco(false, 1);

				oe.AutoId = idUFCliente;
				if(oe.Exists())
				{
					// && binds tighter than ||, so this holds for a synthetic UF view and for
					// every analytic report; a synthetic report in any other view gets no state
					// filter even when a state id is given.
					if (visaoSintetica == "UF" && tipoRelatorio == "S" || tipoRelatorio == "A")
					{
						ed.FilterByEstadoEndereco(oe);
						pf.FilterByEnderecoPessoa(ed);
						cl.FilterByPessoaCliente(pf);
						totalNotas.FilterByClienteNota(cl);	
					}
				}	
			}

			// As with the client, an agent id the controller cannot resolve drops the filter
			// instead of emptying the report.
			if(idAgenteComercial > 0)
			{
				PelsaZa.SGE.Vendas.ControleSv.ControleAgenteComercial controleAgenteComercial = new PelsaZa.SGE.Vendas.ControleSv.ControleAgenteComercial(telosPb);
				AgenteComercial ae = controleAgenteComercial.ObterAgenteComercial(idAgenteComercial);
				if(ae != null)
				{
					totalNotas.FilterByAgenteComercialNota(ae);
				}
			}

			// Group and material filters apply here only to analytic reports; the synthetic
			// material filler applies its own. The group set returned for the id is joined into
			// materials, materials into items, and the items' note column becomes the subquery.
			if(idGrupoMaterial > 0 && tipoRelatorio == "A")
			{												
				PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleGrupoMaterial controleGrupo = new PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleGrupoMaterial(telosPb);
				GruposMateriais grupos = controleGrupo.ObterGrupoComDescendentes(new int[] { idGrupoMaterial });
				materiais.FilterByGrupo(grupos);
				ItensNFS.FilterByMaterialItem(materiais);
				// The notes that have a matching item, each once however many items match.
				ItensNFS.SelectNFSItem();
				// Keeps only notes whose AutoId is in the selected item note column, so a note
				// qualifies when at least one of its items matches.
				totalNotas.FilterByAutoId(true, ItensNFS);
			}
			
			// With both a group and a material id, both filters land on the same materiais and
			// ItensNFS sets and totalNotas gets the subquery twice, so a note needs an item
			// meeting both.
			if(idMaterial > 0 && tipoRelatorio == "A")
			{
				materiais.FilterByAutoId(idMaterial);
				ItensNFS.FilterByMaterialItem(materiais);
				ItensNFS.SelectNFSItem();
				totalNotas.FilterByAutoId(true, ItensNFS);
			}
			
			// Verifica as datas!
			if(dataInicial != DateTime.MinValue)
			{
				// Both bounds are inclusive comparisons on the emission date; a DateTime.MinValue
				// argument leaves that side open.
				totalNotas.FilterByDataEmissao(">=", dataInicial);
			}

			if(dataFinal != DateTime.MinValue)
			{
				totalNotas.FilterByDataEmissao("<=", dataFinal);
			}

			// Canceladas?
			if(!canceladas)
			{
				// Without cancelled notes the two calls admit notes whose cancelled flag is not
				// true or is null, so notes that never had the flag set still count.
				totalNotas.FilterByCancelada(0, "", 1, "<>", true, 0);
				totalNotas.FilterByCancelada(0, "OR", 0, "=", null, 1);
			}
			else
			{
				// With canceladas set, the report lists only cancelled notes, not cancelled and
				// valid ones together.
				totalNotas.FilterByCancelada(true);
			}

			// Adiciona o filtro de característica de venda
			if (!caracterizavenda.Equals(""))
			{
				// A non-empty characterisation restricts notes to operation types carrying that
				// value; an empty string adds no filter.
				tiposOperacao.FilterByCaracterizaVenda(caracterizavenda);
				totalNotas.FilterByTipoOperacaoNota(tiposOperacao);
			}

			// SORTS -------------------------------------------------------------------------------------
			switch(visaoSintetica)
			{
				// The sort has to put notes in the order the grouping filler breaks on, since it
				// only compares each note with the previous one; GM and MA views add no note sort
				// because their rows come from items.
				case "CL":
					totalNotas.SortByClienteNota();
					break;

				case "AG":
					totalNotas.SortByAgenteComercialNota();
					break;

				case "DE":
					totalNotas.SortByDataEmissao();
					break;

				case "UF":
					// The grouping below needs the notes of one state together.
					OfficeManager.Entidade.Enderecos enderecosUF = new OfficeManager.Entidade.Enderecos(telosPb);
					enderecosUF.SortByEstadoEndereco();
					OfficeManager.Entidade.Pessoas pessoasUF = new OfficeManager.Entidade.Pessoas(telosPb);
					// The LEFT joins keep notes whose client, person or address is missing, so
					// sorting by state does not drop them from the report.
					pessoasUF.FilterByEnderecoPessoa(TELOS_JOIN_TYPE.LEFT_JOIN, enderecosUF);
					Clientes clientesUF = new Clientes(telosPb);
					clientesUF.FilterByPessoaCliente(TELOS_JOIN_TYPE.LEFT_JOIN, pessoasUF);
					totalNotas.FilterByClienteNota(TELOS_JOIN_TYPE.LEFT_JOIN, clientesUF);
					break;
			}

			// EXECUTA -----------------------------------------------------------------------------------
			totalNotas.LoadSet();

			// Relatórios Sintéticos por grupo ou material
			if(tipoRelatorio == "S" && (visaoSintetica == "GM" || visaoSintetica == "MA"))
			{
				// Passes ItensNFS unloaded; the filler adds its own filters and loads it. The item
				// filters above never reach this branch, as they require tipoRelatorio A and this
				// one requires S.
				this.PreencheDataSetRelatoriosMateriais(ref ItensNFS, ref tab, visaoSintetica, totalNotas, idMaterial, idGrupoMaterial);
			}
			// Relatórios Analíticos
			else if(tipoRelatorio == "A" && (visaoAnalitica == "CI" || visaoAnalitica == "SI" || visaoAnalitica == "CNI"))
			{
				// Passes the note set already loaded; the filler reads it by index and fills
				// tabItens only for the CI and CNI views.
				this.PreencheDataSetRelatorioAnalitico(ref totalNotas, ref tab, visaoAnalitica, ref tabItens, idMaterial, ItensNFS, idGrupoMaterial);
			}
			else
			{
				// Every other combination lands here; an unrecognised visaoSintetica leaves every
				// grouping key empty, so the filler emits a single row totalling all notes that
				// have a client.
				this.PreencheDataSetRelatoriosSinteticos(ref totalNotas, ref tab, visaoSintetica);
			}

			// Faturamento
			DataSet ret = new DataSet();
			ret.Tables.Add(tab);
			ret.Tables.Add(tabItens);

			return ret;
		}

		/// <summary>
		/// Fills Result from the items of the loaded notes: the MA view writes one row per item,
		/// the GM view one summed row per run of consecutive items that share a group description.
		/// Only Descricao, the three value columns, CFOP, Quantidade and Unidade are set on these
		/// rows.
		/// </summary>
		public void PreencheDataSetRelatoriosMateriais(ref ItensNFSProduto itensNFS, ref DataTable dataTable, string tipoAgrupamento, NotasFiscaisSaida totalNotas, int identMaterial, int identGrupo)
		{
			// Restricts the items through the notes' query, so every filter already placed on
			// totalNotas applies to the items as well.
			itensNFS.FilterByNFSItem(totalNotas);

			// A material id takes precedence over a group id: the group filter below only runs
			// when no material was chosen.
			if(identMaterial > 0)
			{
				PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleMaterial controleMaterial = new PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleMaterial(telosPb);
				Material material = controleMaterial.ObterMaterial(identMaterial);
				itensNFS.FilterByMaterialItem(material);
			}

			if(identGrupo > 0 && identMaterial == 0)
			{
				PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleGrupoMaterial controleGrupo = new PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleGrupoMaterial(telosPb);
				GruposMateriais grupos = controleGrupo.ObterGrupoComDescendentes(new int[] { identGrupo });
				Materiais material = new Materiais(telosPb);
				material.FilterByGrupo(grupos);
				itensNFS.FilterByMaterialItem(material);
			}

			// A visão é agrupada por grupo de materiais?
			if(tipoAgrupamento == "GM" && identGrupo == 0)
			{
				// Without a chosen group the GM view joins every group sorted by description; the
				// break test in the loop compares neighbouring items by group description, so it
				// depends on items of one group arriving together.
				GruposMateriais grupo = new GruposMateriais(telosPb);
				grupo.SortByDescricao();

				Materiais material = new Materiais(telosPb);
				material.FilterByGrupo(grupo);

				itensNFS.FilterByMaterialItem(material);
			}
			
			// A visão é agrupada por material?
			if(tipoAgrupamento == "MA")
			{
				// Sorts...
				Materiais material = new Materiais(telosPb);
				// Joins every material only so the items can be sorted by material description for
				// the MA view.
				itensNFS.FilterByMaterialItem(material);
				itensNFS.SortByDescricaoMaterial();
			}
			
			// Loads the items once; the loop below reads them by index and needs the whole set for
			// its look-ahead.
			itensNFS.LoadSet();

			// Processa os dados do relatório...
			decimal valorTotal = 0;
			decimal valorTotalICMS = 0;
			decimal valorTotalIPI = 0;

			// cnt is read once after loading; an empty item set writes no row at all, unlike the
			// grouping filler.
			for (int i = 0, cnt = itensNFS.ObjectsCount; i < cnt; i++)
			{
				// Por grupo ?
				if(tipoAgrupamento == "GM")
				{		
					// Vai guardando os valores anteriores enquanto não muda o grupo;
					// quando for diferente, insere linha na tabela
					valorTotal += itensNFS[i].ValorTotal;
					valorTotalICMS += itensNFS[i].ValorICMS;
					valorTotalIPI += itensNFS[i].ValorIPI;
					// A run ends at the last item or when the next item's group description
					// differs; i == cnt - 1 is tested first so itensNFS[i + 1] is never read past
					// the end. Example: groups A, A, B write A's row at i = 1 with the sum of
					// items 0 and 1, then B's row at i = 2.
					if(i == cnt - 1 || itensNFS[i].MaterialItem.Grupo.Descricao != itensNFS[i + 1].MaterialItem.Grupo.Descricao)
					{
						DataRow row = dataTable.NewRow();
						row.BeginEdit();	
						row["Descricao"] = itensNFS[i].MaterialItem.Grupo.Descricao;
						row["ValorNota"] = valorTotal;
						row["ValorICMS"] = valorTotalICMS;
						row["ValorIPI"] = valorTotalIPI;
						// CFOP, Quantidade and Unidade come from the last item of the run, not
						// from a sum over it.
						row["CFOP"] = itensNFS[i].CFOPItem.Codigo;
						row["Quantidade"] = itensNFS[i].Quantidade;
						row["Unidade"] = itensNFS[i].UnidadeItem.Codigo;
						row.EndEdit();
						dataTable.Rows.Add(row);	
				
						// Volta todos os valores a zero! Nova contagem!
						valorTotal = 0;
						valorTotalICMS = 0;
						valorTotalIPI = 0;	
					}
				}
				
				// Por material ?
				if(tipoAgrupamento == "MA")
				{		
					// MA writes one row per item with no summing, so a material sold on three
					// notes appears in three rows.
					DataRow row = dataTable.NewRow();
					row.BeginEdit();	
					row["Descricao"] = itensNFS[i].MaterialItem.Descricao;
					row["ValorNota"] = itensNFS[i].ValorTotal;
					row["ValorICMS"] = itensNFS[i].ValorICMS;
					row["ValorIPI"] =  itensNFS[i].ValorIPI;
					row["CFOP"] = itensNFS[i].CFOPItem.Codigo;
					row["Quantidade"] = itensNFS[i].Quantidade;
					row["Unidade"] = itensNFS[i].UnidadeItem.Codigo;
					row.EndEdit();
					dataTable.Rows.Add(row);	
				}
			}
		}

		/// <summary>
		/// Control-break totals over the loaded notes in their current order: whenever the grouping
		/// key changes, the totals gathered for the previous key become a row. Notes without a
		/// client are skipped entirely, so they neither add to totals nor change the key.
		/// </summary>
		public void PreencheDataSetRelatoriosSinteticos(ref NotasFiscaisSaida notas, ref DataTable dataTable, string tipoAgrupamento)
		{
			// Preenche o resultado
			int NUMNOTAS = notas.ObjectsCount;
			decimal valorTotalNota = 0;
			decimal valorTotalICMS = 0;
			decimal valorTotalIPI = 0;
			string ultimo = string.Empty;
			string atual  = string.Empty;

			for(int i = 0  ; i < NUMNOTAS ; i++)
			{
				if(notas[i].ClienteNota != null)//SOMENTE De Nota Fiscais de SAIDA!
				{
					switch(tipoAgrupamento)
					{
						case "CL":
							atual = notas[i].ClienteNota.PessoaCliente.Nome;
							break;

						// Notes without an agent get a fixed label, so they form their own group
						// instead of inheriting the previous note's key.
						case "AG":
							if(notas[i].AgenteComercialNota != null)
							{
								atual = notas[i].AgenteComercialNota.Descricao;
							}
							else
							{
								atual = "<Sem Agente Comercial>";
							}
							break;

						case "DE":
							// DE groups on the short date string, so notes of the same day fall
							// together whatever their time; the text follows the server culture's
							// date format.
							atual = notas[i].DataEmissao.ToShortDateString();
							break;

						case "UF":
							atual = notas[i].ClienteNota.PessoaCliente.EnderecoPessoa.EstadoEndereco.Nome;
							break;
					}

					// No row is written while the previous key is still empty. Example: clients
					// Ana, Ana, Bia write Ana's row when Bia's note arrives, and Bia's row after
					// the loop.
					if(ultimo != atual && ultimo != string.Empty)
					{
						DataRow rRel = dataTable.NewRow();
						rRel.BeginEdit();
						rRel["Descricao"] = ultimo;
						rRel["ValorNota"] = valorTotalNota;
						rRel["ValorICMS"] = valorTotalICMS;
						rRel["ValorIPI"] = valorTotalIPI;
						// Define chave de ordenação
						rRel["Ordenacao"] = (tipoAgrupamento == "CL" || tipoAgrupamento == "AG" || tipoAgrupamento == "UF") ? ultimo : "";
						rRel.EndEdit();
						dataTable.Rows.Add(rRel);

						valorTotalNota = 0;
						valorTotalICMS = 0;
						valorTotalIPI = 0;
					}

					// The key is switched before the note's values are added, so they start the
					// new group's totals.
					ultimo = atual;
					valorTotalNota += notas[i].ValorTotalNota;
					valorTotalICMS += notas[i].ValorTotalICMS;
					valorTotalIPI += notas[i].ValorTotalIPI;
				}
			}
			
			// The last group is written after the loop in every case; with no qualifying note the
			// table gets one row with an empty Descricao and zero totals.
			DataRow row = dataTable.NewRow();
			row.BeginEdit();
			row["Descricao"] = ultimo;
			row["ValorNota"] = valorTotalNota;
			row["ValorICMS"] = valorTotalICMS;
			row["ValorIPI"] = valorTotalIPI;
			// Define chave de ordenação
			row["Ordenacao"] = (tipoAgrupamento == "CL" || tipoAgrupamento == "AG" || tipoAgrupamento == "UF") ? ultimo : "";
			row.EndEdit();
			dataTable.Rows.Add(row);
		}

		/// <summary>
		/// Writes one Result row per loaded note. SI fills number, party, date, values, CFOP and
		/// AutoId; CI and CNI fill the same plus volume, freight, payment condition and discount,
		/// and both of them also load the product and service items of the notes into dtTemp. Here
		/// CI and CNI produce identical rows.
		/// </summary>
		public void PreencheDataSetRelatorioAnalitico(ref NotasFiscaisSaida notas, ref DataTable dataTable, string visao, ref DataTable dtTemp, int identMat, ItensNFSProduto itens, int identGrupo)
		{		
			// Preenche o resultado
			int NUMNOTAS = notas.ObjectsCount;
			// Fresh item sets; the itens argument only receives the material filter below and is
			// not used to build item rows.
			ItensNFSProduto itensNFS = new ItensNFSProduto(telosPb);
			ItensNFSServico itensServicosNFS = new ItensNFSServico(telosPb);

			// The notes are already loaded when this filter is added, so it has no effect on the
			// notes iterated below, only on the item queries filtered by them.
			if(identMat > 0)
			{
				PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleMaterial controleMaterial = new PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleMaterial(telosPb);
				Material material = controleMaterial.ObterMaterial(identMat);
				itens.FilterByMaterialItem(material);
				notas.FilterByAutoId(true, itens);
			}

			// NUMNOTAS was read before the material filter above, and the notes are read by index
			// from the set already loaded.
			for(int i = 0  ; i < NUMNOTAS ; i++)
			{					
				if(visao == "SI")//SINTÉTICA
				{
					DataRow row = dataTable.NewRow();
					row.BeginEdit();
					row["NumNFS"] = notas[i].Numero;
					// The party name falls back from client to supplier, to the other supplier
					// field, then to the destination company, so a note with none of the first
					// three still gets a description.
					if(notas[i].ClienteNota != null)
					{
						row["Descricao"] = notas[i].ClienteNota.PessoaCliente.Nome;
					}
					else if(notas[i].Fornecedor != null)
					{
						row["Descricao"] = notas[i].Fornecedor.PessoaCredor.Nome;
					}
					else if(notas[i].FornecedorNFE != null)
					{
						row["Descricao"] = notas[i].FornecedorNFE.PessoaCredor.Nome;
					}
					else
					{
						row["Descricao"] = notas[i].EmpresaDestino.Pessoa.Nome;
					}
					row["DataEmissao"] = notas[i].DataEmissao.ToShortDateString();
					row["ValorNota"] = notas[i].ValorTotalNota;
					row["ValorICMS"] = notas[i].ValorTotalICMS;
					row["ValorIPI"] = notas[i].ValorTotalIPI;
					row["OrdenacaoNF"] = Convert.ToInt32(notas[i].Numero);
					row["AutoId"] = notas[i].AutoId;
					row["CFOP"] = notas[i].CfopNota.Codigo;
					row.EndEdit();
					dataTable.Rows.Add(row);
				}

				if(visao == "CNI" || visao == "CI")//(ANALITICA) COM ou SEM ITENS
				{
					DataRow row = dataTable.NewRow();
					row.BeginEdit();
					row["NumNFS"] = notas[i].Numero;
					if(notas[i].ClienteNota != null)
					{
						row["Descricao"] = notas[i].ClienteNota.PessoaCliente.Nome;
					}
					else if(notas[i].Fornecedor != null)
					{
						row["Descricao"] = notas[i].Fornecedor.PessoaCredor.Nome;
					}
					else if(notas[i].FornecedorNFE != null)
					{
						row["Descricao"] = notas[i].FornecedorNFE.PessoaCredor.Nome;
					}
					else
					{
						row["Descricao"] = notas[i].EmpresaDestino.Pessoa.Nome;
					}
					row["DataEmissao"] = notas[i].DataEmissao.ToShortDateString();
					row["ValorNota"] = notas[i].ValorTotalNota;
					row["ValorICMS"] = notas[i].ValorTotalICMS;
					row["ValorIPI"] = notas[i].ValorTotalIPI;
					row["OrdenacaoNF"] = Convert.ToInt32(notas[i].Numero);
					row["Volume"] = notas[i].QuantidadeVolumes;
					row["Frete"] = notas[i].ValorFrete;
					row["CondPagamento"] = notas[i].CondicaoPagamentoNota.Descricao;
					row["Desconto"] = notas[i].Desconto;	
					row["AutoId"] = notas[i].AutoId;
					row["CFOP"] = notas[i].CfopNota.Codigo;	
					row.EndEdit();
					dataTable.Rows.Add(row);
				}
			}
			
			// Items are loaded only for the views that show them; SI ends here with dtTemp left
			// empty.
			if(visao == "CNI" || visao == "CI")
			{
				Materiais materiais = new Materiais(telosPb);
				GruposMateriais gruposMateriais = new GruposMateriais(telosPb);

				// Items are restricted through the notes' query and sorted by material description
				// before any group or material narrowing is added.
				itensNFS.FilterByNFSItem(notas);
				itensNFS.SortByDescricaoMaterial();	
			
				// Group and material filters narrow only product items; the service items loaded
				// below are taken for every note.
				if(identGrupo > 0)
				{		
					gruposMateriais = new PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv.ControleGrupoMaterial(telosPb).ObterGrupoComDescendentes(new int[] { identGrupo });
					materiais.FilterByGrupo(gruposMateriais);
					itensNFS.FilterByMaterialItem(materiais);
				}		
				
				// With both ids set, both filters sit on the same materiais set, so a material
				// must be the chosen one and also belong to the group.
				if(identMat > 0)
				{		
					materiais.FilterByAutoId(identMat);
					itensNFS.FilterByMaterialItem(materiais);
				}
			
				itensNFS.LoadSet();
				itensServicosNFS.FilterByNFSItem(notas);
				itensServicosNFS.LoadSet();

				foreach (ItemNFSProduto item in itensNFS)
				{
					DataRow row = dtTemp.NewRow();
					row.BeginEdit();
						// Codigo carries the note's AutoId, the same value written to
						// Result.AutoId, which ties each item row to its note row.
						row["Codigo"] = item.NFSItem.AutoId;
						row["Produto"] = item.DescricaoMaterial;
						row["Quantidade"] = item.Quantidade;
						row["ValorUnitario"] = item.ValorUnitario;
						row["ValorTotal"] = item.ValorTotal;	
						row["ValorIPI"] = item.ValorIPI;
						row["Prod_Serv"] = "Produto";
						// CodProduto is the item's own id, used as the internal ordering key
						// mentioned in the schema.
						row["CodProduto"] = item.AutoID;
						row["Unidade"] = item.UnidadeItem.Codigo;
					row.EndEdit();
					dtTemp.Rows.Add(row);
				}

				foreach (ItemNFSServico item in itensServicosNFS)
				{
					DataRow row = dtTemp.NewRow();
					row.BeginEdit();
					row["Codigo"] = item.NFSItem.AutoId;
					row["Produto"] = item.ServicoItem.Descricao;
					row["Quantidade"] = item.Quantidade;
					row["ValorUnitario"] = item.ValorUnitario;
					row["ValorTotal"] = item.ValorTotal;
					// Service items have no IPI value here, so zero is written to keep the column
					// typed.
					row["ValorIPI"] = 0;
					row["Prod_Serv"] = "Serviço";
					row["CodProduto"] = item.AutoID; // Chave de ordenação
					row["Unidade"] = item.UnidadeItem.Codigo;
					row.EndEdit();
					dtTemp.Rows.Add(row);
				}

			}
		}

		/// <summary>
		/// Builds the view of one outgoing note: a Result table with a single header row and a
		/// Detalhes table listing the product items first and then the service items.
		/// </summary>
		public DataSet MontarVisualizacaoNFS(int idNFS)
		{
			ControleNotaFiscal cnf = new ControleNotaFiscal(telosPb);
			NotaFiscalSaida nfs = cnf.ObterNFS(idNFS);

			// A note the controller cannot find gives null instead of an empty DataSet, so callers
			// must test for it.
			if (nfs == null) return null;

			// These locals shadow the class fields of the same names and resolve the same types.
			Type tString = Type.GetType("System.String");
			Type tInt = Type.GetType("System.Int32");
			Type tDecimal = Type.GetType("System.Decimal");
			Type tDateTime = Type.GetType("System.DateTime");

			DataSet tempDataSet = new DataSet();
			DataTable tabResult = new DataTable("Result");
			DataTable tabItens = new DataTable("Detalhes");		
	
			tabResult.Columns.Add("Empresa", tString);
			tabResult.Columns.Add("TipoOperacao", tString);
			tabResult.Columns.Add("CFOP", tString);
			tabResult.Columns.Add("Destinatario", tString);
			tabResult.Columns.Add("EnderecoDestinatario", tString);
			tabResult.Columns.Add("CNPDestinatario", tString);
			tabResult.Columns.Add("InscEstadualDestinatario", tString);
			tabResult.Columns.Add("Numero", tInt);
			tabResult.Columns.Add("Serie", tString);
			tabResult.Columns.Add("DataEmissao", tDateTime);
			tabResult.Columns.Add("Pedido", tString);
			tabResult.Columns.Add("AgenteComercial", tString);
			tabResult.Columns.Add("CondicaoPagamento", tString);
			tabResult.Columns.Add("ValorTotalNota", tDecimal);
			tabResult.Columns.Add("ValorICMS", tDecimal);
			tabResult.Columns.Add("ValorIPI", tDecimal);
			tabResult.Columns.Add("ValorISS", tDecimal);
			tabResult.Columns.Add("ResponsavelFrete", tString);
			tabResult.Columns.Add("Transportador", tString);
			tabResult.Columns.Add("ValorFrete", tDecimal);
			tabResult.Columns.Add("Despesas", tString);
			tabResult.Columns.Add("MeioPagamento", tString);
			tabResult.Columns.Add("FiltroEmpresa", tString);
			tabItens.Columns.Add("NumItem", tInt);
			tabItens.Columns.Add("Quantidade", tDecimal);
			tabItens.Columns.Add("Unidade", tString);
			tabItens.Columns.Add("CodigoMaterial", tString);
			tabItens.Columns.Add("Descricao", tString);
			tabItens.Columns.Add("PrecoUnitario", tDecimal);
			tabItens.Columns.Add("PrecoTotal", tDecimal);
			tabItens.Columns.Add("TipoItem", tString);
			
			DataRow row = tabResult.NewRow();
			row.BeginEdit();
				row["FiltroEmpresa"] = nfs.EmpresaNota.Codigo;
				row["Empresa"] = nfs.EmpresaNota.Pessoa.Nome;
				row["TipoOperacao"] = nfs.TipoOperacaoNota.Descricao;
				row["CFOP"] = nfs.CfopNota.Codigo + " " + nfs.CfopNota.Descricao;
				// The recipient block takes the first party present: client, supplier, the other
				// supplier field, otherwise the destination company; name, formatted CNP, address
				// text and state registration all come from that same party.
				if (nfs.ClienteNota != null)
				{
					row["Destinatario"] = nfs.ClienteNota.PessoaCliente.Nome;
					row["CNPDestinatario"] = OfficeManager.ControleGn.ControleFormatos.MascararCPF_CNPJ(nfs.ClienteNota.PessoaCliente.CNP);
					row["EnderecoDestinatario"] = nfs.ClienteNota.PessoaCliente.EnderecoPessoa.ToString();
					row["InscEstadualDestinatario"] = nfs.ClienteNota.PessoaCliente.InscrEstadual;
				}
				else if (nfs.Fornecedor != null)
				{
					row["Destinatario"] = nfs.Fornecedor.PessoaCredor.Nome;
					row["CNPDestinatario"] = OfficeManager.ControleGn.ControleFormatos.MascararCPF_CNPJ(nfs.Fornecedor.PessoaCredor.CNP);
					row["EnderecoDestinatario"] = nfs.Fornecedor.PessoaCredor.EnderecoPessoa.ToString();
					row["InscEstadualDestinatario"] = nfs.Fornecedor.PessoaCredor.InscrEstadual;
				}
				else if (nfs.FornecedorNFE != null)
				{
					row["Destinatario"] = nfs.FornecedorNFE.PessoaCredor.Nome;
					row["CNPDestinatario"] = OfficeManager.ControleGn.ControleFormatos.MascararCPF_CNPJ(nfs.FornecedorNFE.PessoaCredor.CNP);
					row["EnderecoDestinatario"] = nfs.FornecedorNFE.PessoaCredor.EnderecoPessoa.ToString();
					row["InscEstadualDestinatario"] = nfs.FornecedorNFE.PessoaCredor.InscrEstadual;
				}
				else
				{
					row["Destinatario"] = nfs.EmpresaDestino.Pessoa.Nome;
					row["CNPDestinatario"] = OfficeManager.ControleGn.ControleFormatos.MascararCPF_CNPJ(nfs.EmpresaDestino.Pessoa.CNP);
					row["EnderecoDestinatario"] = nfs.EmpresaDestino.Pessoa.EnderecoPessoa.ToString();
					row["InscEstadualDestinatario"] = nfs.EmpresaDestino.Pessoa.InscrEstadual;
				}
				row["Numero"] = nfs.Numero;
				row["Serie"] = nfs.Serie;
				row["DataEmissao"] = nfs.DataEmissao.ToShortDateString();
				// The agent is optional; without one the column holds an empty string. The carrier
				// below is handled the same way.
				row["AgenteComercial"] = (nfs.AgenteComercialNota == null ? "" : nfs.AgenteComercialNota.CredorAgenteComercial.PessoaCredor.Nome);
				row["CondicaoPagamento"] = nfs.CondicaoPagamentoNota.Descricao;
				row["ValorTotalNota"] = nfs.ValorTotalNota;
				row["ValorICMS"] = nfs.ValorTotalICMS;
				row["ValorIPI"] = nfs.ValorTotalIPI;
				row["ValorISS"] = nfs.ValorTotalISS;
				row["ResponsavelFrete"] = nfs.ResponsavelFrete;
				row["Transportador"] = (nfs.TransportadorNota == null ? "" : nfs.TransportadorNota.PessoaCredor.Nome);
				row["ValorFrete"] = nfs.ValorFrete;
				row["Despesas"] = nfs.Despesas;
				row["MeioPagamento"] = nfs.MeioPagamentoNota.Descricao;
			row.EndEdit();
			tabResult.Rows.Add(row);

			// numItem keeps counting across both loops, so services continue after products: two
			// products and one service are numbered 1, 2 and 3.
			int numItem = 1;
			int cnt = nfs.NotaFiscalDoItem.ObjectsCount; //Quantidade de itens

			if (cnt > 0)
			{
				for (int i = 0; i < cnt; i++)
				{
					row = tabItens.NewRow();
					row.BeginEdit();
						row["NumItem"] = numItem++;
						row["Quantidade"] = nfs.NotaFiscalDoItem[i].Quantidade;
						row["Unidade"] = nfs.NotaFiscalDoItem[i].UnidadeItem.Codigo;
						// For products CodigoMaterial holds the material's AutoId, while for
						// services it holds the service's Codigo.
						row["CodigoMaterial"] = nfs.NotaFiscalDoItem[i].MaterialItem.AutoId;
						row["Descricao"] = nfs.NotaFiscalDoItem[i].MaterialItem.Abreviatura;
						row["PrecoUnitario"] = nfs.NotaFiscalDoItem[i].ValorUnitario;
						row["PrecoTotal"] = nfs.NotaFiscalDoItem[i].ValorTotal;
						row["TipoItem"] = "P";
					row.EndEdit();
					tabItens.Rows.Add(row);
				}
			}

			cnt = nfs.NotaFiscalDoItemServico.ObjectsCount; //Quantidade de itens

			if (cnt > 0)
			{
				for (int i = 0; i < cnt; i++)
				{
					row = tabItens.NewRow();
					row.BeginEdit();
						row["NumItem"] = numItem++;
						row["Quantidade"] = nfs.NotaFiscalDoItemServico[i].Quantidade;
						row["Unidade"] = nfs.NotaFiscalDoItemServico[i].UnidadeItem.Codigo;
						row["CodigoMaterial"] = nfs.NotaFiscalDoItemServico[i].ServicoItem.Codigo;
						row["Descricao"] = nfs.NotaFiscalDoItemServico[i].ServicoItem.Descricao;
						row["PrecoUnitario"] = nfs.NotaFiscalDoItemServico[i].ValorUnitario;
						row["PrecoTotal"] = nfs.NotaFiscalDoItemServico[i].ValorTotal;
						row["TipoItem"] = "S";
					row.EndEdit();
					tabItens.Rows.Add(row);
				}
			}

			tempDataSet.Tables.Add(tabResult);
			tempDataSet.Tables.Add(tabItens);

			return tempDataSet;
		}

		/// <summary>
		/// Builds the commission statement for sales agents of the current company. For each agent
		/// not marked SC it writes a header row, walks the loaded notes and, depending on
		/// baseCalculo and the agent's commission kind (V, R or B), writes detail rows while
		/// summing gross, ICMS, IPI and freight; it ends with a totals row holding commission, IRRF
		/// and the net to receive. IdNota and IdTotais carry the agent's AutoId so the layout can
		/// link detail and totals rows to the header. Throws when no detail row was produced.
		/// </summary>
		public DataSet AgenteComercial(DateTime dataInicio, DateTime dataFinal, int cliente, TelosArrayList tAgentesComerciais, decimal parImpostoRetidoNaFonte, string baseCalculo)
		{
			Empresa empresa = new Empresa(telosPb);
			// The company comes from the session value EmpresaCorrente; the sales configuration
			// and the whole limit table are loaded once and read for every item below.
			empresa.Codigo = Thread.Session.CustomValue["EmpresaCorrente"].ToString();
			empresa.Load();

			ConfiguracaoVendas configuracaoVendas = new ConfiguracaoVendas(telosPb);
			configuracaoVendas.EmpresaConfiguracao = empresa;
			configuracaoVendas.Load();

			Limites limites = new Limites(telosPb);
			limites.LoadSet();

			NotasFiscaisSaida notasFiscaisSaida = new NotasFiscaisSaida(telosPb);
			notasFiscaisSaida.FilterByEmpresaNota(empresa);
			AgentesComerciais agentesComerciais = new AgentesComerciais(telosPb);
			// An empty id list loads every agent.
			if (tAgentesComerciais.Count > 0)
			{
				agentesComerciais.FilterByAutoId(tAgentesComerciais);
			}
			agentesComerciais.LoadSet();
			// Notes are restricted to the loaded agents' set, and later matched to each agent by
			// AutoId.
			notasFiscaisSaida.FilterByAgenteComercialNota(agentesComerciais);
			// Emission dates bound the notes only for base V; bases R and B take every note of the
			// agents and apply their own criteria further down.
			if (baseCalculo.Equals("V"))
			{
				if (!dataInicio.Equals(DateTime.MinValue))
				{
					notasFiscaisSaida.FilterByDataEmissao(">=", dataInicio);
				}
				if (!dataFinal.Equals(DateTime.MinValue))
				{
					notasFiscaisSaida.FilterByDataEmissao("<=", dataFinal);
				}
			}
			// A nonzero client id restricts notes to that client; the client is loaded before
			// being used as the filter value.
			if (cliente != 0)
			{
				Cliente c = new Cliente(telosPb);
				c.AutoId = cliente;
				c.Load();
				notasFiscaisSaida.FilterByClienteNota(c);
			}
			notasFiscaisSaida.LoadSet();

			DataSet ds = new DataSet();

			PelsaZa.SGE.ControleSv.ControleEmpresa ce = new PelsaZa.SGE.ControleSv.ControleEmpresa (telosPb);
			// The company logo table is appended to the returned DataSet unchanged.
			DataTable dtlogotipo = ce.ObterLogotipo(ce.EmpresaCorrente);

			DataTable dtCabecalho = new DataTable("Cabecalho");
			dtCabecalho.Columns.Add("AgenteComercial");
			dtCabecalho.Columns.Add("Periodo");
			dtCabecalho.Columns.Add("idNota");

			DataTable table = new DataTable("Result");
			table.Columns.Add(FORNECEDOR_SERVICOS_NUMERO_NFS);
			table.Columns.Add("IPI");
			table.Columns.Add("ICMS");
			table.Columns.Add("Tons");
			table.Columns.Add("TipoQuitacao");
			table.Columns.Add("DataEmissao");
			table.Columns.Add("ValorTotalNFS");
			table.Columns.Add("Firmas");
			table.Columns.Add("Fretes");
			table.Columns.Add("IdNota");			
			//Coluna que sera utilizada para imprimir no relatorio o valor do Desconto do IRRF
			table.Columns.Add("DescontoIRRF");
			
			//Coluna para vincular os dados de totais com o agente comercial ao qual pertence!
			table.Columns.Add("IdTotais");
			
			DataTable tableTotais = new DataTable("Totais");
			tableTotais.Columns.Add("ICMS");
			tableTotais.Columns.Add("TotalBruto");
			tableTotais.Columns.Add("TotalLiquido");
			tableTotais.Columns.Add("Comissao");
			tableTotais.Columns.Add("IRRF");
			tableTotais.Columns.Add("LiquidoAReceber");
			tableTotais.Columns.Add("IdTotais");
			tableTotais.Columns.Add("ComissaoAgente");
			tableTotais.Columns.Add("TotalIPI");
			tableTotais.Columns.Add("TotalICMS");
			tableTotais.Columns.Add("TotalFrete");
			foreach(AgenteComercial agente in agentesComerciais)
			{
				decimal IRRF = 0;
				decimal valorTotalICMS = 0;
				decimal valorTotal = 0;
				decimal valorTotalNotaFrete = 0;
				decimal valorTotalLiquido = 0;
				decimal exTons = 0;
				decimal valorComissao = 0;
				decimal exTotalIPI = 0;
				decimal comissaoCalculo = 0;
				decimal baseComissao = 0;

				// Agents whose commission kind is SC get no header, no detail and no totals row.
				if(!agente.ComissaoAgenteComercial.Equals("SC"))
				{
					DataRow rowCabecalho = dtCabecalho.NewRow();
					dtCabecalho.Rows.Add(rowCabecalho);
					rowCabecalho["AgenteComercial"] = agente.Descricao;
					// The period text uses both arguments as given, in the culture's short date
					// format.
					rowCabecalho["Periodo"] = dataInicio.ToString("d") + " a " + dataFinal.ToString("d");
					rowCabecalho["idNota"] = agente.AutoId;
					
				
					if(notasFiscaisSaida.ObjectsCount > 0)
					{		
						// Before each agent's pass, the set's cursor is put back on the first note
						// whenever it is not already there.
						if(notasFiscaisSaida[0].AutoId != notasFiscaisSaida.CurrentObject.AutoId)
						{
							notasFiscaisSaida.MoveFirst();
						}

						foreach(NotaFiscalSaida nota in notasFiscaisSaida)
						{
							// Cancelled notes and notes belonging to other agents are passed over
							// for this agent.
							if (nota.Cancelada == false)
							{
								if (nota.AgenteComercialNota.AutoId == agente.AutoId)
								{
									// Base V: a note counts in full when both the agent's kind and
									// the requested base are V and the note's operation type is
									// flagged S for commission.
									if (agente.ComissaoAgenteComercial.Equals("V") &&
										nota.TipoOperacaoNota.Comissao == "S" && baseCalculo.Equals("V"))
									{
										DataRow row = table.NewRow();
										row[FORNECEDOR_SERVICOS_NUMERO_NFS] = nota.Numero;
										row["DataEmissao"] = nota.DataEmissao.ToShortDateString();
										row["TipoQuitacao"] = "Total";
										row["IPI"] = nota.ValorTotalIPI;
										row["ICMS"] = nota.ValorTotalICMS;
										row["Firmas"] = nota.ClienteNota.PessoaCliente.Nome;
										row["ValorTotalNFS"] = nota.ValorTotalNota;
										row["Fretes"] = nota.ValorFrete;
										row["IdNota"] = agente.AutoId;
										row["IdTotais"] = agente.AutoId;
										// DescontoIRRF shows the withholding rate as a percentage:
										// 0.015 becomes 1.5.
										row["DescontoIRRF"] = parImpostoRetidoNaFonte*100;

										valorTotalICMS += nota.ValorTotalICMS;
										valorTotal += nota.ValorTotalNota;
										// valorTotal and valorTotalLiquido receive the same
										// amounts in every branch; the deductions are applied only
										// when baseComissao is computed after the loop.
										valorTotalLiquido += nota.ValorTotalNota;
										valorTotalNotaFrete += nota.ValorFrete;
										exTotalIPI += nota.ValorTotalIPI;

										// Product items are loaded per note to sum the quantity
										// into Tons and, when the budget price table is in use, to
										// compute commission item by item.
										ItensNFSProduto notaFiscalDoItem = new ItensNFSProduto(telosPb);
										notaFiscalDoItem.FilterByNFSItem(nota);
										notaFiscalDoItem.LoadSet();
										// exTons restarts for each note, so Tons is the quantity
										// of that note alone.
										exTons = 0;

										foreach (ItemNFSProduto item in notaFiscalDoItem)
										{
											exTons += item.Quantidade;
											// Per-item commission accrues only when the budget
											// price table is in use; otherwise commission is
											// computed once from the totals after the loop.
											if (configuracaoVendas.UsarTabelaPrecoOrcamento)
											{
												// Clients of the wholesale category named in the
												// configuration use the limit table: every limit
												// whose range holds the item quantity adds its own
												// share, and a quantity outside every range adds
												// nothing.
												if (nota.ClienteNota.CategoriaClienteCliente.Codigo.Equals(configuracaoVendas.CategoriaClienteAtacadista.Codigo))
												{
													foreach (Limite limite in limites)
													{
														// A limit row applies when the quantity is at or
														// above its lower bound and at or below its upper
														// bound.
														if (item.Quantidade >= limite.LimiteInferior && item.Quantidade <= limite.LimiteSuperior)
														{
															// Per-item commission is the rate times the item
															// total less the apportioned freight, ICMS and IPI
															// of that item. Example: 0.04 × (1000 − (20 + 120 +
															// 50)) = 32.4.
															valorComissao += limite.PercComissao * (item.ValorTotal - (item.ValorRateadoFrete + item.ValorICMS + item.ValorIPI));
														}
													}
												}
												else
												{
													// Other clients use the agent's product rate on the
													// same per-item net value, item total less
													// apportioned freight, ICMS and IPI.
													valorComissao += (item.ValorTotal - (item.ValorRateadoFrete + item.ValorICMS + item.ValorIPI)) * agente.PercComissaoProdutos;
												}
											}
										}
										
										row["Tons"] = exTons;

										table.Rows.Add(row);
									}
									// Preenchimento de dados de NFs com recebimentos creditados no período
									if (baseCalculo.Equals("R") && agente.ComissaoAgenteComercial.Equals("R"))
									{
										// Base R: counts receipts on the note's receivables whose
										// write-off falls within the period by credit date; the
										// write-offs are queried once per note, and a
										// DateTime.MinValue bound leaves that side open.
										DocumentosBaixas documentosBaixas = new DocumentosBaixas(telosPb);

										if (!dataInicio.Equals(DateTime.MinValue))
										{
											documentosBaixas.FilterByDataCredito(">=", dataInicio);
										}
										if (!dataFinal.Equals(DateTime.MinValue))
										{
											documentosBaixas.FilterByDataCredito("<=", dataFinal);
										}

										documentosBaixas.LoadSet();

										DocumentosReceberNFS documentosReceberNFS = new DocumentosReceberNFS(telosPb);
										// Receivable documents generated from this note, each
										// checked below before its receipts are read.
										documentosReceberNFS.FilterByNFSOrigem(nota);
										documentosReceberNFS.LoadSet();
										foreach (DocumentoReceberNFS documentoReceberNFS in documentosReceberNFS)
										{
											// A document is used only when its client's name
											// equals the note client's name, it points back to a
											// note with the same number, it exists, and its status
											// code is not C.
											if (documentoReceberNFS.DocReceber.ClienteDocumento.PessoaCliente.Nome.Equals(nota.ClienteNota.PessoaCliente.Nome))
											{
												if (documentoReceberNFS.NFSOrigem.Numero.Equals(nota.Numero) && documentoReceberNFS.DocReceber.Exists() && !documentoReceberNFS.DocReceber.StatusDocumento.Codigo.Equals("C"))
												{
													Recebimentos recebimentos = new Recebimentos(telosPb);
													recebimentos.FilterByDocumentoReceberRecebimento(documentoReceberNFS.DocReceber);
													// Receipts are narrowed both to this document and to
													// the write-offs loaded for the period.
													recebimentos.FilterByDocumentoBaixaRecebimento(documentosBaixas);
													recebimentos.LoadSet();

													foreach (Recebimento recebimento in recebimentos)
													{

														// The commission flag of the note's operation type
														// is tested per receipt; unflagged notes add no row
														// and no totals.
														if (nota.TipoOperacaoNota.Comissao == "S")
														{
															// ICMS and IPI are apportioned by the share
															// received: a note with total 1000 and ICMS 180 that
															// receives 500 gives 90 ICMS for this row. A note
															// whose total is zero makes this decimal division
															// throw.
															decimal icms = nota.ValorTotalICMS * recebimento.ValorRecebidoRecebimento / nota.ValorTotalNota;
															decimal ipi = nota.ValorTotalIPI * recebimento.ValorRecebidoRecebimento / nota.ValorTotalNota;
															// Freight is not apportioned; each receipt row
															// carries the note's full freight value.
															decimal valorfrete = nota.ValorFrete;

															DataRow row = table.NewRow();
															// Receipt rows show the receivable document's number
															// in place of the note number, and ValorTotalNFS is
															// the amount received.
															row[FORNECEDOR_SERVICOS_NUMERO_NFS] = documentoReceberNFS.DocReceber.NumeroDocumento;
															row["DataEmissao"] = nota.DataEmissao.ToShortDateString();
															row["TipoQuitacao"] = "Parcial";
															row["IPI"] = ipi;
															row["ICMS"] = icms;
															row["Firmas"] = nota.ClienteNota.PessoaCliente.Nome;
															row["ValorTotalNFS"] = recebimento.ValorRecebidoRecebimento;
															row["Fretes"] = valorfrete;
															row["IdNota"] = agente.AutoId;
															row["IdTotais"] = agente.AutoId;
															row["DescontoIRRF"] = parImpostoRetidoNaFonte*100;

															valorTotal += recebimento.ValorRecebidoRecebimento;
															valorTotalICMS += icms;
															valorTotalLiquido += recebimento.ValorRecebidoRecebimento;
															valorTotalNotaFrete += valorfrete;
															exTotalIPI += ipi;

															ItensNFSProduto notaFiscalDoItem = new ItensNFSProduto(telosPb);
															notaFiscalDoItem.FilterByNFSItem(nota);
															notaFiscalDoItem.LoadSet();
															exTons = 0;

															foreach (ItemNFSProduto item in notaFiscalDoItem)
															{
																exTons += item.Quantidade;
																if (configuracaoVendas.UsarTabelaPrecoOrcamento)
																{
																	if (nota.ClienteNota.CategoriaClienteCliente.Codigo.Equals(configuracaoVendas.CategoriaClienteAtacadista.Codigo))
																	{
																		foreach (Limite limite in limites)
																		{
																			if (item.Quantidade >= limite.LimiteInferior && item.Quantidade <= limite.LimiteSuperior)
																			{
																				valorComissao += limite.PercComissao * (item.ValorTotal - (item.ValorRateadoFrete + item.ValorICMS + item.ValorIPI));
																			}
																		}
																	}
																	else
																	{
																		valorComissao += (item.ValorTotal - (item.ValorRateadoFrete + item.ValorICMS + item.ValorIPI)) * agente.PercComissaoProdutos;
																	}
																}
															}
															row["Tons"] = exTons;

															table.Rows.Add(row);
														}
													}
												}
											}
										}
									}
									// Preenchimento de dados de NFs que possuem CRs (baixados) associados...
									if (baseCalculo.Equals("B") && agente.ComissaoAgenteComercial.Equals("B"))
									{
										// Base B: a note counts once the receipts on its fully
										// paid receivables add up to exactly its total.
										DocumentosReceberNFS documentosReceberNFS = new DocumentosReceberNFS(telosPb);
										documentosReceberNFS.FilterByNFSOrigem(nota);
										documentosReceberNFS.LoadSet();

										// The running sum spans every receipt of every qualifying
										// document of this note.
										decimal valorRecebidoRecebimentoPorNFS = 0;

										foreach (DocumentoReceberNFS documentoReceberNFS in documentosReceberNFS)
										{
											// Only documents whose value equals the principal
											// received, and whose client name matches the note's
											// client, are considered.
											if (documentoReceberNFS.DocReceber.ValorDocumentoReceber == documentoReceberNFS.DocReceber.TotalPrincipalRecebido && documentoReceberNFS.DocReceber.ClienteDocumento.PessoaCliente.Nome.Equals(nota.ClienteNota.PessoaCliente.Nome))
											{

												if (documentoReceberNFS.NFSOrigem.Numero.Equals(nota.Numero) && documentoReceberNFS.DocReceber.Exists() && !documentoReceberNFS.DocReceber.StatusDocumento.Codigo.Equals("C"))
												{
													Recebimentos recebimentos = new Recebimentos(telosPb);
													recebimentos.FilterByDocumentoReceberRecebimento(documentoReceberNFS.DocReceber);
													recebimentos.LoadSet();

													foreach (Recebimento recebimento in recebimentos)
													{

														valorRecebidoRecebimentoPorNFS += recebimento.ValorRecebidoRecebimento;

														// A row is written at the receipt that brings the
														// running sum exactly to the note total: receipts of
														// 400 and 600 on a 1000 note write it on the second;
														// if the sum passes the total without equalling it
														// or never reaches it, no row is written.
														if (nota.TipoOperacaoNota.Comissao == "S" && nota.ValorTotalNota == valorRecebidoRecebimentoPorNFS)
														{
															DataRow row = table.NewRow();
															row[FORNECEDOR_SERVICOS_NUMERO_NFS] = nota.Numero;
															row["DataEmissao"] = nota.DataEmissao.ToShortDateString(); ;
															row["TipoQuitacao"] = "Parcial";
															row["IPI"] = nota.ValorTotalIPI;
															row["ICMS"] = nota.ValorTotalICMS;
															row["Firmas"] = nota.ClienteNota.PessoaCliente.Nome;
															row["ValorTotalNFS"] = nota.ValorTotalNota;
															row["Fretes"] = nota.ValorFrete;
															row["IdNota"] = agente.AutoId;
															row["IdTotais"] = agente.AutoId;
															row["DescontoIRRF"] = parImpostoRetidoNaFonte*100;

															valorTotalICMS += nota.ValorTotalICMS;
															valorTotal += nota.ValorTotalNota;
															valorTotalLiquido += nota.ValorTotalNota;
															valorTotalNotaFrete += nota.ValorFrete;
															exTotalIPI += nota.ValorTotalIPI;

															ItensNFSProduto notaFiscalDoItem = new ItensNFSProduto(telosPb);
															notaFiscalDoItem.FilterByNFSItem(nota);
															notaFiscalDoItem.LoadSet();
															exTons = 0;

															foreach (ItemNFSProduto item in notaFiscalDoItem)
															{
																exTons += item.Quantidade;
																if (configuracaoVendas.UsarTabelaPrecoOrcamento)
																{
																	if (nota.ClienteNota.CategoriaClienteCliente.Codigo.Equals(configuracaoVendas.CategoriaClienteAtacadista.Codigo))
																	{
																		foreach (Limite limite in limites)
																		{
																			if (item.Quantidade >= limite.LimiteInferior && item.Quantidade <= limite.LimiteSuperior)
																			{
																				valorComissao += limite.PercComissao * (item.ValorTotal - (item.ValorRateadoFrete + item.ValorICMS + item.ValorIPI));
																			}
																		}
																	}
																	else
																	{
																		valorComissao += (item.ValorTotal - (item.ValorRateadoFrete + item.ValorICMS + item.ValorIPI)) * agente.PercComissaoProdutos;
																	}
																}
															}
															row["Tons"] = exTons;

															table.Rows.Add(row);
														}
													}
												}
											}
										}
									}
								}
							}
						}

						// The commission base is the net amount less freight, ICMS and IPI: 5000 −
						// (200 + 600 + 300) = 3900.
						baseComissao = valorTotalLiquido - (valorTotalNotaFrete + valorTotalICMS + exTotalIPI);

						// With the budget price table the per-item sum is used as is; otherwise
						// base times the agent's rate, 3900 × 0.03 = 117.
						if (configuracaoVendas.UsarTabelaPrecoOrcamento)
						{
							comissaoCalculo = valorComissao;
						}
						else
						{
							comissaoCalculo = baseComissao * agente.PercComissaoProdutos;
						}
						// IRRF is the withholding rate applied to the commission and the net is
						// what remains: 117 × 0.015 = 1.755, leaving 115.245.
						IRRF = comissaoCalculo * parImpostoRetidoNaFonte;
						decimal valorLiquidoReceber = comissaoCalculo - IRRF;

						// A totals row is written for each non-SC agent whenever any note was
						// loaded, even if none of its notes qualified; every value is then zero.
						DataRow rowTotais = tableTotais.NewRow();
						tableTotais.Rows.Add(rowTotais);
						rowTotais["ICMS"] = valorTotalICMS;
						rowTotais["TotalBruto"] = valorTotal;
						// TotalLiquido holds the commission base after deductions, not the
						// undeducted valorTotalLiquido.
						rowTotais["TotalLiquido"] = baseComissao;
						rowTotais["TotalIPI"] = exTotalIPI;
						rowTotais["TotalICMS"] = valorTotalICMS;
						rowTotais["TotalFrete"] = valorTotalNotaFrete;
						rowTotais["Comissao"] = comissaoCalculo;
						if (configuracaoVendas.UsarTabelaPrecoOrcamento)
						{
							//só assinala 0, para indicar que utilizará, para fins de comissão tabelas!
							rowTotais["ComissaoAgente"] = 0;
						}
						else
						{
							rowTotais["ComissaoAgente"] = agente.PercComissaoProdutos * 100;
						}
						rowTotais["IRRF"] = IRRF;
						rowTotais["LiquidoAReceber"] = valorLiquidoReceber;
						rowTotais["IdTotais"] = agente.AutoId;
					}
				}
			}

			// Throws when no detail row exists, even if header and totals rows were written; Raise
			// records the error on the thread and the exception carries its full description.
			if (table.Rows.Count < 1)
			{
				this.Thread.Exception.Raise("c-NotasFiscaisSv", 17, "Nenhum agente comercial com direito a comissão");
				throw new Exception(this.Thread.Exception.FullDescription);
			}

			ds.Tables.Add(table);
			ds.Tables.Add(dtCabecalho);
			ds.Tables.Add(tableTotais);
			ds.Tables.Add(dtlogotipo);

			// Faturamento
			return ds;
		}

		/// <summary>
		/// Lists item-level billing of the current company's outgoing notes whose operation type is
		/// characterised as S, one row per product item, each classified as internal or external
		/// market. Dates, client, domestic or foreign clients, CFOP, order, group and material
		/// narrow first the notes and then their items. verificacaoUnidade receives a warning when
		/// the loaded items use more than one unit and stays empty otherwise.
		/// </summary>
		public DataSet ObterDadosFaturamentoSaidaPorMercado(DateTime dataInicial, DateTime dataFinal, GrupoMateriais grupoMateriais, Material material, Cliente cliente, CFOp cfop, string internoExterno, out string verificacaoUnidade, int parPedido)
		{
			verificacaoUnidade = "";

            TiposOperacoesNF tiposOperacao = new TiposOperacoesNF(telosPb);
            // Adiciona o filtro de característica de venda "Saída"
            tiposOperacao.FilterByCaracterizaVenda("S");


            NotasFiscaisSaida nfs = new NotasFiscaisSaida(telosPb);
			
			PelsaZa.SGE.ControleSv.ControleEmpresa controleEmpresa = new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb);
			nfs.FilterByEmpresaNota(controleEmpresa.EmpresaCorrente);
            nfs.FilterByTipoOperacaoNota(tiposOperacao);

            // Keeps notes whose cancelled flag is false or null.
            nfs.FilterByCancelada(0, "", 1, "=", false, 0);
            nfs.FilterByCancelada(0, "OR", 0, "=", null, 1);


			if (dataInicial > DateTime.MinValue)
			{
				nfs.FilterByDataEmissao(">=", dataInicial);
			}
			if (dataFinal > DateTime.MinValue)
			{
				nfs.FilterByDataEmissao("<=", dataFinal);
			}

			// E keeps clients whose address country name does not contain Brasil, any other
			// non-empty value those whose name contains it; an optional client id is applied to
			// the same client set. With an empty value only the client filter applies.
			if (!internoExterno.Equals(""))
			{
				Clientes clientes = new Clientes(telosPb);
				if (cliente != null)
				{
					clientes.FilterByAutoId(cliente.AutoId);
				}
				OfficeManager.Entidade.Paises paises = new OfficeManager.Entidade.Paises(telosPb);
				OfficeManager.Entidade.Pessoas pessoas = new OfficeManager.Entidade.Pessoas(telosPb);
				OfficeManager.Entidade.Enderecos enderecos = new OfficeManager.Entidade.Enderecos(telosPb);
				OfficeManager.Entidade.Estados estados = new OfficeManager.Entidade.Estados(telosPb);

				if (internoExterno.Equals("E"))
				{
					paises.FilterByNome("not like", "%Brasil%");
				}
				else
				{
					paises.FilterByNome("like", "%Brasil%");
				}

				estados.FilterByPaisEstado(paises);
				enderecos.FilterByPaisEndereco(paises);
				pessoas.FilterByEnderecoPessoa(enderecos);
				clientes.FilterByPessoaCliente(pessoas);
				nfs.FilterByClienteNota(clientes);
			}
			else
			{
				if (cliente != null)
				{
					nfs.FilterByClienteNota(cliente);
				}
			}

			if(cfop != null)
			{
				nfs.FilterByCfopNota(cfop);
			}

			ItensNFSProduto itens = new ItensNFSProduto(telosPb);
			// Items follow the filtered notes through the notes' query; an order id then keeps
			// only items originating from that order.
			itens.FilterByNFSItem(nfs);
			
			if(parPedido > 0)
			{
				itens.FilterByPedidoOrigem(parPedido);
			}

			if(grupoMateriais != null)
			{
				GruposMateriais gruposMateriais = new GruposMateriais(telosPb);
				// The trailing % makes the structure match a prefix, so the chosen group and every
				// group whose structure code starts with it are included.
				gruposMateriais.FilterByEstrutura(grupoMateriais.Estrutura + "%");
				Materiais materiais = new Materiais(telosPb);
				materiais.FilterByGrupo(gruposMateriais);
				// A material inside the group narrows further; a material outside it leaves no
				// items.
				if (material != null)
				{
					materiais.FilterByAutoId(material.AutoId);
				}
				itens.FilterByMaterialItem(materiais);
			}
			else if(material != null)
			{
				itens.FilterByMaterialItem(material);
			}
			else
			{
				// Without a group or material only items that have a material are kept, since the
				// rows read the material description.
				itens.FilterByMaterialItem("!=", (Material)null);
			}

			itens.LoadSet();


			DataTable tableTemp;
			int idUnidadeReferencia = 0;
			tableTemp = this.DefinirTabelaFaturamentoSaidaPorMercado();
			foreach (ItemNFSProduto item in itens)
			{
				// The first item's unit becomes the reference; any later item with another unit
				// sets the warning, but every item is still listed.
				if (idUnidadeReferencia == 0)
				{
					idUnidadeReferencia = item.UnidadeItem.AutoID;
				}
				if (item.UnidadeItem.AutoID != idUnidadeReferencia)
				{
					verificacaoUnidade = "Atenção! Há itens com unidades diferentes. Verifique seus filtros.";
				}

				DataRow newRow = tableTemp.NewRow();
				newRow["DataEmissao"] = item.NFSItem.DataEmissao;
				newRow["BaseCalculo"] = item.BaseCalculoICMS;
				// The client column prefers the razão social and falls back to the person's name
				// when it is empty.
				if (!item.NFSItem.ClienteNota.PessoaCliente.RazaoSocial.Equals(null) && !item.NFSItem.ClienteNota.PessoaCliente.RazaoSocial.Equals(""))
				{
					newRow["Cliente"] = item.NFSItem.ClienteNota.PessoaCliente.RazaoSocial;
				}
				else
				{
					newRow["Cliente"] = item.NFSItem.ClienteNota.PessoaCliente.Nome;
				}
				newRow["Quantidade"] = item.Quantidade;
				// The row total adds the item's IPI to its value: 1000 plus 50 of IPI gives 1050.
				newRow["ValorTotalNFS"] = item.ValorTotal + item.ValorIPI;
				newRow["Transportador"] = item.NFSItem.TransportadorNome;
				// Freight is the share apportioned to this item, not the note's whole freight.
				newRow["ValorFrete"] = item.ValorRateadoFrete;
				newRow["ValorICMS"] = item.ValorICMS;
				newRow["ValorIPI"] = item.ValorIPI;
				newRow["Material"] = item.MaterialItem.Descricao;
				newRow["NumeroNF"] = item.NFSItem.Numero;
				// Mercado Interno only when the client's address country, lowercased, is exactly
				// brasil, and the UF is then the state name; every other item is Mercado Externo
				// with an empty UF.
				if (item.NFSItem.ClienteNota != null && item.NFSItem.ClienteNota.PessoaCliente.EnderecoPessoa.PaisEndereco.Nome.ToLower().Equals("brasil"))
				{
					newRow["Mercado"] = "Mercado Interno";
					newRow["UF"] = item.NFSItem.ClienteNota.PessoaCliente.EnderecoPessoa.EstadoEndereco.Nome;
				}
				else
				{
					newRow["Mercado"] = "Mercado Externo";
					newRow["UF"] = "";
				}
				tableTemp.Rows.Add(newRow);
			}

			DataSet retDS = new DataSet();
			retDS.Tables.Add(tableTemp);

			return retDS;
		}

		/// <summary>
		/// Schema of the billing-by-market table; the row code writes by literal names equal to
		/// these constants' values, so the two must change together.
		/// </summary>
		private DataTable DefinirTabelaFaturamentoSaidaPorMercado()
		{
			DataTable dt = new DataTable("Result");

			dt.Columns.Add(FATURAMENTO_POR_MERCADO_CLIENTE, Type.GetType("System.String"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_QUANTIDADE, Type.GetType("System.Decimal"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_BASE_CALCULO, Type.GetType("System.Decimal"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_VALOR_ICMS, Type.GetType("System.Decimal"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_VALOR_IPI, Type.GetType("System.Decimal"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_VALOR_FRETE, Type.GetType("System.Decimal"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_TRANSPORTADOR, Type.GetType("System.String"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_TOTAL_NFS, Type.GetType("System.Decimal"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_MERCADO, Type.GetType("System.String"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_NUMERO_NF, Type.GetType("System.String"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_MATERIAL, Type.GetType("System.String"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_DATA_EMISSAO, Type.GetType("System.DateTime"));
			dt.Columns.Add(FATURAMENTO_POR_MERCADO_UF, Type.GetType("System.String"));
			return dt;
		}

		/// <summary>
		/// Lists notes with a carrier for follow-up, one row per note, with a registered carrier or
		/// a free-text carrier name required.
		/// </summary>
		public DataSet ObterDadosAcompanhamentoFornecedorServicos(DateTime dataInicial, DateTime dataFinal, string responsavelFrete)
		{
			NotasFiscaisSaida nfs = new NotasFiscaisSaida(telosPb);
			
			if (dataInicial > DateTime.MinValue)
			{
				nfs.FilterByDataEmissao(">=", dataInicial);
			}
			if (dataFinal > DateTime.MinValue)
			{
				nfs.FilterByDataEmissao("<=", dataFinal);
			}
			if (!responsavelFrete.Equals(""))
			{
				nfs.FilterByResponsavelFrete(responsavelFrete);
			}
			// The two calls admit notes that reference a carrier or, failing that, have a non-null
			// carrier name.
			nfs.FilterByTransportadorNota(0, "", 1, "!=", (Credor)null, 0);
			nfs.FilterByTransportadorNome(0, "OR", 0, "!=", null, 1);

			nfs.LoadSet();

			DataTable tableTemp;
			tableTemp = this.DefinirTabelaAcompanhamentoFornecedorServicos();
			foreach (NotaFiscalSaida nota in nfs)
			{
				DataRow newRow = tableTemp.NewRow();
				newRow[FORNECEDOR_SERVICOS_NUMERO_NFS] = nota.Numero;
				newRow["DataEmissao"] = nota.DataEmissao;
				// A registered carrier gives name and code; otherwise the free-text name is used
				// and the code reads n/d.
				if (nota.TransportadorNota != null)
				{
					newRow[FORNECEDOR_SERVICOS_NOME] = nota.TransportadorNota.PessoaCredor.Nome;
					newRow[FORNECEDOR_SERVICOS_CODIGO] = nota.TransportadorNota.Codigo;
				}
				else
				{
					newRow[FORNECEDOR_SERVICOS_NOME] = nota.TransportadorNome;
					newRow[FORNECEDOR_SERVICOS_CODIGO] = "n/d";
				}
				tableTemp.Rows.Add(newRow);
			}

			DataSet retDS = new DataSet();
			retDS.Tables.Add(tableTemp);

			return retDS;
		}

		/// <summary>
		/// Schema of the carrier follow-up table; the note number column is Int32 and the date
		/// keeps its time part.
		/// </summary>
		private DataTable DefinirTabelaAcompanhamentoFornecedorServicos()
		{
			DataTable dt = new DataTable("Result");
			dt.Columns.Add(FORNECEDOR_SERVICOS_NOME, Type.GetType("System.String"));
			dt.Columns.Add(FORNECEDOR_SERVICOS_CODIGO, Type.GetType("System.String"));
			dt.Columns.Add(FORNECEDOR_SERVICOS_NUMERO_NFS, Type.GetType("System.Int32"));
			dt.Columns.Add(FORNECEDOR_SERVICOS_DATA_EMISSAO_NFS, Type.GetType("System.DateTime"));
			return dt;
		}

		/// <summary>
		/// Lists the current company's outgoing notes with the receivable documents generated from
		/// them. N lists from the note side, one row per linked document or one row with a blank
		/// relation for a note with none; F and every other value list from the document side, only
		/// documents of type FT or DP respectively, naming the note as the relation. Throws when no
		/// row results.
		/// </summary>
		public DataSet ConsultarDocumentosInterRelacionados(int parNumeroDocumento, DateTime parDataInicial, DateTime parDataFinal, string parTipoDocumento, int parCliente)
		{
			DataSet ds = new DataSet();
			
			PelsaZa.SGE.ControleSv.ControleEmpresa ce = new PelsaZa.SGE.ControleSv.ControleEmpresa (telosPb);
			DataTable dtlogotipo = ce.ObterLogotipo(ce.EmpresaCorrente);

			// The company table holds one row; IdEmpresa 1 on it and on every Result row is a
			// constant key that joins the two tables in the layout.
			DataTable dtPeriodo = new DataTable("Empresa");
			dtPeriodo.Columns.Add("NomeEmpresa");
			dtPeriodo.Columns.Add("InscrEst");
			dtPeriodo.Columns.Add("CNPJ");
			dtPeriodo.Columns.Add("Periodo");
			dtPeriodo.Columns.Add("IdEmpresa");

			DataTable tabela = new DataTable("Result");
			tabela.Columns.Add("IdEmpresa");
			tabela.Columns.Add("DataEmissao");
			tabela.Columns.Add("NomeDocumento");
			tabela.Columns.Add("NumDocumento");
			tabela.Columns.Add("DescDocumento");
			tabela.Columns.Add("NumRelacionamento");
			tabela.Columns.Add("DescRelacionamento");
			tabela.Columns.Add("Cliente");
			
			DataRow rowPeriodo;
			Empresa emp = new Empresa(telosPb);
			emp.Codigo = Thread.Session.CustomValue["EmpresaCorrente"].ToString();
			emp.Load();

			rowPeriodo = dtPeriodo.NewRow();
			rowPeriodo["IdEmpresa"] = 1;
			rowPeriodo["NomeEmpresa"] = emp.Pessoa.Nome;
			rowPeriodo["InscrEst"] = emp.Pessoa.InscrEstadual;
			rowPeriodo["CNPJ"] = emp.Pessoa.CNP;
			// The period shows both dates as given, in short date format, even when one is
			// DateTime.MinValue.
			rowPeriodo["Periodo"] = parDataInicial.ToString("d") + " a " + parDataFinal.ToString("d");
			dtPeriodo.Rows.Add(rowPeriodo); 

			NotasFiscaisSaida ns = new NotasFiscaisSaida(telosPb);
			ns.FilterByEmpresaNota(emp);

			if (parDataInicial != DateTime.MinValue)
			{
				ns.FilterByDataEmissao(">=", parDataInicial);
			}
			if (parDataFinal != DateTime.MinValue)
			{
				ns.FilterByDataEmissao("<=", parDataFinal);
			}
			if(parCliente > 0)
			{
				Cliente c = new Cliente(telosPb);
				c.AutoId = parCliente;
				c.Load();
				ns.FilterByClienteNota(c);
			}
			if(parNumeroDocumento > 0)
			{
				ns.FilterByNumero(parNumeroDocumento);
			}
			ns.LoadSet();

			if(parTipoDocumento.Equals("N"))
			{
				// Each note's receivables are queried separately, one query per loaded note.
				foreach (NotaFiscalSaida nf in ns)
				{
					DocumentosReceberNFS drn = new DocumentosReceberNFS(telosPb);
					drn.FilterByNFSOrigem(nf);
					drn.LoadSet();
					if(drn.HasObjects)
					{
						foreach(DocumentoReceberNFS item in drn)
						{
							rowPeriodo = tabela.NewRow();
							rowPeriodo["IdEmpresa"] = 1;
							rowPeriodo["DataEmissao"] = nf.DataEmissao.ToShortDateString();
							rowPeriodo["NomeDocumento"] = "NF";
							rowPeriodo["NumDocumento"] = nf.Numero;
							rowPeriodo["DescDocumento"] = "Nota Fiscal";
							rowPeriodo["NumRelacionamento"] = item.DocReceber.NumeroDocumento;
							rowPeriodo["DescRelacionamento"] = item.DocReceber.TipoDocumentoDocumento.Descricao;
							rowPeriodo["Cliente"] = nf.ClienteNota.PessoaCliente.Nome;
							tabela.Rows.Add(rowPeriodo);
						}
					}
					else
					{
						rowPeriodo = tabela.NewRow();
						rowPeriodo["IdEmpresa"] = 1;
						rowPeriodo["DataEmissao"] = nf.DataEmissao.ToShortDateString();
						rowPeriodo["NomeDocumento"] = "NF";
						rowPeriodo["NumDocumento"] = nf.Numero;
						rowPeriodo["DescDocumento"] = "Nota Fiscal";
						rowPeriodo["NumRelacionamento"] = "";
						rowPeriodo["DescRelacionamento"] = "";
						rowPeriodo["Cliente"] = nf.ClienteNota.PessoaCliente.Nome;
						tabela.Rows.Add(rowPeriodo);
					}
				}
			}

			else if(parTipoDocumento.Equals("F"))
			{	
				// The FT type is loaded first so its code can be compared with each document's
				// type code.
				TiposDocumentos tf = new TiposDocumentos(telosPb);			
				tf.FilterByCodigo("FT");
				tf.LoadSet();
				foreach (NotaFiscalSaida nf in ns)
				{
					DocumentosReceberNFS drn = new DocumentosReceberNFS(telosPb);
					drn.FilterByNFSOrigem(nf);
					drn.LoadSet();
					if(drn.HasObjects)
					{
						foreach(DocumentoReceberNFS item in drn)
						{
							// tf.CurrentObject is the type loaded for code FT; only documents of
							// that type are listed, and notes without such documents add no row on
							// this side.
							if(item.DocReceber.TipoDocumentoDocumento.Codigo.Equals(tf.CurrentObject.Codigo))
							{
								rowPeriodo = tabela.NewRow();
								rowPeriodo["IdEmpresa"] = 1;
								rowPeriodo["DataEmissao"] = item.DocReceber.DataEmissao.ToShortDateString();
								rowPeriodo["NomeDocumento"] = tf.CurrentObject.Codigo;
								rowPeriodo["NumDocumento"] = item.DocReceber.NumeroDocumento;
								rowPeriodo["DescDocumento"] = item.DocReceber.TipoDocumentoDocumento.Descricao;
								rowPeriodo["NumRelacionamento"] = nf.Numero;
								rowPeriodo["DescRelacionamento"] = "Nota Fiscal";
								rowPeriodo["Cliente"] = nf.ClienteNota.PessoaCliente.Nome;
								tabela.Rows.Add(rowPeriodo);
							}
						}
					}
				}			 
			}
			else
			{
				// Every value other than N and F lands here and lists DP documents the same way.
				TiposDocumentos td = new TiposDocumentos(telosPb);
				td.FilterByCodigo("DP");
				td.LoadSet();
				foreach (NotaFiscalSaida nf in ns)
				{
					DocumentosReceberNFS drn = new DocumentosReceberNFS(telosPb);
					drn.FilterByNFSOrigem(nf);
					drn.LoadSet();
					if(drn.HasObjects)
					{
						foreach(DocumentoReceberNFS item in drn)
						{
							if(item.DocReceber.TipoDocumentoDocumento.Codigo.Equals(td.CurrentObject.Codigo))
							{
								rowPeriodo = tabela.NewRow();
								rowPeriodo["IdEmpresa"] = 1;
								rowPeriodo["NomeDocumento"] = td.CurrentObject.Codigo;
								rowPeriodo["NumDocumento"] = item.DocReceber.NumeroDocumento;
								rowPeriodo["DataEmissao"] = item.DocReceber.DataEmissao.ToShortDateString();
								rowPeriodo["DescDocumento"] = item.DocReceber.TipoDocumentoDocumento.Descricao;
								rowPeriodo["NumRelacionamento"] = nf.Numero;
								rowPeriodo["DescRelacionamento"] = "NotaFiscal";
								rowPeriodo["Cliente"] = nf.ClienteNota.PessoaCliente.Nome;
								tabela.Rows.Add(rowPeriodo);
							}
						}
					}
				}			 
			}

			// An empty result is reported as an error instead of returning empty tables.
			if (tabela.Rows.Count < 1)
            {
                this.Thread.Exception.Raise("c-NotasFiscaisSv", 18, "Nenhum dado encontrado neste período");
                throw new Exception(this.Thread.Exception.FullDescription);
            }

			ds.Tables.Add(tabela);
			ds.Tables.Add(dtPeriodo);
			ds.Tables.Add(dtlogotipo);

			return ds;
		}

		/// <summary>
		/// Builds the view of one incoming note in six tables: Result with the header, Detalhes
		/// with product then service items, Impostos, Apuracao, Contabilidade and Compromissos. The
		/// DataSet receives them in the order Result, Detalhes, Apuracao, Impostos, Contabilidade,
		/// Compromissos.
		/// </summary>
		public DataSet MontarNFE(int idNFE)
		{
			NotaFiscalEntrada nfe = new NotaFiscalEntrada(telosPb);
			nfe.Load(idNFE);

			DataSet tempDataSet = new DataSet();
			DataTable tabResult = new DataTable("Result");
			DataTable tabItens = new DataTable("Detalhes");
			DataTable tabImpostos = new DataTable("Impostos");
			DataTable tabApuracao = new DataTable("Apuracao");
			DataTable tabContab = new DataTable("Contabilidade");
			DataTable tabCompromissos = new DataTable("Compromissos");

			tabResult.Columns.Add("Empresa");
			tabResult.Columns.Add("TipoOperacao");
			tabResult.Columns.Add("CFOP");
			tabResult.Columns.Add("Destinatario");
			tabResult.Columns.Add("EnderecoDestinatario");
			tabResult.Columns.Add("CNPDestinatario");
			tabResult.Columns.Add("InscEstadualDestinatario");
			tabResult.Columns.Add("Numero");
			tabResult.Columns.Add("Serie");
			tabResult.Columns.Add("DataEmissao");
			tabResult.Columns.Add("CondicaoPagamento");
			tabResult.Columns.Add("ValorTotalNota");
			tabResult.Columns.Add("ValorICMS");
			tabResult.Columns.Add("ValorIPI");
			tabResult.Columns.Add("ValorISS");
			tabResult.Columns.Add("ResponsavelFrete");
			tabResult.Columns.Add("Transportador");
			tabResult.Columns.Add("ValorFrete");
			tabResult.Columns.Add("Despesas");
			tabResult.Columns.Add("MeioPagamento");
			tabResult.Columns.Add("FiltroEmpresa");
			tabResult.Columns.Add("SubstituicaoTributaria");
			tabResult.Columns.Add("Observacao");
			tabResult.Columns.Add("Meiopagamento");
			tabResult.Columns.Add("Desconto");
			tabResult.Columns.Add("TelosRgUs");
			tabResult.Columns.Add("TelosRgDt");
			tabResult.Columns.Add("DataRecebimento");
			tabResult.Columns.Add("TelefonesDestinatario");

			tabItens.Columns.Add("NumItem");
			tabItens.Columns.Add("Quantidade");
			tabItens.Columns.Add("Unidade");
			tabItens.Columns.Add("CodigoMaterial");
			tabItens.Columns.Add("Descricao");
			tabItens.Columns.Add("PrecoUnitario");
			tabItens.Columns.Add("PrecoTotal");
			tabItens.Columns.Add("TipoItem");
			tabItens.Columns.Add("Modelo");
			tabItens.Columns.Add("NumeroOrdemCompra");
			tabItens.Columns.Add("CodigoItemOrdemCompra");
			tabItens.Columns.Add("NomeAutorizante");

			tabImpostos.Columns.Add("Codigo");
			tabImpostos.Columns.Add("Descricao");
			tabImpostos.Columns.Add("Percentual");
			tabImpostos.Columns.Add("NFE");

			tabApuracao.Columns.Add("ContaApuracao");
			tabApuracao.Columns.Add("DescricaoApuracao");
			tabApuracao.Columns.Add("CentroResultado");
			tabApuracao.Columns.Add("DescricaoCentro");
			tabApuracao.Columns.Add("NFE");

			tabContab.Columns.Add("Codigo");
			tabContab.Columns.Add("Descricao");
			tabContab.Columns.Add("Valor");
			tabContab.Columns.Add("NFE");

			tabCompromissos.Columns.Add("Documento", Type.GetType("System.String"));
			tabCompromissos.Columns.Add("Parcela", Type.GetType("System.Int32"));
			tabCompromissos.Columns.Add("DataPrevisao", Type.GetType("System.DateTime"));
			tabCompromissos.Columns.Add("SituacaoCompromisso", Type.GetType("System.String"));
			tabCompromissos.Columns.Add("TotalCompromisso", Type.GetType("System.Decimal"));
			
			DataRow row = tabResult.NewRow();
			row.BeginEdit();
				row["FiltroEmpresa"] = nfe.EmpresaNota.Codigo;
				row["Empresa"] = nfe.EmpresaNota.Pessoa.Nome;
				row["TipoOperacao"] = nfe.TipoOperacaoNota.Descricao;
				row["CFOP"] = nfe.CFOPNota.Codigo + " " + nfe.CFOPNota.Descricao;
				// The recipient shows the supplier's razão social, or its name when the razão
				// social is blank after trimming.
				string nomeFornecedor = nfe.Fornecedor.PessoaCredor.RazaoSocial;
				if (nomeFornecedor.Trim() == string.Empty) nomeFornecedor = nfe.Fornecedor.PessoaCredor.Nome;
				row["Destinatario"] = nomeFornecedor;
				row["CNPDestinatario"] = OfficeManager.ControleGn.ControleFormatos.MascararCPF_CNPJ(nfe.Fornecedor.PessoaCredor.CNP);
				row["EnderecoDestinatario"] = nfe.Fornecedor.PessoaCredor.EnderecoPessoa.ToString();
				row["InscEstadualDestinatario"] = nfe.Fornecedor.PessoaCredor.InscrEstadual;
				row["Numero"] = nfe.Numero;
				row["Serie"] = nfe.Serie;
				row["DataEmissao"] = nfe.DataEmissao.ToShortDateString();
				row["CondicaoPagamento"] = nfe.CondicaoPagamentoNota.Descricao;
				row["ValorTotalNota"] = nfe.ValorTotal;
				row["ValorICMS"] = nfe.ValorICMS;
				row["ValorIPI"] = nfe.ValorIPI;
				row["ValorISS"] = nfe.ValorISS;
                row["ResponsavelFrete"] = nfe.ResponsavelFrete;
                row["Transportador"] = (nfe.TransportadorNota != null ? nfe.TransportadorNota.PessoaCredor.Nome : "");//trap para transportador não preenchido
				row["ValorFrete"] = nfe.ValorFrete;
				row["Despesas"] = nfe.Despesas;
				row["TelosRgUs"] = nfe.TelosRgUs;
				row["TelosRgDt"] = nfe.TelosRgDt;
				row["DataRecebimento"] = nfe.DataRecebimento.ToShortDateString();
				row["TelefonesDestinatario"] = nfe.Fornecedor.PessoaCredor.TelefonesDaPessoa(true, false, false);
			row.EndEdit();
			tabResult.Rows.Add(row);

			int numItem = 1;

			ItensNFEProduto itensProdutos = new ItensNFEProduto(telosPb);
			itensProdutos.FilterByNFEItem(nfe);
			itensProdutos.LoadSet();
			foreach (ItemNFEProduto item in itensProdutos)
			{
				row = tabItens.NewRow();
				row.BeginEdit();
					row["NumItem"] = numItem++;
					row["Quantidade"] = item.Quantidade;
					row["Unidade"] = item.UnidadeCompra.Codigo;
					// Items without a material leave CodigoMaterial empty but still show the
					// item's own description.
					if (item.MaterialItem != null)
					{
						row["CodigoMaterial"] = item.MaterialItem.AutoId;
					}
					row["Descricao"] = item.DescricaoMaterial;
					row["PrecoUnitario"] = item.ValorUnitario;
					row["PrecoTotal"] = item.ValorTotal;
					row["TipoItem"] = "P";
					// Items linked to a purchase order also show the order number, the order item
					// code and the authoriser's name.
					if (item.ItemOrdemCompraNota != null)
					{
						row["NumeroOrdemCompra"] = item.ItemOrdemCompraNota.OrdemCompra.Numero;
						row["CodigoItemOrdemCompra"] = item.ItemOrdemCompraNota.Codigo;
						row["NomeAutorizante"] = item.ItemOrdemCompraNota.OrdemCompra.Autorizante.Nome;
					}
				row.EndEdit();
				tabItens.Rows.Add(row);
			}

			// numItem continues from the products, so services are numbered after them.
			int cnt = nfe.NotaFiscalDoItemServico.ObjectsCount; //Quantidade de itens
			
			if (cnt > 0)
			{
				for (int i = 0; i < cnt; i++)
				{
					row = tabItens.NewRow();
					row.BeginEdit();
						row["NumItem"] = numItem++;
						row["Quantidade"] = nfe.NotaFiscalDoItemServico[i].Quantidade;
						row["Unidade"] = nfe.NotaFiscalDoItemServico[i].UnidadeItem.Codigo;
						if (nfe.NotaFiscalDoItemServico[i].ServicoItem != null)
						{
							row["CodigoMaterial"] = nfe.NotaFiscalDoItemServico[i].ServicoItem.Codigo;
						}
						row["Descricao"] = nfe.NotaFiscalDoItemServico[i].DescricaoServico;
						row["PrecoUnitario"] = nfe.NotaFiscalDoItemServico[i].ValorUnitario;
						row["PrecoTotal"] = nfe.NotaFiscalDoItemServico[i].ValorTotal;
						row["TipoItem"] = "S";
						if (nfe.NotaFiscalDoItemServico[i].ItemOrdemCompraNota != null)
						{
							row["NumeroOrdemCompra"] = nfe.NotaFiscalDoItemServico[i].ItemOrdemCompraNota.OrdemCompra.Numero;
							row["CodigoItemOrdemCompra"] = nfe.NotaFiscalDoItemServico[i].ItemOrdemCompraNota.Codigo;
							row["NomeAutorizante"] = nfe.NotaFiscalDoItemServico[i].ItemOrdemCompraNota.OrdemCompra.Autorizante.Nome; 
						}
					row.EndEdit();
					tabItens.Rows.Add(row);
				}
			}

			ImpostosNFE impostos = new ImpostosNFE(telosPb);
			impostos.FilterByNFEOrigem(nfe);
			impostos.LoadSet();

			//Impostos
			foreach(ImpostoNFE item in impostos)
			{
				row = tabImpostos.NewRow();
				row["Codigo"] = item.ImpostoNota.Codigo;
				row["Descricao"] = item.ImpostoNota.Descricao;
				// The stored rate is a fraction and is shown as a percentage: 0.05 prints as 5.
				row["Percentual"] = Convert.ToDecimal(item.ImpostoNota.PercentualPadrao) * 100;
				tabImpostos.Rows.Add(row);
			}

			PreLancsNFEApuracao apuracoes = new PreLancsNFEApuracao(telosPb);
			apuracoes.FilterByDocumentoApuracao(nfe);
			apuracoes.LoadSet();
			//Apurações
			foreach(PreLancNFEApuracao item in apuracoes)
			{
				row = tabApuracao.NewRow();
				row["ContaApuracao"] = item.ContaApuracao.CodigoReduzido;
				row["DescricaoApuracao"] = item.ContaApuracao.Descricao;
				row["CentroResultado"] = item.CentroApuracao.CodigoReduzido;
				row["DescricaoCentro"] = item.CentroApuracao.Descricao;
				tabApuracao.Rows.Add(row);
			}

			PreLancamentosContabeisNFE lancamentos = new PreLancamentosContabeisNFE(telosPb);
			lancamentos.FilterByNFEOrigem(nfe);
			lancamentos.LoadSet();

			//Contabilidades
			foreach(PreLancamentoContabilNFE item in lancamentos)
			{
				// An entry with both accounts yields two rows with the same value, one per
				// account; this table does not say which side each row is.
				if(item.ContaCredito != null)
				{
					row = tabContab.NewRow();
					row["Codigo"] = item.ContaCredito.CodigoReduzido;
					row["Descricao"] = item.ContaCredito.Descricao;
					row["Valor"] = item.Valor;
					tabContab.Rows.Add(row);
				}
				if(item.ContaDebito != null)
				{
					row = tabContab.NewRow();
					row["Codigo"] = item.ContaDebito.CodigoReduzido;
					row["Descricao"] = item.ContaDebito.Descricao;
					row["Valor"] = item.Valor;
					tabContab.Rows.Add(row);
				}
			}

			DocumentosPagarNFE documentosPagar = new DocumentosPagarNFE(telosPb);
			documentosPagar.FilterByNFEOrigem(nfe); 
			Documentos docs = new Documentos(telosPb);
			// Selects the documents whose AutoId equals DocPagar in the note's payable links; the
			// inner join keeps only documents linked to this note.
			docs.TelosFilterBy(0, string.Empty, 0, Documento.AutoId_Name, "=", TELOS_JOIN_TYPE.INNER_JOIN, documentosPagar, DocumentoPagarNFE.DocPagar_Name, 0);
			Compromissos compromissos = new Compromissos(telosPb);
			compromissos.FilterByDocumentoCompromisso(docs);
			compromissos.LoadSet();
			//Compromissos
			foreach(Compromisso item in compromissos)
			{
				row = tabCompromissos.NewRow();
				row["Documento"] = item.DocumentoCompromisso.PsFormat();
				row["Parcela"] = item.Parcela;
				row["DataPrevisao"] = item.DataPrevisao;

				EstadoCompromisso situaoCompromisso = new EstadoCompromisso(telosPb);
				// The situation name is written only when the EstadoCompromisso lookup for the
				// stored code succeeds; otherwise the column stays null.
				if (situaoCompromisso.Exists(item.SituacaoCompromissoCompromisso))
				{
					row["SituacaoCompromisso"] = situaoCompromisso.GetSProperty("Nome");
				}
				row["TotalCompromisso"] = item.Valor;
				tabCompromissos.Rows.Add(row);
			}

		   // Table order differs from creation order: Apuracao is added before Impostos.
		   tempDataSet.Tables.Add(tabResult);
		   tempDataSet.Tables.Add(tabItens);
		   tempDataSet.Tables.Add(tabApuracao);
		   tempDataSet.Tables.Add(tabImpostos);
		   tempDataSet.Tables.Add(tabContab);
		   tempDataSet.Tables.Add(tabCompromissos);		
		
		   return tempDataSet;
		}


		/// <summary>
		/// Gera os dados necessários para o Relatorio de Imposto Retido
		/// </summary>
		public DataSet GerarDadosRelImpostosRetidos(int idCliente, int idImposto, int numeroDoc, DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, string consolidacao)
		{
			// Lists the non-cancelled outgoing notes of the companies chosen by the consolidation
			// option, the withheld taxes on them, and a running total per tax, in three tables
			// linked by note and tax ids.
			DataSet ds = new DataSet();

			DataTable tableNFiscais = new DataTable("Result");
			tableNFiscais.Columns.Add("idNotaFiscal", Type.GetType("System.Int32"));
			tableNFiscais.Columns.Add("idCliente", Type.GetType("System.Int32"));
			tableNFiscais.Columns.Add("Empresa", Type.GetType("System.String"));
			tableNFiscais.Columns.Add("NomeCliente", Type.GetType("System.String"));
			tableNFiscais.Columns.Add("NumeroDoc", Type.GetType("System.String"));
			tableNFiscais.Columns.Add("DataEmissao", Type.GetType("System.DateTime"));
			tableNFiscais.Columns.Add("ValorTotalNota", Type.GetType("System.Decimal"));
			ds.Tables.Add(tableNFiscais);


			DataTable tableImpostos = new DataTable("Impostos");
			tableImpostos.Columns.Add("idNotaFiscal", Type.GetType("System.Int32"));
			tableImpostos.Columns.Add("idCliente", Type.GetType("System.Int32"));
			tableImpostos.Columns.Add("idImposto", Type.GetType("System.Int32"));
			tableImpostos.Columns.Add("DescricaoImposto", Type.GetType("System.String"));
			tableImpostos.Columns.Add("PercentualBaseCalculo", Type.GetType("System.Decimal"));
			tableImpostos.Columns.Add("Valor", Type.GetType("System.Decimal"));
			ds.Tables.Add(tableImpostos);

			DataTable tableTotalImposto = new DataTable("TotalImposto");
			tableTotalImposto.Columns.Add("idImposto", Type.GetType("System.Int32"));
			tableTotalImposto.Columns.Add("idCliente", Type.GetType("System.Int32"));
			tableTotalImposto.Columns.Add("DescricaoImposto", Type.GetType("System.String"));
			tableTotalImposto.Columns.Add("Total", Type.GetType("System.Decimal"));
			ds.Tables.Add(tableTotalImposto);


			ImpostosNFS impostos = new ImpostosNFS(telosPb);

			NotasFiscaisSaida notas = new NotasFiscaisSaida(telosPb);

			PelsaZa.SGE.ControleSv.ControleEmpresa controleEmpresa = new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb);
			Empresas empresas = controleEmpresa.ObterFiltroEmpresaComTratamentoConsolidacao(consolidacao);
			// The consolidation option decides whether one or several companies' notes are
			// included.
			notas.FilterByEmpresaNota(empresas);
			notas.FilterByCancelada(false);

			Cliente cliente = new Cliente(telosPb);
			if(idCliente != 0)
			{
				cliente.AutoId = idCliente;
				notas.FilterByClienteNota(cliente);
			}

			if(numeroDoc != 0)
			{
				notas.FilterByNumero(numeroDoc);
			}
			if(dataEmissaoInicial > DateTime.MinValue)
				notas.FilterByDataEmissao(">=", dataEmissaoInicial);
			if(dataEmissaoFinal > DateTime.MinValue)
				notas.FilterByDataEmissao("<=", dataEmissaoFinal);

			notas.SortByDataEmissao();
			notas.SortByClienteNota();

			notas.LoadSet();

			// A tax id narrows only the tax rows; the note table still lists every matching note.
			if(idImposto != 0)
			{
				ImpostoNaFonte imposto = new ImpostoNaFonte(telosPb);
				imposto.AutoId = idImposto;
				impostos.FilterByImpostoNota(imposto);
			}
			// Taxes follow the loaded notes through their query.
			impostos.FilterByNFSOrigem(notas);
			impostos.LoadSet();

			foreach(NotaFiscalSaida nota in notas)
			{
				DataRow row = tableNFiscais.NewRow();

				row["idNotaFiscal"] = nota.AutoId;

				// Notes without a client leave idCliente and NomeCliente null.
				if(nota.ClienteNota != null)
				{
					row["idCliente"] = nota.ClienteNota.AutoId;
					row["NomeCliente"] = nota.ClienteNota.PessoaCliente.Nome;
				}

				row["Empresa"] = nota.EmpresaNota.Codigo;
				row["NumeroDoc"] = nota.Numero;
				row["ValorTotalNota"] = nota.ValorTotalNota;
				row["DataEmissao"] = nota.DataEmissao;
				tableNFiscais.Rows.Add(row);
			}

			foreach(ImpostoNFS imp in impostos)
			{
				DataRow row = tableImpostos.NewRow();

				row["idNotaFiscal"] = imp.NFSOrigem.AutoId;
				if(imp.NFSOrigem.ClienteNota != null)
				{
					row["idCliente"] = imp.NFSOrigem.ClienteNota.AutoId;
				}
				row["idImposto"] = imp.ImpostoNota.AutoId;
				row["DescricaoImposto"] = imp.ImpostoNota.Descricao;
				// The stored fraction is shown as a percentage rounded to two places: 0.0525
				// becomes 5.25.
				row["PercentualBaseCalculo"] = Math.Round(imp.Percentual * 100 , 2);			
				row["Valor"] = imp.Valor;
				tableImpostos.Rows.Add(row);

				// Finds the running-total row for this tax id; the id is compared as a quoted
				// literal inside the Select expression.
				DataRow[] rows = tableTotalImposto.Select("idImposto = '" + imp.ImpostoNota.AutoId + "'");

				// The first row of a tax creates its total with that value and the client of that
				// first note; later rows add to it, so 50 then 30 makes 80. The total spans every
				// client, although idCliente shows only the first.
				if(rows.Length < 1)
				{
					DataRow newrow = tableTotalImposto.NewRow();
					newrow["idImposto"] = imp.ImpostoNota.AutoId;
					if(imp.NFSOrigem.ClienteNota != null)
					{
						newrow["idCliente"] = imp.NFSOrigem.ClienteNota.AutoId;
					}
					newrow["DescricaoImposto"] = imp.ImpostoNota.Descricao;
					newrow["Total"] = imp.Valor;				
					tableTotalImposto.Rows.Add(newrow);				
				}
				else
				{	
					decimal total = (decimal)rows[0]["Total"];
					total += imp.Valor;
					rows[0].BeginEdit();
					rows[0]["Total"] = total;
					rows[0].EndEdit();
				}
			}
			return ds;
		}

		/// <summary>
		/// Builds ticket rows for one outgoing note: one row per product item of the orders
		/// invoiced on that note, each repeating the note's vehicle, carrier and weight data with
		/// the given lot, driver and observation, plus the variant's minimum and maximum ranges.
		/// </summary>
		public DataSet GerarImpressaoTicket(int idNota, string lote, string motorista, string obs)
		{
			string faixa = "";
			DataSet tempDataSet = new DataSet();

			DataTable tabela = new DataTable("Result");
			DataRow row = tabela.NewRow();

			tabela.Columns.Add("Produto", Type.GetType("System.String"));
			tabela.Columns.Add("idProduto", Type.GetType("System.Int32"));
			tabela.Columns.Add("Cliente", Type.GetType("System.String"));
			tabela.Columns.Add("NotaFiscal", Type.GetType("System.String"));
			tabela.Columns.Add("DataEmissaoNF", Type.GetType("System.String"));
			tabela.Columns.Add("PlacaVeiculo", Type.GetType("System.String"));
			tabela.Columns.Add("Transportador", Type.GetType("System.String"));
			tabela.Columns.Add("EnderecoTransp", Type.GetType("System.String"));
			tabela.Columns.Add("Motorista", Type.GetType("System.String"));
			tabela.Columns.Add("Lote", Type.GetType("System.String"));
			tabela.Columns.Add("Observacao", Type.GetType("System.String"));
			tabela.Columns.Add("TaraVeic", Type.GetType("System.Decimal"));
			tabela.Columns.Add("PesoBruto", Type.GetType("System.Decimal"));
			tabela.Columns.Add("PesoLiq", Type.GetType("System.Decimal"));
			tabela.Columns.Add("Faixa", Type.GetType("System.String"));		

			FaixasVariante faixasVariantes = new FaixasVariante(telosPb);
			NotasFiscaisSaida notasSaida = new NotasFiscaisSaida(telosPb);
			PedidosNotaFiscalSaida pedidosNotasSaida = new PedidosNotaFiscalSaida(telosPb);
			ItensPedidoProduto itensPedido = new ItensPedidoProduto(telosPb);
			Pedidos pedido = new Pedidos(telosPb);
			
			notasSaida.FilterByAutoId((idNota));
			
			notasSaida.LoadSet();

			// Orders are reached through the order-note links of the loaded note, and their
			// product items are loaded.
			pedidosNotasSaida.FilterByNFS(notasSaida);

			// Selects orders whose AutoId equals PedidoFaturado in those links, an inner join that
			// keeps only orders invoiced on this note.
			pedido.TelosFilterBy(0, "", 0, Pedido.AutoId_Name, "=", TELOS_JOIN_TYPE.INNER_JOIN, pedidosNotasSaida, PedidoNotaFiscalSaida.PedidoFaturado_Name, 0);

			itensPedido.FilterByPedidoItem(pedido);
			
			itensPedido.LoadSet();

			foreach(ItemPedidoProduto item in itensPedido)
			{
				row["Cliente"]			= "Cliente: " + item.PedidoItem.ClientePedido.PessoaCliente.Nome;
				row["idProduto"]		= item.AutoID ;
				// CurrentObject is the note loaded by id above; every row repeats its data.
				row["NotaFiscal"]		= notasSaida.CurrentObject.Numero;
				row["PlacaVeiculo"]		= "Placa Veiculo: " + notasSaida.CurrentObject.Placa + "-" + notasSaida.CurrentObject.UFPlacaTransportador;
				row["Transportador"]	= "Transportador: " + notasSaida.CurrentObject.TransportadorNome;
				row["Motorista"]		= "Motorista: " + motorista;
				row["Lote"]				= "Ident.Lote:     " + lote;
				// Tare is gross less net weight: 30000 − 22000 gives 8000.
				row["TaraVeic"]			= (notasSaida.CurrentObject.PesoBruto - notasSaida.CurrentObject.PesoLiquido);
				row["PesoBruto"]		= notasSaida.CurrentObject.PesoBruto;
				row["PesoLiq"]			= notasSaida.CurrentObject.PesoLiquido;
				row["Produto"]			= "Produto: " + item.ProdutoItem.Descricao;
				row["DataEmissaoNF"]	=  "Data Emissao: " + notasSaida.CurrentObject.DataEmissao.ToShortDateString() ;
				// Without a registered carrier the address line holds only its label.
				if (notasSaida.CurrentObject.TransportadorNota != null)
				{
					row["EnderecoTransp"]	= "Endereço: " + notasSaida.CurrentObject.TransportadorNota.PessoaCredor.EnderecoPessoa.Logradouro + ", " + notasSaida.CurrentObject.TransportadorNota.PessoaCredor.EnderecoPessoa.Numero  + " " + 
						notasSaida.CurrentObject.TransportadorNota.PessoaCredor.EnderecoPessoa.Cidade.Nome +"           "+ 
						notasSaida.CurrentObject.TransportadorNota.PessoaCredor.EnderecoPessoa.EstadoEndereco.Sigla;
				}
				else
				{
					row["EnderecoTransp"]	= "Endereço: ";
				}
				row["Observacao"]		= obs;
				faixa = "";
				if (item.VarianteItem != null)
				{
					// The shared variant set is cleared and filtered again for each item before
					// loading its ranges.
					faixasVariantes.Clear();
					faixasVariantes.FilterByVarianteFaixa(item.VarianteItem);
					faixasVariantes.LoadSet();
					foreach (FaixaVariante fv in faixasVariantes)
					{
						// Each range adds one line; the p format specifier multiplies by 100 and
						// adds the culture's percent sign, so 0.05 reads as 5.00 % or similar.
						faixa = faixa + fv.ElementoFaixaVariante.Codigo + " - Min. " + fv.Minimo.ToString("p") + " / Max. " + fv.Maximo.ToString("p") + "\n";
					}
				}
				row["Faixa"] = faixa;

				tabela.Rows.Add(row);
				// A fresh row is started after each add; the one created after the last item is
				// never added.
				row = tabela.NewRow();
			}

			tempDataSet.Tables.Add(tabela);
		
			return tempDataSet;
		}

		/// <summary>
		/// Schema of the checking Compromissos table, keyed by note id.
		/// </summary>
		private DataTable DefinirEsquemaTabelaCompromissosConferenciaNotasFiscais()
		{
			DataTable tabela = new DataTable("Compromissos");
			tabela.Columns.Add(CONFERENCIA_NF_ID, typeof(Int32));
			tabela.Columns.Add(CONFERENCIA_NF_COMPROMISSO_DATA, typeof(DateTime));
			tabela.Columns.Add(CONFERENCIA_NF_COMPROMISSO_VALOR, typeof(Decimal));
			return tabela;
		}

		/// <summary>
		/// Schema of the checking Result table, one row per incoming note; the other checking
		/// tables link to it through IdNota.
		/// </summary>
		private DataTable DefinirEsquemaTabelaConferenciaNotasFiscais()
		{
			DataTable tabela = new DataTable("Result");
			tabela.Columns.Add(CONFERENCIA_NF_ID, Type.GetType("System.Int32"));
			tabela.Columns.Add(CONFERENCIA_NF_BASE_CALC_ICMS, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_EMISSAO, Type.GetType("System.DateTime"));
			tabela.Columns.Add(CONFERENCIA_NF_FORNECEDOR, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_NUMERO, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_RECEBIMENTO, Type.GetType("System.DateTime"));
			tabela.Columns.Add(CONFERENCIA_NF_LANCAMENTO, Type.GetType("System.DateTime"));
			tabela.Columns.Add(CONFERENCIA_NF_VALOR_DESCONTO, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_VALOR_FRETE, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_VALOR_ICMS, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_VALOR_CONTABIL, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_VALOR_TOTAL, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_TEM_IMPOSTOS, Type.GetType("System.Boolean"));
			tabela.Columns.Add(CONFERENCIA_NF_TEM_LANCAMENTOS, Type.GetType("System.Boolean"));
			tabela.Columns.Add(CONFERENCIA_NF_CFOp, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_VOLUME, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_CONDICAO_PAGAMENTO, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_TIPO_DA_NOTA, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_NUM_CONHECIMENTO_FRETE, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_STATUS_NOTA, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_DATA_ESTOQUE, Type.GetType("System.DateTime"));
			tabela.Columns.Add(CONFERENCIA_NF_IMPOSTOS_RETIDOS, typeof(decimal));
			return tabela;
		}


		/// <summary>
		/// Schema of the postings table; the row helper indexes by the CONTACONTABIL, VALOR and
		/// CREDITO_DEBITO constants, whose values equal these literal names.
		/// </summary>
		private DataTable DefinirEsquemaTabelaContasConferenciaNotasFiscais()
		{
			DataTable tabela = new DataTable("ContaContabil");
			tabela.Columns.Add(CONFERENCIA_NF_ID, Type.GetType("System.Int32"));
			tabela.Columns.Add("ContaContabil", Type.GetType("System.String"));
			tabela.Columns.Add("Valor", Type.GetType("System.Decimal"));
			tabela.Columns.Add("CreditoDebito", Type.GetType("System.String"));
			return tabela;
		}
		/// <summary>
		/// Schema of the withheld-tax table, one row per tax of a note.
		/// </summary>
		private DataTable DefinirEsquemaTabelaImpostosConferenciaNotasFiscais()
		{
			DataTable tabela = new DataTable("ImpostosRetidos");
			tabela.Columns.Add(CONFERENCIA_NF_ID, Type.GetType("System.Int32"));
			tabela.Columns.Add(CONFERENCIA_NF_IR_DESCRICAO, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_IR_VALOR, Type.GetType("System.Decimal"));
			return tabela;
		}

		/// <summary>
		/// Schema of the checking Itens table, shared by product and service rows.
		/// </summary>
		private DataTable DefinirEsquemaTabelaItensConferenciaNotasFiscais()
		{
			DataTable tabela = new DataTable("Itens");
			tabela.Columns.Add(CONFERENCIA_NF_ID, Type.GetType("System.Int32"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_CUSTO_TOTAL, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_MATERIAL_CODIGO, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_MATERIAL_DESCRICAO, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_MATERIAL_MODELO, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_PRECO_UNITARIO, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_QUANTIDADE, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_TOTAL, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_ITEM_PRODUTOS_VS_SERVICOS, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_CFOp, Type.GetType("System.String"));
			tabela.Columns.Add(CONFERENCIA_NF_VALOR_ISS, Type.GetType("System.Decimal"));
			tabela.Columns.Add(CONFERENCIA_NF_UNIDADE_COMPRA_PRODUTO, Type.GetType("System.String"));
			return tabela;
		}

		/// <summary>
		/// Adds one row per installment of the payable documents generated by the note, with its
		/// due date and value.
		/// </summary>
		private void PopularTabelaCompromissosConferenciaNotasFiscais(DataTable tabCompromissos, NotaFiscalEntrada nota)
		{
			DocumentosPagarNFE docsPagar = new DocumentosPagarNFE(telosPb);
			docsPagar.FilterByNFEOrigem(nota);
			// The payable-link set selects its document column, which the installments then use as
			// a subquery filter.
			docsPagar.SelectDocPagar();
			
			Compromissos compromissos = new Compromissos(telosPb);
			compromissos.FilterByDocumentoCompromisso(true, docsPagar);
			compromissos.LoadSet();
			foreach (Compromisso compromisso in compromissos)
			{
				DataRow row = tabCompromissos.NewRow();
				row[CONFERENCIA_NF_ID] = nota.AutoID;
				row[CONFERENCIA_NF_COMPROMISSO_DATA] = compromisso.DataVencimento;
				row[CONFERENCIA_NF_COMPROMISSO_VALOR] = compromisso.Valor;
				tabCompromissos.Rows.Add(row);
			}

		}

		/// <summary>
		/// Writes the note's main row and returns it so the caller can set Volume after summing the
		/// items.
		/// </summary>
		private DataRow PopularTabelaConferenciaNotasFiscais(DataTable tabNotas, NotaFiscalEntrada nota)
		{
			DataRow row = tabNotas.NewRow();
			row[CONFERENCIA_NF_BASE_CALC_ICMS] = nota.BaseCalculoICMS;
			row[CONFERENCIA_NF_EMISSAO] = nota.DataEmissao.Date;
			// The supplier is shown as its code and name separated by a space.
			row[CONFERENCIA_NF_FORNECEDOR] = nota.Fornecedor.Codigo + " " + nota.Fornecedor.PessoaCredor.Nome;
			row[CONFERENCIA_NF_ID] = nota.AutoID;
			row[CONFERENCIA_NF_NUMERO] = nota.Numero;
			row[CONFERENCIA_NF_RECEBIMENTO] = nota.DataRecebimento.Date;
			// The posting column takes only the date part of TelosRgDt.
			row[CONFERENCIA_NF_LANCAMENTO] = nota.TelosRgDt.Date;
			row[CONFERENCIA_NF_VALOR_DESCONTO] = nota.Desconto;
			row[CONFERENCIA_NF_VALOR_FRETE] = nota.ValorFrete;
			row[CONFERENCIA_NF_VALOR_ICMS] = nota.ValorICMS;
			// The accounting value is computed by the note controller, with one controller created
			// per row.
			row[CONFERENCIA_NF_VALOR_CONTABIL] = new ControleNotaFiscal(telosPb).CalcularValorContabil(nota);
			row[CONFERENCIA_NF_VALOR_TOTAL] = nota.ValorTotal;
			row[CONFERENCIA_NF_CONDICAO_PAGAMENTO] = nota.CondicaoPagamentoNota.Codigo;
			row[CONFERENCIA_NF_TEM_IMPOSTOS] = nota.ImpostoDaNFE.HasObjects;
			row[CONFERENCIA_NF_TEM_LANCAMENTOS] = nota.PreLancamentosContabeis.HasObjects;
			if (nota.CFOPNota != null)
			{
				row[CONFERENCIA_NF_CFOp] = nota.CFOPNota.Codigo;
			}
			row[CONFERENCIA_NF_TIPO_DA_NOTA] = nota.TipoNota;
			row[CONFERENCIA_NF_STATUS_NOTA] = nota.StatusNota;

			if (nota.Conhecimento != null)
			{
				row[CONFERENCIA_NF_NUM_CONHECIMENTO_FRETE] = nota.Conhecimento;
			}
			// A DateTime.MinValue stock date leaves the column null.
			if (nota.DataEstoque != DateTime.MinValue)
			{
				row[CONFERENCIA_NF_DATA_ESTOQUE] = nota.DataEstoque.ToShortDateString();
			}

			// Withheld taxes are summed over the note's tax set: 30 and 12.5 give 42.5, and a note
			// without taxes gets 0.
			decimal impostosRetidos = 0;
			// Faz o calculo dos impostos Retidos
			if (nota.ImpostoDaNFE.HasObjects)
			{
				nota.ImpostoDaNFE.MoveFirst();
				foreach (ImpostoNFE impostoRetido in nota.ImpostoDaNFE)
				{
					impostosRetidos += impostoRetido.Valor;
				}
			}
			row[CONFERENCIA_NF_IMPOSTOS_RETIDOS] = impostosRetidos;

			tabNotas.Rows.Add(row);

			return row;
		}

		/// <summary>
		/// Writes one row per side of each posting, marked Crédito or Débito, so an entry with both
		/// accounts gives two rows with the same value.
		/// </summary>
		private void PopularTabelaContasConferenciaNotasFiscais(DataTable tabContaContabil, NotaFiscalEntrada nota)
		{
			foreach (PreLancamentoContabilNFE item in nota.PreLancamentosContabeis)
			{
				if (item.ContaCredito != null)
				{
					DataRow row = tabContaContabil.NewRow();
					row[CONFERENCIA_NF_ID] = nota.AutoID;
					row[CONFERENCIA_NF_CONTACONTABIL] = item.ContaCredito.PsFormat();
					row[CONFERENCIA_NF_VALOR] = item.Valor;
					row[CONFERENCIA_NF_CREDITO_DEBITO] = "Crédito";
					tabContaContabil.Rows.Add(row);
				}

				if (item.ContaDebito != null)
				{
					DataRow row = tabContaContabil.NewRow();
					row[CONFERENCIA_NF_ID] = nota.AutoID;
					row[CONFERENCIA_NF_CONTACONTABIL] = item.ContaDebito.PsFormat();
					row[CONFERENCIA_NF_VALOR] = item.Valor;
					row[CONFERENCIA_NF_CREDITO_DEBITO] = "Débito";
					tabContaContabil.Rows.Add(row);
				}
			}
		}
		private void PopularTabelaImpostosConferenciaNotasFiscais(DataTable tabIR, ImpostoNFE impostoRetido)
		{
			DataRow row = tabIR.NewRow();
			row[CONFERENCIA_NF_ID] = impostoRetido.NFEOrigem.AutoID;
			row[CONFERENCIA_NF_IR_DESCRICAO] = impostoRetido.ImpostoNota.Descricao;
			row[CONFERENCIA_NF_IR_VALOR] = impostoRetido.Valor;
			tabIR.Rows.Add(row);
		}

		/// <summary>
		/// Product item row; without a material the code and model stay empty and the description
		/// falls back to the item's own text.
		/// </summary>
		private void PopularTabelaItensConferenciaNotasFiscais(DataTable tabItens, ItemNFEProduto item)
		{
			DataRow row = tabItens.NewRow();
			row[CONFERENCIA_NF_ID] = item.NFEItem.AutoID;
			row[CONFERENCIA_NF_ITEM_CUSTO_TOTAL] = item.CustoTotal;
			row[CONFERENCIA_NF_ITEM_MATERIAL_CODIGO] = (item.MaterialItem == null ? "" : item.MaterialItem.Codigo);
			row[CONFERENCIA_NF_ITEM_MATERIAL_DESCRICAO] = (item.MaterialItem == null ? item.DescricaoMaterial : item.MaterialItem.ToString());
			row[CONFERENCIA_NF_ITEM_MATERIAL_MODELO] = (item.MaterialItem == null ? "" : item.MaterialItem.Modelo);
			row[CONFERENCIA_NF_ITEM_PRECO_UNITARIO] = item.ValorUnitario;
			row[CONFERENCIA_NF_ITEM_QUANTIDADE] = item.Quantidade;
			row[CONFERENCIA_NF_ITEM_TOTAL] = item.ValorTotal;
			row[CONFERENCIA_NF_ITEM_PRODUTOS_VS_SERVICOS] = "Produtos";
			if (item.CFOPItem != null)
			{
				row[CONFERENCIA_NF_CFOp] = item.CFOPItem.Codigo;
			}
			row[CONFERENCIA_NF_UNIDADE_COMPRA_PRODUTO] = item.UnidadeCompra.Codigo;
			tabItens.Rows.Add(row);
		}

		/// <summary>
		/// Service item row; the note id comes from NFSItem, no model or unit is written, and only
		/// services fill ValorISS.
		/// </summary>
		private void PopularTabelaItensConferenciaNotasFiscais(DataTable tabItens, ItemNFEServico itemServ)
		{
			DataRow row = tabItens.NewRow();
			row[CONFERENCIA_NF_ID] = itemServ.NFSItem.AutoID;
			row[CONFERENCIA_NF_ITEM_CUSTO_TOTAL] = itemServ.CustoTotal;
			row[CONFERENCIA_NF_ITEM_MATERIAL_CODIGO] = (itemServ.ServicoItem == null ? "" : itemServ.ServicoItem.Codigo);
			row[CONFERENCIA_NF_ITEM_MATERIAL_DESCRICAO] = (itemServ.DescricaoServico);
			row[CONFERENCIA_NF_ITEM_PRECO_UNITARIO] = itemServ.ValorUnitario;
			row[CONFERENCIA_NF_ITEM_QUANTIDADE] = itemServ.Quantidade;
			row[CONFERENCIA_NF_ITEM_TOTAL] = itemServ.ValorTotal;
			row[CONFERENCIA_NF_ITEM_PRODUTOS_VS_SERVICOS] = "Serviços";
			row[CONFERENCIA_NF_VALOR_ISS] = itemServ.ValorISS;
			tabItens.Rows.Add(row);
		}

		/// <summary>
		/// Builds the incoming-note checking list for the current company: a Result row per note
		/// plus optional item rows, withheld taxes, postings and installments, all linked by
		/// IdNota. Filters cover status, emission, receipt and registration date ranges, operation
		/// types, supplier, registering user, storerooms, origin system and material group;
		/// ordenacaoNotas picks the sort.
		/// </summary>
		public DataSet ListagemConferenciaNotasFiscais(DateTime dataInicialEmissao, DateTime dataFinalEmissao, DateTime dataInicialRecebimento, DateTime dataFinalRecebimento, DateTime dataInicialLancamento, DateTime dataFinalLancamento, int idFornecedor, TelosArrayList listaIdsAlmoxarifados, TelosArrayList listaIdsTiposOperacao, string statusNotas, bool ocultarItens, string escopoNotas, int idResponsavel, string ordenacaoNotas, int grupoMateriais)
		{
            NotasFiscaisEntrada notas = new NotasFiscaisEntrada(telosPb);
			
			notas.FilterByEmpresaNota(new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb).EmpresaCorrente);

			// An empty status excludes notes with status C; any other value keeps only that
			// status.
			if (statusNotas.Equals(""))
			{
				notas.FilterByStatusNota("!=", "C");
			}
			else
			{
				notas.FilterByStatusNota(statusNotas);
			}
			// Verifica as datas!
			if (dataInicialEmissao > DateTime.MinValue)
			{
				notas.FilterByDataEmissao(">=", dataInicialEmissao);
			}
			if (dataFinalEmissao > DateTime.MinValue)
			{
				notas.FilterByDataEmissao("<=", dataFinalEmissao);
			}
			if (dataInicialRecebimento > DateTime.MinValue)
			{
				notas.FilterByDataRecebimento(">=", dataInicialRecebimento);
			}
			if (dataFinalRecebimento > DateTime.MinValue)
			{
				notas.FilterByDataRecebimento("<=", dataFinalRecebimento);
			}
			if (dataInicialLancamento > DateTime.MinValue)
			{
				notas.FilterByTelosRgDt(">=", dataInicialLancamento);
			}

			if(dataFinalLancamento > DateTime.MinValue)
			{
				// The upper bound is the start of the next day, so registrations at any time on
				// the final day are kept.
				notas.FilterByTelosRgDt("<", dataFinalLancamento.AddDays(1));
			}

			// Tipos de Operação
			if (listaIdsTiposOperacao != null && listaIdsTiposOperacao.Count > 0)
			{
				TiposOperacoesNF tiposOperacoes = new TiposOperacoesNF(telosPb);
				tiposOperacoes.FilterByAutoId(listaIdsTiposOperacao);
				notas.FilterByTipoOperacaoNota(tiposOperacoes);
			}

			if(idFornecedor > 0)
			{
				Credores fornecedor = new Credores(telosPb);
				fornecedor.FilterByAutoId(idFornecedor);
				notas.FilterByFornecedor(fornecedor);
			}

			if(idResponsavel > 0)
			{
				PelsaZa.SGE.ControleSv.ControleResponsavel cr = new PelsaZa.SGE.ControleSv.ControleResponsavel(telosPb);
				Responsavel r = cr.ObterResponsavel(idResponsavel);
				// The responsible person's code is matched against the registering user stored on
				// the note.
				notas.FilterByTelosRgUs(r.Codigo);
			}

			if (listaIdsAlmoxarifados != null && listaIdsAlmoxarifados.Count > 0)
			{
				Almoxarifados almoxarifados = new Almoxarifados(telosPb);
				almoxarifados.FilterByAutoId(listaIdsAlmoxarifados);
				
				ItensNFEProduto itensNfe = new ItensNFEProduto(telosPb);
				itensNfe.FilterByAlmoxarifadoItem(almoxarifados);
				// Keeps notes with at least one item in the chosen storerooms through an inner
				// join on items; a note with several such items can come back more than once,
				// which the processed-id table below absorbs.
				notas.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.INNER_JOIN, itensNfe, ItemNFEProduto.NFEItem_Name, 0);
			}

			// X excludes origin CV, C keeps only CV, and any other value takes both.
			if (escopoNotas.Equals("X"))
			{
				notas.FilterBySistemaOrigem("!=", "CV");
			}
			else if (escopoNotas.Equals("C"))
			{
				notas.FilterBySistemaOrigem("CV");
			}

			// LNF sorts by registration, ENF by emission then registration, RNF by receipt then
			// registration; other values add no sort.
			if (ordenacaoNotas.Equals("LNF"))
			{				
				notas.SortByTelosRgDt(false, 1);
			}
			if (ordenacaoNotas.Equals("ENF"))
			{
				notas.SortByDataEmissao(false, 1);
				notas.SortByTelosRgDt(false, 2);
			}
			if (ordenacaoNotas.Equals("RNF"))
			{
				notas.SortByDataRecebimento(false);
				notas.SortByTelosRgDt(false, 2);
			}

			if (grupoMateriais != 0)
			{
				GrupoMateriais gm = new GrupoMateriais(telosPb);
				gm.AutoId = grupoMateriais;
				gm.Load();
				GruposMateriais gms = new GruposMateriais(telosPb);
				// The prefix match takes the chosen group and every group whose structure starts
				// with its structure, and the items join keeps notes with a material from them.
				gms.FilterByEstrutura(gm.Estrutura + "%");
				Materiais ms = new Materiais(telosPb);
				ms.FilterByGrupo(gms);
				ItensNFEProduto inf = new ItensNFEProduto(telosPb);
				inf.FilterByMaterialItem(ms);
				notas.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.INNER_JOIN, inf, ItemNFEProduto.NFEItem_Name, 0);
			}

			notas.LoadSet();

			DataTable tabNotas = this.DefinirEsquemaTabelaConferenciaNotasFiscais();
			DataTable tabItens = this.DefinirEsquemaTabelaItensConferenciaNotasFiscais();
			DataTable tabIR = DefinirEsquemaTabelaImpostosConferenciaNotasFiscais();
			DataTable tabContaContabil = DefinirEsquemaTabelaContasConferenciaNotasFiscais();
			DataTable tabCompromissos = DefinirEsquemaTabelaCompromissosConferenciaNotasFiscais();
			// Ids already written; a note repeated by the item joins is written only once.
			Hashtable listaJaProcessados = new Hashtable();

			foreach (NotaFiscalEntrada nota in notas)
			{
				if (!listaJaProcessados.ContainsKey(nota.AutoID))
				{
					listaJaProcessados.Add(nota.AutoID, nota.AutoID);

					DataRow row = PopularTabelaConferenciaNotasFiscais(tabNotas, nota);

					// Calcula total de itens da nota
					decimal totalQuantidadeItensNota = 0;
					// With a storeroom filter only items of those storerooms count toward the
					// volume and get rows; the item's storeroom id is read as its stored property
					// and converted to Int32 for the list lookup.
					foreach (ItemNFEProduto item in nota.ItensNotaFiscalEntrada)
					{
						// Analisa se item é dos Almoxarifados selecionados
						if (listaIdsAlmoxarifados == null || listaIdsAlmoxarifados.Count == 0 ||
							listaIdsAlmoxarifados.Contains(
							Convert.ToInt32(
							item.GetSProperty(ItemNFEProduto.AlmoxarifadoItem_Name))))
						{
							totalQuantidadeItensNota += item.Quantidade;
							if (!ocultarItens)
							{
								PopularTabelaItensConferenciaNotasFiscais(tabItens, item);
							}
						}
						// Volume is written only for scope C; it is rewritten after each item with
						// the running sum, so it ends at the counted total.
						if (escopoNotas.Equals("C"))
						{
							row[CONFERENCIA_NF_VOLUME] = totalQuantidadeItensNota;
						}
					}

					foreach (ItemNFEServico itemServ in nota.NotaFiscalDoItemServico)
					{
						// Service items are listed only without a storeroom filter, as they are
						// not matched against storerooms.
						if (!ocultarItens && (listaIdsAlmoxarifados == null || listaIdsAlmoxarifados.Count == 0))
						{
							PopularTabelaItensConferenciaNotasFiscais(tabItens, itemServ);
						}
					}

					if (nota.ImpostoDaNFE.HasObjects)
					{
						nota.ImpostoDaNFE.MoveFirst();
						foreach (ImpostoNFE impostoRetido in nota.ImpostoDaNFE)
						{
							PopularTabelaImpostosConferenciaNotasFiscais(tabIR, impostoRetido);
						}
					}

					// Postings and installments are written for every note, whatever ocultarItens
					// says.
					PopularTabelaContasConferenciaNotasFiscais(tabContaContabil, nota);
					PopularTabelaCompromissosConferenciaNotasFiscais(tabCompromissos, nota);
				}
			}

			DataSet ds = new DataSet();
			ds.Tables.Add(tabNotas);
			ds.Tables.Add(tabItens);
			ds.Tables.Add(tabIR);
			ds.Tables.Add(tabContaContabil);
			ds.Tables.Add(tabCompromissos);

			return ds; 
		}

		/// <summary>
		/// Returns the loaded query table itself, renamed Result: one grouped row per outgoing note
		/// of the current company with CFOP code, client name, values and the sum of its items'
		/// ICMS base.
		/// </summary>
		public DataSet ObterDadosListagemConferenciaNFS(DateTime dataEmissaoInicial, DateTime dataEmissaoFinal, int idCliente, string status, TelosArrayList listaIdTiposOperacao)
		{
			// Instancia dependências
			CFOps cfOps = new CFOps(telosPb);
			// The client, operation-type and CFOP sets are joined before their own filters are
			// added further down; those filters take effect at the single LoadSet.
			OfficeManager.Entidade.Pessoas pessoas = new OfficeManager.Entidade.Pessoas(telosPb);
			Clientes clientes = new Clientes(telosPb);
			clientes.FilterByPessoaCliente(pessoas);
			TiposOperacoesNF tiposOperacoes = new TiposOperacoesNF(telosPb);
			ItensNFSProduto itensNfs = new ItensNFSProduto(telosPb);

			// Monta filtros
			NotasFiscaisSaida nfs = new NotasFiscaisSaida(telosPb);
			nfs.FilterByCfopNota(cfOps);
			nfs.FilterByClienteNota(clientes);
			nfs.FilterByTipoOperacaoNota(tiposOperacoes);
			// A left join to the product items, so notes without items still appear, with a null
			// base sum.
			nfs.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.LEFT_JOIN, itensNfs, ItemNFSProduto.NFSItem_Name, 0);
			nfs.FilterByEmpresaNota(new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb).EmpresaCorrente);
			if (dataEmissaoInicial > DateTime.MinValue)
			{
				nfs.FilterByDataEmissao(">=", dataEmissaoInicial);
			}
			if (dataEmissaoFinal > DateTime.MinValue)
			{
				nfs.FilterByDataEmissao("<=", dataEmissaoFinal);
			}
			if (idCliente > 0)
			{
                clientes.FilterByAutoId(idCliente);
			}
			if (listaIdTiposOperacao != null && listaIdTiposOperacao.Count > 0)
			{
				tiposOperacoes.FilterByAutoId(listaIdTiposOperacao);
			}
			if ((status != null) && (!status.Equals(string.Empty)))
			{
				// C keeps cancelled notes, L the others; any other value lists both.
				switch (status)
				{
					case "C":
						nfs.FilterByCancelada(true);
						break;

					case "L":
						nfs.FilterByCancelada(false);
						break;
				}
			}

			// Monta o resultado
			cfOps.SelectCodigo(CONFERENCIA_NF_CFOp);
			nfs.SelectAutoId(CONFERENCIA_NF_ID); 
			nfs.SelectDataEmissao(CONFERENCIA_NF_EMISSAO);
			nfs.SelectNumero(CONFERENCIA_NF_NUMERO);
			nfs.SelectCancelada("Cancelada");
			nfs.SelectValorTotalICMS(CONFERENCIA_NF_VALOR_ICMS);
			nfs.SelectValorTotalIPI(FATURAMENTO_POR_MERCADO_VALOR_IPI);
			nfs.SelectValorTotalNota(CONFERENCIA_NF_VALOR_TOTAL);
			// ValorTotalNota is selected under two aliases, so ValorTotal and ValorContabil hold
			// the same value.
			nfs.SelectValorTotalNota(CONFERENCIA_NF_VALOR_CONTABIL);
			pessoas.SelectNome(FATURAMENTO_POR_MERCADO_CLIENTE);
			// The ICMS base is summed over the joined items, which is why the note columns must be
			// grouped.
			itensNfs.TelosSelect(ItemNFEProduto.BaseCalculoICMS_Name, TELOS_AGGREGATE_TYPE.SUM, false, CONFERENCIA_NF_BASE_CALC_ICMS);
            string tabelanfs = NotaFiscalSaida.MetaDef(Thread).TableName;
            string tabelacf = CFOp.MetaDef(Thread).TableName;
			// Every selected column that is not aggregated is listed in the grouping, with the
			// AutoId and CFOP code qualified by their table names.
			nfs.TelosGroupBy(tabelanfs + "." + NotaFiscalSaida.AutoId_Name + "," +
                             NotaFiscalSaida.DataEmissao_Name + "," +
                             NotaFiscalSaida.Numero_Name + "," +
                             NotaFiscalSaida.Cancelada_Name + "," +
                             NotaFiscalSaida.ValorTotalICMS_Name + "," +
                             NotaFiscalSaida.ValorTotalIPI_Name + "," +
                             NotaFiscalSaida.ValorTotalNota_Name + "," +
                             OfficeManager.Entidade.Pessoa.Nome_Name + "," +
                             tabelacf + "." + CFOp.Codigo_Name);

			nfs.SortByNumero(false, 1);

			nfs.LoadSet();
			// Renamed so the layout finds its table under Result.
			nfs.TelosObjectsTable.TableName = "Result";
			return nfs.TelosObjectsSet;
		}

		/// <summary>
		/// Lists the current company's non-cancelled incoming notes of origin CV with ticket,
		/// ticket replica and item data. Tickets, replicas and items are left-joined, so notes
		/// lacking any of them still appear with nulls, and the joined values are read back from
		/// each note by their select aliases.
		/// </summary>
		public DataSet ObterListagemNotasFiscais(DateTime dataInicial, DateTime dataFinal, int idFornecedor, int idFornecedorNota, string tipoOrdenacao, int idTipoOperacao)
		{
			DataTable tabela = new DataTable("Result");
			tabela.Columns.Add("Data", typeof(String));
			tabela.Columns.Add("CodigoFornecedorNota", typeof(String));
			tabela.Columns.Add("CodigoFornecedorTicket", typeof(String));
			tabela.Columns.Add("FornecedorNota", typeof(String));
			tabela.Columns.Add("FornecedorTicket", typeof(String));
			tabela.Columns.Add("NotaComplementar", typeof(Boolean));
			tabela.Columns.Add("NumeroTicket", typeof(Int32));
			tabela.Columns.Add("NumeroNota", typeof(String));
			tabela.Columns.Add("PesoTonelada", typeof(Decimal));
			tabela.Columns.Add("Preco", typeof(Decimal));
			tabela.Columns.Add("Status", typeof(String));
			tabela.Columns.Add("TipoOperacao", typeof(String));
			tabela.Columns.Add("ValorContabil", typeof(Decimal));
			tabela.Columns.Add("ValorTotal", typeof(Decimal));
			tabela.Columns.Add("VolumeNota", typeof(Decimal));
			tabela.Columns.Add("VolumeTicket", typeof(Decimal));
			tabela.Columns.Add("Ordenacao", typeof(String));

			OfficeManager.Entidade.Pessoas pessoaFornecedorTicket = new OfficeManager.Entidade.Pessoas(telosPb);
			// The aliases given here become property names on each loaded note, read later through
			// ObterValorTratandoNulo.
			pessoaFornecedorTicket.SelectNome("FornecedorTicket");

			Credores fornecedorTicket = new Credores(telosPb);
			fornecedorTicket.FilterByPessoaCredor(TELOS_JOIN_TYPE.LEFT_JOIN, pessoaFornecedorTicket);
			fornecedorTicket.SelectCodigo("CodigoFornecedorTicket");

			PelsaZa.SGE.Siderurgia.Entidade.Tickets ticket = new PelsaZa.SGE.Siderurgia.Entidade.Tickets(telosPb);
			ticket.FilterByFornecedorCarvao(TELOS_JOIN_TYPE.LEFT_JOIN, fornecedorTicket);
			ticket.SelectMetragem("VolumeTicket");
			ticket.SelectNumero("NumeroTicket");

			PelsaZa.SGE.Siderurgia.Entidade.ReplicasDadosFiscaisTickets repTic = new PelsaZa.SGE.Siderurgia.Entidade.ReplicasDadosFiscaisTickets(telosPb);
			repTic.SelectMetragem("VolumeNota");

			ItensNFEProduto itensNFE = new ItensNFEProduto(telosPb);
			itensNFE.SelectValorUnitario("Preco");

			NotasFiscaisEntrada notas = new NotasFiscaisEntrada(telosPb);
			notas.FilterByEmpresaNota(new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb).EmpresaCorrente);
			notas.FilterByStatusNota("!=", "C");
			notas.FilterBySistemaOrigem("CV");
			notas.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.LEFT_JOIN, ticket, PelsaZa.SGE.Siderurgia.Entidade.Ticket.NFGerada_Name, 0);
			notas.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.LEFT_JOIN, repTic, PelsaZa.SGE.Siderurgia.Entidade.ReplicaDadosFiscaisTicket.NFEntrada_Name, 0);
			notas.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.LEFT_JOIN, itensNFE, ItemNFEProduto.NFEItem_Name, 0);
			notas.SelectAll();

			// idFornecedor filters the ticket's supplier set, while idFornecedorNota filters the
			// note's own supplier.
			if (idFornecedor > 0)
			{
                fornecedorTicket.FilterByAutoId(idFornecedor);
			}
			if (idFornecedorNota > 0)
			{
				Credor fornecedorNota = new Credor(telosPb);
				fornecedorNota.AutoId = idFornecedorNota;
				notas.FilterByFornecedor(fornecedorNota);
			}
			if (idTipoOperacao > 0)
			{
				TipoOperacaoNF tipoOperacao = new TipoOperacaoNF(telosPb);
				tipoOperacao.AutoId = idTipoOperacao;
				notas.FilterByTipoOperacaoNota(tipoOperacao);
			}
			// Both dates bound the receipt date, inclusively.
			if (dataInicial > DateTime.MinValue)
			{
				notas.FilterByDataRecebimento(">=", dataInicial);
			}
			if (dataFinal > DateTime.MinValue)
			{
				notas.FilterByDataRecebimento("<=", dataFinal);
			}

			notas.LoadSet();

			ControleNotaFiscal cnf = new ControleNotaFiscal(telosPb);

			foreach (NotaFiscalEntrada nfe in notas)
			{
				DataRow row = tabela.NewRow();
				row["Data"] = nfe.DataRecebimento;
				row["CodigoFornecedorNota"] = nfe.Fornecedor.Codigo;
				// Joined values are read by alias; missing ones become DBNull.
				row["CodigoFornecedorTicket"] = ObterValorTratandoNulo(nfe, "CodigoFornecedorTicket");
				row["FornecedorNota"] = nfe.Fornecedor.PessoaCredor.Nome;
				row["FornecedorTicket"] = ObterValorTratandoNulo(nfe, "FornecedorTicket");
				// Always false here; no branch sets it.
				row["NotaComplementar"] = false;
				row["NumeroTicket"] = ObterValorTratandoNulo(nfe, "NumeroTicket");
				row["NumeroNota"] = nfe.Numero;
				// Net weight divided by 1000: 25500 gives 25.5.
				row["PesoTonelada"] = nfe.PesoLiquido / 1000;
				row["Preco"] = ObterValorTratandoNulo(nfe, "Preco");
				row["Status"] = nfe.StatusNota;
				row["TipoOperacao"] = nfe.TipoOperacaoNota.Codigo;
				row["ValorContabil"] = cnf.CalcularValorContabil(nfe);
				row["ValorTotal"] = nfe.ValorTotal;
				row["VolumeNota"] = ObterValorTratandoNulo(nfe, "VolumeNota");
				row["VolumeTicket"] = ObterValorTratandoNulo(nfe, "VolumeTicket");
				row["Ordenacao"] = CriarValorOrdenacao(tipoOrdenacao, nfe);
				tabela.Rows.Add(row);
			}

			DataSet ds = new DataSet();
			ds.Tables.Add(tabela);
			return ds;
		}

		/// <summary>
		/// Builds a text key whose ordinal order gives the wanted order. D: receipt date as
		/// yyyyMMdd followed by the registration timestamp; F: supplier name followed by the note
		/// number padded to ten digits, so 42 becomes 0000000042 and sorts before 100; any other
		/// value: the registration timestamp alone.
		/// </summary>
		private string CriarValorOrdenacao(string tipoOrdenacao, NotaFiscalEntrada nfe)
		{
			string ordenacao = string.Empty;

			switch (tipoOrdenacao)
			{
				case "D":
					ordenacao = nfe.DataRecebimento.ToString("yyyyMMdd") + nfe.TelosRgDt.ToString("yyyyMMddHHmmss");
					break;

				case "F":
					ordenacao = nfe.Fornecedor.PessoaCredor.Nome + nfe.Numero.ToString("0000000000");
					break;

				default:
					ordenacao = nfe.TelosRgDt.ToString("yyyyMMddHHmmss");
					break;
			}

			return ordenacao;
		}

		/// <summary>
		/// GetSProperty gives null for missing joined values; DataRow fields are given DBNull.Value
		/// instead of null.
		/// </summary>
		private object ObterValorTratandoNulo(TelosPersistentObject obj, string propriedade)
		{
			object valor = obj.GetSProperty(propriedade);
			if (valor != null)
			{
				return valor;
			}
			return System.DBNull.Value;
		}

		/// <summary>
		/// Lists the current company's non-cancelled incoming notes of origin CV with the
		/// supplier's state code, the items' ICMS rate and the note values, optionally for one
		/// supplier state. Each Result column is copied from the loaded note by its alias, then
		/// ValorContabil is replaced by the computed value and Outras by that value less the ICMS
		/// base.
		/// </summary>
		public DataSet ObterDadosControleEntradaCarvao(DateTime dataInicial, DateTime dataFinal, int idEstado)
		{
			OfficeManager.Entidade.Estados estados = new OfficeManager.Entidade.Estados(telosPb);
			OfficeManager.Entidade.Enderecos enderecos = new OfficeManager.Entidade.Enderecos(telosPb);
			enderecos.FilterByEstadoEndereco(estados);
			OfficeManager.Entidade.Pessoas pf = new OfficeManager.Entidade.Pessoas(telosPb);
			Credores credores = new Credores(telosPb);
			credores.FilterByPessoaCredor(pf);
			ItensNFEProduto itensNfe = new ItensNFEProduto(telosPb);
			NotasFiscaisEntrada notas = new NotasFiscaisEntrada(telosPb);
			// A left join on the supplier address keeps notes with no address; the state filter
			// sits on the joined estados set.
			notas.FilterByEnderecoFornecedor(TELOS_JOIN_TYPE.LEFT_JOIN, enderecos);
			notas.FilterByFornecedor(credores);
			// Items are left-joined to read their ICMS rate under the Aliquota alias.
			notas.TelosFilterBy(0, "", 0, NotaFiscalEntrada.AutoID_Name, "=", TELOS_JOIN_TYPE.LEFT_JOIN, itensNfe, ItemNFEProduto.NFEItem_Name, 0);
			notas.FilterByEmpresaNota(new PelsaZa.SGE.ControleSv.ControleEmpresa(telosPb).EmpresaCorrente);
			notas.FilterByStatusNota("!=", "C");
			notas.FilterBySistemaOrigem("CV");
			if (dataInicial > DateTime.MinValue)
			{
				notas.FilterByDataEmissao(">=", dataInicial);
			}
			if (dataFinal > DateTime.MinValue)
			{
				notas.FilterByDataEmissao("<=", dataFinal);
			}
			if (idEstado > 0)
			{
                estados.FilterByAutoId(idEstado);
			}
			// Aliases must equal the Result column names, because the copy loop reads each column
			// by its own name.
			estados.SelectSigla("Estado");
			itensNfe.SelectAliquotaICMS("Aliquota");
			notas.SelectAll();
			notas.SelectDataEmissao("DataEmissao");
			notas.SelectNumero("Numero");
			notas.SelectValorICMS("Imposto");
			notas.SelectBaseCalculoICMS("ValorBase");
			notas.SelectValorTotal("ValorLiquido");
			// ValorTotal is selected under three aliases; ValorContabil and Outras are overwritten
			// after the copy.
			notas.SelectValorTotal("ValorContabil");
			notas.SelectValorTotal("Outras");
			pf.SelectNome("Emitente");            
			pf.SelectTipo("TipoPessoa");            

			notas.LoadSet();

			DataTable result = new DataTable("Result");
			result.Columns.Add("Aliquota", typeof(decimal));
			result.Columns.Add("DataEmissao", typeof(DateTime));
			result.Columns.Add("Emitente", typeof(string));
			result.Columns.Add("Estado", typeof(string));
			result.Columns.Add("Numero", typeof(int));
			result.Columns.Add("Imposto", typeof(decimal));
			result.Columns.Add("ValorBase", typeof(decimal));
			result.Columns.Add("ValorLiquido", typeof(decimal));
			result.Columns.Add("ValorContabil", typeof(decimal));
			result.Columns.Add("Outras", typeof(decimal));
			result.Columns.Add("TipoPessoa", typeof(string));

			ControleNotaFiscal controleNotaFiscal = new ControleNotaFiscal(telosPb);
			foreach (NotaFiscalEntrada notaFiscalEntrada in notas)
			{
				decimal vlContabil = controleNotaFiscal.CalcularValorContabil(notaFiscalEntrada);
				object obBase = notaFiscalEntrada.GetSProperty("ValorBase");
				// A null base counts as zero.
				decimal valorBase = (obBase == null ? 0 : Convert.ToDecimal(obBase));
				DataRow dr = result.NewRow();
				foreach (DataColumn dc in result.Columns)
				{
					object v = notaFiscalEntrada.GetSProperty(dc.ColumnName);
					dr[dc] = (v == null ? System.DBNull.Value : v);
				}
				dr["ValorContabil"] = vlContabil;
				// Outras is the accounting value less the ICMS base: 10000 − 8000 gives 2000.
				dr["Outras"] = vlContabil - valorBase;
				result.Rows.Add(dr);
			}

			DataSet ds = new DataSet();
			ds.Tables.Add(result);
			return ds;
		}

		#endregion
	}
}
