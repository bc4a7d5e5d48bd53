/*
 * Builds a typed dataset for the web layer with a single row holding one incoming invoice's
 * supplier id and status. The invoice is loaded by its auto id through the persistence broker, and
 * those two values are copied into a new row.
 */
using DefinicoesNotaFiscal = PelsaZa.SGE.NotasFiscais.DefinicoesGn;
using OfficeManagerEntidade = PelsaZa.OfficeManager.Entidade;
using Telos.Server.Control;
using Telos.Server.Persistence;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using PelsaZa.SGE.Entidade;
using System.Data;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
    public class ControleNotaFiscalEntrada : ControleNotaFiscal
    {
        public ControleNotaFiscalEntrada(TelosPersistenceBroker tpb) : base(tpb) { }
	

		#region PARA O WEB
		
		public DataSet ObterParametros(int idNotaFiscalEntrada)
		{
            NotasFiscaisEntrada notaEntity = new NotasFiscaisEntrada(telosPb);
            // Supplier and status are selected before LoadSet so that CurrentObject carries them
            // for the copy below.
            notaEntity.SelectFornecedor();
            notaEntity.SelectStatusNota();
            notaEntity.FilterByAutoID(idNotaFiscalEntrada);
            notaEntity.LoadSet();

            DefinicoesNotaFiscal.NotaFiscalEntradaDataset dsParametros = new DefinicoesNotaFiscal.NotaFiscalEntradaDataset();
            DefinicoesNotaFiscal.NotaFiscalEntradaDataset.NotaFiscalEntradaRow entradaRow = dsParametros.NotaFiscalEntrada.NewNotaFiscalEntradaRow();

            // CurrentObject is read without a check, so the id must match a stored invoice.
            entradaRow.FornecedorAutoId = notaEntity.CurrentObject.Fornecedor.AutoId;
            entradaRow.StatusNota = notaEntity.CurrentObject.StatusNota;

            dsParametros.NotaFiscalEntrada.AddNotaFiscalEntradaRow(entradaRow);

            return dsParametros;
		}

	#endregion
    }
}
