/*
 * Looks up a TipoOperacaoNF record by id and turns it into TelosHashTable data for callers.
 * MontarOpcoesTipoOperacao builds one table of named settings, including default CFOP codes for
 * in-state, out-of-state and foreign operations. MontarCFOsPossiveisTipoOperacao builds one
 * serialized entry per allowed CFOP. Both builders call ObterTipoOperacao first and return null
 * when the id has no record.
 */
using Telos.Server.Control;
using Telos.Server.Persistence;
using Telos.Collections;
using PelsaZa.SGE.Entidade;
using PelsaZa.OfficeManager.ControleGn;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	public class ControleTipoOperacao : TelosControlSv
	{
		public ControleTipoOperacao(TelosPersistenceBroker tpb)
			: base(tpb)
		{
		}

		/// <summary>
		/// Returns the same instance that Exists was called on, and null for an id with no record.
		/// </summary>
		public TipoOperacaoNF ObterTipoOperacao(int idTipoOperacao)
		{
			TipoOperacaoNF toNF = new TipoOperacaoNF(telosPb);
			if (toNF.Exists(idTipoOperacao))
			{
				return toNF;
			}
			return null;
		}

		public TelosHashTable MontarOpcoesTipoOperacao(int idTipoOperacao)
		{
			TipoOperacaoNF toNF = this.ObterTipoOperacao(idTipoOperacao);
			if (toNF != null)
			{
				TelosHashTable opcoes = new TelosHashTable();
				opcoes.Add("EntradaSaida", toNF.EntradaSaida);
				opcoes.Add("AlteraEstoque", toNF.AlteraEstoque);
				opcoes.Add("CP", toNF.ContasPagar);
				opcoes.Add("CR", toNF.ContasReceber);
				opcoes.Add("Transferencia", toNF.Trasnferencia);
				opcoes.Add("Devolucao", toNF.Devolucao);
				opcoes.Add("Contabil", toNF.Contabil);
				opcoes.Add("DestacaICMS", toNF.DestacaICMS);
				opcoes.Add("DestacaIPI", toNF.DestacaIPI);
				opcoes.Add("CaracterizaVenda", toNF.CaracterizaVenda);
				opcoes.Add("OrdemCompraItem", toNF.OrdemCompraObrigatorio);
				// TipoDocCP is added only when it is set, while the reference fields below always
				// get a key with an empty string as fallback, so callers must check whether this
				// key is present.
				if (toNF.TipoDocCP != null)
				{
					opcoes.Add("TipoDocCP", toNF.TipoDocCP.AutoId);
				}
				if (toNF.TipoDocumentoEF != null)
				{
					opcoes.Add("ModeloDocumento", toNF.TipoDocumentoEF.EKey);
				}
				else
					opcoes.Add("ModeloDocumento", string.Empty);
				if (toNF.SituacaoTributariaTabB != null)
				{
					opcoes.Add("SituacaoTributariaB", toNF.SituacaoTributariaTabB.EKey);
				}
				else
					opcoes.Add("SituacaoTributariaB", "");
				if (toNF.SituacaoTributariaA != null)
				{
					opcoes.Add("SituacaoTributariaA", toNF.SituacaoTributariaA.EKey);
				}
				else
					opcoes.Add("SituacaoTributariaA", "");
				if (toNF.SituacaoTributariaIPI != null)
				{
					opcoes.Add("SituacaoTributariaIPI", toNF.SituacaoTributariaIPI.EKey);
				}
				else
					opcoes.Add("SituacaoTributariaIPI", string.Empty);
				opcoes.Add("Comissao", toNF.Comissao);

				// Rates that are not positive are stored as 0m: a rate of -1 becomes 0, while 1.65
				// passes through unchanged.
				if (toNF.AliquotaPIS > 0)
					opcoes.Add("AliquotaPIS", toNF.AliquotaPIS);
				else
					opcoes.Add("AliquotaPIS", 0m);

				if (toNF.AliquotaCOFINS > 0)
					opcoes.Add("AliquotaCOFINS", toNF.AliquotaCOFINS);
				else
					opcoes.Add("AliquotaCOFINS", 0m);

				opcoes.Add("NotaFiscalComplementar", toNF.NotaFiscalComplementar);
				//Obtendo os cfops padrões para o tipo de operação
				CFOsPossiveis cfosPossiveis = new CFOsPossiveis(telosPb);
				cfosPossiveis.FilterByTipoOperacaoRelacao(toNF);
				cfosPossiveis.FilterByPadraoDentroEstado(true);
				cfosPossiveis.LoadSet();
				if (cfosPossiveis.ObjectsCount > 0)
				{
					// If several rows are marked as the default, only the code of the current
					// object is used.
					opcoes.Add("CFOPPadraoDentroEstado", cfosPossiveis.CurrentObject.CFOPRelacao.Codigo);
				}
				else
					opcoes.Add("CFOPPadraoDentroEstado", string.Empty);

				cfosPossiveis.Clear();
				cfosPossiveis.FilterByTipoOperacaoRelacao(toNF);
				cfosPossiveis.FilterByPadraoForaEstado(true);
				cfosPossiveis.LoadSet();
				if (cfosPossiveis.ObjectsCount > 0)
				{
					opcoes.Add("CFOPPadraoForaEstado", cfosPossiveis.CurrentObject.CFOPRelacao.Codigo);
				}
				else
					opcoes.Add("CFOPPadraoForaEstado", string.Empty);

				cfosPossiveis.Clear();
				cfosPossiveis.FilterByTipoOperacaoRelacao(toNF);
				cfosPossiveis.FilterByPadraoExterior(true);
				cfosPossiveis.LoadSet();
				if (cfosPossiveis.ObjectsCount > 0)
				{
					opcoes.Add("CFOPPadraoExterior", cfosPossiveis.CurrentObject.CFOPRelacao.Codigo);
				}
				else
					opcoes.Add("CFOPPadraoExterior", string.Empty);

				opcoes.Add("NotaFiscalRemessaFaturamento", toNF.NotaFiscalRemessaFaturamento);

				return opcoes;
			}

			return null;
		}

		public TelosHashTable MontarCFOsPossiveisTipoOperacao(int idTipoOperacao)
		{
			TipoOperacaoNF toNF = this.ObterTipoOperacao(idTipoOperacao);
			if (toNF != null)
			{
				CFOsPossiveis listaCfosPossiveis = new CFOsPossiveis(telosPb);
				listaCfosPossiveis.FilterByTipoOperacaoRelacao(toNF);
				listaCfosPossiveis.LoadSet();

				TelosHashTable retorno = new TelosHashTable(25);

				// If the operation exists but has no CFOPs, the loop is skipped and an empty table
				// is returned, not null.
				if (!listaCfosPossiveis.IsAfterLast)
				{
					TelosHashTable cfosPossiveisTelos; 
					foreach (CFOPossivel cfop in listaCfosPossiveis)
					{
						cfosPossiveisTelos = new TelosHashTable();
						cfosPossiveisTelos.Add("Codigo", cfop.CFOPRelacao.Codigo);
						cfosPossiveisTelos.Add("Tipo", cfop.CFOPRelacao.Tipo);
						// Each entry is stored by value only, as a serialized two-key table with
						// Codigo and Tipo, so the result reads as a list rather than a keyed
						// lookup.
						retorno.Add(UtilidadesGn.Serializar(cfosPossiveisTelos));
					}
				}

				return retorno;
			}

			return null;
		}
	}
}
